/*
 * Error for a failed database connection. Its four usual constructors put the fixed text after the
 * base prefix, and a settable Connection property carries the connection string.
 */
using System;

namespace DORRELIO.Enterprise.Core.Exceptions
{
	/// <summary>
	/// Custom exception for handling database connectivity issues.
	/// </summary>
	public class UnableToConnectToDatabaseException : DORRELIOApplicationException
	{
		private const string m_staticMessage = "Unable to connect to Database.  ";
		/// <summary>
		/// Empty string until Connection is assigned, because no constructor takes a connection
		/// string.
		/// </summary>
		private string m_connectionString = String.Empty;

		public UnableToConnectToDatabaseException() : base(m_staticMessage)
		{
		}

		public UnableToConnectToDatabaseException(string errorMessage) : base( m_staticMessage + errorMessage)
		{
		}

		public UnableToConnectToDatabaseException(Exception innerException) : base(m_staticMessage,innerException)
		{	
		}

		public UnableToConnectToDatabaseException(string errorMessage, Exception innerException) : base(m_staticMessage + errorMessage,innerException)
		{
		}

		/// <summary>
		/// Connection string.
		/// </summary>
		public string Connection
		{
			get 
			{	
				return m_connectionString;
			}
			set
			{
				m_connectionString = value;
			}
		}
	}
}
