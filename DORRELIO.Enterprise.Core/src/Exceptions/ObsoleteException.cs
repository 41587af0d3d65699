using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a function or object is obsolete.
	/// </summary>
	public sealed class ObsoleteException : DORRELIOApplicationException
	{
		/// <summary>
		/// Constructs an <c>ObsoleteException</c> instance with a specified message about what function,
		/// if any, that the caller should use rather than the obsolete one.
		/// </summary>
		/// <param name="message">A message about what function the caller should use rather than the one the exception was thrown in.</param>
		public ObsoleteException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructs an <c>ObsoleteException</c> instance with a specified message about what function,
		/// if any, that the caller should use rather than the default one and the 
		/// specified inner exception.
		/// </summary>
		/// <param name="message">A message about what function the caller should use rather than the one the exception was thrown in.</param>
		/// <param name="innerException">The exception that caused this particular exception to be thrown.</param>
		public ObsoleteException(string message, Exception innerException) : base(message,innerException)
		{
		}
	}
}
