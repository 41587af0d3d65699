/*
 * Walks an SFtrSet by position, starting before the first item, and fetches the feature from the
 * database each time Current is read, through the set's indexer. Count is read on every call
 * rather than captured, so the walk follows the set's length at that moment.
 */
using System;
using System.Collections;

namespace DORRELIO.WelveNia.TM4 {

/// <summary>
/// The class performs the required IEnumerable functionality on 
/// SFtrSet objects
/// </summary>
public class SFSEnum : IEnumerator {
    /// <summary>
    /// -1 means before the first item; MoveNext must be called once before Current.
    /// </summary>
    int m_index;
    SFtrSet m_fset;

    /// <summary>
    /// Create a new SFSEnum object which enumerates all features in
    /// the SFtrSet provided
    /// </summary>
    /// <param name="fset">SFtrSet to enumerate over</param>
    public SFSEnum(SFtrSet fset) {
        m_index = -1;
        m_fset = fset;
    }
    /// <summary>
    /// Resets the enumeration to the beginning
    /// </summary>
    public void Reset() {
        m_index = -1;
    }
    /// <summary>
    /// Required by the IEnumerator interface
    /// </summary>
    public object Current {
        get {
            if (m_index < 0 || m_index >= m_fset.Count) {
                throw new InvalidOperationException();
            }
            // Each read of Current runs a fresh query, so reading it twice returns two separate
            // TMFtr objects.
            return m_fset[m_index];
        }
    }

    /// <summary>
    /// Required by the IEnumerator interface
    /// </summary>
    /// <returns>True if a next feature exists, else false</returns>
    public bool MoveNext() {
        // After the end, further calls keep advancing the index and keep returning false.
        this.m_index += 1;
        if (this.m_index >= m_fset.Count) {
            return false;
        }
        return true;
    }
} // end class

} // namespace
