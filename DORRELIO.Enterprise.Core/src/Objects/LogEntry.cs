/*
 * Records one log message with its time, source, application, action and method, plus a type and
 * severity that are kept consistent with each other. All constructors chain down to the full one,
 * which sets Type before Severity, so the severity passed in has the last word. Entries can be
 * turned into bytes with BinaryFormatter and read back. Reading goes through a binder that accepts
 * only the types an entry is built from.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DORRELIO.Enterprise.Core.Objects {
  [Serializable()]
  public class LogEntry {
    private Guid m_id;
    private DateTime m_dateLogged;
    private string m_message;
    private string m_source;
    private string m_application;
    private string m_action;
    private string m_method;

    private EntryType m_type;
    private EntrySeverity m_severity;

    #region Enum Types

    public enum EntrySeverity {
      Information,
      Trivial,
      Minor,
      Major,
      Critical
    }

    public enum EntryType {
      Information,
      Warning,
      Error
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Each shorter overload fills the rest with empty strings, DateTime.Now (local time) and
    /// Information for both type and severity.
    /// </summary>
    public LogEntry() : this(string.Empty) { }

    public LogEntry(string message) : this(DateTime.Now, message) { }

    public LogEntry(DateTime dateLogged, string message) : this(dateLogged, message, string.Empty, string.Empty) { }

    public LogEntry(DateTime dateLogged, string message, string source, string application) : this(dateLogged, message, source, application, string.Empty, string.Empty) { }

    public LogEntry(DateTime dateLogged, string message, string source, string application, string action, string method) : this(dateLogged, message, source, application, action, method, EntryType.Information, EntrySeverity.Information) { }

    /// <summary>
    /// An example of the ordering: type Error with severity Information first raises severity to
    /// Trivial, then the Information severity resets the type, giving Information/Information. Type
    /// Warning with severity Critical ends as Error/Critical.
    /// </summary>
    public LogEntry(DateTime dateLogged, string message, string source, string application, string action, string method, EntryType type, EntrySeverity severity) {
      this.DateLogged = dateLogged;
      this.Message = message;
      this.Source = source;
      this.Application = application;
      this.Action = action;
      this.Method = method;
      this.Type = type;
      this.Severity = severity;

      // The ID starts as Guid.Empty; nothing in this class assigns a different one.
      this.ID = Guid.Empty;
    }

    #endregion

    #region Public Member

    public Guid ID {
      get { return m_id; }
      set { m_id = value; }
    }

    public DateTime DateLogged {
      get { return m_dateLogged; }
      set { m_dateLogged = value; }
    }

    public string Message {
      get { return m_message; }
      set { m_message = value; }
    }

    public string Source {
      get { return m_source; }
      set { m_source = value; }
    }

    public string Application {
      get { return m_application; }
      set { m_application = value; }
    }

    public string Action {
      get { return m_action; }
      set { m_action = value; }
    }

    public string Method {
      get { return m_method; }
      set { m_method = value; }
    }

    /// <summary>
    /// Through this setter and Severity's, an Information type always pairs with Information
    /// severity, and Critical severity only ever pairs with type Error. For example, setting
    /// Warning while severity is Critical lowers it to Major. Setting Warning or Error while
    /// severity is Information raises it to Trivial.
    /// </summary>
    public LogEntry.EntryType Type {
      get { return m_type; }
      set {
        if (value == EntryType.Information) {
          m_severity = EntrySeverity.Information;
        } else if (value == EntryType.Warning) {
          if (m_severity == EntrySeverity.Information) {
            m_severity = EntrySeverity.Trivial;
          } else if (m_severity == EntrySeverity.Critical) {
            m_severity = EntrySeverity.Major;
          }
        } else {
          if (m_severity == EntrySeverity.Information) {
            m_severity = EntrySeverity.Trivial;
          }
        }

        m_type = value;
      }
    }

    /// <summary>
    /// Information forces type Information and Critical forces type Error. Any middle severity
    /// lifts an Information type to Warning and otherwise leaves Warning or Error as they are.
    /// </summary>
    public LogEntry.EntrySeverity Severity {
      get { return m_severity; }
      set {
        if (value == EntrySeverity.Information) {
          m_type = EntryType.Information;
        } else if (value == EntrySeverity.Critical) {
          m_type = EntryType.Error;
        } else {
          if (m_type == EntryType.Information) {
            m_type = EntryType.Warning;
          }
        }

        m_severity = value;
      }
    }

    #endregion

    #region static methods

    /// <summary>
    /// Given a LogEntry this function serializes the log entry to a
    /// byte array using BinaryFormatter
    /// </summary>
    /// <param name="logEntryToSerialize"></param>
    /// <returns>a byte array containing the logEntry</returns>
    public static byte[] Serialize(LogEntry logEntryToSerialize) {
      try {
        // The whole object graph is written to an in-memory stream and then copied out as an
        // array.
        MemoryStream memStream = new MemoryStream();

        BinaryFormatter binaryFormatter = new BinaryFormatter();

        binaryFormatter.Serialize(memStream, logEntryToSerialize);

        return memStream.ToArray();
      } catch (Exception serializeException) {
        throw serializeException;
      }
    }

    /// <summary>
    /// Given a byte array this function deserializes the object
    /// using BinaryFormatter and returns the LogEntry
    /// </summary>
    /// <param name="ByteArrayToDeserialize">Byte representation of serialized LogEntry</param>
    /// <returns>deserialized LogEntry</returns>
    public static LogEntry Deserialize(byte[] ByteArrayToDeserialize) {
      try {
        MemoryStream memStream = new MemoryStream(ByteArrayToDeserialize);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // The binder is consulted for each type named in the stream. Any type outside its list
        // ends deserialization with a SerializationException.
        binaryFormatter.Binder = new LogEntryBinder();

        memStream.Position = 0;

        // Because string is allowed, bytes holding only a string deserialize without error and
        // then fail this cast with InvalidCastException.
        LogEntry logEntry = (LogEntry)binaryFormatter.Deserialize(memStream);

        return logEntry;
      } catch (Exception deserializeException) {
        throw deserializeException;
      }
    }

    #endregion

    /// <summary>
    /// Restricts deserialization to the types a LogEntry is made of.
    /// </summary>
    private sealed class LogEntryBinder : SerializationBinder {
      /// <summary>
      /// Matches on the type's full name only; the assembly name passed in is not checked. The
      /// allowed list is rebuilt on every call.
      /// </summary>
      public override Type BindToType(string assemblyName, string typeName) {
        Type[] allowedTypes = new Type[] { typeof(LogEntry), typeof(EntryType), typeof(EntrySeverity), typeof(Guid), typeof(DateTime), typeof(string) };

        foreach (Type allowedType in allowedTypes) {
          if (allowedType.FullName == typeName)
            return allowedType;
        }

        throw new SerializationException(string.Format("Type {0} is not permitted in a serialized LogEntry.", typeName));
      }
    }
  }
}
