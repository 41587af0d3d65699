/*
 * Extends the session provider with lookups of sessions by remote IP address or host name.
 */
using System.Net;

using DORRELIO.Enterprise.Core.Collections;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface INetworkSessionDataProvider : ISessionDataProvider {
    SessionCollection GetSessionsByIPAddress(IPAddress ip);
    SessionCollection GetSessionsByHostname(string hostname);
  }
}
