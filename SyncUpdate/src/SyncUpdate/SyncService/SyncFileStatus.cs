/*
 * The lock state the sync service reports for a file; BeginFileDownload answers ReadLock.
 */
namespace SyncUpdate.SyncService
{
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sync2.syncvendor.example/SyncService")]
	public enum SyncFileStatus
	{
		NoLocks,
		ReadLock,
		WriteLock,
	}
}
