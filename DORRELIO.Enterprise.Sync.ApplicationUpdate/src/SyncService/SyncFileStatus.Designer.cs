using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://sync.example/SyncService")]
    public enum SyncFileStatus
    {

        /// <remarks/>
        NoLocks,

        /// <remarks/>
        ReadLock,

        /// <remarks/>
        WriteLock,
    }
}
