/*
 * Serves a read-only layer of point features from one SQL Server table over a single connection.
 * The constructor opens that connection and keeps it in m_sql until Close. Every query goes
 * through it, including those run by SFtrSet and SEntSet through the internal m_tableName, m_sql,
 * m_flds and m_projection fields, so Close must come after all other use. Feature numbers are the
 * table's FtrID values, and each feature has one point entity whose number equals its FtrID.
 * Selection methods read FtrID, Latitude and Longitude for every row, project each point to map
 * coordinates and filter in memory. A row at latitude 0 and longitude 0 is treated as having no
 * position; every editing member throws.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;

namespace DORRELIO.WelveNia.TM4 {
/// <summary>
/// Items of the sets this layer returns are read from the table on each access, so they reflect the
/// table at that moment rather than at selection time.
/// </summary>
public class TMSQLLayer : TMLayer, IDrawable {

/// <summary>
/// Joined with each row's Icon value in Draw, and returned unchanged by GetProperty for the
/// DataDirectory tag.
/// </summary>
string m_dataDirectory;
/// <summary>
/// Fixed schema built by setupFields; a field's index in this array is its field number for
/// GetFieldNumber, GetFieldDef and SFtrSet sorting.
/// </summary>
internal TMFieldDef[] m_flds;
internal TMProjection m_projection;
/// <summary>
/// The one connection shared by this layer and its sets; it becomes null after Close.
/// </summary>
internal SqlConnection m_sql;
/// <summary>
/// Placed between square brackets in every query built here and in SFtrSet and SEntSet.
/// </summary>
internal string m_tableName;

/**
 * Constructor
 * @param connectionString The ADO.NET connection string to the database
 * @param tableName The table name in the database which holds the point data.  Expected table
 * layout is same as TM4.2
 * @param iconDirectory Directory to prepend the Icon name in the Icon column of the database
 * @param projection The layer's projection object
 * 
 */
public TMSQLLayer(string connectionString, string tableName, string iconDirectory, TMProjection projection) {
	m_projection = projection;
	m_dataDirectory = iconDirectory;
	m_tableName = tableName;
	setupFields();
	m_sql = new SqlConnection(connectionString);
	// A failed open surfaces as an exception, either from Open itself or from the state check
	// below, so a constructed layer always starts with an open connection.
	m_sql.Open();
	if (m_sql.State != ConnectionState.Open) {
		throw new Exception("Error connecting to SQL Server");
	}
}

void setupFields() {
	// The order here matches the order in which readFtr fills each feature's values, so field
	// number N is also value index N. For example, field 2 is Latitude and holds a Double.
	m_flds = new TMFieldDef[7];
	m_flds[0] = new TMFieldDef();
	m_flds[0].Name = "FtrID";
	m_flds[0].DataType = typeof(Int32);
	m_flds[1] = new TMFieldDef();
	m_flds[1].Name = "Label";
	m_flds[1].DataType = typeof(String);
	m_flds[2] = new TMFieldDef();
	m_flds[2].Name = "Latitude";
	m_flds[2].DataType = typeof(Double);
	m_flds[3] = new TMFieldDef();
	m_flds[3].Name = "Longitude";
	m_flds[3].DataType = typeof(Double);
	m_flds[4] = new TMFieldDef();
	m_flds[4].Name = "Description";
	m_flds[4].DataType = typeof(String);
	m_flds[5] = new TMFieldDef();
	m_flds[5].Name = "Icon";
	m_flds[5].DataType = typeof(String);
	m_flds[6] = new TMFieldDef();
	m_flds[6].Name = "Color";
	m_flds[6].DataType = typeof(String);
}

/**
 * Closes the DB connection
 */
public void Close() {
	// A second call does nothing, because m_sql is already null; after that, any query made
	// through this layer or its sets has no connection to run on.
	if (m_sql != null) {
		m_sql.Close();
	}
	m_sql = null;
}

/**
 * Temporary - do not use.  May be subsumed into TMLayer class.
 */
public void Import(TMLayer srcLayer, string[] fieldMap) {
	Import(srcLayer, fieldMap, false);
}

/**
 * Temporary - do not use.  May be subsumed into TMLayer class.
 */
public void Import(TMLayer srcLayer, string[] fieldMap, bool combineDuplicateFtrs) {
}

/**
 * Returns the current value of a layer property
 * @param tag Name of the property.  Supported properties include: ShortLabelFormat,
 * LongLabelFormat and DataDirectory
 * @return Current value of property.
 */
public string GetProperty(string tag) {
	// Tags are compared without regard to case, so "datadirectory" also matches. Both label
	// formats are the fixed text "[Label]", and an unknown tag returns an empty string rather than
	// null.
	if (String.Compare(tag, "ShortLabelFormat", true) == 0) return "[Label]";
	if (String.Compare(tag, "LongLabelFormat", true) == 0) return "[Label]";
	if (String.Compare(tag, "DataDirectory", true) == 0) return m_dataDirectory;
	return "";
}

/**
 * Sets the provided layer property
 * @param tag Name of the property
 * @param val Value of the property
 */
public void SetProperty(string tag, string val) {
	// Every mutating member of this layer throws this same exception, so callers must treat the
	// layer as read only.
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Inserts the given Ftr into the layer
 * @param f PRovides the feature to be inserted.
 * @return True if the insert succeeds, else false.
 */
public bool InsertFtr(ref TMFtr f) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Returns the Ftr object identified by the provided ftrn
 * @param ftrn The Ftr to include in the Ent.  This is the key to the field with
 * the field name FtrID in the database table.
 * @return A copy of the record in the database table
 */
public TMFtr GetFtr(int ftrn) {
	// ftrn is an int, so its text is only digits and an optional minus sign. readFtr reads columns
	// by name, so the order of columns in the table does not matter.
	SqlCommand cmd = new SqlCommand("select * from [" + m_tableName + "] where FtrID=" + ftrn.ToString(), m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	// No matching row gives null. If FtrID were repeated, only the first row returned would be
	// used.
	if (!reader.Read()) {
		reader.Close();
		return null;
	}
	TMFtr f;
	// An open reader blocks other commands on the same connection, so it is closed on both paths
	// before returning.
	try {
		f = readFtr(reader);
	}
	finally {
		reader.Close();
	}
	return f;
}

/// <summary>
/// Builds the single point entity for a feature. Its Geometry is a two-item array: the projected
/// MPoint followed by 0.0. Returns null when there is no row, and also when the row sits at (0,0).
/// For example, a row with Latitude 0 and Longitude 0 is found by GetFtr but still yields null
/// here.
/// </summary>
internal TMEnt GetEnt(int ftrn) {
	TMFtr f = GetFtr(ftrn);
	if (f == null) {
		return null;
	}
	TMEnt e = new TMEnt();
	e.ParentLayer = this;
	e.EntNum = ftrn;
	e.FtrNum = ftrn;			// Only one Ent per Ftr
	e.EntType = EntTypes.Symbol;
	e.Geometry = new object[2];
	// readFtr stores both coordinates as Double, which the casts unbox.
	LLPoint ll = new LLPoint((double)f["Latitude"], (double)f["Longitude"]);
	// Matches the selection methods, which also skip (0,0); such a feature can be selected by
	// number but has no entity.
	if (ll.lat == 0.0 && ll.lon == 0.0) {
		return null;
	}
	((object[])e.Geometry)[0] = m_projection.LatLonToMap(ll);
	((object[])e.Geometry)[1] = 0.0;
	return e;
}

/**
 * Returns the entity having the given Ent number
 * @param entn The Ent number to return
 * @return The new Ent object if successful, else null
 */
public TMEnt GetEntity(long entn) {
	// The long is narrowed to int because entity numbers are FtrID values.
	return GetEnt((int)entn);
}

/**
 * Returns the parent Ftr of the given Ent 
 * @param ent The ent for which to find the ftr
 * @return Returns the Ftr object if successful, else null. 
 */
public TMFtr GetParent(TMEnt ent) {
	// The entity's FtrNum is its FtrID, so this is a fresh read by that key and returns a new
	// TMFtr on every call.
	return GetFtr(ent.FtrNum);
}

/// <summary>
/// Fills the seven values in field-number order and uses FtrID as the feature number. GetString and
/// GetDouble throw on a NULL column, so every one of these columns must be non-null for GetFtr to
/// return a feature.
/// </summary>
TMFtr readFtr(SqlDataReader reader) {
	object[] fld = new object[7];
	fld[0] = reader.GetInt32(reader.GetOrdinal("FtrID"));
	fld[1] = reader.GetString(reader.GetOrdinal("Label"));
	fld[2] = reader.GetDouble(reader.GetOrdinal("Latitude"));
	fld[3] = reader.GetDouble(reader.GetOrdinal("Longitude"));
	fld[4] = reader.GetString(reader.GetOrdinal("Description"));
	fld[5] = reader.GetString(reader.GetOrdinal("Icon"));
	fld[6] = reader.GetString(reader.GetOrdinal("Color"));
	return new TMFtr(this, fld, (int)fld[0]);
}

/**
 * Required by IDrawable
 */
public object BaseObject {
	get { return this; }
}

/**
 * Required by IDrawable
 */
public string DataFormat {
	get { return "SQLLayer"; }
}

/**
 * Returns the list of TMFieldDef objects that describe the feature attribute fields in
 * the layer.  Call this method once and cache the results.  The FieldNumber property of
 * this object is used to identify the field.
 * @return An array of TMFieldDef objects describing the fields of this layer.
 */
public TMFieldDef[] GetFieldDefs() {
	// The internal array itself is returned, so changes a caller makes to it change this layer's
	// field definitions.
	return m_flds;
}

/**
 * Returns the Field Definition object with the given field number
 * @param fieldNumer The field number of the TMFieldDef object.
 * @return The field's definition
 */
public TMFieldDef GetFieldDef(int fieldNumber) {
	// Valid numbers are 0 to 6; any other number throws IndexOutOfRangeException from the array.
	return m_flds[fieldNumber];
}

/**
 * Deletes the given Ent number
 * @param entn The Ent number to remove
 * @return The number of Ents removed
 */
public int DeleteEntity(long entn) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Updates the Ftr (partially updates the Ent in the file) in the Undo / Redo lists.
 * @param e The Ftr to update.  This uses Ftr.EntNum to identify the Ent.  The
 * Ent's attributes are updated while the geometry is not.  To update the geometry as well
 * ealso call Ent.Update().
 * @return True if the update succeeds, else false. 
 */
public bool UpdateFtr(ref TMFtr f) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Returns the extents of the entire layer
 * @return The layer's extents
 */
public MRect GetExtents() {
	// Runs two full-table queries: one to collect every FtrID, then the set's GetExtents, which
	// scans the table again for coordinates.
	TMFtrSet Ftrs = SelectAllFtrs();
	return Ftrs.GetExtents();
}

/**
 * Returns the feature attribute field count
 * @return The field count
 */
public int FieldCount {
	get {
		// Always 7, the length of the schema built by setupFields.
		return m_flds.Length;
	}
}

/**
 * Not supported by this layer
 * @param fieldName The field for which to find unique values
 * @return Always null
 */
public string[] SelectDistinct(string fieldName) {
	return null;
}
/**
 * Creates a set of features from the given set of points
 * @param Ents The (point) entity set
 * @param a set of features from the same layer corresponding to the Ents in the input
 * EntSet which have the same FtrNum property as their respective feature numbers.
 */
public TMFtrSet SelectFtrs(TMEntSet Ents) {
	// Only an SEntSet created by this same layer instance is accepted. Because entity numbers
	// equal feature numbers, the list carries over directly: an entity set holding 3 and 9 becomes
	// a feature set holding 3 and 9, in the same order.
	SEntSet ss = Ents as SEntSet;
	if (ss == null || !ss.IsMine(this)) {
		throw new Exception("EntSet passed to SelectFtrs is not of this layer");
	}
	int[] nums = new int[ss.m_ftrns.Count];
	// Every element must be a boxed int for this copy to succeed; the new set gets its own list.
	ss.m_ftrns.CopyTo(nums);
	return new SFtrSet(this, nums);
}
/**
 * Selecting Ftrs by a filter is not supported by this layer
 * @param filter The filter condition
 * @return Always null
 */
public TMFtrSet SelectFtrs(string filter) {
	return null;
}

/**
 * Selects Ftrs by the provided feature numbers
 * @param FtrNums The array of feature numbers (each of which is a one-up number starting with 1
 * which identifies the position within this layer of each feature to consider).
 * @return A FtrSet object containing all the desired features.
 */
public TMFtrSet SelectFtrs(int[] FtrNums) {
	// The numbers are not checked against the table. A missing FtrID reads back as null through
	// the set's indexer and is skipped by the set's Draw.
	return new SFtrSet(this, FtrNums);
}

/**
 * Temporary - do not use.  May be moved into TMLayer class.
 */
public bool RemoveFields(TMFieldDef[] defs) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Temporary - do not use.  May be moved into TMLayer class.
 */
public bool AddFields(TMFieldDef[] defs) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Updates an entity.  This is used to move the entity position as a result of
 * user edits, for example
 * @param e An object with its Ent.EntNum attribute properly set along with the
 * Ent.Geometry and Ent.EntType attributes.
 * @return True if the update succeeded, else false
 */
public bool UpdateEntity(ref TMEnt e) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Removes all Ftrs which attribute matches the given filter.  Note that all attributes
 * must be filterable by the filter clause.  One may not filter against geographic bounds.
 * @param filter The filter condition
 * @return The number of features deleted
 */
public int DeleteFtrs(string filter) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Removes all ent, ftr and table features from this layer
 */
public void Clear() {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Modifies the layer's attribute definition.
 * @param oldDefs The old definitions corresponding to the fields which are to be modified.
 * This list need not include all attribute fields however any field included may included
 * in only one of the following actions: modify, delete or rename.
 * @param newDefs The new attribute definitions.  The length of these arrays may not match, however
 * for each array entry, the corresponding index of the fields should match in the old and new
 * arrays.  Any fields in newDefs not present in oldDefs are considered new and are added.
 * @return True if the modification succeeds, else false.
 */
public bool ModifyFields(TMFieldDef[] oldDefs, TMFieldDef[] newDefs) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Gets the field number of the specified field
 * @param The (case insensitive) field name
 * @return The number of the field which can be used as an array index to get the TMFieldDef
 * object
 */
public int GetFieldNumber(string fieldName) {
	// A linear search that ignores case, so "latitude" returns 2. An unknown name returns -1.
	for (int i = 0; i < m_flds.Length; i++) {
		if (String.Compare(fieldName, m_flds[i].Name, true) == 0) {
			return i;
		}
	}
	return -1;
}

/**
 * Insert an entity into the layer.
 * @param e The Ent to insert.  Only the Ent.Geometry and Ent.Type properties
 * are considered.  All other outbound values are undefined.
 * @param FtrNum The feature number pertaining to this Ent.
 * @return true if the insert succeeds, else false.
 */
public bool InsertEntity(ref TMEnt e, int FtrNum) {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Creates an EntSet from a FtrSet
 * @param Ftrs An entity set from this layer.
 * @return An new EntSet object containing all entities corresponding to the given
 * features.
 */
public TMEntSet SelectEnts(TMFtrSet Ftrs) {
	// The reverse of SelectFtrs(TMEntSet): the same ownership check, then the FtrIDs are reused as
	// entity numbers.
	SFtrSet sf = Ftrs as SFtrSet;
	if (sf == null || !sf.IsMine(this)) {
		throw new Exception("FtrSet passed to SelectEnts is not of this layer");
	}
	int[] nums = new int[sf.m_ftrns.Count];
	sf.m_ftrns.CopyTo(nums);
	return new SEntSet(this, nums);
}

/**
 * Selecting the closest entity is not supported by this layer
 * @param pt The map point from which to consider distances
 * @param distance (out) The distance in meters from the given pt to the desired entity
 * @param mustBeInAreas True to force the search to only consider entities which are
 * contained in other entities (extrude unary area objects), else false to consider 
 * all polygons to be unary (non-cookie cut)
 * @return Always null
 */
public TMEntSet SelectClosestEnts(MPoint pt, ref double distance, bool mustBeInAreas) {
	return null;
}

/**
 * Selects entities by the given criteria.
 * @param pt The map center point from which to consider distances
 * @param radius The radius around the map center point that entities must pass to be selected.
 * @return A new EntSet object.
 */
public TMEntSet SelectEnts(MPoint pt, double radius) {
	// Scans the whole table and keeps each positioned row whose projected point is within radius
	// according to the projection's GetDistance. The comparison uses <=, so a point exactly at the
	// radius is included.
	SqlCommand cmd = new SqlCommand("SELECT FtrID,Latitude,Longitude FROM [" + m_tableName + "]", m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	SEntSet s = new SEntSet(this);
	while (reader.Read()) {
		// Ordinals follow the select list: 0 is FtrID, 1 is Latitude, 2 is Longitude.
		if (reader.IsDBNull(1) || reader.IsDBNull(2)) {
			continue;
		}
		LLPoint ll = new LLPoint(reader.GetDouble(1), reader.GetDouble(2));
		if (ll.lat != 0.0 || ll.lon != 0.0) {
			MPoint mpt = m_projection.LatLonToMap(ll);
			double d = m_projection.GetDistance(pt, mpt);
			if (d <= radius) {
				s.FtrNums.Add(reader.GetInt32(0));
			}
		}
	}
	reader.Close();
	return s;
}

/**
 * Selects entities by the given criteria.
 * @param filter The filter geographic bounds that the selected entity objects
 * must be within to be selected.  All other attribute filters must include Unconditional
 * to prevent problems later.
 * @return A new EntSet object
 */
public TMEntSet SelectEnts(MRect filter) {
	// Uses the same full scan and (0,0) skip as the radius selection; the test is done in map
	// coordinates after projection.
	SqlCommand cmd = new SqlCommand("SELECT FtrID,Latitude,Longitude FROM [" + m_tableName + "]", m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	SEntSet s = new SEntSet(this);
	while (reader.Read()) {
		if (reader.IsDBNull(1) || reader.IsDBNull(2)) {
			continue;
		}
		LLPoint ll = new LLPoint(reader.GetDouble(1), reader.GetDouble(2));
		if (ll.lat != 0.0 || ll.lon != 0.0) {
			MPoint mpt = m_projection.LatLonToMap(ll);
			if (filter.Contains(mpt)) {
				s.FtrNums.Add(reader.GetInt32(0));
			}
		}
	}
	reader.Close();
	return s;
}

/**
 * Selects entities by the attributes in the given feature
 * @parma parent The feature definition to use
 * @return A new EntSet object
 */
public TMEntSet SelectEnts(TMFtr parent) {
	// Builds a one-item set from the feature's number without querying the table.
	int[] nums = new int[1];
	nums[0] = parent.FtrNum;
	return new SEntSet(this, nums);
}

/**
 * Saves all changes to this layer's Ent files
 * @return True if the save succeeds, else false
 */
public bool Save() {
	throw new Exception("TMSQLLayer class is currently read only");
}

/**
 * Selects all features from this layer
 * @return A TMFtrSet object containing all features in this layer
 */
public TMFtrSet SelectAllFtrs() {
	// There is no ORDER BY, so the order of the set is whatever order the server returns.
	SqlCommand cmd = new SqlCommand("SELECT FtrID FROM [" + m_tableName + "]", m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	SFtrSet s = new SFtrSet(this);
	while (reader.Read()) {
		s.FtrNums.Add(reader.GetInt32(0));
	}
	reader.Close();
	return s;
}

/**
 * Required by TMLayer
 */
public TMProjection Projection {
	get {
		return m_projection;
	}
	set {
		throw new Exception("TMSQLLayer class is currently read only");
	}
}

/**
 * Required by IDrawable
 */
public void ExtExtents(ref MRect rect) {
	// Grows the caller's rectangle by both corners of the whole layer's extent, if it has one.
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
	LLPoint c = m_projection.MapToLatLon(view.mapRect.bottomLeft);
	c = m_projection.MapToLatLon(view.mapRect.topRight);
	// Reads every row on each draw. The ordinals used below are 0 Latitude, 1 Longitude, 2 Label,
	// 3 Icon and 4 Color.
	string qs = "SELECT Latitude,Longitude,Label,Icon,Color FROM [" + m_tableName + "]";
	SqlCommand cmd = new SqlCommand(qs, m_sql);
	SqlDataReader reader = cmd.ExecuteReader();
	MPoint mc;
	SPoint sc;
	Color col;
	string icon;
	string label = "?";
	Image icn;
	Bitmap bm;
	Color tp;
	Font font;
	// Centre alignment makes DrawString at sc.x centre the text horizontally on the point.
	StringFormat format = new StringFormat();
	format.Alignment = StringAlignment.Center;
	SizeF size;
	while (reader.Read()) {
		// Rows with NULL coordinates are skipped here, whereas readFtr would throw on them.
		if (reader.IsDBNull(0) || reader.IsDBNull(1)) {
			continue;
		}
		c = new LLPoint(reader.GetDouble(0), reader.GetDouble(1));
		if (c.lat == 0.0 && c.lon == 0.0) {
			continue;
		}
		mc = m_projection.LatLonToMap(c);
		// Lat/lon is projected to map coordinates, then transformed by the view to screen
		// coordinates.
		sc = view.MapToScreen(mc);
		if (reader.IsDBNull(3)) {
			icon = null;
		}
		else {
			icon = reader.GetString(3);
		}
		if (reader.IsDBNull(2)) {
			label = "";
		}
		else {
			label = reader.GetString(2);
		}
		// A NULL Color means red; any other value goes through Color.FromName, so it must be a
		// known color name such as Blue.
		if (reader.IsDBNull(4)) {
			col = Color.Red;
		}
		else {
			col = Color.FromName(reader.GetString(4));
		}
		// Any exception while loading or drawing the icon, such as a missing file or an unreadable
		// image, is swallowed, and the row falls through to the plain label below.
		try {
			if (icon != null && icon.Length > 0) {
				// Path.Combine ignores m_dataDirectory when the Icon value is already a rooted
				// path.
				icon = Path.Combine(m_dataDirectory, icon);
				using (icn = Image.FromFile(icon))
				using (bm = new System.Drawing.Bitmap(icn)) {
					// The top-left pixel's colour is taken as the background and made transparent, so
					// icons must have background colour at (0,0).
					tp = bm.GetPixel(0, 0);
					bm.MakeTransparent(tp);
					// Centres the icon on the point using integer halves. For example, a 16 by 16 icon
					// at screen point (100,50) is drawn from (92,42).
					graph.DrawImageUnscaled(bm, sc.x - icn.Width / 2, sc.y - icn.Height / 2);
					using (font = new Font("Aerial", 8))
					using (SolidBrush textBrush = new SolidBrush(col)) {
						// The label is measured with a 200-pixel wrap width and drawn above the icon, in
						// the row colour on a black box. For example, at sc.y 50 with a 16-pixel icon and
						// 13-pixel text, the box runs from y 29 to y 42, where the icon's top edge is.
						size = graph.MeasureString(label, font, 200, format);
						graph.FillRectangle(Brushes.Black, sc.x - size.Width / 2, sc.y - size.Height - icn.Height / 2, size.Width, size.Height);
						graph.DrawString(label, font, textBrush, sc.x, sc.y - icn.Height / 2 - size.Height, format);
					}
					// Skips the fallback, so each row is drawn only one way.
					continue;
				}
			}
		}
		catch { }
		// Used when there is no icon or the icon failed: the label is drawn white at 10 point on a
		// box filled with the row colour, centred both ways on the point.
		using (font = new Font("Aerial", 10))
		using (SolidBrush fillBrush = new SolidBrush(col)) {
			size = graph.MeasureString(label, font, 200, format);
			graph.FillRectangle(fillBrush, sc.x - size.Width / 2, sc.y - size.Height / 2, size.Width, size.Height);
			graph.DrawString(label, font, Brushes.White, sc.x, sc.y - size.Height / 2, format);
		}
  	}
	// Closing the reader frees the shared connection for the next query.
	reader.Close();
	// A clickable layer hands its points in view to the view's object snaps, as TM4Layer does, so
	// the viewer can identify them. Rows are skipped as above.
	if (view.OSOn && atts.clickable) {
		TMView.osLayer osl = new TMView.osLayer(this);
		view.AddOSLayer(osl);
		reader = new SqlCommand("SELECT FtrID,Latitude,Longitude FROM [" + m_tableName + "]", m_sql).ExecuteReader();
		while (reader.Read()) {
			if (reader.IsDBNull(1) || reader.IsDBNull(2)) {
				continue;
			}
			c = new LLPoint(reader.GetDouble(1), reader.GetDouble(2));
			if (c.lat == 0.0 && c.lon == 0.0) {
				continue;
			}
			mc = m_projection.LatLonToMap(c);
			if (view.mapRect.Contains(mc)) {
				sc = view.MapToScreen(mc);
				osl.add(reader.GetInt32(0), (short)sc.x, (short)sc.y);
			}
		}
		reader.Close();
		osl.end();
	}
}
} // class

} // namespace
