/*
 * Adds lookup of sessions by referrer to the network session provider.
 */
using DORRELIO.Enterprise.Core.Collections;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface IWebSessionDataProvider : INetworkSessionDataProvider {
    SessionCollection GetSessionsByReferrer(string referrer);
  }
}
