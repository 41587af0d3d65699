/*
 * Error for a data provider whose configuration file was invalid or missing. Its constructors
 * follow the library pattern of base prefix, fixed text, optional caller text and optional inner
 * exception. The file location travels in ConfigurationPath, which the thrower sets after
 * construction.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a configuration file for a particular <c>IDataProvider</c>
	/// was invalid.
	/// </summary>
	public class InvalidDataProviderConfigurationException : DORRELIOApplicationException 
	{
		/// <summary>
		/// Covers both a missing file and a malformed one, so only the inner exception or the
		/// caller text tells which case occurred.
		/// </summary>
		private const string BASE_MESSAGE = "The configuration file expected by the data provider was invalid or missing.  ";

		/// <summary>
		/// Null until assigned, because none of the constructors accept a path.
		/// </summary>
		private string _configurationPath;
		/// <summary>
		/// Constructs an <c>InvalidDataProviderConfigurationException</c> instance with the default message.
		/// </summary>
		public InvalidDataProviderConfigurationException() : base(BASE_MESSAGE)
		{
		}

		/// <summary>
		/// Constructs an <c>InvalidDataProviderConfigurationException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public InvalidDataProviderConfigurationException(string errorMessage) : base( BASE_MESSAGE + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>InvalidDataProviderConfigurationException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public InvalidDataProviderConfigurationException(Exception innerException) : base(BASE_MESSAGE,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>InvalidDataProviderConfigurationException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public InvalidDataProviderConfigurationException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Gets or sets the path that was searched for a requested configuration file.
		/// </summary>
		public string ConfigurationPath
		{
			get
			{
				return _configurationPath;
			}
			set
			{
				_configurationPath = value;
			}
		}
	}
}
