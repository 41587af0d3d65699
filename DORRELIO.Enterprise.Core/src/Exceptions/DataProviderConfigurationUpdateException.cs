/*
 * Error for a data provider that could not store its configuration, the write-side partner of
 * InvalidDataProviderConfigurationException. Message is built from the base prefix, the fixed
 * text, then optional caller text. An inner exception can carry the underlying failure, and
 * ConfigurationPath holds the location when the thrower sets it.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a <c>DataProvider</c> was not able to store its configuration.
	/// </summary>
	public class DataProviderConfigurationUpdateException : DORRELIOApplicationException
	{
		private const string BASE_MESSAGE = "The data provider was unable to store its configuration.  ";

		/// <summary>
		/// Null until assigned through ConfigurationPath, because no constructor takes a path.
		/// </summary>
		private string _configurationPath;

		/// <summary>
		/// Constructs an <c>DataProviderConfigurationUpdateException</c> instance with the default message.
		/// </summary>
		public DataProviderConfigurationUpdateException() : base(BASE_MESSAGE)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderConfigurationUpdateException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public DataProviderConfigurationUpdateException(string errorMessage) : base( BASE_MESSAGE + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderConfigurationUpdateException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderConfigurationUpdateException(Exception innerException) : base(BASE_MESSAGE,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>DataProviderConfigurationUpdateException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderConfigurationUpdateException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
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
