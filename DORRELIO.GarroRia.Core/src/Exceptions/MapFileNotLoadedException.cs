/*
 * Signals that an operation needs a map file that has not been loaded. Its fixed text comes before
 * the given message, and GarroRiaException adds "GarroRia Core Error.  " in front, so the text
 * passed on starts with both fixed parts.
 */
using System;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class MapFileNotLoadedException : GarroRiaException
    {
        #region Fields (2)

        private const string m_staticMessage = @"The map file has not been loaded.  ";
        /// <summary>
        /// No constructor sets the path; it stays empty until the code that throws assigns
        /// MapFilePath.
        /// </summary>
        private string _mapFilePath = string.Empty;

        #endregion Fields

        #region Constructors (4)

        public MapFileNotLoadedException()
            : base(m_staticMessage)
        {
        }

        public MapFileNotLoadedException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        public MapFileNotLoadedException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public MapFileNotLoadedException(string errorMessage, Exception innerException)
            : base(m_staticMessage + errorMessage, innerException)
        {
        }

        #endregion Constructors

        #region Properties (1)

        public string MapFilePath
        {
            get { return _mapFilePath; }
            set { _mapFilePath = value; }
        }

        #endregion Properties
    }
}
