/*
 * Defines the exception types the sync client raises. SyncClientException derives from
 * ApplicationException and puts a fixed prefix in front of every message. Each subclass prepends
 * its own fixed sentence to the caller's text and passes the result to the base, so the final
 * Message joins three parts. For example, new SyncLoginException("timeout") gives "Sync Client
 * Error.  Error logging in to the Sync Server.  timeout". Several subclasses also carry a settable
 * string naming the file involved, which never appears in the message.
 */
using System;

namespace DORRELIO.Enterprise.Sync.Exceptions 
{
	/// <summary>
	/// Provides Exceptions geared towards Sync client Errors
	/// </summary>
	public class SyncClientException : ApplicationException
	{
		/// <summary>
		/// This prefix starts the Message of every constructor in this family, including subclass
		/// ones, because they all pass through these base constructors.
		/// </summary>
		private static string m_baseMessage = "Sync Client Error.  ";
		/// <summary>
		/// It keeps the text added after the prefix. It stays empty for the parameterless and
		/// inner-exception-only constructors.
		/// </summary>
		private string m_addedmessage = String.Empty;

		/// <summary>
		/// It produces the prefix alone as the message.
		/// </summary>
		public SyncClientException() : base(m_baseMessage) {}

		/// <summary>
		/// Concatenating a null errorMessage yields the prefix alone, so a null argument does not
		/// throw here.
		/// </summary>
		public SyncClientException(string errorMessage) : base(m_baseMessage + errorMessage)
		{
			m_addedmessage = errorMessage;
		}

		/// <summary>
		/// The cause is kept as InnerException, while the message is just the prefix.
		/// </summary>
		public SyncClientException(Exception innerException) : base(m_baseMessage, innerException) {}

		public SyncClientException(string errorMessage, Exception innerException) : base(m_baseMessage + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}
	}

	/// <summary>
	/// For example, with no argument the message is "Sync Client Error.  Error retrieving the Sync
	/// ID's for this transaction.  ".
	/// </summary>
	public class GetSyncFileIDException : SyncClientException
	{
		/// <summary>
		/// This field is separate from the base class's private field of the same name. The base
		/// field receives the subclass sentence plus the caller's text, while this one gets only
		/// the caller's text.
		/// </summary>
		private string m_addedmessage = String.Empty;

		//Constructors
		public GetSyncFileIDException() : base("Error retrieving the Sync ID's for this transaction.  ") {}
		public GetSyncFileIDException(string errorMessage) : base("Error retrieving the Sync ID's for this transaction.  " + errorMessage)
		{
			m_addedmessage = errorMessage;
		}
		public GetSyncFileIDException(Exception innerException) : base("Error retrieving the Sync ID's for this transaction.  ", innerException) {}
		public GetSyncFileIDException(string errorMessage, Exception innerException) : base("Error retrieving the Sync ID's for this transaction.  " + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}
	}

	/// <summary>
	/// It carries the name of the file at fault in OffendingFile, alongside the message.
	/// </summary>
	public class CreateSyncTransactionException : SyncClientException
	{
		private string m_addedmessage = String.Empty;
		/// <summary>
		/// No constructor sets this, so it stays empty until a caller assigns OffendingFile after
		/// construction.
		/// </summary>
		private string m_offendingFile = String.Empty;

		//Constructors
		public CreateSyncTransactionException() : base("Error creating the Sync Transaction.  ") {}
		public CreateSyncTransactionException(string errorMessage) : base("Error creating the Sync Transaction.  " + errorMessage)
		{
			m_addedmessage = errorMessage;
		}
		public CreateSyncTransactionException(Exception innerException) : base("Error creating the Sync Transaction.  ", innerException) {}
		public CreateSyncTransactionException(string errorMessage, Exception innerException) : base("Error creating the Sync Transaction.  " + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}

		//Properties
		public string OffendingFile
		{
			get
			{
				return m_offendingFile;
			}
			set
			{
				m_offendingFile = value;
			}
		}
	}

	/// <summary>
	/// It follows the same pattern, and its own sentence sits between the base prefix and the
	/// caller's text.
	/// </summary>
	public class GetTotalBlocksToTransferException : SyncClientException
	{
		private string m_addedmessage = String.Empty;

		//Constructors
		public GetTotalBlocksToTransferException() : base("Error retrieving the Total Blocks to transfer.  ") {}
		public GetTotalBlocksToTransferException(string errorMessage) : base("Error retrieving the Total Blocks to transfer.  " + errorMessage)
		{
			m_addedmessage = errorMessage;
		}
		public GetTotalBlocksToTransferException(Exception innerException) : base("Error retrieving the Total Blocks to transfer.  ", innerException) {}
		public GetTotalBlocksToTransferException(string errorMessage, Exception innerException) : base("Error retrieving the Total Blocks to transfer.  " + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}

	}

	/// <summary>
	/// It composes the message the same way; see the example in the first comment.
	/// </summary>
	public class SyncLoginException : SyncClientException
	{
		private string m_addedmessage = String.Empty;

		//Constructors
		public SyncLoginException() : base("Error logging in to the Sync Server.  ") {}
		public SyncLoginException(string errorMessage) : base("Error logging in to the Sync Server.  " + errorMessage)
		{
			m_addedmessage = errorMessage;
		}		
		public SyncLoginException(Exception innerException) : base("Error logging in to the Sync Server.  ", innerException) {}
		public SyncLoginException(string errorMessage, Exception innerException) : base("Error logging in to the Sync Server.  " + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}
	}

	/// <summary>
	/// Like CreateSyncTransactionException, it adds a file-name property that is independent of the
	/// message.
	/// </summary>
	public class UnableToAcquireReadLockException : SyncClientException
	{
		private string m_addedmessage = String.Empty;
		/// <summary>
		/// This is set only through the FileName property and starts empty.
		/// </summary>
		private string m_fileName = String.Empty;

		//Constructors
		public UnableToAcquireReadLockException() : base("Unable to set ReadLock for the specified file.  ") {}
		public UnableToAcquireReadLockException(string errorMessage) : base("Unable to set ReadLock for the specified file.  " + errorMessage)
		{
			m_addedmessage = errorMessage;
		}		
		public UnableToAcquireReadLockException(Exception innerException) : base("Unable to set ReadLock for the specified file.  ", innerException) {}
		public UnableToAcquireReadLockException(string errorMessage, Exception innerException) : base("Unable to set ReadLock for the specified file.  " + errorMessage, innerException)
		{
			m_addedmessage = errorMessage;
		}

		//Properties
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

	}

	/// <summary>
	/// Thrown when the custom splash image named on the command line cannot be read. FilePath names
	/// the image.
	/// </summary>
	public class SyncCustomImageException : SyncClientException
	{
		private string m_filePath = String.Empty;

		//Constructors
		public SyncCustomImageException(Exception innerException) : base("Unable to load the custom splash image.  ", innerException) {}

		//Properties
		public string FilePath
		{
			get
			{
				return m_filePath;
			}
			set
			{
				m_filePath = value;
			}
		}
	}

	/// <summary>
	/// Thrown when the user name, the password or the application to run is missing.
	/// </summary>
	public class RequiredInformationException : SyncClientException
	{
		//Constructors
		public RequiredInformationException() : base("The user name, password and application to run are required.  ") {}
	}

	/// <summary>
	/// Thrown when a downloaded chunk does not add up to the checksum the server sent with it.
	/// </summary>
	public class IncorrectCheckSumException : SyncClientException
	{
		private string m_fileName = String.Empty;

		//Constructors
		public IncorrectCheckSumException() : base("The downloaded chunk does not match its checksum.  ") {}

		//Properties
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}
	}

	/// <summary>
	/// Thrown when the server sends no bytes for a chunk. SequenceNumber is the chunk's index.
	/// </summary>
	public class NullChunkDownloadedException : SyncClientException
	{
		private string m_fileName = String.Empty;
		private int m_sequenceNumber;

		//Constructors
		public NullChunkDownloadedException() : base("An empty chunk was downloaded.  ") {}

		//Properties
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public int SequenceNumber
		{
			get
			{
				return m_sequenceNumber;
			}
			set
			{
				m_sequenceNumber = value;
			}
		}
	}

	/// <summary>
	/// Thrown when the application to run after the update cannot be started.
	/// </summary>
	public class ErrorLaunchingApplicationException : SyncClientException
	{
		private string m_applicationPath = String.Empty;

		//Constructors
		public ErrorLaunchingApplicationException(Exception innerException) : base("Error launching the application.  ", innerException) {}

		//Properties
		public string ApplicationPath
		{
			get
			{
				return m_applicationPath;
			}
			set
			{
				m_applicationPath = value;
			}
		}
	}

	/// <summary>
	/// Thrown when the downloaded files cannot be committed into the application folder.
	/// </summary>
	public class UnableToCommitTransactionException : SyncClientException
	{
		//Constructors
		public UnableToCommitTransactionException(Exception innerException) : base("Unable to commit the Sync Transaction.  ", innerException) {}
	}

}
