/*
 * Error raised when a data provider is asked for an operation it does not support. Besides the
 * usual four constructors, which put the fixed text after the base prefix, it carries three
 * properties that the thrower fills in after construction: the method's name and the provider's
 * name and key. None of them appears in Message unless the caller repeats them in the error text.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Indicates that a data provider does not support the function being called.
	/// </summary>
	public class MethodNotSupportedException : DORRELIOApplicationException
	{
		/// <summary>
		/// Ends with two spaces so appended caller text starts a new sentence. For example, the
		/// caller text "Delete" gives "...does not support the called method.  Delete" after the
		/// base prefix.
		/// </summary>
		private const string BASE_MESSAGE = "The selected data provider does not support the called method.  ";

		/// <summary>
		/// Name of the unsupported method; null until MethodCall is set.
		/// </summary>
		private string _methodCall;
		/// <summary>
		/// Null until DataProviderName is set.
		/// </summary>
		private string _dataProviderName;
		/// <summary>
		/// Keeps the Guid default until DataProviderKey is set.
		/// </summary>
		private Guid _dataProviderKey;

        /// <summary>
        /// Constructs an <c>MethodNotSupportedException</c> instance with the default message.
        /// </summary>
        public MethodNotSupportedException() : base(BASE_MESSAGE)
        {
        }

        /// <summary>
        /// Constructs an <c>MethodNotSupportedException</c> instance with the default message
        /// and additional supporting text.
        /// </summary>
        /// <param name="errorMessage">Additional supporting text for the exception.</param>
        public MethodNotSupportedException(string errorMessage) : base(BASE_MESSAGE + errorMessage)
        {
        }

        /// <summary>
        /// Constructs an <c>MethodNotSupportedException</c> instance with the default message
        /// and cause.
        /// </summary>
        /// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
        public MethodNotSupportedException(Exception innerException) : base(BASE_MESSAGE,innerException)
        {	
        }

        /// <summary>
        /// Constructs an <c>MethodNotSupportedException</c> instance with the default message,
        /// cause, and additional supporting text.
        /// </summary>
        /// <param name="errorMessage">Additional supporting text for the exception.</param>
        /// <param name="innerException">The <c>Exception</c> that caused this exception.</param>
        public MethodNotSupportedException(string errorMessage, Exception innerException) : base(BASE_MESSAGE + errorMessage,innerException)
        {
        }

        /// <summary>
        /// Gets or sets the name of the method that wasn't called.
        /// </summary>
        public string MethodCall
        {
            get
            {
                return _methodCall;
            }
            set
            {
                _methodCall = value;
            }
        }

        /// <summary>
        /// Gets or sets the key of the data provider in which the requested method is 
        /// not supported.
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

        /// <summary>
        /// Gets or sets the name of the data provider in which the requested method is
        /// not supported.
        /// </summary>
        public string DataProviderName
        {
            get
            {
                return _dataProviderName;
            }
            set
            {
                _dataProviderName = value;
            }
        }
    }
}
