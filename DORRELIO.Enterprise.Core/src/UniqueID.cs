/*
 * Holds one identifier that may be a Guid, an Int32, an Int64 or a string, with unset slots marked
 * by Guid.Empty, -1 and an empty string. Every typed setter clears the other three, so at most one
 * slot is in use at a time. ToString, Equals and GetHashCode all work from the printed value.
 * XmlValue and Parse add a one-letter prefix (G, L, I, S) so the kind survives a round trip
 * through text.
 */
using System;
using System.Xml.Serialization;

namespace DORRELIO.Enterprise.Core {
  /// <summary>
  /// Selects from a number of possible values to uniquely identify any object instance within the core.
  /// </summary>
  [Serializable()]
  public sealed class UniqueID : ICloneable {
    private Guid m_guidId;
    private int m_intId;
    private long m_longId;
    private string m_stringId;

    /// <summary>
    /// Initializes a blank UniqueID object.
    /// </summary>
    /// <remarks>Default object for serialization.</remarks>
    public UniqueID() {
      this.Clear();
    }

    /// <summary>
    /// Initializes a UniqueID object with a GUID value.
    /// </summary>
    /// <param name="id">The GUID value as an identifier.</param>
    public UniqueID(Guid id) {
      // Every constructor clears first and then sets one slot, leaving the other three at their
      // unset markers.
      this.Clear();
      this.GuidID = id;
    }

    /// <summary>
    /// Initializes a UniqueID object with an Int32 value.
    /// </summary>
    /// <param name="id">The Int32 value as an identifier.</param>
    public UniqueID(int id) {
      this.Clear();
      this.IntID = id;
    }

    /// <summary>
    /// Initializes a UniqueID object with an Int64 value.
    /// </summary>
    /// <param name="id">The Int64 value as an identifier.</param>
    public UniqueID(long id) {
      this.Clear();
      this.LongID = id;
    }

    /// <summary>
    /// Initialzes a UniqueID object with a String value.
    /// </summary>
    /// <param name="id">The String value as an identifier.</param>
    public UniqueID(string id) {
      this.Clear();
      this.StringID = id;
    }

    /// <summary>
    /// Sets the UniqueID object to its' default state.
    /// </summary>
    public void Clear() {
      // -1 marks both numeric slots as unset, so an IntID or LongID of -1 is read as no value by
      // ToString, XmlValue and Clone.
      m_guidId = Guid.Empty;
      m_intId = -1;
      m_longId = -1;
      m_stringId = string.Empty;
    }

    public override string ToString() {

      string id = string.Empty;

      // Checks the slots in the order Guid, Int32, Int64, string. With every slot unset, the
      // result is the empty string.
      if (m_guidId != Guid.Empty)
        id = m_guidId.ToString();
      else {
        if (m_intId != -1)
          id = m_intId.ToString();
        else if (m_longId != -1)
          id = m_longId.ToString();
        else
          id = m_stringId;
      }

      return id;
    }

    public override bool Equals(object obj) {
      try {
        // A null argument passes the cast but fails on compare.ToString(), and a non-UniqueID
        // fails the cast; both land in the catch and return false. Equality is by printed value,
        // so UniqueID(5), UniqueID(5L) and UniqueID("5") are all equal.
        UniqueID compare = (UniqueID)obj;

        return (this.ToString() == compare.ToString());
      } catch {
        return false;
      }
    }

    public override int GetHashCode() {
      // Hashes the same string that Equals compares, so equal ids hash alike. The null branch is
      // reached only when StringID was set to null.
      string id = this.ToString();

      return (id == null) ? 0 : id.GetHashCode();
    }

    /// <summary>
    /// Converts a string into a properly formatted UniqueID object.
    /// </summary>
    /// <param name="uniqueIDString">The string to be converted.</param>
    /// <returns>A UniqueID object representing the string.</returns>
    public static UniqueID Parse(string uniqueIDString) {

      UniqueID uniqueID = null;

      try {
        // The first character picks the kind and the rest is the value: "I42" gives IntID 42,
        // "L42" gives LongID 42, and "G" plus a Guid string gives a GuidID. Any other first
        // letter, S included, is dropped and the rest becomes StringID, so "Sabc" gives "abc".
        string prefix = uniqueIDString.Substring(0, 1);
        string id = uniqueIDString.Substring(1);

        switch (prefix) {
          case "I":
            uniqueID = new UniqueID(Convert.ToInt32(id));
            break;
          case "L":
            uniqueID = new UniqueID(Convert.ToInt64(id));
            break;
          case "G":
            uniqueID = new UniqueID(new Guid(id));
            break;
          default:
            uniqueID = new UniqueID(id);
            break;
        }
      } catch (Exception exception) {
        // A null or empty input, a number out of range or a malformed Guid all arrive here and are
        // rethrown wrapped, with the original as the inner exception.
        throw new Exception("Unable to parse incoming UniqueID string.", exception);
      }

      return uniqueID;
    }

    /// <summary>
    /// Gets or sets the GUID identifier value for this UniqueID object, while clearing
    /// all other identifiers.
    /// </summary>
    [XmlIgnore()]
    public Guid GuidID {
      get { return m_guidId; }
      set {
        m_guidId = value;
        m_stringId = string.Empty;
        m_longId = -1;
        m_intId = -1;
      }
    }

    /// <summary>
    /// Gets or sets the Int32 identifier value for this UniqueID object, while clearing
    /// all other identifiers.
    /// </summary>
    [XmlIgnore()]
    public int IntID {
      get { return m_intId; }
      set {
        m_intId = value;
        m_stringId = string.Empty;
        m_longId = -1;
        m_guidId = Guid.Empty;
      }
    }

    /// <summary>
    /// Gets or sets the Int64 identifier value for this UniqueID object, while clearing
    /// all other identifiers.
    /// </summary>
    [XmlIgnore()]
    public long LongID {
      get { return m_longId; }
      set {
        m_longId = value;
        m_stringId = string.Empty;
        m_intId = -1;
        m_guidId = Guid.Empty;
      }
    }

    /// <summary>
    /// Gets or sets the String identifier value for this UniqueID object, while clearing
    /// all other identifiers.
    /// </summary>
    [XmlIgnore()]
    public string StringID {
      get { return m_stringId; }
      set {
        m_stringId = value;
        m_longId = -1;
        m_intId = -1;
        m_guidId = Guid.Empty;
      }
    }

    /// <summary>
    /// Gets or set the Xml value representation of the UniqueID.
    /// </summary>
    public string XmlValue {
      // Because the four typed properties carry XmlIgnore, this prefixed string is what XML
      // serialization writes and reads. For example, a set GuidID gives "G" followed by the Guid
      // in its default hyphenated form, and an all-unset id gives "S" alone.
      get {
        if (this.GuidID != Guid.Empty)
          return string.Format("G{0}", this.GuidID);
        else if (this.LongID != -1)
          return string.Format("L{0}", this.LongID);
        else if (this.IntID != -1)
          return string.Format("I{0}", this.IntID);
        else
          return string.Format("S{0}", this.StringID);
      }
      set {
        try {
          // Follows the same prefix rules as Parse, but updates this instance in place through the
          // typed setters, which clear the other slots.
          string prefix = value.Substring(0, 1);
          string id = value.Substring(1);

          switch (prefix) {
            case "I":
              this.IntID = Convert.ToInt32(id);
              break;
            case "L":
              this.LongID = Convert.ToInt64(id);
              break;
            case "G":
              this.GuidID = new Guid(id);
              break;
            default:
              this.StringID = id;
              break;
          }
        } catch (Exception exception) {
          throw new Exception("Unable to parse the UniqueID XmlValue string.", exception);
        }
      }
    }

    #region ICloneable Members

    public object Clone() {
      // Rebuilds from whichever slot is set, checking Guid, Int32, Int64, then string. An
      // all-unset id clones to a blank UniqueID.
      if (!m_guidId.Equals(Guid.Empty))
        return new UniqueID(new Guid(m_guidId.ToString()));
      else if (m_intId != -1)
        return new UniqueID(m_intId);
      else if (m_longId != -1)
        return new UniqueID(m_longId);
      else if (m_stringId != string.Empty)
        return new UniqueID(m_stringId);
      else
        return new UniqueID();
    }

    #endregion
  }
}
