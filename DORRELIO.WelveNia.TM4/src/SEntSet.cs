/*
 * Holds FtrIDs from one TMSQLLayer that also serve as entity numbers, since each feature has one
 * point entity. The indexer, enumeration through SESEnum and CopyTo build each TMEnt on demand
 * with GetEnt, which returns null for a missing row or one at (0,0). The layer's selection methods
 * fill the list through the internal FtrNums, and the IList members cannot change it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4 {
public class SEntSet : TMEntSet, IList, ICollection, IEnumerable, IDrawable {

/// <summary>
/// Boxed int FtrIDs in the order they were added; the layer's radius and rectangle selections add
/// them in table order.
/// </summary>
internal ArrayList m_ftrns;
TMSQLLayer m_db;

internal bool IsMine(TMSQLLayer db) {
	if (db == m_db) {
		return true;
	}
	return false;
}


/// <summary>
/// Returns the live list so the layer's selection methods can append matches to it directly.
/// </summary>
internal ArrayList FtrNums {
	get {
		return m_ftrns;
	}
}

public SEntSet(TMSQLLayer db) {
	m_db = db;
	m_ftrns = new ArrayList();
}

/// <summary>
/// The array's elements are copied, so the caller's array is not shared with the set.
/// </summary>
public SEntSet(TMSQLLayer db, int[] ftrns) {
	m_db = db;
	m_ftrns = new ArrayList();
	m_ftrns.AddRange(ftrns);
}

/**
 * Computes the real extents of the layer for all features in the EntSet
 * @return The bounding rectangle (in Map coordinates)
 */
public MRect GetExtents() {
	// Same scan as SFtrSet.GetExtents: the whole table is read, and only member rows not at (0,0)
	// widen the extent.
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
	} finally {
		reader.Close();
		cmd.Dispose();
	}
	return ext;
}

/**
 * Required by the TMEntSet object
 */
public TMLayer ParentLayer {
	get {
		return m_db;
	}
}

/**
 * Required by the TMEntSet object
 */
public void Close() {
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
		// Entities are rebuilt from the table on every draw; null ones are skipped.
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
		if (index < 0 || index >= m_ftrns.Count) {
			throw new ArgumentOutOfRangeException();
		}
		// May return null, because GetEnt returns null for a missing row or a point at (0,0).
		return m_db.GetEnt((int)m_ftrns[index]);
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
	// Entities are matched by FtrNum, which equals their entity number here.
	if (!(value is TMEnt)) {
		return -1;
	}
	TMEnt e = (TMEnt)value;
	for (int i = 0; i < m_ftrns.Count; i++) {
		if (e.FtrNum == (int)m_ftrns[i]) {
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
	if (array == null) {
		throw new ArgumentNullException();
	}
	if (index < 0) {
		throw new ArgumentOutOfRangeException();
	}
	// Elements come from the indexer and may be null; the array must accept TMEnt values.
	if (array.Length < index + Count) {
		throw new ArgumentException();
	}
	foreach (TMEnt e in this) {
		array.SetValue(e, index);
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
	return new SESEnum(this);
}

} // class

} // namespace
