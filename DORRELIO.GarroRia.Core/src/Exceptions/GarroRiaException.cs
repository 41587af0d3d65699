/*
 * Base error for the library. Every constructor puts "GarroRia Core Error.  " before the given
 * message and passes the result, with any inner exception, to DORRELIOApplicationException.
 */
using System;
using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class GarroRiaException : DORRELIOApplicationException
    {
        #region Fields (1)

        private const string m_staticMessage = @"GarroRia Core Error.  ";

        #endregion Fields

        #region Constructors (4)

        public GarroRiaException()
            : base(m_staticMessage)
        {
        }

        public GarroRiaException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        /// <summary>
        /// With no message of its own, only the fixed prefix is passed on with the inner exception.
        /// </summary>
        public GarroRiaException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public GarroRiaException(string errorMessage, Exception innerException)
            : base(m_staticMessage + errorMessage, innerException)
        {
        }

        #endregion Constructors
    }
}
