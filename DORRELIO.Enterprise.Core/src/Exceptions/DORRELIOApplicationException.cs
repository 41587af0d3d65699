/*
 * Common abstract base of the library's error types. Each constructor puts the fixed text "DORRELIO
 * Application Error.  " in front of the message, so every derived exception's Message starts with
 * it, followed by the derived class's own text and any caller text. For example, new
 * AssembliesNotFoundException("x") has the Message "DORRELIO Application Error.  Unable to find the
 * requested assemblies.  x".
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Abstract class for Custom DORRELIO Exceptions
	/// </summary>
	[Serializable]
	public abstract class DORRELIOApplicationException : ApplicationException
	{
		private const string m_staticMessage = "DORRELIO Application Error.  ";
		/// <summary>
		/// Holds the caller's text without the prefix. It stays empty when a constructor without a
		/// message is used.
		/// </summary>
		private string m_addedmessage = String.Empty;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DORRELIOApplicationException() : base(m_staticMessage)
		{
		}

		/// <summary>
		/// Constructor requiring a string message to send.
		/// </summary>
		/// <param name="errorMessage">Message to send with exception</param>
		public DORRELIOApplicationException(string errorMessage) : base(m_staticMessage + errorMessage)
		{
			m_addedmessage = errorMessage;
		}

		/// <summary>
		/// Constructor requiring an instance of another exception.
		/// </summary>
		/// <param name="innerException">An exception that was thrown and caught</param>
		public DORRELIOApplicationException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		/// <summary>
		/// Constructor requiring an instance of another exception and a message to go along with it.
		/// </summary>
		/// <param name="errorMessage">A message to accompany the exception.</param>
		/// <param name="innerException">An exception that was thrown and caught.</param>
		public DORRELIOApplicationException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
			m_addedmessage = errorMessage;
		}
	}
}
