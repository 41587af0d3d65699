/*
 * Holds an ordered list of FtrID values for one TMSQLLayer and reads everything else from that
 * layer's table, on demand, through the layer's shared connection. Sorting and prefix search ask
 * the database for FtrIDs in order or by match and map them back onto positions in this list.
 * Indexing, enumeration through SFSEnum and CopyTo each fetch a fresh TMFtr per access through
 * GetFtr; drawing goes through GetEnt. The IList members cannot change the list, but FtrNums
 * exposes the underlying ArrayList.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4 {
public class SFtrSet : TMFtrSet, IList, ICollection, IEnumerable, IDrawable {

/// <summary>
/// Boxed int FtrIDs in set order; duplicates are allowed.
/// </summary>
internal ArrayList m_ftrns;
TMSQLLayer m_db;

internal SFtrSet(TMSQLLayer db) {
	m_db = db;
	m_ftrns = new ArrayList();
}

/// <summary>
/// AddRange copies the elements, so the caller's array is not shared with the set.
/// </summary>
internal SFtrSet(TMSQLLayer db, int[] ftrns) {
	m_ftrns = new ArrayList();
	m_ftrns.AddRange(ftrns);
	m_db = db;
}

/// <summary>
/// Reference comparison: a set belongs only to the layer instance that made it.
/// </summary>
internal bool IsMine(TMSQLLayer db) {
	if (db == m_db) {
		return true;
	}
	return false;
}
/**
 * Sorts the FtrSet according to the given fields
 * @param fieldNames A CSV list of field names to sort by
 */
public void SortBy(string fieldNames) {
	// Reorders the set by reading every FtrID in the requested order and keeping those already in
	// the set. For example, the set [7,3,5] sorted by Label, where the labels order as 3, 5, 7,
	// becomes [3,5,7]. IDs not found in the table are dropped, and a duplicate in the set survives
	// once for each time its FtrID appears in the table.
	SqlCommand cmd = new SqlCommand("SELECT FtrID FROM [" + m_db.m_tableName + "] ORDER BY " + orderByClause(fieldNames), m_db.m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	int pos;
	ArrayList newList = new ArrayList(m_ftrns.Count);
	while (reader.Read()) {
		// IndexOf compares boxed ints by value. It is a linear search, so the cost grows with
		// table rows times set size.
		pos = m_ftrns.IndexOf(reader.GetInt32(0));
		if (pos >= 0) { 
			newList.Add((int)(m_ftrns[pos]));
		}
	}
	reader.Close();
	m_ftrns = newList;
}

/// <summary>
/// Rebuilds the ORDER BY text from checked parts, so only bracketed names from m_flds and the words
/// ASC or DESC reach the query. For example, "label desc, [FtrID]" becomes "[Label] DESC,[FtrID]".
/// An empty entry, as in "Label,", throws ArgumentException.
/// </summary>
string orderByClause(string fieldNames) {
	if (fieldNames == null) {
		throw new ArgumentNullException("fieldNames");
	}
	string[] parts = fieldNames.Split(',');
	string[] cols = new string[parts.Length];
	for (int i = 0; i < parts.Length; i++) {
		string[] tokens = parts[i].Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (tokens.Length < 1 || tokens.Length > 2) {
			throw new ArgumentException("Invalid sort field list", "fieldNames");
		}
		// Surrounding brackets are stripped so that "[Label]" is accepted; the name written into
		// the clause comes from m_flds, not from the input.
		int fn = m_db.GetFieldNumber(tokens[0].Trim('[', ']'));
		if (fn < 0) {
			throw new ArgumentException("Unknown sort field: " + tokens[0], "fieldNames");
		}
		cols[i] = "[" + m_db.m_flds[fn].Name + "]";
		if (tokens.Length == 2) {
			if (String.Compare(tokens[1], "ASC", true) == 0) {
				cols[i] += " ASC";
			}
			else if (String.Compare(tokens[1], "DESC", true) == 0) {
				cols[i] += " DESC";
			}
			else {
				throw new ArgumentException("Invalid sort direction: " + tokens[1], "fieldNames");
			}
		}
	}
	return String.Join(",", cols);
}

/**
 * Sorts the FtrSet according to the given field
 * @param FieldNum The index of the field to sort by, cannot be 0 (FtrN).
 */
public void SortBy(int FieldNum) {
	// A negative number is treated as 1 (Label), 0 sorts by FtrID, and a number past the last
	// field leaves the order unchanged.
	if (FieldNum < 0) {
		FieldNum = 1;
	}
	if (FieldNum >= m_db.m_flds.Length) {
		return;
	}
	SortBy(m_db.m_flds[FieldNum].Name);
}

/**
 * Searches a previously sorted FtrSet from the provided starting
 * point
 * @param scrollText The string to search for
 * @return The position in this FtrSet of the first matching feature.
 * If the string can not be found, then -1.
 */
public int Find(string scrollText) {
	// Returns the position in this set of a feature whose Label starts with scrollText, or -1 if
	// none does. The text is a parameter with % appended, so any % or _ it contains also act as
	// LIKE wildcards. The first matching row the server returns that is in the set decides the
	// result, which need not be the earliest position.
	int pos = -1;
	int ftrn;
	SqlCommand cmd = new SqlCommand("SELECT FtrID,Label FROM [" + m_db.m_tableName + "] WHERE Label LIKE @scrollText", m_db.m_sql);
	cmd.Parameters.AddWithValue("@scrollText", scrollText + "%");
	SqlDataReader reader = cmd.ExecuteReader();
	while (reader.Read()) {
		ftrn = reader.GetInt32(0);
		pos = m_ftrns.IndexOf(ftrn);
		if (pos >= 0) {
			break;
		}
	}
	reader.Close();
	return pos;
}

/**
 * Computes the real extents of the layer for all features in the FtrSet
 * @return The bounding rectangle (in Map coordinates)
 */
public MRect GetExtents() {
	// Scans the whole table and includes only rows in this set that have a position other than
	// (0,0); an empty set returns a new MRect untouched.
	SqlCommand cmd = new SqlCommand("SELECT FtrID,Latitude,Longitude FROM [" + m_db.m_tableName + "]", m_db.m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	int i;
	LLPoint ll;
	MPoint mc;
	MRect ext = new MRect();
	try {
	while (reader.Read()) {
		i = reader.GetInt32(0);
		int pos = m_ftrns.IndexOf(i);
		if (pos >= 0) {
			if (reader.IsDBNull(1) || reader.IsDBNull(2)) {
				continue;
			}
			ll = new LLPoint(reader.GetDouble(1), reader.GetDouble(2));
			if (ll.lat != 0.0 || ll.lon != 0.0) {
				mc = m_db.m_projection.LatLonToMap(ll);
				ext.Include(mc);
			}
		}
	}
	}
	finally {
		reader.Close();
	}
	return ext;
}

/**
 * Required by the TMFtrSet object
 */
public TMLayer ParentLayer {
	get {
		return m_db;
	}
}

/**
 * Required by the TMFtrSet object
 */
public void Close() {
}

/**
 * Required by TMFtrSet
 */
public ArrayList FtrNums {
	// The live list is returned: the layer's selection methods add to it, and any caller's changes
	// alter the set.
	get {
		return m_ftrns;
	}
}

/**
 * Required by IDrawable
 */
public void ExtExtents(ref MRect rect) {
	MRect r = GetExtents();
	if (r.IsEmpty()) {
		return;
	}
	rect.Include(r.bottomLeft);
	rect.Include(r.topRight);
}

/**
 * Draws the layer into the Graphics object
 * @param g The graphics object is which to draw
 * @param view Describes the linear transform from map to screen units
 * @param atts Drawing attributes which may effect drawing
 */
public void Draw(Graphics graph, TMView view, TMLayerAttributes atts) {
	for (int i = 0; i < m_ftrns.Count; i++) {
		// GetEnt returns null for a missing row or a row at (0,0), and such items are skipped.
		TMEnt e = m_db.GetEnt((int)m_ftrns[i]);
		if (e != null) {
			e.Draw(graph, view, atts);
		}
	}
}

/**
 * Required by IList
 */
public bool IsReadOnly {
	get {
		return true;
	}
}

/**
 * Required by IList
 */
public object this[int index] {
	get {
		// Each read runs a query and returns a new TMFtr, or null when the FtrID is no longer in
		// the table.
		if (index < 0 || index >= m_ftrns.Count) {
			throw new ArgumentOutOfRangeException();
		}
		return m_db.GetFtr((int)m_ftrns[index]);
	}
	set {
		throw new NotSupportedException();
	}
}

/**
 * Required by IList
 */
public void RemoveAt(int index) {
	throw new NotSupportedException();
}

/**
 * Required by IList
 */
public void Insert(int index, object value) {
	throw new NotSupportedException();
}

/**
 * Required by IList
 */
public void Remove(object value) {
	throw new NotSupportedException();
}

/**
 * Required by IList
 */
public bool Contains(object value) {
	if (IndexOf(value) >= 0) {
		return true;
	}
	return false;
}

/**
 * Required by IList
 */
public void Clear() {
	throw new NotSupportedException();
}

/**
 * Required by IList
 */
public int IndexOf(object value) {
	// Matches by feature number only and returns the first position found.
	if (!(value is TMFtr)) {
		return -1;
	}
	TMFtr f = (TMFtr)value;
	for (int i = 0; i < m_ftrns.Count; i++) {
		if (f.FtrNum == (int)m_ftrns[i]) {
			return i;
		}
	}
	return -1;
}

/**
 * Required by IList
 */
public int Add(object value) {
	throw new NotSupportedException();
}

/**
 * Required by IList
 */
public bool IsFixedSize {
	get {
		return true;
	}
}

/**
 * Required by ICollection
 */
public bool IsSynchronized {
	get {
		return false;
	}
}

/**
 * Required by ICollection
 */
public int Count {
	get {
		return m_ftrns.Count;
	}
}

/**
 * Required by ICollection
 */
public void CopyTo(Array array, int index) {
	// The checks run before any query. For example, with Count 3 and index 2 the array must have
	// length at least 5. Each element is then fetched from the database as it is copied.
	if (array == null) {
		throw new ArgumentNullException();
	}
	if (index < 0) {
		throw new ArgumentOutOfRangeException();
	}
	if (array.Length < index + Count) {
		throw new ArgumentException();
	}
	foreach (TMFtr f in this) {
		array.SetValue(f, index);
		index += 1;
	}
}
/**
 * Required by ICollection
 */
public object SyncRoot {
	get {
		return this;
	}
}

/**
 * Required by Enumerator
 */
public IEnumerator GetEnumerator() {
	return new SFSEnum(this);
}

} // class

} // namespace
