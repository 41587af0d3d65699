/*
 * Signals a null or corrupt layer attributes object. Its fixed text comes before any given
 * message, and GarroRiaException puts "GarroRia Core Error.  " in front of both.
 */
using System;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class InvalidLayerAttributesException : GarroRiaException
    {
        #region Fields (1)

        private const string m_staticMessage = @"The layer attributes object was null or corrupt.  ";

        #endregion Fields

        #region Constructors (4)

        public InvalidLayerAttributesException()
            : base(m_staticMessage)
        {
        }

        public InvalidLayerAttributesException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        /// <summary>
        /// The inner-exception form passes only the fixed text, with no extra message.
        /// </summary>
        public InvalidLayerAttributesException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public InvalidLayerAttributesException(string errorMessage, Exception innerException)
            : base(m_staticMessage + errorMessage, innerException)
        {
        }

        #endregion Constructors
    }
}
