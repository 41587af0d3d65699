/*
 * Callback signature for a LocationFix that comes with an optional GPSException.
 */
using DORRELIO.GPS.Core.Objects;

namespace DORRELIO.GPS.Core.Events
{
    public delegate void PositionReceievedEventHandler(PositionReceivedEventArguments e);
}
