/*
 * Error for a configuration file that could not be reached. Its message is the base prefix, then
 * "Unable to access the Configuration File requested.  ", then any caller text. The four
 * constructors mirror the base class's, and the file path is carried separately in PathToFile.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Custom Configuration File Access Exception
	/// </summary>
	public class ConfigurationFileAccessException : DORRELIOApplicationException
	{
		/// <summary>
		/// Sits between the base prefix and the caller text. It ends in two spaces so that appended
		/// text reads as a new sentence.
		/// </summary>
		private const string m_staticMessage = "Unable to access the Configuration File requested.  ";
		/// <summary>
		/// No constructor sets this. It stays null unless the thrower assigns PathToFile after
		/// construction.
		/// </summary>
		private string m_pathToFile;

		/// <summary>
		/// Default constructor
		/// </summary>
		public ConfigurationFileAccessException() : base(m_staticMessage)
		{
		}

		/// <summary>
		/// Constructor requiring the error message.
		/// </summary>
		/// <param name="errorMessage">Error message to display with exception.</param>
		public ConfigurationFileAccessException(string errorMessage) : base( m_staticMessage + errorMessage)
		{
		}

		/// <summary>
		/// Constructor requiring an inner exception instance.
		/// </summary>
		/// <param name="innerException">An instance of an exception.</param>
		public ConfigurationFileAccessException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		/// <summary>
		/// Constructor requiring an exception and a error message
		/// </summary>
		/// <param name="errorMessage">Error message to display with exception.</param>
		/// <param name="innerException">An instance of an exception.</param>
		public ConfigurationFileAccessException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Path to configuration file. If File not found. 
		/// </summary>
		public string PathToFile
		{
			get 
			{	
				return m_pathToFile;
			}
			set
			{
				m_pathToFile = value;
			}
		}
	}
}
