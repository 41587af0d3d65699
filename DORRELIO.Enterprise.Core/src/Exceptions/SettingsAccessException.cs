/*
 * Error for a settings file that could not be accessed, with no fields of its own. Each of the
 * four constructors passes the base class the fixed text, optionally followed by caller text, and
 * optionally an inner exception holding the original failure.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates an error accessing the settings file.
	/// </summary>
	public class SettingsAccessException : DORRELIOApplicationException
	{
		/// <summary>
		/// Placed after the base prefix. For example, the caller text "x" gives "DORRELIO
		/// Application Error.  Unable to access Settings file.  x".
		/// </summary>
		private const string m_staticMessage = "Unable to access Settings file.  ";

		/// <summary>
		/// Constructs an <c>SettingsAccessException</c> instance with the default message.
		/// </summary>
		public SettingsAccessException() : base(m_staticMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>SettingsAccessException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public SettingsAccessException(string errorMessage) : base( m_staticMessage + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>SettingsAccessException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public SettingsAccessException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>SettingsAccessException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public SettingsAccessException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
		}
	}
}
