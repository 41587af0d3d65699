/*
 * Error for a search that found no usable assemblies. DataProviderFactory throws it for a blank
 * search path and for a folder with no matching types. Its message is the base prefix, the fixed
 * text below and any caller text.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that no assemblies could be located during a search operation.
	/// </summary>
	public class AssembliesNotFoundException : DORRELIOApplicationException
	{
		/// <summary>
		/// Ends in two spaces, so the factory's text, such as "DataProviderFactory search path not
		/// specified.", follows as a separate sentence.
		/// </summary>
		private const string BASE_MESSAGE = "Unable to find the requested assemblies.  ";

		/// <summary>
		/// Null unless assigned. DataProviderFactory puts the path into the message text only and
		/// leaves SearchPath unset, so handlers of its exceptions find the path in Message.
		/// </summary>
		private string _searchPath;

		/// <summary>
		/// Constructs an <c>AssembliesNotFoundException</c> instance with the default message.
		/// </summary>
		public AssembliesNotFoundException() : base(BASE_MESSAGE)
		{
		}

		/// <summary>
		/// Constructs an <c>AssembliesNotFoundException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public AssembliesNotFoundException(string errorMessage) : base( BASE_MESSAGE + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>AssembliesNotFoundException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public AssembliesNotFoundException(Exception innerException) : base(BASE_MESSAGE,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>AssembliesNotFoundException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public AssembliesNotFoundException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Gets or sets the path that was searched.
		/// </summary>
		public string SearchPath
		{
			get
			{
				return _searchPath;
			}
			set
			{
				_searchPath = value;
			}
		}
	}
}
