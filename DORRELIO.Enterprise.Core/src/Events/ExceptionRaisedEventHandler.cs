/*
 * Declares handler signatures for raised log-entry events and raised exceptions.
 */
namespace DORRELIO.Enterprise.Core.Events {
  public delegate void LogEntryEventRaised(object sender, LogEntryEventArgs args);
  public delegate void ExceptionRaisedEventHandler(object sender, ExceptionRaisedEventArgs e);
}
