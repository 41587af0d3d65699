/*
 * Contract for a store of log entries, with the calls Initialize, Clear and Close. It fetches one
 * entry by its Guid or lists entries by application, date range, severity or type. It writes a
 * plain message, one entry or a whole collection.
 */
using System;

using DORRELIO.Enterprise.Core.Collections;
using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Interfaces {
  public interface ILogEntryProvider {
    void Initialize();

    void Clear(bool archiveExistingEntries);
    void Close();

    LogEntry GetLogEntry(Guid logEntryID);

    LogEntryCollection GetLogEntries();
    LogEntryCollection GetLogEntries(string applicationName);
    LogEntryCollection GetLogEntries(DateTime beginRange, DateTime endRange);
    LogEntryCollection GetLogEntries(LogEntry.EntrySeverity entrySeverity);
    LogEntryCollection GetLogEntries(LogEntry.EntryType entryType);

    void WriteLogEntry(string logMessageToWrite);
    void WriteLogEntry(LogEntry logEntryToWrite);
    void WriteLogEntry(LogEntryCollection logEntriesToWrite);
  }
}
