/*
 * Holds one map feature's typed attribute values and the geometry entities drawn for it. TMFtr
 * keeps one value per layer field and converts every stored value to that field's declared type.
 * Label text, extents, area, hit-testing and drawing all go back to the parent layer, which
 * supplies the entities whose FtrNum links them to the feature. TMEnt keeps each entity's shape in
 * the untyped Geometry array, whose layout depends on EntType. Every factory, measurement, drawing
 * and copy method casts Geometry according to that layout, so the layout must be kept exactly.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;

namespace DORRELIO.WelveNia {
public class TMFtr : IDrawable {
	public TMLayer ParentLayer;
	public int FtrNum;

	/// <summary>
	/// One slot per field of the parent layer, filled at construction and afterwards only written
	/// through the int indexer, which converts values to the field's type.
	/// </summary>
	object[] m_fldData;

	///<summary>
	///Get a hashcode for the feature.
	///</summary>
	public override int GetHashCode () {
		// Joins every field's text with '~' separators, so features whose values print the same
		// get the same hash, in line with Equals comparing values field by field.
		string s = "";
		foreach (object fld in m_fldData) {
			s += Convert.ToString (fld)+"~";
		}

		return s.GetHashCode ();
	}

	///<summary>
	///Get the centroid of the feature.
	///</summary>
	public MPoint Centroid {
	get {
		// Taken from the extents rectangle of all the feature's entities, not computed from the
		// shape itself.
		return GetExtents ().centroid;
	}
	}

	///<summary>
	///Calculate the area of the entire feature.
	///</summary>
	///<remarks>
	///Donuts are handled correctly, but this will not give very
	///meaningful results on multi-part areas.  Use GetArea on the
	///individual entities of the feature.
	///</remarks>
	public double GetArea () {
		// Adds up each entity's own area; entities other than areas add 0, because TMEnt.GetArea
		// returns 0 for them.
		double area = 0;
		TMEntSet ents = ParentLayer.SelectEnts (this);
		if (ents == null) return 0;

		foreach (TMEnt ent in ents) {
			area += ent.GetArea ();
		}
		return area;
	}

	///<summary>
	///Get the extents of the feature.
	///</summary>
	public MRect GetExtents () {
		MRect rect = new MRect();
		// A feature with no layer gets a new, default rectangle rather than an exception.
		if (ParentLayer == null) return rect;
		TMEntSet ents = ParentLayer.SelectEnts (this);
		if (ents != null) return ents.GetExtents ();
		return rect;
	}

	///<summary>
	///Get the number of fields in the feature.
	///</summary>
	public int FieldCount {
	get {
		// The count comes from the layer's field definitions, not from this feature's stored
		// array.
		return ParentLayer.FieldCount;
	}
	}

	///<summary>
	///Create a new feature in a layer with the specified contents.
	///</summary>
	public TMFtr (TMLayer parentLayer, object[] fieldData, int ftrNum) { 
		FtrNum = ftrNum;
		ParentLayer = parentLayer;
		// Sized by the layer, not by fieldData, so extra input values are ignored and missing ones
		// are filled.
		m_fldData = new object[ParentLayer.FieldCount];
		for (int k=0; k<ParentLayer.FieldCount; k++) {
			// Assigns through the indexer so each value is converted to its field's type; padding
			// "" values go through the same conversion.
			if (k < fieldData.Length) this[k] = fieldData[k];
			else this[k] = ""; ;
		}
	}

	///<summary>
	///Create an empty feature in a layer.
	///</summary>
	public TMFtr (TMLayer parentLayer) { 
		FtrNum = -1;
		ParentLayer = parentLayer;
		m_fldData = new object[ParentLayer.FieldCount];
		for (int k=0; k<ParentLayer.FieldCount; k++) {
			this[k] = "";
		}
	}
	
	///<summary>
	///Get a label for the feature according to the given format string.
	///</summary>
	public string GetLabelText (string format) {
		// Placeholders are field names in square brackets, e.g. format "Lot [NUM]" with NUM = 12
		// gives "Lot 12".
		if (format == null) return "";

		string s = "";
		for (int i=0; i<format.Length; i++) {
			if (format[i] == '[' && format.IndexOf (']', i) >= 0) {
				int j = format.IndexOf (']', i);
				// The text between the brackets is looked up as a field name; a negative result
				// means no such field.
				int k = ParentLayer.GetFieldNumber (format.Substring (i+1, j-i-1));
				if (k >= 0) {
					s += ToString (k);
					// Jumps past the closing bracket so the name is not copied as well.
					i = j;
				} else {
					// For an unknown name only '[' is appended and scanning continues with the
					// next character, so "[xyz]" comes through unchanged.
					s += format[i];
				}
			} else {
				s += format[i];
			}
		}
		return s;
	}

	///<summary>
	///Tests two features for equality.
	///</summary>
	///<remarks>
	///Any calls to this method should be preceded with a
	///null check on both objects.
	///</remarks>
	public override bool Equals (object obj) {
		if (obj is TMFtr == false) return false;
		TMFtr ftr = (TMFtr) obj;
		// Features from layers with different field counts are never equal.
		if (m_fldData.Length != ftr.m_fldData.Length) return false;
		for (int i=0; i<m_fldData.Length; i++) {
			// Uses each stored value's own Equals, so the values must already share a type, which
			// the indexer's conversion ensures within one layer.
			if (!object.Equals (m_fldData[i], ftr.m_fldData[i])) return false;
		}
		return true;
	}

	///<summary>
	///Test if the feature contains a point.
	///</summary>
	///<remarks>
	///Returns true if any part of the feature contains the point.
	///</remarks>
	public bool Contains (MPoint mpt) {
		// True as soon as any entity reports containing the point; only area and image entities
		// ever do.
		TMEntSet tEnts = ParentLayer.SelectEnts (this);
		if (tEnts != null) {
			foreach (TMEnt ent in tEnts) {
				if (ent.Contains (mpt)) return true;
			}
		}
		return false;
	}

	///<summary>
	///Draw a feature onto its parent layer.
	///</summary>
	public void Draw (Graphics graph, TMView view, TMLayerAttributes atts) {
		TMEntSet tEnts = ParentLayer.SelectEnts (this);
		if (tEnts != null) tEnts.Draw (graph, view, atts);
	}
	
	///<summary>
	///Translate a feature into an array of strings.
	///</summary>
	///<remarks>
	///This will use default string conversions.  The ToStrings method
	///formats the output.
	///</remarks>
	public string[] ToStrings () {
		string[] strings = new string [m_fldData.Length];
		for (int k=0; k<m_fldData.Length; k++) {
			// Plain ToString on each value, unlike ToString(int), which formats dates and
			// booleans.
			strings[k] = Convert.ToString (m_fldData[k]);
		}
		return strings;
	}
	
	///<summary>
	///Convert a particular field in a feature to a string.
	///</summary>
	public string ToString (int fldNum) {
		// An out-of-range index gives an empty string rather than an exception.
		if (fldNum < 0 || fldNum >= m_fldData.Length) return "";
		
		object val = m_fldData[fldNum];

		if (val is DateTime) {
			// Dates are always written day first, e.g. "03/11/2020".
			return ((DateTime) val).ToString ("dd/MM/yyyy");

		} else if (val is Boolean) {
			bool b = (bool) val;
			if (b) return "Yes";
			return "No";

		} else {
			return Convert.ToString (val);
		}
	}

	///<summary>
	///Get or set a field in the feature by field name.
	///</summary>
	///<remarks>
	///When setting a field, the value will be converted
	///to the field's type before storing (IE if the string "3.2"
	///is given for a field of type Int, then 3 will be stored)
	///</remarks>
	public object this [string fieldName] {
	get { return this [ParentLayer.GetFieldNumber (fieldName)]; }
	set { this [ParentLayer.GetFieldNumber (fieldName)] = value; }
	}

	///<summary>
	///Get or set a field in the feature by index number.
	///</summary>
	///<remarks>
	///When setting a field, the value will be converted
	///to the field's type before storing (IE if the string "3.2"
	///is given for a field of type Int, then 3 will be stored)
	///</remarks>
	public object this [int fieldIndex] {
	get { 
		// Reading an out-of-range index gives null; writing to one is silently ignored.
		if (fieldIndex < 0 || fieldIndex >= m_fldData.Length) return null;
		object data = m_fldData [fieldIndex];
		return data;
	}
	set { 
		if (fieldIndex < 0 || fieldIndex >= m_fldData.Length) return;
		if (value == null) {
			// Null is stored as is, skipping conversion, because convertFieldTo cannot take null.
			m_fldData[fieldIndex] = null;
			return;
		}
		// The target type comes from the layer's field definition, so a layer with no definition
		// for this index cannot accept the value.
		m_fldData [fieldIndex] = convertFieldTo (value, ParentLayer.GetFieldDef (fieldIndex).DataType);
	}
	}

	/// <summary>
	/// The caller must pass a non-null value. Each target type has its own fallback, so a bad input
	/// becomes a default value rather than an error, except in the final general case.
	/// </summary>
	public static object convertFieldTo (object value, Type destType) {
		// Values that already have the exact target type are returned unchanged.
		if (value.GetType () == destType) return value;

		// Any value given for a byte[] field is replaced by an empty array.
		if (destType == typeof (byte[])) return new byte [0];
		
		string s;

		if (destType == typeof (string)) {
			try { return Convert.ToString (value); }
			catch { return ""; }
		} 
		
		if (destType == typeof (int)) {
			s = value.ToString ();
			// Numbers go through the text form and Tools.atoi, e.g. the string "3.2" becomes 3, as
			// the indexer remarks say.
			return Tools.atoi (s);
		}

		if (destType == typeof (double)) {
			s = value.ToString ();
			return Tools.atof (s);
		}

		if (destType == typeof (DateTime)) {
			// Unparseable dates become DateTime.MinValue.
			try { return Convert.ToDateTime (value); }
			catch { return DateTime.MinValue; }
		}
		
		if (destType == typeof (TimeSpan)) {
			try {
				s = Convert.ToString (value);
				return TimeSpan.Parse (s);
			} catch {
				// An unparseable duration becomes zero.
				return new TimeSpan (0,0,0);
			}
		}

		if (destType == typeof (bool)) {
			// Convert.ToBoolean accepts only forms such as "True"/"False"; other strings reach the
			// fallback below.
			try { return Convert.ToBoolean (value); }
			catch {
				if (value.GetType() == typeof (string)) {
					s = (string) value;
					// Case-insensitive prefix test, e.g. "Yes" and "t" give true, while "no" or
					// "1" give false.
					if (s.ToLower().StartsWith ("y") ||
						s.ToLower().StartsWith ("t") ) {
						return true;
					}
				}
				return false;
			} 
		}
		
		// General case for any other field type; only here does a failed conversion raise an
		// exception, with the value and type name in its message.
		try { return Convert.ChangeType (value, destType); }
		catch {
			throw new Exception ("Unable to convert '"+value.ToString()
				+"' to " + destType.Name);
		}
	}
}


/// <summary>
/// One drawable shape belonging to a layer; Geometry's layout is set by EntType and is relied on by
/// every method below.
/// </summary>
public class TMEnt : IDrawable, ICloneable {
	public enum TextAlignment { 
		BottomLeft = 8, 
		BottomCenter = 14,
		BottomRight = 10,
		MidLeft = 24,
		MidCentered = 30,
		MidRight = 26
	}

	// Record letters of a layer file's entities and tiles (TMLWriter writes them).
	public const char GEOM = 'G', POLYGON = 'P', ITEXT = 'I', SYMBOL = 'S', CFIELD = 'C', TILE = 'T';

	public TMLayer ParentLayer;
	/*
	geometry formats:
	Area: MPoint[][]
	Polyline: MPoint[][]
	Label: MPoint, fHeight, fAngle, alignment
	Symbol: MPoint, fAngle
	Image: MRect boundsBox
	*/
	public long EntNum;
	/// <summary>
	/// -1 marks an entity not yet tied to a feature; labels with -1 are never drawn.
	/// </summary>
	public int FtrNum;
	public EntTypes EntType;
	public object[] Geometry;

	public TMEnt () {
		FtrNum = -1;
	}

	///<summary>
	///Compare the extents of the entity to another
	///rectangle, and enlarge the rectangle to include the entity.
	///</summary>
	public void ExtExtents (ref MRect rect) {
		// An entity with no geometry leaves the rectangle unchanged.
		if (Geometry == null || Geometry.Length < 1) return;
		
		switch (EntType) {

		case EntTypes.Polyline:
		case EntTypes.Area:
			foreach (MPoint[] p in Geometry) {
				int v;
				for (v = 0; v < p.Length; v++) {
					// Every vertex of every ring or part is included, so holes never shrink the
					// extents.
					rect.Include (p[v]);
				}
			}
			break;


		case EntTypes.Image:
			// For images the rectangle's two opposite corners are enough to cover the whole box.
			MRect imgBox = (MRect) Geometry[0];
			rect.Include (imgBox.bottomLeft);
			rect.Include (imgBox.topRight);
			break;

			
		case EntTypes.Label:
		case EntTypes.Symbol:
			MPoint labelpos = (MPoint) Geometry[0];
			rect.Include (labelpos);
			break;
		}
	}

	public bool Overlaps (MRect rect) {
		return Geometry != null && GetExtents ().Overlaps (rect);
	}

	///<summary>
	///Returns the extents of the entity.
	///</summary>
	public MRect GetExtents () {
		// Starts from a default rectangle and lets ExtExtents grow it.
		MRect r = new MRect ();
		ExtExtents (ref r);
		return r;
	}

	///<summary>
	///Draw the entity on the given Graphics.
	///</summary>
	///<remarks>
	///This calls the GDI functions, including the USER call
	///GetHdc.  Calling this method rapidly will degrade performance;
	///consider using the handle-based Draw method if drawing
	///many items onto the same Graphic.
	///</remarks>
	public void Draw (Graphics graph, TMView view, TMLayerAttributes atts) {
		if (graph == null) return;
		// The device context is held only for the inner Draw and released straight after; the
		// Graphics object should not be used while it is held.
		IntPtr hdc = graph.GetHdc ();
		Draw (hdc, view, atts);
		graph.ReleaseHdc (hdc);
	}

	
	///<summary>
	///Draw the entity with the given graphics handle.
	///</summary>
	///<remarks>
	///If you are drawing several entities onto the same graphic, using
	///Windows API calls will be much faster than using the wrappers
	///provided by System.Drawing.Graphics.  Use the Graphics.GetHdc
	///and Graphics.ReleaseHdc methods to obtain and release the handles
	///for drawing using GDI.
	///</remarks>
	public void Draw (IntPtr hdc, TMView view, TMLayerAttributes atts) {
		int i, v, k;
		int hScreen = 0;

		if (view.mapRect.IsEmpty ()) return;
		if (view.scrRect.IsEmpty ()) return;
		if (Geometry == null) return;

		float feetPerPixel = (float) view.FeetPerPixel;

		// Map units per screen pixel, e.g. a map 1000 units wide shown on 500 pixels gives 2.
		double mapPerScrHoriz = (view.mapRect.right - view.mapRect.left)
			/ (view.scrRect.right - view.scrRect.left);
		// Screen y grows downward, so the vertical scale divides by bottom minus top.
		double mapPerScrVert = (view.mapRect.top - view.mapRect.bottom)
			/ (view.scrRect.bottom - view.scrRect.top);
		int hScrOrigin = view.scrRect.left;
		// Map coordinates are measured from the bottom-left corner of both rectangles; later y
		// values are subtracted from vScrOrigin to flip the axis.
		int vScrOrigin = view.scrRect.bottom;
		double hMapOrigin = view.mapRect.left;
		double vMapOrigin = view.mapRect.bottom;

		SPoint scrPt = new SPoint ();

		// create pen and select it
		Color lineColor = atts.dynAtts.lineColor;
		// The pen and brush are selected into the device context for every entity type and deleted
		// at the end of this method.
		IntPtr GDIPen = GDI.CreatePen (0, atts.dynAtts.lineWidth, lineColor);
		IntPtr oldPen = GDI.SelectObject (hdc, GDIPen);

		// create brush and select it
		IntPtr GDIBrush = GDI.CreateSolidBrush (atts.dynAtts.fillColor);
		IntPtr oldBrush = GDI.SelectObject (hdc, GDIBrush);
		try {

		// A background alpha of 128 or less draws text with a transparent background; above that
		// the background colour is painted.
		if (atts.textBkColor.A <= 128) {
			GDI.SetBkMode (hdc, GDI.Transparency.TRANSPARENT);
		} else {
			GDI.SetBkMode (hdc, GDI.Transparency.OPAQUE);
			GDI.SetBkColor (hdc, atts.textBkColor);
		}
		GDI.SetTextColor (hdc, atts.textColor);
		
		switch (EntType) {

		case EntTypes.Image:
			if (Geometry != null && Geometry.Length >= 1) {
				MRect imgBox = (MRect) Geometry[0];
				// Images outside the view are skipped altogether.
				if (imgBox.Overlaps (view.mapRect)) {
					FRect imgScale = new FRect ();

					if (imgBox.left < view.mapRect.left) {
						// The scale values are the visible fraction of the image on each side,
						// e.g. an image from 0 to 100 with the view starting at 25 gives a left
						// value of 0.25.
						imgScale.left = (float) (view.mapRect.left - imgBox.left) / (float) imgBox.width;
					} else {
						imgScale.left = 0;
					}
					if (imgBox.right > view.mapRect.right) {
						imgScale.right = (float) (view.mapRect.right - imgBox.left) / (float) imgBox.width;
					} else {
						imgScale.right = 1;
					}
					if (imgBox.bottom < view.mapRect.bottom) {
						imgScale.bottom = (float) (view.mapRect.bottom - imgBox.bottom) / (float) imgBox.height;
					} else {
						imgScale.bottom = 0;
					}
					if (imgBox.top > view.mapRect.top) {
						imgScale.top = (float) (view.mapRect.top - imgBox.bottom) / (float) imgBox.height;
					} else {
						imgScale.top = 1;
					}

					SRect scrBox = new SRect ();
					double mapCoord;
					// The fractions are turned back into map coordinates and then into pixels,
					// with the same transform used for vertices.
					mapCoord = imgBox.left + (imgScale.left * (double) imgBox.width);
					scrBox.left = hScrOrigin + (int) ((mapCoord - hMapOrigin) / mapPerScrHoriz);
					mapCoord = imgBox.left + (imgScale.right * (double) imgBox.width);
					scrBox.right = hScrOrigin + (int) ((mapCoord - hMapOrigin) / mapPerScrHoriz);
					mapCoord = imgBox.bottom + (imgScale.top * (double) imgBox.height);
					scrBox.top = vScrOrigin - (int) ((mapCoord - vMapOrigin) / mapPerScrVert);
					mapCoord = imgBox.bottom + (imgScale.bottom * (double) imgBox.height);
					scrBox.bottom = vScrOrigin - (int) ((mapCoord - vMapOrigin) / mapPerScrVert);

					TMFtr imgFtr = ParentLayer.GetParent (this);
					if (imgFtr != null) {
						string dir = Path.Combine (Path.GetDirectoryName (atts.fileName), atts.dataDirectory);
						// The image file name is taken from the feature's first field and resolved
						// against the layer file's folder plus the data directory.
						GDI.drawImage (hdc, Path.Combine (dir, imgFtr[0].ToString ()), scrBox, imgScale);
					}
				}
			}
			break;


		case EntTypes.Label:
			if (ParentLayer != null && FtrNum != -1) {
				MPoint labelpos = (MPoint) Geometry[0];
				scrPt = view.MapToScreen (labelpos);

				// The stored height is an int; a negative value is a fixed pixel size, and a
				// positive one is in feet, e.g. 20 feet at 4 feet per pixel gives 5 pixels.
				hScreen = (int) Geometry[1];
				if (hScreen < 0) {
					hScreen = -hScreen;
				} else {
					hScreen = (int) (hScreen / view.FeetPerPixel);
				}
				// Labels under 3 pixels tall are drawn as a one-pixel mark instead of text.
				if (hScreen < 3) {
					GDI.MoveToEx (hdc, scrPt.x, scrPt.y, 0);
					GDI.LineTo (hdc, scrPt.x+1, scrPt.y);
				} else {
					TMFtr labelFtr = ParentLayer.GetParent (this);
					if (labelFtr != null) {
						// The angle is passed as ten times the stored degrees, truncated, e.g.
						// 45.57 becomes 455.
						float ang = (float) ((double) Geometry[2] * 10.0);
						int angint = (int) ang;
						TMEnt.TextAlignment align = (TMEnt.TextAlignment) Geometry[3];
						// The text comes from the short label format applied to the owning
						// feature's fields.
						GDI.drawLabel (hdc, labelFtr.GetLabelText (atts.shortLabelFormat), scrPt, hScreen, angint,
							align, atts.fontName, atts.bold);
					}
				}
			}
			break;


		case EntTypes.Symbol:
			MPoint mpt = (MPoint) Geometry[0];
			// Symbols use the same transform as vertices rather than view.MapToScreen, which
			// labels use.
			scrPt.x = hScrOrigin + (int) ((mpt.x - hMapOrigin) / mapPerScrHoriz);
			scrPt.y = vScrOrigin - (int) ((mpt.y - vMapOrigin) / mapPerScrVert);

			if (atts.dynAtts.symbol == null) {
				// With no symbol defined, an outline square 8 pixels wide is drawn around the
				// point.
				GDI.MoveToEx (hdc, scrPt.x - 4, scrPt.y - 4, 0);
				GDI.LineTo (hdc, scrPt.x + 4, scrPt.y - 4);
				GDI.LineTo (hdc, scrPt.x + 4, scrPt.y + 4);
				GDI.LineTo (hdc, scrPt.x - 4, scrPt.y + 4);
				GDI.LineTo (hdc, scrPt.x - 4, scrPt.y - 4);
			} else {
				float symScale;
				if (atts.dynAtts.symbol.Units == TMSymbol.SymbolUnits.Pixels) {
					symScale = 1;
				} else {
					// Symbols not measured in pixels are scaled by 0.1 divided by feet per pixel,
					// e.g. 0.05 at 2 feet per pixel.
					symScale = (float) (0.1 / feetPerPixel);
				}

				// The stored angle is in degrees and converted to radians here.
				float symAngle = (float) ((double) Geometry[1] * Math.PI / 180d);

				GDI.DrawSymbol (hdc, atts.dynAtts.symbol, scrPt, symScale, symAngle, ref hScreen);
			}

			break;


		case EntTypes.Polyline:
		case EntTypes.Area:
			if (Geometry != null) {
				for (v=0; v < Geometry.Length; v++) {
					MPoint[] p = (MPoint[]) Geometry[v];
					// Tracks the last screen point drawn, so consecutive vertices that fall on the
					// same pixel are skipped.
					int holdx=0, holdy=0;
					hScreen = 0;

					for (i=0; i<p.Length; i++) {
						k = hScrOrigin + (int) ((p[i].x - hMapOrigin) / mapPerScrHoriz);
						hScreen = vScrOrigin - (int) ((p[i].y - vMapOrigin) / mapPerScrVert);
						if (i == 0) {
							// Each ring or part starts with a move, so separate parts are never
							// joined by a line.
							GDI.MoveToEx (hdc, k, hScreen, 0);
						} else {
							if (holdx == k && holdy == hScreen) continue;
							GDI.LineTo (hdc, k, hScreen);
						}
						holdx = k;
						holdy = hScreen;
					}
				}
			}
			break;
		}

		} finally {
		GDI.SelectObject (hdc, oldPen);
		GDI.SelectObject (hdc, oldBrush);
		GDI.DeleteObject (GDIPen);
		GDI.DeleteObject (GDIBrush);
		}
	}

	
	///<summary>
	///Create a label entity.
	///</summary>
	///<param name="mpt">location</param>
	///<param name="height">height in feet</param>
	///<param name="angle">angle in degrees</param>
	///<param name="alignment">alignment relative to position</param>
	///<returns>new labels</returns>
	public static TMEnt MakeLabel (MPoint mpt, int height, double angle, TextAlignment alignment) {
		TMEnt newEnt = new TMEnt ();
		newEnt.FtrNum = -1;
		newEnt.EntType = EntTypes.Label;
		// The four slots keep the label layout: position, height, angle, alignment.
		newEnt.Geometry = new object[4];
		newEnt.Geometry[0] = mpt;
		// Stored as an int; Draw reads it back with an int cast and treats a negative value as
		// pixels.
		newEnt.Geometry[1] = height;
		newEnt.Geometry[2] = angle;
		newEnt.Geometry[3] = alignment;
		return newEnt;
	}

	///<summary>
	///Create an area entity.
	///</summary>
	///<remarks>The first and last vertices must match.</remarks>
	public static TMEnt MakeArea (MPoint[] mpts) {
		return MakeArea (mpts, mpts.Length - 1);
	}

	///<summary>
	///Create an area entity from a partially used array.
	///</summary>
	///<remarks>
	///The first and last vertices must match.
	///The array must have one extra slot for the last point.
	///</remarks>
	public static TMEnt MakeArea (MPoint[] mpts, int ptCount) {
		TMEnt newEnt = new TMEnt();
		newEnt.FtrNum = -1;
		newEnt.EntType = EntTypes.Area;
		newEnt.Geometry = new object[1];
		
		// Closes the ring by writing the first point into slot ptCount, which is why the caller's
		// array needs that extra slot.
		if (mpts[ptCount].Equals (mpts[0]) == false) mpts[ptCount] = mpts[0];

		// A longer array is trimmed into a new copy; otherwise the caller's array itself becomes
		// the geometry, and later changes to it show up in the entity.
		if (mpts.Length != ptCount + 1) {
			MPoint[] tempCopy = new MPoint [ptCount + 1];
			Array.Copy (mpts, 0, tempCopy, 0, ptCount + 1);
			newEnt.Geometry[0] = tempCopy;
		} else {
			newEnt.Geometry[0] = mpts;
		}
		return newEnt;
	}


	///<summary>
	///Create a multi-ringed area entity.
	///</summary>
	///<remarks>
	///The first and last vertices of each list must match.
	///</remarks>
	///<param name="pointLists"> Array of MPoint arrays </param>
	///<returns> new multiringed area entity </returns>
	public static TMEnt MakeMultiRingArea (ArrayList pointLists) {
		int i;
		TMEnt newEnt = new TMEnt ();
		newEnt.FtrNum = -1;
		newEnt.EntType = EntTypes.Area;
		// Rings are stored by reference in list order and are not checked for closure; every
		// element must be an MPoint array.
		newEnt.Geometry = new object[pointLists.Count];
		i=0;
		foreach (MPoint[] mpts in pointLists) {
			newEnt.Geometry[i++] = mpts;
		}
		return newEnt;
	}

	///<summary>
	///Create a polyline entity.
	///</summary>
	public static TMEnt MakePolyline (MPoint[] mpts) {
		TMEnt newEnt = new TMEnt();
		newEnt.FtrNum = -1;
		newEnt.EntType = EntTypes.Polyline;
		newEnt.Geometry = new object[1];
		newEnt.Geometry[0] = mpts;
		return newEnt;
	}

	///<summary>
	///Create a circle entity.
	///</summary>
	///<param name="center">center of circle</param>
	///<param name="radius">radius in feet</param>
	///<param name="area">true to create an area entity, otherwise it is a polyline</param>
	///<param name="projection">the projection of the radius measurement</param>
	public static TMEnt MakeCircle (MPoint center, double radius, bool area, TMProjection projection) {
		double theta;
		int v;
		// 180 computed vertices plus one closing slot.
		MPoint[] vertexes = new MPoint [181];
		TMEnt newEnt = new TMEnt();
		newEnt.FtrNum = -1;
		if (area) {
			newEnt.EntType = EntTypes.Area;
		}
		else {
			newEnt.EntType = EntTypes.Polyline;
		}
		for (v=0; v<180; v++) {
			// Steps of 2π/180 radians, i.e. 2 degrees, so v = 45 gives 90 degrees, directly
			// "north" of the centre.
			theta = (double) v * 2 * Math.PI / 180.0;
			// The x and y offsets in feet are applied through the projection, so the ring is round
			// in ground distance, not in map units.
			vertexes[v] = projection.GetOffsetPoint (center, radius * Math.Cos (theta),
				radius * Math.Sin (theta));
		}
		// Repeats the first vertex so the ring closes, as areas require.
		vertexes[180] = vertexes[0];
		newEnt.Geometry = new object[1];
		newEnt.Geometry[0] = vertexes;
		return newEnt;
	}


	///<summary>
	///Create a symbol entity.
	///</summary>
	///<param name="mpt">location</param>
	///<param name="angle">angle in degrees</param>
	public static TMEnt MakeSymbol (MPoint mpt, double angle) {
		TMEnt newEnt = new TMEnt ();
		newEnt.FtrNum = -1;
		newEnt.EntType = EntTypes.Symbol;
		newEnt.Geometry = new object[2];
		newEnt.Geometry[0] = mpt;
		newEnt.Geometry[1] = angle;
		return newEnt;
	}

	///<summary>
	///Test whether an area entity contains the specified point.
	///</summary>
	public bool Contains (MPoint pt) {
		if (Geometry == null) {
			return false;
		}

		switch (EntType) {
		case EntTypes.Polyline:
		case EntTypes.Label:
		case EntTypes.Symbol:
			return false;

		case EntTypes.Area:
			// Only areas are tested with the slice method; polylines, labels and symbols never
			// contain a point.
			double[] slices = Geom.SliceArea (this, pt.x);
			if (slices == null) {
				return false;
			}
			for (int i=0; i<slices.Length; i++) {
				// Slices are read in order up to the first value above the point; an odd index
				// there counts as inside, e.g. slices {2, 5, 8, 11}: y = 4 stops at index 1,
				// giving true, and y = 6 stops at index 2, giving false.
				if (slices[i] > pt.y) {
					if (i % 2 == 1) return true;
					return false;
				}
			}
			return false;

		case EntTypes.Image:
			MRect rect = (MRect) Geometry[0];
			return rect.Contains (pt);
		}
		return false;
	}

	///<summary>
	///Clone an entity, perform a coordinate transformation on it, and return it.
	///</summary>
	///<remarks>
	///This is an expensive procedure, but can use existing layer
	///data as a base:
	///
	///foreach (TMEnt ent in NAD27Builder.ents) {
	///	TMEnt convEnt = ent.Reproject (NAD27Builder.prj, destLayer.prj);
	///	destLayer.AddEnt (convEnt, ftrNum, null);
	///}
	///</remarks>
	public TMEnt Reproject (TMProjection srcProjection, TMProjection destProjection) {
		// Works on a clone, so the source entity keeps its coordinates.
		TMEnt newEnt = (TMEnt) Clone ();
		if (Geometry != null) {
			switch (newEnt.EntType) {

			case EntTypes.Polyline:
			case EntTypes.Area:
				int i;
				foreach (MPoint[] boundary in newEnt.Geometry) {
					for (i=0; i<boundary.Length; i++) {
						// Writing in place is safe only because Clone gave the copy its own vertex
						// arrays.
						boundary[i] = srcProjection.Reproject (boundary[i], destProjection);
					}
				}
				break;

			case EntTypes.Image:
				if (newEnt.Geometry.Length < 1) break;
				MRect boundbox = (MRect) newEnt.Geometry[0];
				// Only the top-left and bottom-right corners are converted; the box is rebuilt
				// from those two corners.
				boundbox.topLeft = srcProjection.Reproject (boundbox.topLeft, destProjection);
				boundbox.bottomRight = srcProjection.Reproject (boundbox.bottomRight, destProjection);
				newEnt.Geometry[0] = boundbox;
				break;

			case EntTypes.Label:
			case EntTypes.Symbol:
				if (newEnt.Geometry.Length < 1) break;
				MPoint anchor = (MPoint) newEnt.Geometry[0];
				anchor = srcProjection.Reproject (anchor, destProjection);
				newEnt.Geometry[0] = anchor;
				break;
			}
		}
		return newEnt;
	}

	///<summary>
	///Clone an entity.
	///</summary>
	///<remarks>
	///The clone has no shared mutable data with the original.
	///</remarks>
	public Object Clone () {
		TMEnt ent = (TMEnt) MemberwiseClone ();
		if (Geometry != null) {
			// Copies the outer array, then separately copies each vertex array, so point lists are
			// never shared.
			ent.Geometry = (object[]) Geometry.Clone ();
			for (int i=0; i<Geometry.Length; i++) {
				if (Geometry[i] is MPoint[]) {
					MPoint[] mpts = (MPoint[]) Geometry[i];
					ent.Geometry[i] = mpts.Clone ();
				}
			}
		}
		return ent;
	}

	///<summary>
	///Find the distance from a point to an entity.
	///</summary>
	///<param name="pt">point to test</param>
	///<param name="nearestPt">the nearest point of this entity</param>
	///<returns>distance in feet</returns>
	public double GetDistanceTo (MPoint pt, out MPoint nearestPt) {
		MPoint anchor;
		double d;
		double dist = double.MaxValue;
		// With nothing to measure, the result is double.MaxValue and the nearest point is the
		// query point itself.
		nearestPt = pt;

		if (Geometry == null || Geometry.Length < 1) return dist;

		switch (EntType) {

		case EntTypes.None:
		case EntTypes.Link:
		case EntTypes.Deleted:
			return dist;


		case EntTypes.Label:
		case EntTypes.Symbol:
			nearestPt = (MPoint) Geometry[0];
			// For a point entity the distance is measured to its anchor by the layer's projection.
			return ParentLayer.Projection.GetDistance (pt, nearestPt);


		case EntTypes.Polyline:
		case EntTypes.Area:
			foreach (MPoint[] p in Geometry) {	
				// Keeps the nearest point over all rings or parts.
				d = Geom.GetDistance (pt, p, ParentLayer.Projection, out anchor);
				if (d < dist) {
					dist = d;
					nearestPt = anchor;
				}
			}
			return dist;
			

		case EntTypes.Image:
			MRect imgBox = (MRect) Geometry[0];
			
			// An image is measured only to the four edges of its box, so a point inside the box
			// still gets a positive distance to the nearest edge.
			d = Geom.GetDistance (pt, imgBox.topRight, imgBox.bottomRight, ParentLayer.Projection, out anchor);
			if (d < dist) {
				dist = d;
				nearestPt = anchor;
			}
			
			d = Geom.GetDistance (pt, imgBox.topRight, imgBox.topLeft, ParentLayer.Projection, out anchor);
			if (d < dist) {
				dist = d;
				nearestPt = anchor;
			}
			
			d = Geom.GetDistance (pt, imgBox.bottomLeft, imgBox.bottomRight, ParentLayer.Projection, out anchor);
			if (d < dist) {
				dist = d;
				nearestPt = anchor;
			}
			
			d = Geom.GetDistance (pt, imgBox.bottomLeft, imgBox.topLeft, ParentLayer.Projection, out anchor);
			if (d < dist) {
				dist = d;
				nearestPt = anchor;
			}
			
			return dist;
		}
		return dist;
	}

	///<summary>
	///Find the total length of an entity.
	///</summary>
	///<returns>the length in feet, or 0 if it is not a polyline or area</returns>
	public double GetLength () {
		double len = 0;
		if (EntType != EntTypes.Area && EntType != EntTypes.Polyline) {
			return 0;
		}

		if (Geometry == null) return 0;

		foreach (MPoint[] subEnt in Geometry) {
			// Adds the projected length of every ring or part, so an area's holes count toward its
			// length.
			len += Geom.CalculateLength (subEnt, ParentLayer.Projection);
		}
		return len;
	}
	
	///<summary>
	///Find the area of an entity.
	///</summary>
	///<returns>the area enclosed in feet (or 0 if not an area)</returns>
	public double GetArea () {
		MPoint ptInside;
		double area = 0;

		if (EntType != EntTypes.Area || Geometry == null)  return 0;

		// make list of sub-areas and their calculated area
		areaSortStruct[] list = new areaSortStruct [Geometry.Length];
		for (int v=0; v<Geometry.Length; v++) {
			list[v].mpts = (MPoint[]) Geometry[v];
			// Each ring's size is taken without sign, so ring direction does not matter.
			list[v].area = Math.Abs (Geom.CalculateArea (list[v].mpts, ParentLayer.Projection));
		}

		// sort by area
		bool finished = false;
		// Bubble sort, largest first, so any ring that could enclose a later ring comes before it.
		while (!finished) {
			finished = true;
			for (int v=1; v<list.Length; v++) {
				if (list[v].area > list[v-1].area) {
					Array.Reverse (list, v-1, 2);
					finished = false;
				}
			}
		}

		// check for holes, subtracting their area
		for (int v=1; v<list.Length; v++) {
			// A point inside each smaller ring is tested against every larger ring before it.
			ptInside = Geom.GetInteriorPoint (list[v].mpts);
			for (int i=0; i<v; i++) {
				if (Geom.IsPointInRing (ptInside, list[i].mpts)) {
					// Each enclosing ring flips the sign, e.g. a 100 outer ring with a 30 hole
					// gives 70.
					list[v].area *= -1;
				}
			}
		}

		// add area of sub-areas
		foreach (areaSortStruct bob in list) {
			area += bob.area;
		}

		return area;
	}
	/// <summary>
	/// Pairs a ring with its area so both move together during sorting.
	/// </summary>
	private struct areaSortStruct {
		public MPoint[] mpts;
		public double area;
	}
}
}
