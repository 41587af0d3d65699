/*
 * Signals that a map file could not be located. Each constructor puts "Unable to locate map file.
 * " before the given text, and GarroRiaException then adds its own prefix, so the text passed on
 * reads "GarroRia Core Error.  Unable to locate map file.  " followed by the message.
 */
using System;

namespace DORRELIO.GarroRia.Core.Exceptions
{
    public class MapFilePathException : GarroRiaException
    {
        #region Fields (2)

        private const string m_staticMessage = @"Unable to locate map file.  ";
        /// <summary>
        /// No constructor sets the path; it stays empty until the code that throws assigns
        /// MapFilePath.
        /// </summary>
        private string _mapFilePath = string.Empty;

        #endregion Fields

        #region Constructors (4)

        public MapFilePathException()
            : base(m_staticMessage)
        {
        }

        public MapFilePathException(string errorMessage)
            : base(m_staticMessage + errorMessage)
        {
        }

        public MapFilePathException(Exception innerException)
            : base(m_staticMessage, innerException)
        {
        }

        public MapFilePathException(string errorMessage, Exception innerException)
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
