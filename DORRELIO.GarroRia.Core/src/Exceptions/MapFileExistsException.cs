/*
 * Signals that the designated map file already exists. Its fixed text comes before the given
 * message, and GarroRiaException adds "GarroRia Core Error.  " in front, so the text passed on
 * starts with both fixed parts in that order.
 */
using System;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class MapFileExistsException : GarroRiaException
    {
        #region Fields (2)

        private const string m_staticMessage = @"The map file designated already exists.  ";
        /// <summary>
        /// No constructor sets the path; it stays empty until the code that throws assigns
        /// MapFilePath.
        /// </summary>
        private string _mapFilePath = string.Empty;

        #endregion Fields

        #region Constructors (4)

        public MapFileExistsException()
            : base(m_staticMessage)
        {
        }

        public MapFileExistsException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        public MapFileExistsException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public MapFileExistsException(string errorMessage, Exception innerException)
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
