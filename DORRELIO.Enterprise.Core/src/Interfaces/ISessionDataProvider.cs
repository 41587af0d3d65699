/*
 * Provider contract for sessions: fetch one by UniqueID, or list all of them or those in a created
 * or last-updated date range. Sessions can be created, updated, deleted or terminated;
 * CreateSession returns a UniqueID. ApplicationID can be read and set on the provider.
 */
using System;
using DORRELIO.Enterprise.Core.Collections;
using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ISessionDataProvider : IDataProviderBase {
    Session GetSession(UniqueID id);
    SessionCollection GetSessions();
    SessionCollection GetSessionsByDateCreated(DateTime createdFrom, DateTime createdTo);
    SessionCollection GetSessionsByActivityDate(DateTime updatedFrom, DateTime updatedTo);

    UniqueID CreateSession(Session session);
    void UpdateSession(Session session);
    void DeleteSession(Session session);
    void TerminateSession(Session session);

    UniqueID ApplicationID { get; set; }
  }
}
