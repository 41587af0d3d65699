/*
 * Error naming a configuration parameter whose value was invalid. Every constructor builds its
 * message from "Invalid configuration parameter: " plus the name, adding a space and extra text
 * when a message is given. Each also keeps the name for ParameterName, which is read-only. There
 * is no constructor without a name, so a parameter name is always passed.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that the specified parameter within a configuration file contained an invalid
	/// value.
	/// </summary>
	public class InvalidConfigurationParameterException : DORRELIOApplicationException
	{
		private const string EXCEPTION_MESSAGE = "Invalid configuration parameter: ";
		/// <summary>
		/// A single space placed between the parameter name and the caller's message.
		/// </summary>
		private const string PARAMETER_MESSAGE_SEPARATOR = " ";
		/// <summary>
		/// Set once by every constructor and exposed read-only, so the name cannot change after
		/// construction.
		/// </summary>
		private string _parameterName;

		/// <summary>
		/// Constructs an <c>InvalidConfigurationParameterException</c> instance
		/// with the specified parameter name and default message.
		/// </summary>
		/// <param name="parameterName">The name of the parameter whose value was invalid.</param>
		public InvalidConfigurationParameterException(string parameterName) : base(EXCEPTION_MESSAGE+parameterName)
		{
			// A null name still concatenates as nothing, leaving the message ending at the colon
			// and space, and ParameterName then returns null.
			_parameterName = parameterName;
		}
        
		/// <summary>
		/// Constructs an <c>InvalidConfigurationParameterException</c> instance
		/// with the specified parameter name, default message, and inner exception.
		/// </summary>
		/// <param name="parameterName">The name of the parameter whose value was invalid.</param>
		/// <param name="innerException">The exception that caused this exception to be thrown.</param>
		public InvalidConfigurationParameterException(string parameterName,Exception innerException)
			: base(EXCEPTION_MESSAGE+parameterName,innerException)
		{
			_parameterName = parameterName;
		}
        
		/// <summary>
		/// Constructs an <c>InvalidConfigurationParameterException</c> instance
		/// with the specified parameter name and message.
		/// </summary>
		/// <param name="parameterName">The name of the parameter whose value was invalid.</param>
		/// <param name="message">The message to include with the exception.</param>
		public InvalidConfigurationParameterException(string parameterName,string message)
			: base(EXCEPTION_MESSAGE+parameterName+PARAMETER_MESSAGE_SEPARATOR+message)
		{
			// For the name "Timeout" and the message "must be positive", the text after the base
			// prefix is "Invalid configuration parameter: Timeout must be positive".
			_parameterName = parameterName;
		}
        
		/// <summary>
		/// Constructs an <c>InvalidConfigurationParameterException</c> instance
		/// with the specified parameter name, message, and inner exception.
		/// </summary>
		/// <param name="parameterName">The name of the parameter whose value was invalid.</param>
		/// <param name="message">The message to include with the exception.</param>
		/// <param name="innerException">The exception that caused this exception to be thrown.</param>
		public InvalidConfigurationParameterException(string parameterName,string message,Exception innerException)
			: base(EXCEPTION_MESSAGE+parameterName+PARAMETER_MESSAGE_SEPARATOR+message,innerException)
		{
			_parameterName = parameterName;
		}

		/// <summary>
		/// Gets the name of the parameter whose value was invalid.
		/// </summary>
		public string ParameterName
		{
			get
			{
				return _parameterName;
			}
		}

	}
}
