/*
 * Exception for failures reading or writing the settings file. Each constructor puts a fixed
 * prefix before any given message and passes the optional inner exception to
 * DORRELIOApplicationException. The prefix ends in two spaces, so "Error reading Settings from file."
 * becomes "Unable to access Settings file.  Error reading Settings from file."
 */
using System;
using DORRELIO.Enterprise.Core.Exceptions;

namespace SampleCADScreen
{
	public class SettingsAccessException : DORRELIOApplicationException
	{
		#region Attributes
		/// <summary>
		/// Used alone as the message by the constructors that take no message text.
		/// </summary>
		private const string m_staticMessage = "Unable to access Settings file.  ";
		#endregion

		#region Constructors
		/// <summary>
		/// Invokes the base class constructor.  
		/// </summary>
		public SettingsAccessException()
			: base(m_staticMessage)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.  
		/// </summary>
		/// <param name="errorMessage">Details of the error messeage</param>
		public SettingsAccessException(string errorMessage)
			: base(m_staticMessage + errorMessage)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.
		/// </summary>
		/// <param name="innerException">Inner exception</param>
		public SettingsAccessException(Exception innerException) :
			base(m_staticMessage, innerException)
		{
		}

		/// <summary>
		/// Invokes the base class constructor.
		/// </summary>
		/// <param name="errorMessage">Details of the error message</param>
		/// <param name="innerException">Inner exception</param>
		public SettingsAccessException(string errorMessage, Exception innerException) :
			base(m_staticMessage + errorMessage, innerException)
		{
		}
		#endregion
	}
}
