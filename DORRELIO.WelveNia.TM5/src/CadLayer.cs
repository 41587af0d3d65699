/*
 * Keeps a map layer of labelled icons keyed by a string ID, placed by latitude and longitude, a
 * location string, an address, or two crossing streets. Every placement path resolves to a map
 * point, converts it to latitude and longitude, and funnels into the private add method, which
 * updates or inserts the layer feature and its single symbol entity. The icon and color for each
 * ID live in m_icons, and the map reads them back through ColorCode because this instance
 * registers itself as the layer's color coder. A repaint follows each change unless SuspendRedraw
 * has been called, and Close or Dispose takes the layer off the map.
 */
using System;
using System.Windows.Forms;
using DORRELIO.WelveNia.TM4;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using DORRELIO.WelveNia.TM5.Controls;

namespace DORRELIO.WelveNia.TM5
{
    /// <summary>
    /// A layer designed for Computer Aided Dispatch operations (show an icon with some text that can be blinked etc.
    /// </summary>
    public class CadLayer : IColorCoder, IDisposable
    {
        /// <summary>
        /// The viewer whose map hosts the layer; changes end with its Invalidate to repaint.
        /// </summary>
        private TM5Viewer m_viewer;
        /// <summary>
        /// The underlying layer, with the two string fields ID and Description in that order.
        /// </summary>
        private TM4Layer m_layer;
        /// <summary>
        /// IconEntry values, at most one per ID, holding the symbol and color that ColorCode
        /// applies; nothing in this class removes entries, even after Remove or RemoveAll.
        /// </summary>
        private ArrayList m_icons;
        /// <summary>
        /// Folder that icon file names are combined with in makeSymbol(string).
        /// </summary>
        private string m_iconFolder;
        /// <summary>
        /// When false, add, Remove and RemoveAll skip repainting; it starts as true.
        /// </summary>
        private bool m_drawNow;

        #region Init / Constructor

        /// <summary>
        /// Create a TM5 Cad Layer over the provided TM5Viewer.
        /// </summary>
        /// <param name="viewer"></param>
        public CadLayer(TM5Viewer viewer, string layerName, string iconFolder, bool showLabels)
        {
            // Labels are switched off by a pixel height of 0, which cadLayer turns into
            // Visibilities.Off; with labels on, they are drawn 16 pixels high in bold white
            // Arial on black.
            CadLabelAttributes cla = new CadLabelAttributes();
            if (showLabels)
            {
                cla.pixelHeight = 16;
            }
            else
            {
                cla.pixelHeight = 0;
            }
            
            cla.fontName = "Arial";
            cla.color = Color.White;
            cla.bkColor = Color.Black;
            cla.bold = true;
            cadLayer(viewer, layerName, iconFolder, cla);
        }

        public CadLayer(TM5Viewer viewer, string layerName, string iconFolder, CadLabelAttributes labelAtts)
        {
            cadLayer(viewer, layerName, iconFolder, labelAtts);
        }

        /// <summary>
        /// Shared setup for both constructors: it completes the layer attributes first, then builds
        /// the two-field layer, and only then adds both to the viewer's map.
        /// </summary>
        private void cadLayer(TM5Viewer viewer, string layerName, string iconFolder, CadLabelAttributes labelAtts)
        {
            m_drawNow = true;
            m_viewer = viewer;
            m_iconFolder = iconFolder;
            TMLayerAttributes tla = new TMLayerAttributes(Color.White);
            tla.name = layerName;
            // The short label shows the ID, and the long label adds the Description on a second
            // line.
            tla.shortLabelFormat = "[ID]";
            tla.longLabelFormat = tla.shortLabelFormat + "\r\n[Description]";
            tla.autoLabelSize = labelAtts.pixelHeight;
            tla.clickable = true;
            tla.textBkColor = labelAtts.bkColor;
            tla.fontName = labelAtts.fontName;
            tla.textColor = labelAtts.color;
            tla.bold = labelAtts.bold;
            // Registers this instance as the color coder, so the map asks ColorCode for each
            // feature's symbol and color.
            tla.cc = this;
            tla.offsetColocatedSymbols = true;
            tla.dynAtts.lineWidth = 5;

            if (tla.autoLabelSize == 0)
            {
                tla.autoLabelVisibility = Visibilities.Off;
            }
            else
            {
                tla.autoLabelVisibility = Visibilities.On;
            }

            // The field order matters because add builds new features from the array { id, desc },
            // which lines up with ID at index 0 and Description at index 1; ID allows 16
            // characters and Description 256.
            fldLayout[] fields = new fldLayout[2];
            fields[0].name = "ID";
            fields[0].type = default(fldTypes);
            fields[0].maxLen = 16;
            fields[0].returntype = typeof(string);
            fields[1].name = "Description";
            fields[1].type = default(fldTypes);
            fields[1].maxLen = 256;
            fields[1].returntype = typeof(string);

            m_layer = new TM4Layer(fields, viewer.Map.Projection, null);
            m_viewer.Map.Add(m_layer, tla);

            m_icons = new ArrayList();
        }

        #endregion
        #region Operations

        /// <summary>
        /// Takes the layer off the map and repaints; m_icons is kept, and Dispose simply calls this
        /// method.
        /// </summary>
        public void Close()
        {
            m_viewer.Map.Remove(m_layer);
            m_viewer.Invalidate();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside the ID='...' filter strings; for
        /// example, A'1 becomes A''1. Null comes back as null.
        /// </summary>
        private static string quote(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Finds the ID with a linear scan; a match gets the new symbol and color, written back at
        /// index i so the list holds the change, and otherwise a new entry is appended.
        /// </summary>
        private void updateCCTable(string id, System.Drawing.Image img, Color color)
        {
            //update the ColorCodeTable that is used by the TM4Layer to map ID to Icon + Color
            for (int i=0; i<m_icons.Count; i++)
            {
                IconEntry e = (IconEntry)m_icons[i];
                if (id == e.id)
                {
                    e.sym = makeSymbol(img);
                    e.color = color;
                    m_icons[i] = e;
                    return;
                }
            }
            IconEntry e2 = new IconEntry();
            e2.id = id;
            e2.color = color;
            e2.sym = makeSymbol(img);
            m_icons.Add(e2);
        }

        /// <summary>
        /// Same as the Image version, except that the symbol is loaded from a file in the icon
        /// folder.
        /// </summary>
        private void updateCCTable(string id, string iconName, Color color)
        {
            //update the ColorCodeTable that is used by the TM4Layer to map ID to Icon + Color
            for (int i = 0; i < m_icons.Count; i++)
            {
                IconEntry e = (IconEntry)m_icons[i];
                if (id == e.id)
                {
                    e.sym = makeSymbol(iconName);
                    e.color = color;
                    m_icons[i] = e;
                    return;
                }
            }
            IconEntry e2 = new IconEntry();
            e2.id = id;
            e2.color = color;
            e2.sym = makeSymbol(iconName);
            m_icons.Add(e2);
        }

        /// <summary>
        /// Copies the image into a new Bitmap for TMSymbol.FromBitmap; any exception gives a null
        /// symbol instead of an error.
        /// </summary>
        private TMSymbol makeSymbol(System.Drawing.Image img)
        {
            try
            {
                Bitmap b = new Bitmap(img);
                return TMSymbol.FromBitmap(b);
            }
            catch { return null; }
        }

        /// <summary>
        /// Combines the icon folder with the file name and loads the image; a missing or unreadable
        /// file, or a null folder or name, yields a null symbol, and the add still goes ahead.
        /// </summary>
        private TMSymbol makeSymbol(string icon)
        {
            try
            {
                string p = Path.Combine(m_iconFolder, icon);
                using (Image img = Image.FromFile(p))
                {
                    Bitmap b = new Bitmap(img);
                    return TMSymbol.FromBitmap(b);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The coordinates go straight to add, which rejects exactly 0,0 as no location.
        /// </summary>
        public bool Add(string id, string desc, string icon, Color color, double lat, double lon)
        {
            return this.add(id, desc, null, icon, color, lat, lon);
        }

        /// <summary>
        /// An empty point means the location string was not found, so this returns false before the
        /// icon table is touched; the point is converted to latitude and longitude only because add
        /// takes those and converts them back to map coordinates.
        /// </summary>
        public bool Add(string id, string desc, string icon, Color color, string location)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(location);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, null, icon, color, ll.lat, ll.lon);
        }

        /// <summary>
        /// Same flow, resolving house, suffix, direction, street and zone as an address.
        /// </summary>
        public bool Add(string id, string desc, string icon, Color color, string house, string suffix, string dir, string street, string zone)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(house, suffix, dir, street, zone);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, null, icon, color, ll.lat, ll.lon);
        }

        /// <summary>
        /// Same flow, resolving the crossing of two streets.
        /// </summary>
        public bool Add(string id, string desc, string icon, Color color, string street1, string street2)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(street1, street2);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, null, icon, color, ll.lat, ll.lon);
        }

        /// <summary>
        /// Central insert-or-update for every Add overload; img is used when it is not null, and
        /// icon otherwise. Returns false for 0,0, for a point that fails to project, or for a
        /// failed feature insert; otherwise it returns the result of the last entity insert or
        /// update.
        /// </summary>
        private bool add(string id, string desc, System.Drawing.Image img, string icon, Color color, double lat, double lon)
        {
            // A latitude and longitude of exactly 0,0 count as no position: Add("U1", "x",
            // "a.bmp", Color.Red, 0.0, 0.0) returns false and changes nothing.
            if (lat == 0 && lon == 0)
            {
                return false;
            }

            // The icon table is updated before the projection check below, so an entry can remain
            // for an ID whose point fails to project.
            if (img == null)
            {
                updateCCTable(id, icon, color);
            }
            else
            {
                updateCCTable(id, img, color);
            }
            // Selects by the escaped ID; only the first match is used below.
            TMFtrSet fs = m_layer.SelectFtrs("ID='" + quote(id) + "'");
            TMFtr f;
            TMEnt e;
            LLPoint l = new LLPoint(lat, lon);
            MPoint p = m_layer.Projection.LatLonToMap(l);
            if (p.IsEmpty()) { return false; }
            bool ok = true;

            // An existing feature keeps its number; only Description is overwritten, and the
            // geometry is reset to a single Symbol entity at the new point.
            if (fs.Count > 0)
            {
                //Update an existing one...
                f = (TMFtr)fs[0];
                f["Description"] = desc;
                m_layer.UpdateFtr(ref f);
                //update the geometry associated with this...
                TMEntSet es = m_layer.SelectEnts(f);
                // A feature without geometry gets a new symbol entity linked to its feature
                // number.
                if (es.Count == 0)
                {
                    e = TMEnt.MakeSymbol(p, 0);
                    ok = m_layer.InsertEntity(ref e, f.FtrNum);
                }
                if (es.Count > 0)
                {
                    e = (TMEnt)es[0];
                    e.EntType = EntTypes.Symbol;
                    e.Geometry = new object[2];
                    ((object[])e.Geometry)[0] = p;
                    ((object[])e.Geometry)[1] = 0.0;
                    ok = m_layer.UpdateEntity(ref e);
                }
                //delete any extras...
                if (es.Count > 1)
                {
                    // Only the first entity is kept; the others are deleted without checking the
                    // results, so ok reflects only the insert or update above.
                    for (int i = 1; i < es.Count; i++)
                    {
                        e = (TMEnt)es[i];
                        m_layer.DeleteEntity(e.EntNum);
                    }
                }
            }
            else
            {
                // A new feature is built from { id, desc } in field order, with -1 as its feature
                // number; the entity is then linked to f.FtrNum as it stands after InsertFtr.
                f = new TMFtr(m_layer, new object[2] { id, desc }, -1);
                ok = m_layer.InsertFtr(ref f);
                // When the feature insert fails, no entity is added and no repaint happens, though
                // the icon table entry stays.
                if (!ok) { return false; }
                e = TMEnt.MakeSymbol(p, 0);
                ok = m_layer.InsertEntity(ref e, f.FtrNum);
            }
            // Repaints once per call unless redraw is suspended.
            if (m_drawNow)
            {
                m_viewer.Invalidate();
            }
            return ok;
        }

        /// <summary>
        /// Lets a caller batch many Add or Remove calls without a repaint for each one;
        /// ResumeRedraw ends the batch.
        /// </summary>
        public void SuspendRedraw()
        {
            m_drawNow = false;
        }

        /// <summary>
        /// Always re-enables per-change repaints; drawNow only decides whether to repaint now, so
        /// ResumeRedraw(false) leaves earlier changes unpainted until the viewer is invalidated
        /// again.
        /// </summary>
        public void ResumeRedraw(bool drawNow)
        {
            m_drawNow = true;
            if (drawNow)
            {
                m_viewer.Invalidate();
            }
        }

        /// <summary>
        /// The Image overloads pass the picture directly with no file name, and the color is always
        /// Color.Red.
        /// </summary>
        public bool Add(string id, string desc, System.Drawing.Image icon, double lat, double lon)
        {
            return this.add(id, desc, icon, null, Color.Red, lat, lon);
        }

        public bool Add(string id, string desc, System.Drawing.Image icon, string location)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(location);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, icon, null, Color.Red, ll.lat, ll.lon);
        }

        public bool Add(string id, string desc, System.Drawing.Image icon, string house, string suffix, string dir, string street, string zone)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(house, suffix, dir, street, zone);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, icon, null, Color.Red, ll.lat, ll.lon);
        }

        public bool Add(string id, string desc, System.Drawing.Image icon, string street1, string street2)
        {
            MPoint p = m_viewer.Map.GetPointLocationOf(street1, street2);
            if (p.IsEmpty()) { return false; }
            LLPoint ll = m_viewer.Map.Projection.MapToLatLon(p);
            return this.add(id, desc, icon, null, Color.Red, ll.lat, ll.lon);
        }

        /// <summary>
        /// Deletes every feature with this ID, and returns true and repaints only when at least one
        /// was removed; the icon entry remains, so adding the ID again replaces its symbol and
        /// color.
        /// </summary>
        public bool Remove(string id)
        {
            if (m_layer.DeleteFtrs("ID='" + quote(id) + "'") > 0)
            {
                if (m_drawNow)
                {
                    m_viewer.Invalidate();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empties the layer's features, while the icon entries stay in m_icons.
        /// </summary>
        public void RemoveAll()
        {
            this.m_layer.Clear();
            if (m_drawNow)
            {
                m_viewer.Invalidate();
            }
        }

        /// <summary>
        /// Zooms to the first feature with this ID, or returns false when there is none.
        /// </summary>
        public bool ZoomTo(string id)
        {
            TMFtrSet s = this.m_layer.SelectFtrs("ID='" + quote(id) + "'");
            if (s == null || s.Count < 1)
            {
                return false;
            }
            //Zoom to it.
            TMFtr f = (TMFtr)s[0];
            // The feature extent is inflated by the factor 1.05 and passed by reference to
            // ApplyMinZoom, which may change it, before the viewer zooms.
            MRect ext = f.GetExtents();
            ext = ext.Inflate(1.05);
            m_viewer.ApplyMinZoom(ref ext);
            m_viewer.ZoomTo(ext);
            return true;
        }
        #endregion

        #region IColorCoder Members

        /// <summary>
        /// Searches m_icons linearly for the feature's ID; a match sets the symbol, fill color and
        /// line color together, and a feature with no entry leaves dynAtts unchanged.
        /// </summary>
        public void ColorCode(TMFtr F, ref TMDynamicAttributes dynAtts)
        {
            string id = (string)F["ID"];
            foreach (IconEntry ie in m_icons)
            {
                if (ie.id == id)
                {
                    dynAtts.symbol = ie.sym;
                    dynAtts.fillColor = ie.color;
                    dynAtts.lineColor = ie.color;
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposing removes the layer from the map through Close.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
    }
}
