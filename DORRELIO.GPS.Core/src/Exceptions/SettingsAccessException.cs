/*
 * Settings-file error built like the other GPSException subclasses. Its own text follows the base
 * prefix, giving "USB Core Error.  Unable to access Settings file.  " plus any message supplied,
 * and an optional inner exception is kept.
 */
using System;

namespace DORRELIO.GPS.Core.Exceptions
{
    public class SettingsAccessException : GPSException
    {
        private const string m_staticMessage = "Unable to access Settings file.  ";

        public SettingsAccessException() : base(m_staticMessage) { }
        public SettingsAccessException(string errorMessage) : base(m_staticMessage + errorMessage) { }
        public SettingsAccessException(Exception innerException) : base(m_staticMessage, innerException) { }
        public SettingsAccessException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage, innerException) { }
    }
}
