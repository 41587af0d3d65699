/*
 * Puts the files of one sync update in place as a unit. Add gives each file a temp file that the
 * download is written to; Commit moves each temp file over its target in the application folder,
 * keeping the file it replaces and stamping the server's write time on the new one; Rollback
 * removes what Commit placed and puts the kept files back.
 */
namespace DORRELIO.Enterprise.Sync
{
	using System;
	using System.Collections;
	using System.IO;

	using SyncUpdate.SyncService;

	/// <summary>
	/// The files that one update replaces or adds, committed or rolled back together.
	/// </summary>
	public class SyncUpdateTransaction
	{
		/// <summary>
		/// The SyncFileEx of each added file, in the order they were added.
		/// </summary>
		private ArrayList m_fileList = new ArrayList();

		/// <summary>
		/// Adds a file to download into a new temp file and to commit to targetPath.
		/// </summary>
		/// <param name="file">The server's record of the file.</param>
		/// <param name="targetPath">Where the file goes in the application folder.</param>
		public void Add(SyncFile file, string targetPath)
		{
			m_fileList.Add(new SyncFileEx(file, targetPath, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
		}

		/// <summary>
		/// Moves each downloaded temp file over its target. A target that exists is moved aside
		/// first, so that Rollback can put it back. The new file takes the server's write time, so
		/// the next query finds it current.
		/// </summary>
		public void Commit()
		{
			foreach (SyncFileEx file in m_fileList)
			{
				string directory = Path.GetDirectoryName(file.TargetPath);
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				if (File.Exists(file.TargetPath))
				{
					file.BackupPath = file.NewTempPath + ".old";
					File.Move(file.TargetPath, file.BackupPath);
				}

				File.Move(file.NewTempPath, file.TargetPath);
				file.Committed = true;

				if (file.File.ModifyDate > DateTime.MinValue)
				{
					File.SetLastWriteTimeUtc(file.TargetPath, file.File.ModifyDate);
				}
			}
		}

		/// <summary>
		/// Undoes Commit, last file first: removes each file it placed, restores each file it moved
		/// aside, and deletes the temp files.
		/// </summary>
		public void Rollback()
		{
			for (int i = m_fileList.Count - 1; i >= 0; i--)
			{
				SyncFileEx file = (SyncFileEx)m_fileList[i];

				if (file.Committed)
				{
					File.Delete(file.TargetPath);
					file.Committed = false;
				}

				if ((file.BackupPath != null) && File.Exists(file.BackupPath))
				{
					File.Move(file.BackupPath, file.TargetPath);
					file.BackupPath = null;
				}

				if (File.Exists(file.NewTempPath))
				{
					File.Delete(file.NewTempPath);
				}
			}
		}

		/// <summary>
		/// The SyncFileEx of each file in the transaction.
		/// </summary>
		public ArrayList FileList
		{
			get
			{
				return m_fileList;
			}
		}
	}
}
