/*
 * Not-found error that chains its prefix through GPSException, so the parameterless form reads
 * "USB Core Error.  GPS Device was not found.  ". The inner-exception forms pass the inner
 * exception straight to the base.
 */
using System;

namespace DORRELIO.GPS.Core.Exceptions
{
    public class DeviceNotFoundException : GPSException
    {
        private const string m_staticMessage = "GPS Device was not found.  ";

        public DeviceNotFoundException() : base(m_staticMessage) { }
        public DeviceNotFoundException(string errorMessage) : base(m_staticMessage + errorMessage) { }
        public DeviceNotFoundException(Exception innerException) : base(m_staticMessage, innerException) { }
        public DeviceNotFoundException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage, innerException) { }
    }
}
