/*
 * Signals that a layer file path is already used by a layer in the map. Its fixed text comes
 * before any given message, and GarroRiaException puts "GarroRia Core Error.  " in front of both.
 */
using System;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class LayerFileAlreadyExistsException : GarroRiaException
    {
        #region Fields (1)

        private const string m_staticMessage = @"The layer file path already exists with a layer already in the map.  ";

        #endregion Fields

        #region Constructors (4)

        public LayerFileAlreadyExistsException()
            : base(m_staticMessage)
        {
        }

        public LayerFileAlreadyExistsException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        /// <summary>
        /// The inner-exception form passes only the fixed text, with no extra message.
        /// </summary>
        public LayerFileAlreadyExistsException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public LayerFileAlreadyExistsException(string errorMessage, Exception innerException)
            : base(m_staticMessage + errorMessage, innerException)
        {
        }

        #endregion Constructors
    }
}
