/*
 * One file of a SyncUpdateTransaction: the server's record of it, the temp file its download is
 * written to, and where it goes in the application folder.
 */
namespace DORRELIO.Enterprise.Sync
{
	using System;

	using SyncUpdate.SyncService;

	/// <summary>
	/// A SyncFile with the local paths that its download and commit use.
	/// </summary>
	public class SyncFileEx
	{
		private SyncFile m_file;
		private string m_targetPath;
		private string m_newTempPath;
		/// <summary>
		/// Where Commit moved the file it replaced; null when there was none.
		/// </summary>
		private string m_backupPath;
		private bool m_committed;

		public SyncFileEx(SyncFile file, string targetPath, string newTempPath)
		{
			m_file = file;
			m_targetPath = targetPath;
			m_newTempPath = newTempPath;
		}

		/// <summary>
		/// The server's record of the file.
		/// </summary>
		public SyncFile File
		{
			get
			{
				return m_file;
			}
		}

		/// <summary>
		/// The temp file the download is written to.
		/// </summary>
		public string NewTempPath
		{
			get
			{
				return m_newTempPath;
			}
		}

		/// <summary>
		/// Where the file goes in the application folder.
		/// </summary>
		public string TargetPath
		{
			get
			{
				return m_targetPath;
			}
		}

		internal string BackupPath
		{
			get
			{
				return m_backupPath;
			}
			set
			{
				m_backupPath = value;
			}
		}

		/// <summary>
		/// True once Commit has put the new file at TargetPath.
		/// </summary>
		internal bool Committed
		{
			get
			{
				return m_committed;
			}
			set
			{
				m_committed = value;
			}
		}
	}
}
