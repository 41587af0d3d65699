/*
 * Defines the error types this library throws, all derived from UpdateApplicationException. That
 * base prefixes every message with "Update Application Error.  ", and each subclass adds its own
 * sentence. A SyncLoginException therefore reads "Update Application Error.  Error logging in to
 * the Sync Server.  " plus any caller text. Every class offers the same four constructors: none,
 * message, inner exception, or both. Some add settable properties that the Update class fills
 * after construction to describe the failing input.
 */
using System;

namespace DORRELIO.Enterprise.Sync.ApplicationUpdate.Exceptions
{
    /// <summary>
    /// Catching this type catches every subclass below, since all of them pass their text through
    /// these constructors.
    /// </summary>
    public class UpdateApplicationException : System.ApplicationException
    {
        /// <summary>
        /// Holds only the caller's text, without the prefix. Being private, each subclass keeps its
        /// own separate copy.
        /// </summary>
        private string m_addedmessage = string.Empty;
        public UpdateApplicationException()
            : base("Update Application Error.  ")
        {
            return;
        }

        /// <summary>
        /// The prefix is followed by two spaces, so a caller's text reads as a separate sentence.
        /// </summary>
        public UpdateApplicationException(string errorMessage)
            : base("Update Application Error.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        /// <summary>
        /// This is the form Update uses when wrapping. The message is the prefix alone, and the
        /// details stay in InnerException.
        /// </summary>
        public UpdateApplicationException(System.Exception innerException)
            : base("Update Application Error.  ", innerException)
        {
            return;
        }
        /// <summary>
        /// Combines caller text and a cause. The stored text excludes the prefix, while Message
        /// includes it.
        /// </summary>
        public UpdateApplicationException(string errorMessage, System.Exception innerException)
            : base("Update Application Error.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
    }

    /// <summary>
    /// Thrown when copying FileIDs out of the server list fails, for example on a null list.
    /// </summary>
    public class GetSyncFileIDException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        public GetSyncFileIDException()
            : base("Error retrieving the Sync ID's for this transaction.  ")
        {
            return;
        }

        public GetSyncFileIDException(string errorMessage)
            : base("Error retrieving the Sync ID's for this transaction.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public GetSyncFileIDException(System.Exception innerException)
            : base("Error retrieving the Sync ID's for this transaction.  ", innerException)
        {
            return;
        }
        public GetSyncFileIDException(string errorMessage, System.Exception innerException)
            : base("Error retrieving the Sync ID's for this transaction.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
    }

    /// <summary>
    /// Wraps any failure in LoginToSync, including certificate, proxy URI and service errors.
    /// </summary>
    public class SyncLoginException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        public SyncLoginException()
            : base("Error logging in to the Sync Server.  ")
        {
            return;
        }

        public SyncLoginException(string errorMessage)
            : base("Error logging in to the Sync Server.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public SyncLoginException(System.Exception innerException)
            : base("Error logging in to the Sync Server.  ", innerException)
        {
            return;
        }
        public SyncLoginException(string errorMessage, System.Exception innerException)
            : base("Error logging in to the Sync Server.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
    }

    /// <summary>
    /// Outer error of QueryForUpdates. Its InnerException may itself be a SyncLoginException or a
    /// GetSyncFileIDException.
    /// </summary>
    public class UpdateQueryException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        public UpdateQueryException()
            : base("There was a problem processing the Update Query.  ")
        {
            return;
        }

        public UpdateQueryException(string errorMessage)
            : base("There was a problem processing the Update Query.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public UpdateQueryException(System.Exception innerException)
            : base("There was a problem processing the Update Query.  ", innerException)
        {
            return;
        }
        public UpdateQueryException(string errorMessage, System.Exception innerException)
            : base("There was a problem processing the Update Query.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
    }

    /// <summary>
    /// Raised by the UserName setter for any length other than 10. That setter then rethrows it
    /// inside an ApplicationException.
    /// </summary>
    public class UserNameInvalidException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_userName = string.Empty;
        public UserNameInvalidException()
            : base("There was a problem processing the specified UserName.  ")
        {
            return;
        }

        public UserNameInvalidException(string errorMessage)
            : base("There was a problem processing the specified UserName.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public UserNameInvalidException(System.Exception innerException)
            : base("There was a problem processing the specified UserName.  ", innerException)
        {
            return;
        }
        public UserNameInvalidException(string errorMessage, System.Exception innerException)
            : base("There was a problem processing the specified UserName.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        /// <summary>
        /// Holds the user name still stored, not the rejected value.
        /// </summary>
        public string UserName
        {
            get { return this.m_userName; }
            set { this.m_userName = value; }
        }
    }

    /// <summary>
    /// Raised by the Password setter for any length other than 16, and it reaches the caller
    /// unwrapped.
    /// </summary>
    public class PasswordInvalidException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_password = string.Empty;
        public PasswordInvalidException()
            : base("There was a problem processing the specified Password.  ")
        {
            return;
        }

        public PasswordInvalidException(string errorMessage)
            : base("There was a problem processing the specified Password.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public PasswordInvalidException(System.Exception innerException)
            : base("There was a problem processing the specified Password.  ", innerException)
        {
            return;
        }
        public PasswordInvalidException(string errorMessage, System.Exception innerException)
            : base("There was a problem processing the specified Password.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        /// <summary>
        /// Holds the value still stored at the moment of rejection, not the rejected one.
        /// </summary>
        public string Password
        {
            get { return this.m_password; }
            set { this.m_password = value; }
        }
    }

    /// <summary>
    /// Raised by PathToImage when the file is missing or cannot be loaded as a Bitmap. The cause is
    /// in InnerException.
    /// </summary>
    public class ImageFilePathInvalidException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_filePath = string.Empty;
        public ImageFilePathInvalidException()
            : base("There was a problem processing the specified Image file.  ")
        {
            return;
        }

        public ImageFilePathInvalidException(string errorMessage)
            : base("There was a problem processing the specified Image file.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public ImageFilePathInvalidException(System.Exception innerException)
            : base("There was a problem processing the specified Image file.  ", innerException)
        {
            return;
        }
        public ImageFilePathInvalidException(string errorMessage, System.Exception innerException)
            : base("There was a problem processing the specified Image file.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        /// <summary>
        /// Holds the previously accepted path, which is empty if none was accepted yet.
        /// </summary>
        public string FilePath
        {
            get { return this.m_filePath; }
            set { this.m_filePath = value; }
        }
    }

    /// <summary>
    /// ExtractFile raises this through the message constructor when the directory is "NotSet", and
    /// leaves FilePath empty.
    /// </summary>
    public class OutputDirectoryInvalidException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_filePath = string.Empty;
        public OutputDirectoryInvalidException()
            : base("There was a problem locating the specified Output Directory.  ")
        {
            return;
        }

        public OutputDirectoryInvalidException(string errorMessage)
            : base("There was a problem locating the specified Output Directory.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public OutputDirectoryInvalidException(System.Exception innerException)
            : base("There was a problem locating the specified Output Directory.  ", innerException)
        {
            return;
        }
        public OutputDirectoryInvalidException(string errorMessage, System.Exception innerException)
            : base("There was a problem locating the specified Output Directory.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        public string FilePath
        {
            get { return this.m_filePath; }
            set { this.m_filePath = value; }
        }
    }

    /// <summary>
    /// Wraps any other failure while writing an embedded resource to disk, for the helper libraries
    /// as well as the updater.
    /// </summary>
    public class UpdateFileExtractionException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_fileName = string.Empty;
        private string m_nameSpace = string.Empty;
        private string m_outputDirectory = string.Empty;
        public UpdateFileExtractionException()
            : base("There was a problem extracting the update exe from the manifest.  ")
        {
            return;
        }

        public UpdateFileExtractionException(string errorMessage)
            : base("There was a problem extracting the update exe from the manifest.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public UpdateFileExtractionException(System.Exception innerException)
            : base("There was a problem extracting the update exe from the manifest.  ", innerException)
        {
            return;
        }
        public UpdateFileExtractionException(string errorMessage, System.Exception innerException)
            : base("There was a problem extracting the update exe from the manifest.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        /// <summary>
        /// FileName, NameSpace and OutputDirectory receive the three ExtractFile arguments. The
        /// failing resource and target can then be read without parsing the message.
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }
        public string NameSpace
        {
            get { return this.m_nameSpace; }
            set { this.m_nameSpace = value; }
        }
        public string OutputDirectory
        {
            get { return this.m_outputDirectory; }
            set { this.m_outputDirectory = value; }
        }
    }

    /// <summary>
    /// Wraps failures of InsertLogEntry, including its login step.
    /// </summary>
    public class LogEntryException : UpdateApplicationException
    {
        private string m_addedmessage = string.Empty;
        private string m_param1 = string.Empty;
        private string m_param2 = string.Empty;
        public LogEntryException()
            : base("There was an error updating the activity log.  ")
        {
            return;
        }

        public LogEntryException(string errorMessage)
            : base("There was an error updating the activity log.  " + errorMessage)
        {
            this.m_addedmessage = errorMessage;
            return;
        }
        public LogEntryException(System.Exception innerException)
            : base("There was an error updating the activity log.  ", innerException)
        {
            return;
        }
        public LogEntryException(string errorMessage, System.Exception innerException)
            : base("There was an error updating the activity log.  " + errorMessage, innerException)
        {
            this.m_addedmessage = errorMessage;
            return;
        }

        /// <summary>
        /// Param1 and Param2 default to empty strings, and both are typed as string even though the
        /// log call takes an int first.
        /// </summary>
        public string Param1
        {
            get { return this.m_param1; }
            set { this.m_param1 = value; }
        }
        public string Param2
        {
            get { return this.m_param2; }
            set { this.m_param2 = value; }
        }
    }
}
