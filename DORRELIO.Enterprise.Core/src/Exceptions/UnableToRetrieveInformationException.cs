/*
 * Error type with the four usual constructors, each placing the class's fixed text after the base
 * prefix, plus a settable Function property naming the requesting function.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Custom exception for handling database connectivity issues.
	/// </summary>
	public class UnableToRetrieveInformationException : DORRELIOApplicationException
	{
		/// <summary>
		/// The text is identical to UnableToConnectToDatabaseException's, so the message alone does
		/// not tell the two apart; check the exception type instead.
		/// </summary>
		private const string m_staticMessage = "Unable to connect to Database.  ";
		/// <summary>
		/// Starts as an empty string rather than null. No constructor sets it, so throwers assign
		/// Function afterwards.
		/// </summary>
		private string m_function = String.Empty;
		/// <summary>
		/// Default Constructor
		/// </summary>
		public UnableToRetrieveInformationException() : base(m_staticMessage)
		{
		}

		/// <summary>
		/// Constructs an exception with an additional error message.
		/// </summary>
		/// <param name="errorMessage">Message to send with exception</param>
		public UnableToRetrieveInformationException(string errorMessage) : base( m_staticMessage + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an exception with an inner exception.
		/// </summary>
		/// <param name="innerException">An exception that was thrown and caught</param>
		public UnableToRetrieveInformationException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		/// <summary>
		/// Constructs an exception with an additional error message and inner exception.
		/// </summary>
		/// <param name="errorMessage">Message to send with exception</param>
		/// <param name="innerException">An exception that was thrown and caught</param>
		public UnableToRetrieveInformationException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Name of the function that requested data and shouldn't have.
		/// </summary>
		public string Function
		{
			get 
			{	
				return m_function;
			}
			set
			{
				m_function = value;
			}
		}
	}
}
