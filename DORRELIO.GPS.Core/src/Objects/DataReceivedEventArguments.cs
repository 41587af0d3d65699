/*
 * Carries a byte buffer, a length and an optional GPSException to DataReceivedEventHandler
 * subscribers. The two-argument constructor passes null for the exception, so a null Exception
 * means no error was attached.
 */
using System;

using DORRELIO.GPS.Core.Exceptions;

namespace DORRELIO.GPS.Core.Objects
{
    /// <summary>
    /// Summary description for DataReceivedEventArguments.
    /// </summary>
    public class DataReceivedEventArguments
    {
        byte[] _dataReceived;
        /// <summary>
        /// Kept apart from the array, so readers should rely on it rather than DataReceived.Length;
        /// nothing checks that it fits the array.
        /// </summary>
        int _length;
        GPSException _dataReceivedException;

        public DataReceivedEventArguments( byte[] dataReceived, int length):this(dataReceived, length, null)
        {}
        public DataReceivedEventArguments( byte[] dataReceived, int length, GPSException dataReceivedException)
        {
            _dataReceived = dataReceived;
            _length = length;
            _dataReceivedException = dataReceivedException;
        }


        public byte[] DataReceived
        {
            get { return _dataReceived; }
        }

        public int Length
        {
            get { return _length; }
        }

        public GPSException Exception
        {
            get { return _dataReceivedException; }
        }
    }
}
