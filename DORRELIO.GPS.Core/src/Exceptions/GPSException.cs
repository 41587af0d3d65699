/*
 * Base error for this component. Every constructor puts m_staticMessage before the message, so
 * GPSException("timeout") carries "USB Core Error.  timeout".
 */
using System;

using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.GPS.Core.Exceptions
{
    public class GPSException : DORRELIOApplicationException
    {
        private const string m_staticMessage = "USB Core Error.  ";
		
        public GPSException() : base(m_staticMessage){}

        public GPSException(string errorMessage) : base(m_staticMessage + errorMessage){}
        
        /// <summary>
        /// The inner-exception form uses the prefix alone as its message.
        /// </summary>
        public GPSException(Exception innerException) : base(m_staticMessage, innerException){}
        
        public GPSException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage, innerException){}
		
	}
}
