/*
 * Error for a consumer that needed a data provider when none had been chosen. It holds no extra
 * data, and the four constructors differ only in whether they add caller text and an inner
 * exception after the base prefix and the fixed text. DataProviderFactory does not throw it; a
 * failed key search raises DataProviderNotFoundException instead.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a consumer expected a data provider to be available but one was not selected.
	/// </summary>
	public class DataProviderNotSelectedException : DORRELIOApplicationException
	{
		/// <summary>
		/// Ends in two spaces so that caller text appended by the message constructors reads as a
		/// new sentence.
		/// </summary>
		private const string BASE_MESSAGE = "No data provider has been selected.  ";

		/// <summary>
		/// Constructs an <c>DataProviderNotSelectedException</c> instance with the default message.
		/// </summary>
		public DataProviderNotSelectedException() : base(BASE_MESSAGE)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotSelectedException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public DataProviderNotSelectedException(string errorMessage) : base( BASE_MESSAGE + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotSelectedException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderNotSelectedException(Exception innerException) : base(BASE_MESSAGE,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotSelectedException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderNotSelectedException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
		{
		}

	}
}
