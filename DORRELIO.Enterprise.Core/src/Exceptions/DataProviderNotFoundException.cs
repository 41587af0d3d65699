/*
 * Error for a data provider search that found no match. DataProviderFactory.GetDataProvider throws
 * it, with the key and path written into the message, when types implementing the requested
 * interface exist but none reports the key. An empty folder raises AssembliesNotFoundException
 * instead.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a data provider with the requested specifications could not be found.
	/// <remarks>
	/// This exception is thrown when no provider is found that meets the requested criteria.
	/// If no initial criteria are specified, then there are no providers.
	/// </remarks>
	/// </summary>
	public class DataProviderNotFoundException : DORRELIOApplicationException
	{
		/// <summary>
		/// Sits between the base prefix and the caller text. The factory's message therefore reads
		/// as the base prefix, this text, then "Unable to find the data provider having key ... at
		/// ...".
		/// </summary>
		private const string BASE_MESSAGE = "Unable to find the requested data provider.  ";

		/// <summary>
		/// Null unless assigned after construction; the factory's throw does not set it.
		/// </summary>
		private string _filePath;
		/// <summary>
		/// Keeps the Guid default unless assigned. The factory's throw does not set it, so the key
		/// appears only in Message.
		/// </summary>
		private Guid _dataProviderKey;
		/// <summary>
		/// Constructs an <c>DataProviderNotFoundException</c> instance with the default message.
		/// </summary>
		public DataProviderNotFoundException() : base(BASE_MESSAGE)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotFoundException</c> instance with the default message
		/// and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		public DataProviderNotFoundException(string errorMessage) : base( BASE_MESSAGE + errorMessage)
		{
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotFoundException</c> instance with the default message
		/// and cause.
		/// </summary>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderNotFoundException(Exception innerException) : base(BASE_MESSAGE,innerException)
		{	
		}

		/// <summary>
		/// Constructs an <c>DataProviderNotFoundException</c> instance with the default message,
		/// cause, and additional supporting text.
		/// </summary>
		/// <param name="errorMessage">Additional supporting text for the exception.</param>
		/// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
		public DataProviderNotFoundException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Gets or sets the path that was searched for a matching data provider.
		/// </summary>
		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				_filePath = value;
			}
		}

		/// <summary>
		/// Gets or sets the datasource key that was used to search for a matching data provider.
		/// </summary>
		public Guid DataProviderKey
		{
			get
			{
				return _dataProviderKey;
			}
			set
			{
				_dataProviderKey = value;
			}
		}
	}
}
