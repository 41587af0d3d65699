/*
 * Holds a map's layers and their display attributes in two parallel lists, filled either by Add or
 * by Load. Load opens a TMAReader, which reads the header, then one attribute record per layer,
 * then any database point layers named in the header metadata. The layer at index n is always
 * described by the attributes at index n. Every add, remove and read therefore keeps both lists
 * the same length, storing null in the layer list when a layer cannot be opened. Draw walks the
 * lists in order and hands each visible layer its attributes, and the location lookups search the
 * same layers by address, intersection or first-field name.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using DORRELIO.WelveNia.TM4;

namespace DORRELIO.WelveNia.TM5 
{
  /// <summary>
  /// The most important WelveNia object. Contains mapping data
  /// </summary>
	public class TMMap
	{
    /// <summary>
    /// 	Constructor. Builds a blank Map
    /// </summary>
    public TMMap()
    {
      // Both sets keep a back-reference to this map because lookups by name or by layer cross from
      // one list to the other.
      Layers = new LayerSet(this);
      Attributes = new AttSet(this);
      m_header.backgroundColor = Color.Black;
      // The default projection is used until a loaded header replaces it; layers read later are
      // dropped when their projection differs from the map's.
      m_header.projection = TMProjection.DefaultProjection();
      // Status is set to 1 here and by Load; no other value is assigned anywhere in this class.
      m_status = 1;
    }
    /// <summary>
    /// 	Constructor. Builds a blank Map
    /// </summary>
    public TMMap(TMProjection projection)
    {
      Layers = new LayerSet(this);
      Attributes = new AttSet(this);
      m_header.backgroundColor = Color.Black;
      // Same as the parameterless constructor except that the caller's projection is kept, which
      // Load replaces with the one from the file header.
      m_header.projection = projection;
      m_status = 1;
    }
    /// <summary>
    /// Adds a layer to a map
    /// </summary>
    /// <param name="layer"> </param>
    /// <param name="name"> </param>
    /// <param name="color"> </param>
    public void Add(TMLayer layer, string name, Color color)
    {
      // The layer and its attributes are appended at the same index, keeping the two lists
      // parallel.
      Layers.m_layers.Add(layer);

      TMLayerAttributes att = new TMLayerAttributes(color);

      // Label formats come from the layer's own properties first; an empty or missing one is then
      // built from the field definitions.
      att.longLabelFormat = layer.GetProperty("LongLabelFormat");
      att.shortLabelFormat = layer.GetProperty("ShortLabelFormat");
      TMFieldDef[] defs = layer.GetFieldDefs();
      // Worked example: fields Name and Type with no stored formats give a short format of [Name]
      // and a long format of [Name] then [Type], each followed by a line break.
      if (att.shortLabelFormat == null || att.shortLabelFormat == "")
        att.shortLabelFormat = "[" + defs[0].Name + "]";
      if (att.longLabelFormat == null || att.longLabelFormat == "")
      {
        for (int n = 0; n < defs.Length; n++)
        {
          // Appending to a null string in C# treats it as empty, so the first field simply starts
          // the format.
          att.longLabelFormat += "[" + defs[n].Name + "]\r\n";
        }
      }
      att.name = name;
      Attributes.m_atts.Add(att);
    }

    /// <summary>
    /// Adds a layer to a map.
    /// </summary>
    public void Add(TMLayer layer, TMLayerAttributes atts)
    {
      // No label formats are filled in here; the attributes are stored as given.
      Layers.m_layers.Add(layer);
      Attributes.m_atts.Add(atts);
    }


    /// <summary>
    ///	Removes a TMLayer from the TMMap
    /// </summary>
    /// <param name="layer"> The TMLayer to remove from the TMMap</param>
    /// <returns> false if layer is not in the TMMap, true if it is and it successfully deletes it</returns>
    public bool Remove(TMLayer layer)
    {
      // Layers are matched by reference and only the first match is removed, together with the
      // attributes at the same index.
      for (int n = 0; n < Layers.m_layers.Count; n++)
      {
        if ((TMLayer) Layers.m_layers[n] == layer)
        {
          Layers.m_layers.RemoveAt(n);
          Attributes.m_atts.RemoveAt(n);
          return true;
        }
      }
      return false;
    }
    /// <summary>
    ///     Takes a path relative to the map file path and returns a full path
    /// </summary>
    /// <param name="mapRelativePath"> A path relative to the map file path</param>
    /// <returns> Full path</returns>
    public string GetFullPath(string mapRelativePath)
    {
      // MapDirectory comes from the loaded file name, so relative layer paths resolve against the
      // folder of the map file; call Load before using this.
      return Path.Combine(MapDirectory, mapRelativePath);
    }
    /// <summary>
    /// 	Takes a full path and returns a path relative to the map file location
    /// </summary>
    /// <param name="fullPath"> A full path</param>
    /// <returns> A path relative to the map file location</returns>
    public string GetMapRelativePath(string fullPath)
    {
      // The prefix test ignores case. Worked example: with MapDirectory C:\Maps, C:\Maps\roads.tml
      // gives roads.tml, while C:\MapsOld\roads.tml fails the backslash check and comes back
      // whole.
      fullPath = Path.GetFullPath(fullPath);
      if (fullPath.ToUpper().StartsWith(MapDirectory.ToUpper()))
      {
        int n = MapDirectory.Length;
        // The length check also returns the full path when it names the map folder itself or the
        // folder plus a trailing backslash.
        if (fullPath.Length > n + 1 && fullPath.Substring(n, 1) == @"\")
        {
          return fullPath.Substring(n + 1);
        }
      }
      return fullPath;
    }
    /// <summary>
    /// 	Loads the given map file
    /// </summary>
    /// <param name="FileName"> Name of the Map file</param>
    /// <returns> True on success</returns>
    public bool Load(string FileName)
		{
      // The full path is stored first because the reader resolves every layer file against
      // MapDirectory, which is derived from it.
      m_fileName = Path.GetFullPath(FileName);
      m_header.format = "TMA";
      TMAReader rdr = new TMAReader(this, m_fileName);
      // The header must be read before the layers: it moves the stream to the first layer record
      // and supplies the projection and metadata that readLayers checks against.
      try
      {
        rdr.readHeader(ref m_header);
        rdr.readLayers(Layers, Attributes);
      }
      finally
      {
        rdr.Close();
      }
      // A bad file signature throws from readHeader, so reaching this point means the read
      // completed.
      m_status = 1;
			return true;
		}
    /// <summary>
    ///   Closes TMMap and all the layers inside it
    /// </summary>
    public void Close()
    {
      // Entries can be null for layers that failed to open or were skipped, so each is checked
      // before closing.
      for (int n = 0; n < Layers.Count; n++)
      {
        TMLayer lyr = Layers[n];
        if (lyr != null)
        {
          lyr.Close();
        }
      }
    }
 
    /// <summary>
    /// 	Reads the next set of layer attributes from the map file being read
    /// </summary>
    /// <param name="rdr"> BinaryReader</param>
    /// <param name="att"> </param>
    /// <returns> false if the attributes could not be read (done reading)</returns>
    public static bool readLayerAttributes(BinaryReader rdr, out TMLayerAttributes att)
    {
      // Fields are read in the fixed order of a layer record; every reserved or unused block is
      // still consumed so the next record starts at the right byte.
      att = new TMLayerAttributes(Color.Red);
      int colorCode;
      byte[] symBuffer;
      try
      {
        att.fileName = TMLIO.readNTS(rdr, 128);
        // A null file name ends the read with false, leaving att only partly filled.
        if (att.fileName == null) return false;
        att.name = TMLIO.readNTS(rdr, 32);
        BasicColorCoder cc = new BasicColorCoder();
        // When the coder's type is not one it handles, its block has still been consumed and the
        // layer simply gets no color coder.
        if (cc.read(rdr))
        {
          att.cc = cc;
        }
        else
        {
          att.cc = null;
        }
        att.group = TMLIO.readNTS(rdr, 32);	
        rdr.ReadBytes(32);		//reserved
        att.dynAtts.lineColor = TMLIO.readColor(rdr);
        att.textColor = TMLIO.readColor(rdr);
        colorCode = rdr.ReadInt32();
        if (colorCode < 0)
        {			// no fill	
          att.fillStyle = FillStyles.NoFill;
        }
        else
        {
          // The low three bytes hold red, green and blue. Worked example: 0xFF8040 gives red 0x40,
          // green 0x80 and blue 0xFF, at full opacity.
          att.dynAtts.fillColor = Color.FromArgb(255, colorCode % 256,
                 (colorCode >> 8) % 256, (colorCode >> 16) % 256);
          att.fillStyle = FillStyles.Solid;
        }
        colorCode = rdr.ReadInt32();
        if ((colorCode & 4) == 4)	// clickable flag
        {
          att.clickable = true;
        }
        else
        {
          att.clickable = false;
        }
        colorCode = rdr.ReadInt32();
        // Stored codes 2 and 3 map to Off and VisibleAt; every other value, including 0 and 1,
        // falls back to On.
        switch (colorCode)
        {
          case 2:
            att.visibility = Visibilities.Off;
            break;
          case 3:
            att.visibility = Visibilities.VisibleAt;
            break;
          default:
            att.visibility = Visibilities.On;
            break;
        }
        colorCode = rdr.ReadInt32();     //min disp size - in tenths of miles
        // Worked example: a stored 25 becomes a range of 2.5.
        att.minDispRange = colorCode / 10.0f;
        colorCode = rdr.ReadInt32();     //max disp size - in tenths of miles
        att.maxDispRange = colorCode / 10.0f;
        colorCode = rdr.ReadInt32();
        switch (colorCode)
        {
          case 2:
            att.autoLabelVisibility = Visibilities.Off;
            break;
          case 3:
            att.autoLabelVisibility = Visibilities.VisibleAt;
            break;
          default:
            att.autoLabelVisibility = Visibilities.On;
            break;
        }
        colorCode = rdr.ReadInt32();     //min disp size - in tenths of miles
        att.minLabelRange = colorCode / 10.0f;
        colorCode = rdr.ReadInt32();     //max disp size - in tenths of miles
        att.maxLabelRange = colorCode / 10.0f;
        att.autoLabelSize = rdr.ReadInt32();
        att.dynAtts.lineWidth = rdr.ReadInt16();
        att.dynAtts.lineStyle = (LineStyles)rdr.ReadInt16();
        // The line type is read here but only used after the symbol block, to decide whether that
        // block holds a symbol.
        int lineType = rdr.ReadInt16();
        rdr.ReadInt16();
        colorCode = rdr.ReadInt32(); // Use Global links
        // Any positive value enables the link; zero or negative leaves it at its default.
        if (colorCode > 0)
        {
          att.globalLink.enabled = true;
        }
        rdr.ReadBytes(28);	// reserved - should = 0
        colorCode = rdr.ReadInt32();
        // The bits with values 1 and 2 are tested independently, so a flag word of 3 sets both
        // autoExec and autoClose.
        if ((colorCode & 1) == 1)
        {
          att.globalLink.autoExec = true;
        }
        if ((colorCode & 2) == 2)
        {
          att.globalLink.autoClose = true;
        }
        // Global link
        att.globalLink.name = TMLIO.readNTS(rdr, 32);
        att.globalLink.cmd = TMLIO.readNTS(rdr, 192);
        // The 508 bytes are always read to keep the record aligned, but are only parsed as a
        // symbol when the line type is 999.
        symBuffer = rdr.ReadBytes(508);
        if (lineType == 999)
        {
          att.dynAtts.symbol = TMLIO.loadSymbol(symBuffer);
        }
        rdr.ReadBytes(16);	// reserved
      }
      catch (EndOfStreamException)
      {
        return false;
      }
      return true;
    }




    /// <summary>
    ///  Draws the TMMap as it appears in the given View.
    /// </summary>
    /// <param name="graph"> A graphics object</param>
    /// <param name="view"> A TMView object that tells the draw routine how to draw the map</param>
    public void Draw(Graphics graph, TMView view)
    {
      Draw(graph, view, false);
    }

    /// <summary>
    /// Draws the TMMap as it appears in the given View. Can selectively draw the labels only.
    /// </summary>
    /// <param name="graph">A graphics object</param>
    /// <param name="view">A TMView object that tells the draw routine how to draw the map</param>
    /// <param name="quickDraw">If 'true', draws the map quickly by omitting symbols</param>
    public void Draw(Graphics graph, TMView view, bool quickDraw)
    {
      // The map distance from the view's top-left to its bottom-left corner, that is its height,
      // is converted to miles and compared with each VisibleAt layer's display range.
      double miles = Distance.MetersToSurveyMiles(m_header.projection.GetDistance(view.mapRect.topLeft, view.mapRect.bottomLeft));
      for (int e = 0; e < Layers.Count; e++)
      {
        if (Layers[e] != null)
        {
          TMLayerAttributes att = Attributes[e];
          if (att.visibility != Visibilities.Off)
          {
            // On layers always draw; VisibleAt layers draw only when the view height lies
            // within their inclusive range. Worked example: a 3 mile view draws a layer set for
            // 2.5 to 10 but not one set for 0 to 2.
            if (att.visibility != Visibilities.VisibleAt || (miles <= att.maxDispRange && miles >= att.minDispRange))
            {
              if (quickDraw)
              {
                // The attributes are cloned before quickDraw is set so the stored attributes keep
                // their normal drawing mode.
                att = (TMLayerAttributes)att.Clone();
                att.quickDraw = true;
              }
              // Layers draw in list order on the same Graphics, so later layers paint over earlier
              // ones.
              Layers[e].Draw(graph, view, att);
            }
          }
        }
      }
    }

    /// <summary>
    /// 	Returns the bounding rectangle based on all the extents of the layers
    /// </summary>
    /// <returns> The MRect object</returns>
    public MRect GetExtents()
    {
      MRect extExt;
      // Starts from a fresh MRect and lets each non-null layer widen it through ExtExtents by
      // reference.
      extExt = new MRect();
      for (int n = 0; n < Layers.Count; n++)
      {
        if ((Layers[n] != null))
        {
          Layers[n].ExtExtents(ref extExt);
        }
      }
      return extExt;
    }




    /// <summary>
    /// Returns the map location for the given address. Used to parse for address.
    /// </summary>
    /// <param name="house">House number</param>
    /// <param name="suffix"> Building/Appartment number </param>
    /// <param name="dir">Direction (ex. E, NE, W)</param>
    /// <param name="street">Street name (ex main st) </param>
    /// <param name="zone">Zone</param>
    public MPoint GetPointLocationOf(string house, string suffix, string dir, string street, string zone)
    {
      // Each call builds its own AddressFinder on this map, so nothing is kept between lookups.
      AddressFinder af = new AddressFinder(this, null, false);
      return af.Find(house, suffix, dir, street, zone);
    }

    /// <summary>
    /// Gets the map location for a given address
    /// </summary>
    public MPoint GetPointLocationOf(string location)
    {
      string address;
      string suffix;
      string direction;
      string street;
      string zone = "";

      // The point (0, 0) is the not-found result for every branch of this method.
      if (location == null || location.Length < 1) return new MPoint(0, 0);

      // Check for interesection
      int n = location.IndexOf("/");
      // A slash after at least one character marks an intersection, and anything after a comma in
      // the second part is dropped. Worked example: Main St / 5th Ave, North gives Main St and 5th
      // Ave.
      if (n > 0)
      {
        string strt1 = location.Substring(0, n);
        string strt2 = location.Substring(n + 1);
        n = strt2.IndexOf(",");
        if (n > 0) strt2 = strt2.Substring(0, n);
        return GetPointLocationOf(strt1.Trim(), strt2.Trim());
      }

      // Check for point
      AddressFinder af = new AddressFinder(this, null, false);
      // Only when the address parser fails does the text fall through to a plain feature-name
      // search.
      bool addr_parsed = af.ParseAddress(location, out address, out suffix, out direction, out street, out zone);
      if (addr_parsed)
      {
        return af.Find(address, suffix, direction, street, zone);
      }

      // See if we can find a feature layer with the name:
      TMFtr ftr = FindFirstFeature(location);
      if (ftr == null)
      {
        return new MPoint(0, 0);
      }
      // A named feature is reported by the centroid of its extents.
      return ftr.GetExtents().centroid;
    }
    /// <summary>
    /// Gets the map location for the given intersection
    /// </summary>
    /// <param name="street1">First road/intersection</param>
    /// <param name="street2"> Second road/intersection</param>
    public MPoint GetPointLocationOf(string street1, string street2)
    {
      // Each street is the first feature whose first field equals the name, so a street split into
      // several features only uses the first one found.
      TMFtr f1 = FindFirstFeature(street1);
      TMFtr f2 = FindFirstFeature(street2);
      if (f1 == null || f2 == null)
      {
        return new MPoint(0, 0);
      }
      // When the features cross more than once, only the first intersection point returned is
      // used.
      MPoint[] iMap = Geom.GetIntersection(f1, f2);
      if (iMap == null || iMap.Length < 1)
      {
        return new MPoint(0, 0);
      }
      return iMap[0];
    }
    /// <summary>
    /// Finds first layer name (specified through layer) that the given feature name. Used to find the location of the given location
    /// </summary>
    /// <param name="featureName"> The name of the feature to find</param>
    /// <returns> The feature in TMFtr. NULL if it cannot be found.</returns>
    public TMFtr FindFirstFeature(string featureName)
    {
      // Address layers are skipped so only plain named features are matched.
      AddressFinder af = new AddressFinder(this, null, false);
      foreach (TMLayer lyr in this.Layers.m_layers)
      {
        if (lyr != null && af.IsAddressLayer(lyr) == false)
        {
          TMFieldDef[] fDefs = lyr.GetFieldDefs();
          if (fDefs.Length >= 1)
          {
            // The filter compares the layer's first field exactly with the name, wrapping the
            // field in backquotes and the value in single quotes. Worked example: O'Neil becomes
            // O''Neil inside the literal.
            TMFtrSet fs = lyr.SelectFtrs("`" + fDefs[0].Name + "`='" + QuoteLiteral(featureName) + "'");
            if (fs != null && fs.Count >= 1)
            {
              // The first match in the first layer that has one is returned, so layer order
              // decides between duplicates.
              return (TMFtr)fs[0];
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Doubles single quotes so the value stays inside a quoted filter literal
    /// </summary>
    private static string QuoteLiteral(string value)
    {
      // Null becomes an empty literal so the filter string is still well formed.
      return value == null ? "" : value.Replace("'", "''");
    }

    /// <summary>
    /// Filename
    /// </summary>
    private string m_fileName;

    /// <summary>
    /// Header of file
    /// </summary>
    private mapHeader m_header;

    /// <summary>
    /// Map Status
    /// </summary>
    private int m_status;

    /// <summary>
    ///     Contains all the layers in the Map
    /// </summary>
		public LayerSet Layers;

    /// <summary>
    /// Contains the attributes of all the Layers in the Map
    /// </summary>
		public AttSet Attributes;
  
    /// <summary>
    /// The maximum view of the map. Set on map load.
    /// </summary>
    public MRect MaxView
    {
      get
      {
        // Filled from the header's stored extents by readHeader, or set directly by callers.
        return m_header.maxView;
      }
      set
      {
        m_header.maxView = value;
      }
    }

    /// <summary>
    ///     Gets the status of the Map.
    /// </summary>
    public int Status
    {
      get
      {
        return m_status;
      }
    }

    /// <summary>
    ///     Gets the name of the map file
    /// </summary>
    public string FileName
    {
      get
      {
        return m_fileName;
      }
    }

    /// <summary>
    /// 	Gets the data format ('tma')
    /// </summary>
    private string DataFormat
    {
      get
      {
        return "TMA";
      }
    }

    /// <summary>
    ///     The projection metadata
    /// </summary>
    public TMProjection Projection
    {
      get
      {
        // Always the header's projection; layers whose projection differs are dropped during load.
        return m_header.projection;
      }
      set
      {
      }
    }

    /// <summary>
    /// Path of the data directory of the map
    /// </summary>
    public string MapDirectory
    {
      get
      {
        // Null until a file name has been set by Load.
        return System.IO.Path.GetDirectoryName(m_fileName);
      }
    }

    /// <summary>
    ///     Gets the background color of the map when it is viewed.
    /// </summary>
    public Color BackgroundColor
    {
      get
      {
        // Black unless a loaded header sets another color.
        return m_header.backgroundColor;
      }
    }

    /// <summary>
    /// Gets the metadata on the map file
    /// </summary>
    public string Metadata
    {
      get 
      {
        // The raw header text; readLayers scans it for DPLayer lines.
        return m_header.metadata;
      }
    }
  }

  #region AttributeSets
  /// <summary>
  ///     A set of TMLayer objects
  /// </summary>
  public class LayerSet
  {
    /// <summary>
    ///     An 'Layer Set' object. 
    /// </summary>
    /// <param name="map"> The map that owns the layers</param>
    public LayerSet(TMMap map)
    {
      // The map reference is used to look names up in the map's attributes, since names are stored
      // there and not on the layers.
      m_map = map;
      m_layers = new System.Collections.ArrayList();
    }

    /// <summary>
    ///     The layer count
    /// </summary>
    public int Count
    {
      get
      {
        return m_layers.Count;
      }
    }

    /// <summary>
    ///     Returns the layer fron the layer set with the given index. If the index is out of bounds, null is returned.
    /// </summary>
    /// <param name="index"> Index of the layer</param>
    /// <returns> The given layer object, or null</returns>
    public TMLayer this[int index]
    {
      get
      {
        // Out-of-range indexes return null instead of throwing, the same value stored for layers
        // that failed to load.
        if (index >= m_layers.Count || index < 0)
          return null;
        return ((TMLayer)m_layers[index]);
      }
    }
    public TMLayer this[string name]
    {
      get
      {
        // Because both lists are parallel, the attribute index for a name is also the layer index.
        int i = m_map.Attributes.IndexOf(name);
        if (i < 0)
          return null;

        return this[i];
      }
    }

    public int IndexOf(string name)
    {
      return m_map.Attributes.IndexOf(name);
    }

    /// <summary>
    /// Index n must always match Attributes index n; code that edits this list directly must edit
    /// the attribute list the same way.
    /// </summary>
    internal System.Collections.ArrayList m_layers;
    private TMMap m_map;
  }
  /// <summary>
  /// A set of TMLayerAttributes
  /// </summary>
  public class AttSet
  {
    /// <summary>
    /// Constructor. Creates a new atteribute set for the specified map
    /// </summary>
    /// <param name="map"> A TMMap object.</param>
    public AttSet(TMMap map)
    {
      m_map = map;
      m_atts = new System.Collections.ArrayList();
    }

    /// <summary>
    /// 	Set all the layers visibility
    /// </summary>
    /// <param name="vis"> 
    ///     New visibility for the layer
    ///  </param>
    public void SetAll(Visibilities vis)
    {
      // Changes every attribute object in place, so layers drawn afterwards use the new
      // visibility.
      foreach (TMLayerAttributes att in m_atts)
      {
        att.visibility = vis;
      }
    }
    /// <summary>
    ///     Sets the color or all layers to the given color
    /// </summary>
    /// <param name="color"> A System.Drawing.Color object with the new color of the layers</param>
    public void SetAll(Color color)
    {
      foreach (TMLayerAttributes att in m_atts)
      {
        // Line, fill and text colors are all set to the same color.
        att.dynAtts.lineColor = color;
        att.dynAtts.fillColor = color;
        att.textColor = color;
      }
    }

    /// <summary>
    ///     How many attributes are in the collection
    /// </summary>
    public int Count
    {
      get
      {
        return m_atts.Count;
      }
    }

    /// <summary>
    ///     Finds the index of the att by layer name
    /// </summary>
    /// <param name="name">Name of the layer</param>
    /// <returns>Returns the index of the layer</returns>
    public int IndexOf(string name)
    {
      // Both sides are uppercased, so names match without regard to case and the first match wins.
      name = name.ToUpper();
      for (int n = 0; n < m_atts.Count; n++)
      {
        if (this[n].name.ToUpper() == name)
        {
          return n;
        }
      }
      return -1;
    }
    /// <summary>
    /// Gets the attributes by index. If the index is above or below bounds, returns null.
    /// </summary>
    /// <param name="index">Index to search</param>
    /// <returns>Layer attributes at that location</returns>
    public TMLayerAttributes this[int index]
    {
      get
      {
        // Out-of-range reads return null and out-of-range writes are ignored.
        if (index >= m_atts.Count || index < 0) return null;
        else return ((TMLayerAttributes)m_atts[index]);
      }
      set
      {
        if (index >= m_atts.Count || index < 0) return;
        m_atts[index] = value;
      }
    }
    /// <summary>
    /// Returns the attributes by name. Converts to index first.
    /// </summary>
    /// <param name="name">Name of the layer</param>
    /// <returns>Layer attributes by name</returns>
    public TMLayerAttributes this[string name]
    {
      get
      {
        // Missing names read as null, and writes to missing names are ignored.
        int i = IndexOf(name);
        if (i < 0)
        {
          return null;
        }
        else
        {
          return (TMLayerAttributes)m_atts[i];
        }
      }
      set
      {
        int i = IndexOf(name);
        if (i < 0) return;
        m_atts[i] = value;
      }
    }
    public TMLayerAttributes this[TMLayer layer]
    {
      get
      {
        // The layer is found by reference in the layer list and its index reused here, relying on
        // the two lists being parallel.
        for (int n = 0; n < m_map.Layers.Count; n++)
        {
          if (m_map.Layers[n] == layer)
          {
            return (TMLayerAttributes)m_atts[n];
          }
        }
        return null;
      }
      set
      {
        // Unlike the getter, the setter keeps looping, so every index holding the same layer gets
        // the value.
        for (int n = 0; n < m_map.Layers.Count; n++)
        {
          if (m_map.Layers[n] == layer)
          {
            m_atts[n] = value;
          }
        }
      }
    }

    /// <summary>
    /// Kept the same length as the layer list; each entry describes the layer at the same index.
    /// </summary>
    internal System.Collections.ArrayList m_atts;
    private TMMap m_map;
  }
  #endregion
  #region Readers


	/// <summary>
	///     Reads the .tma data type (TMA) for Map, Layer, and Display Attributes
	/// </summary>
	public class TMAReader
	{
        /// <summary>
        /// 	Constructor
        /// </summary>
        /// <param name="map"> A WelveNia Map File</param>
        /// <param name="fileName"> Name of Map File</param>
        internal TMAReader(TMMap map, string fileName)
        {
            m_map = map;
            // FileShare.Read lets other readers open the map file while it is being read; the
            // stream stays open until Close.
            reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read));
        }
        /// <summary>
        /// 	Closes the map and file streams
        /// </summary>
		internal void Close()
		{
			// Closing the BinaryReader also closes the underlying file stream.
			reader.Close();
		}

        /// <summary>
        /// 	Reads the next set of layer attributes from the map file being read
        /// </summary>
        /// <param name="rdr"> BinaryReader</param>
        /// <param name="att"> </param>
        /// <returns> false if the attributes could not be read (done reading)</returns>
        public static bool readLayerAttributes(BinaryReader rdr, out TMLayerAttributes att)
        {
            att = new TMLayerAttributes(Color.Red);
            int colorCode;
            byte[] symBuffer;
            try
            {
                // The file name is a layer path relative to the map folder, since readLayers
                // resolves it with GetFullPath.
                att.fileName = TMLIO.readNTS(rdr, 128);
                if (att.fileName == null) return false;
                att.name = TMLIO.readNTS(rdr, 32);
                BasicColorCoder cc = new BasicColorCoder();
                if (cc.read(rdr))
                {
                    att.cc = cc;
                }
                else
                {
                    att.cc = null;
                }
                att.group = TMLIO.readNTS(rdr, 32);
                rdr.ReadBytes(32);		//reserved
                att.dynAtts.lineColor = TMLIO.readColor(rdr);
                att.textColor = TMLIO.readColor(rdr);
                colorCode = rdr.ReadInt32();
                // A negative fill code means no fill and leaves the fill color at its default.
                if (colorCode < 0)
                {			// no fill	
                    att.fillStyle = FillStyles.NoFill;
                }
                else
                {
                    att.dynAtts.fillColor = Color.FromArgb(255, colorCode % 256,
                           (colorCode >> 8) % 256, (colorCode >> 16) % 256);
                    att.fillStyle = FillStyles.Solid;
                }
                colorCode = rdr.ReadInt32();
                // Only the bit with value 4 is tested; other bits in this word are ignored.
                if ((colorCode & 4) == 4)	// clickable flag
                {
                    att.clickable = true;
                }
                else
                {
                    att.clickable = false;
                }
                colorCode = rdr.ReadInt32();
                switch (colorCode)
                {
                    case 2:
                        att.visibility = Visibilities.Off;
                        break;
                    case 3:
                        att.visibility = Visibilities.VisibleAt;
                        break;
                    default:
                        att.visibility = Visibilities.On;
                        break;
                }
                colorCode = rdr.ReadInt32();     //min disp size - in tenths of miles
                // After dividing by ten the display ranges are in miles and are compared with the
                // view height in TMMap.Draw.
                att.minDispRange = colorCode / 10.0f;
                colorCode = rdr.ReadInt32();     //max disp size - in tenths of miles
                att.maxDispRange = colorCode / 10.0f;
                colorCode = rdr.ReadInt32();
                // Label visibility uses the same code mapping as layer visibility: 2 is Off, 3
                // is VisibleAt, anything else is On.
                switch (colorCode)
                {
                    case 2:
                        att.autoLabelVisibility = Visibilities.Off;
                        break;
                    case 3:
                        att.autoLabelVisibility = Visibilities.VisibleAt;
                        break;
                    default:
                        att.autoLabelVisibility = Visibilities.On;
                        break;
                }
                colorCode = rdr.ReadInt32();     //min disp size - in tenths of miles
                att.minLabelRange = colorCode / 10.0f;
                colorCode = rdr.ReadInt32();     //max disp size - in tenths of miles
                att.maxLabelRange = colorCode / 10.0f;
                att.autoLabelSize = rdr.ReadInt32();
                att.dynAtts.lineWidth = rdr.ReadInt16();
                att.dynAtts.lineStyle = (LineStyles)rdr.ReadInt16();
                int lineType = rdr.ReadInt16();
                // This 16-bit field is read only to advance the stream.
                rdr.ReadInt16();
                colorCode = rdr.ReadInt32(); // Use Global links
                if (colorCode > 0)
                {
                    att.globalLink.enabled = true;
                }
                rdr.ReadBytes(28);	// reserved - should = 0
                colorCode = rdr.ReadInt32();
                if ((colorCode & 1) == 1)
                {
                    att.globalLink.autoExec = true;
                }
                if ((colorCode & 2) == 2)
                {
                    att.globalLink.autoClose = true;
                }
                // Global link
                att.globalLink.name = TMLIO.readNTS(rdr, 32);
                att.globalLink.cmd = TMLIO.readNTS(rdr, 192);
                // Reading the block before checking the line type keeps the stream at the same
                // position whichever way the check goes.
                symBuffer = rdr.ReadBytes(508);
                if (lineType == 999)
                {
                    att.dynAtts.symbol = TMLIO.loadSymbol(symBuffer);
                }
                rdr.ReadBytes(16);	// reserved
            }
            catch (EndOfStreamException)
            {
                // End of stream inside a record is reported as false; att holds whatever fields
                // were read before it.
                return false;
            }
            return true;
        }


		/// <summary>
		///     Reads the layers from a .tma file.
		/// </summary>
        /// <param name="Layers">Layer set of a TMMap file (passed as reference from TMMap load)</param>
        /// <param name="Atts">Attribute set of a TMMap file (passed as reference from TMMap load)</param>
		/// <returns>True always</returns>
        internal bool readLayers(LayerSet Layers, AttSet Atts)
        {
            TMLayerAttributes att;
            string fileName, ext;
            TMLayer lyr;
            int n = 0;
            // Everything after the first 4096 bytes is counted as 2048-byte records. Worked
            // example: a 10240-byte file gives (10240 - 4096) / 2048 = 3 layers, and a partial
            // trailing record is dropped by the integer division.
            int numLayers = (int)((reader.BaseStream.Length - 4096) / 2048);
            // Existing contents are cleared so a reload does not append to the previous layers.
            Layers.m_layers.Clear();
            Atts.m_atts.Clear();
            while (n < numLayers)
            {
                n++;
                readLayerAttributes(reader, out att);
                // The attributes are added before the layer file is opened so the two lists stay
                // aligned even when opening fails.
                Atts.m_atts.Add(att);
                fileName = m_map.GetFullPath(att.fileName);
                try
                {
                    // Only .TML files are opened as TM4 layers; any other extension gets a null
                    // layer entry.
                    ext = Path.GetExtension(fileName).ToUpper();
                    if (ext == ".TML")
                    {
                        lyr = new DORRELIO.WelveNia.TM4.TM4Layer(fileName);
                        // Formats from the map file take priority; the layer's own properties fill
                        // in only when the record left them null.
                        if (att.shortLabelFormat == null)
                        {
                            att.shortLabelFormat = lyr.GetProperty("ShortLabelFormat");
                        }
                        if (att.longLabelFormat == null)
                        {
                            att.longLabelFormat = lyr.GetProperty("LongLabelFormat");
                        }
                        if (att.dataDirectory == null)
                        {
                            att.dataDirectory = lyr.GetProperty("DataDirectory");
                        }

                        // An empty data directory falls back to the folder of the layer file.
                        if (att.dataDirectory == "")
                        {
                            att.dataDirectory = Path.GetDirectoryName(fileName);
                        }
                            
                    }
                    else
                    {
                        lyr = null;
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown in a message box and loading continues with the remaining
                    // layers.
                    System.Windows.Forms.MessageBox.Show(fileName + ":\r\n" + ex.Message, "Error Loading Layer");
                    lyr = null;
                }
                if (lyr != null)
                {
                    // A layer whose projection differs from the map's is replaced by null, so only
                    // layers sharing the map's projection are drawn or searched.
                    if (!lyr.Projection.Equals(m_map.Projection))
                    {
                        lyr = null;
                    }
                }
                // Null entries are still added so each layer keeps the index of its attributes.
                Layers.m_layers.Add(lyr);
            }
            // Parse the database layers
            int k = 0;
            int end, start;
            while (true)
            {
                // Each DPLayer= line in the header metadata adds a database point layer after the
                // file layers; k moves to the end of the line so the next search starts past it.
                start = m_map.Metadata.IndexOf("DPLayer=", k);
                if (start < 0) break;
                end = m_map.Metadata.IndexOfAny("\r\n".ToCharArray(), start);
                if (end < 0) end = m_map.Metadata.Length;
                k = end;
                // The line is split on every comma, so no term can itself contain a comma. Worked
                // example: DPLayer=Units,Conn,Src,%MapDir% gives the name Units, Conn as the
                // connection string, Src passed through unchanged, and the map folder as the
                // directory.
                string[] terms = m_map.Metadata.Substring(start + 8, end - (start + 8)).Split(",".ToCharArray());
                // Lines with fewer than four terms are skipped without adding anything to either
                // list.
                if (terms.Length >= 4)
                {
                    if (terms[3] == null || terms[3].Length < 1 || String.Compare(terms[3], "%MapDir%", true) == 0)
                    {
                        terms[3] = m_map.MapDirectory;
                    }
                    att = new TMLayerAttributes(Color.Red);
                    att.name = terms[0];
                    att.clickable = true;
                    // Database layers get fixed label formats built from Label and Description
                    // fields.
                    att.shortLabelFormat = "[Label]";
                    att.longLabelFormat = "[Label]\r\n[Description]";
                    Atts.m_atts.Add(att);
                    try
                    {
                        // A connection failure is shown and a null layer is stored, again keeping
                        // the attribute and layer indexes aligned.
                        lyr = new TM4.TMSQLLayer(terms[1], terms[2], terms[3], m_map.Projection);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("ConnectionString=" + terms[1] + "\r\n" + ex.Message, "Error connecting to Dynamic Point Layer");
                        lyr = null;
                    }
                    Layers.m_layers.Add(lyr);
                }
            }
            return true;
        }

		internal bool readHeader(ref mapHeader header)
		{
			// The first four bytes must read as tma; any other file is rejected with an exception
			// before anything else is read.
			string fourByte = TMLIO.readNTS(reader, 4);
			if (fourByte != "tma")
			{
                throw new Exception("Requested map file is not a valid Version 4 Map file");
			}
			header.metadata = TMLIO.readNTS(reader, 512);
			reader.ReadInt32();		// load style - we don't care about this
			header.backgroundColor = TMLIO.readColor(reader);
			// These header fields are read only to move past them.
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadSingle();
			reader.ReadInt32();
			reader.ReadInt32();
            header.projection = TMLIO.readProjection(reader);
            LPoint p1 = new LPoint();
            LPoint p2 = new LPoint();
            // The extents are stored as x1, y2, x2, y1 with the y values negated on read, so p1
            // becomes the bottom-left corner and p2 the top-right corner.
            p1.x = reader.ReadInt32();
            p2.y = -reader.ReadInt32();
            p2.x = reader.ReadInt32();
            p1.y = -reader.ReadInt32();
            header.maxView.bottomLeft = l2m(p1, header.projection);
            header.maxView.topRight = l2m(p2, header.projection);
			// The remaining fixed blocks are skipped so the stream ends at the first layer record.
			reader.ReadBytes(2);
			reader.ReadBytes(200);
			reader.ReadBytes(254);
			reader.ReadBytes(3000);
			return true;
		}
        private MPoint l2m(LPoint pt, TMProjection Projection)
        {
            MPoint mpt;
            mpt = new MPoint();
            // Long-lat maps use a single divisor for both axes. Worked example: a stored x of
            // 10000000 becomes 2.0.
            if (Projection.ProjectionType == ProjectionTypes.LatLon)
            {
                mpt.x = pt.x / 5000000.0;
                mpt.y = pt.y / 5000000.0;
                return mpt;
            }
            // Other projections divide by the fixed factor and then by the unit's fraction of a
            // meter.
            mpt.x = (pt.x / 44.95233791620995 / Projection.Units.UnitFractionOfMeter);
            mpt.y = (pt.y / 44.95233791620995 / Projection.Units.UnitFractionOfMeter);
            return mpt;
        }
        private TMMap m_map;
        private BinaryReader reader;
	}
  #endregion

  #region Color Coding Data Structures

  /// <summary>
    /// A Basic Color Code Item
    /// </summary>
    public struct BasicCCItem : System.Collections.IComparer
    {
        public string val;
        public Color color;
        public BasicCCItem(string v, Color c)
        {
            val = v;
            color = c;
        }
        /// <summary>
        /// Compares val only and ignores case; the same comparer both sorts the rules and searches
        /// them, so both agree on order.
        /// </summary>
        public int Compare(object x, object y)
        {
            BasicCCItem xx = (BasicCCItem)x;
            BasicCCItem yy = (BasicCCItem)y;
            return String.Compare(xx.val, yy.val, true);
        }
    }

    /// <summary>
    /// a basic color code range item
    /// </summary>
    public struct BasicCCRItem
    {
        public double v1;
        public double v2;
        public Color color;
        public BasicCCRItem(string v, Color c)
        {
            // A value without "to" gives a single-value range; with "to", v2 is parsed from the
            // text after its first occurrence.
            v1 = Tools.atof(v);
            v2 = v1;
            int n = v.IndexOf("to");
            if (n >= 0)
            {
                v2 = Tools.atof(v.Substring(n + 2));
            }
            color = c;
        }
    }

    /// <summary>
    /// A basic color code class
    /// </summary>
    public class BasicColorCoder : IColorCoder
    {
        /// <summary>
        ///     Reads the color codes from the map file
        /// </summary>
        /// <param name="reader"> The binary reader for the map file</param>
        /// <returns> True on success</returns>
        public bool read(BinaryReader reader)
        {
            // The block has a fixed size: type, field name, count, then always 30 slots of value,
            // color and 8 unused bytes, so the reader stays aligned whatever the count.
            m_type = reader.ReadInt32();
            m_fieldName = TMLIO.readNTS(reader, 20);
            int cnt = reader.ReadInt32();
            string val;
            Color c;
            for (int n = 0; n < 30; n++)
            {
                val = TMLIO.readNTS(reader, 20);
                c = TMLIO.readColor(reader);
                reader.ReadBytes(8);
                // Only the first cnt slots become rules; the rest are read and discarded.
                if (n < cnt)
                {
                    if (m_type == 1)
                    {
                        m_rules.Add(new BasicCCItem(val, c));
                    }
                    else if (m_type == 2)
                    {
                        m_rules.Add(new BasicCCRItem(val, c));
                    }
                }
            }
            // Types other than 1 and 2 return false, and the caller then stores no coder.
            if (m_type < 1 || m_type > 2) return false;
            if (m_type == 1)
            {
                // Exact-match rules are sorted so ColorCode can binary search them.
                m_rules.Sort(m_comparer);
            }
            return true;
        }
        /// <summary>
        ///   Sets the color of the feature and line dynamic attributes to the correct color as coded by the feature's attributes
        /// </summary>
        /// <param name="F">The feature to color code</param>
        /// <param name="dynAtts">Dynamic attributes</param>
        public void ColorCode(TMFtr F, ref TMDynamicAttributes dynAtts)
        {
            int t = System.Environment.TickCount;
            // The field number is looked up again when more than 10000 ms have passed since
            // m_indexLastCalculated, or when the tick count is below it, as after TickCount wraps.
            if (t > m_indexLastCalculated + 10000 || t < m_indexLastCalculated)
            {
                m_fieldIndex = F.ParentLayer.GetFieldNumber(m_fieldName);
            }
            // -1 means the layer has no such field, and the feature keeps its colors.
            if (m_fieldIndex == -1)
            {
                return;
            }


            if (m_type == 1)
            {
                // The feature's field text becomes the search key; BinarySearch finds a rule only
                // when its value equals that text ignoring case, and a miss leaves the colors
                // unchanged.
                m_comparer.val = F.ToString(m_fieldIndex);
                int n = m_rules.BinarySearch(m_comparer, m_comparer);
                if (n >= 0)
                {
                    BasicCCItem cc = (BasicCCItem)m_rules[n];
                    dynAtts.fillColor = cc.color;
                    dynAtts.lineColor = cc.color;
                }
            }
            else if (m_type == 2)
            {
                double val;
                try
                {
                    // A value that cannot be converted to a number leaves the colors unchanged.
                    val = Convert.ToDouble(F[m_fieldIndex]);
                }
                catch
                {
                    return;
                }
                // Ranges are inclusive at both ends and checked in file order, so the first
                // containing range wins. Worked example: with 0 to 10 red and 10 to 20 blue, a
                // value of 10 turns red.
                foreach (BasicCCRItem range in m_rules)
                {
                    if (val >= range.v1 && val <= range.v2)
                    {
                        dynAtts.fillColor = range.color;
                        dynAtts.lineColor = range.color;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// type of color coding
        /// </summary>
        private int m_type;
        /// <summary>
        /// field name to color code on
        /// </summary>
        private string m_fieldName;
        /// <summary>
        /// list of color coding rules
        /// </summary>
        private System.Collections.ArrayList m_rules = new System.Collections.ArrayList();
        /// <summary>
        /// index of the field to use for color coding
        /// </summary>
        private int m_fieldIndex;
        /// <summary>
        /// tick count at which the field index was last calculated
        /// </summary>
        private int m_indexLastCalculated;
        /// <summary>
        /// Only used for basic color coding, for speed sake
        /// </summary>
        private BasicCCItem m_comparer;
    }
    #endregion
}
