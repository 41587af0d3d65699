/*
 * Walks an SEntSet by position, starting before the first item; each read of Current builds the
 * entity through the set's indexer, and may return null for a row with no position. Count is
 * checked on every call, so the walk follows the set's current length.
 */
using System;
using System.Collections;

namespace DORRELIO.WelveNia.TM4 {

/// <summary>
/// The class performs the required IEnumerable functionality on
/// SEntSet objects
/// </summary>
public class SESEnum : IEnumerator {
    /// <summary>
    /// -1 means before the first item; Reset returns the enumerator to this state.
    /// </summary>
    int m_index;
    SEntSet m_eset;

    /// <summary>
    /// Create a new SESEnum object which enumerates all entities in
    /// the SEntSet provided
    /// </summary>
    /// <param name="eset">SEntSet to enumerate over</param>
    public SESEnum(SEntSet eset) {
        m_index = -1;
        m_eset = eset;
    }
    /// <summary>
    /// Reset the enumerated back to the beginning
    /// </summary>
    public void Reset() {
        m_index = -1;
    }
    /// <summary>
    /// Required by the IEnumerator interface
    /// </summary>
    public object Current {
        get {
            if (m_index < 0 || m_index >= m_eset.Count) {
                throw new InvalidOperationException();
            }
            // Each read builds a new TMEnt from the table.
            return m_eset[m_index];
        }
    }

    /// <summary>
    /// Required by the IEnumerator interface
    /// </summary>
    /// <returns>True if a next entity exists, else false</returns>
    public bool MoveNext() {
        // Once past the end, repeated calls keep returning false.
        this.m_index += 1;
        if (this.m_index >= m_eset.Count) {
            return false;
        }
        return true;
    }
} // end class

} // namespace
