/*
 * Device-removal error whose message stacks two prefixes, because its own text goes to the
 * GPSException constructor, which adds the base prefix. new DeviceRemovedException("x") therefore
 * reads "USB Core Error.  GPS Device was removed.  x".
 */
using System;

namespace DORRELIO.GPS.Core.Exceptions
{
    public class DeviceRemovedException : GPSException
    {
        private const string m_staticMessage = "GPS Device was removed.  ";

        public DeviceRemovedException() : base(m_staticMessage) { }
        public DeviceRemovedException(string errorMessage) : base(m_staticMessage + errorMessage) { }
        public DeviceRemovedException(Exception innerException) : base(m_staticMessage, innerException) { }
        public DeviceRemovedException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage, innerException) { }
    }
}
