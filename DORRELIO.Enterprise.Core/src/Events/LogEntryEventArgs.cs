/*
 * Event data wrapping a LogEntry, built either from a message alone or from the values of an
 * existing entry.
 */
using System;
using DORRELIO.Enterprise.Core.Objects;

namespace DORRELIO.Enterprise.Core.Events
{
	public class LogEntryEventArgs : EventArgs
	{
		private LogEntry m_logEntry;

		public LogEntryEventArgs(string logMessage)
		{
			this.m_logEntry = new LogEntry(logMessage);
		}

        public LogEntryEventArgs(LogEntry logEntry)
        {
            // Builds a new LogEntry from the given entry's eight values instead of keeping its
            // reference. The LogEntry setter, by contrast, stores whatever reference it is given,
            // and a null logEntry here throws NullReferenceException.
            this.m_logEntry = new LogEntry(logEntry.DateLogged, logEntry.Message, logEntry.Source, logEntry.Application, 
                logEntry.Action, logEntry.Method, logEntry.Type, logEntry.Severity);
        }

		public LogEntry LogEntry
		{
			get
			{
				return m_logEntry;
			}
			set
			{
				m_logEntry = value;
			}
		}
	}
}
