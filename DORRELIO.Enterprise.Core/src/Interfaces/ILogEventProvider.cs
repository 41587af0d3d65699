/*
 * Exposes the WriteLogItem event, which uses the LogEntryEventRaised handler signature.
 */
using DORRELIO.Enterprise.Core.Events;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ILogEventProvider {
    event LogEntryEventRaised WriteLogItem;
  }
}
