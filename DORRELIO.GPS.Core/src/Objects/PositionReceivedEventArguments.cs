/*
 * Carries a LocationFix and an optional GPSException to PositionReceievedEventHandler subscribers.
 * The one-argument constructor sets the exception to null. Both values are read-only afterwards,
 * and the fix is null if the caller passes null.
 */
using System;

using DORRELIO.GPS.Core.Exceptions;

namespace DORRELIO.GPS.Core.Objects
{
    public class PositionReceivedEventArguments
    {
        LocationFix _locationFix;
        GPSException _dataReceivedException;

        public PositionReceivedEventArguments(LocationFix locationFix)
            : this(locationFix, null)
        { }
        public PositionReceivedEventArguments(LocationFix locationFix, GPSException dataReceivedException)
        {
            _locationFix = locationFix;
            _dataReceivedException = dataReceivedException;
        }


        public LocationFix Location
        {
            get { return _locationFix; }
        }

        public GPSException Exception
        {
            get { return _dataReceivedException; }
        }
    }
}
