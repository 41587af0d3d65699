/*
 * Keeps a newest-first history of at most eight highlighted lookups, each a list of geometries
 * paired with the attributes used to draw them. Every Add overload wraps its input into a
 * one-geometry LookupHistoryItem, picks a highlight style and passes it to Add(LookupHistoryItem,
 * bool). That method inserts the entry at the front, unchecks the older entries, trims the list
 * and can zoom the viewer to the new entry. Draw paints only checked entries through the viewer's
 * current view, so by default only the latest lookup is visible.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5
{
	/// <summary>
	/// Pairs one geometry with the attributes used to draw it; both fields stay unset until a
	/// caller assigns them.
	/// </summary>
	public class OverlayItem
	{
		public TMLayerAttributes atts;
		public IDrawable geom;
		public OverlayItem()
		{
		}
	}
	public class LookupHistoryItem
	{
		public OverlayItem[] Items;
		public string FileName;
		public bool Checked;
		/// <summary>
		/// Grows an empty rectangle by the corners of each geometry's bounds, skipping geometries
		/// whose bounds are empty so they add nothing to the union.
		/// </summary>
		public MRect GetExtents()
		{
			MRect mr = new MRect();
			MRect b;
			foreach (OverlayItem item in Items)
			{
				b = item.geom.GetExtents();
				if (!b.IsEmpty())
				{
					mr.Include(b.bottomLeft);
					mr.Include(b.topRight);
				}
			}
			return mr;
		}
		/// <summary>
		/// Draws every geometry in the entry whatever its Checked flag; filtering on that flag
		/// happens in the manager's Draw.
		/// </summary>
		public void Draw(Graphics graph,TMView view)
		{
			foreach (OverlayItem item in Items)
			{
				item.geom.Draw(graph,view,item.atts);
			}
		}

	}

	public class LookupHistoryManager
	{
		private TM5Viewer m_viewer;
		private ArrayList m_items;
		public LookupHistoryManager(TM5Viewer viewer)
		{
			m_items = new ArrayList();
			m_viewer = viewer;
		}
		public void UncheckAll()
		{
			foreach (LookupHistoryItem item in m_items)
			{
				item.Checked = false;
			}
		}


		public void Add(TMFtr f)
		{
			Add(f,true);
		}
		/// <summary>
		/// Uses the highlighter derived from the feature's layer attributes. If the map has no
		/// attributes for that layer, it falls back to a white style with line width 5.
		/// </summary>
		public void Add(TMFtr f,bool zoomNow)
		{
			TMLayerAttributes atts = m_viewer.Map.Attributes[f.ParentLayer];
			if (atts != null)
			{
				atts = atts.getHighlighter();
			}
			else
			{
				atts = new TMLayerAttributes(Color.White);
				atts.dynAtts.lineWidth = 5;
			}
			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = f;
			items[0].atts = atts;
			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}

		public void Add(IDrawable drawableItem)
		{
			TMLayerAttributes atts = new TMLayerAttributes(Color.White);
			atts.dynAtts.lineWidth = 5;
			Add(drawableItem,atts,true);
		}
		public void Add(IDrawable drawableItem,TMLayerAttributes highlighter,bool zoomNow)
		{
			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = drawableItem;
			items[0].atts = highlighter;
			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}

		public void Add(LookupHistoryItem item)
		{
			Add(item,true);
		}
		/// <summary>
		/// After the insert, the loop unchecks every older entry and removes any entry at index 8
		/// or beyond; --i keeps the loop on the slot that just shifted down. Example: with eight
		/// entries, adding a ninth pushes the oldest to index 8, where it is removed, the count
		/// drops back to 8 and the loop ends.
		/// </summary>
		public void Add(LookupHistoryItem item,bool zoomNow)
		{
			m_items.Insert(0,item);
			for (int i = 1;i<m_items.Count;i ++)
			{
				LookupHistoryItem li = (LookupHistoryItem)m_items[i];
				li.Checked = false;
				if (i >= 8)
				{
					m_items.RemoveAt(i);
					--i;
				}
					
			}
			if (zoomNow)
			{
				// Inflates the bounds by a factor of 1.1 so the highlight has a margin, then lets
				// the viewer adjust them by reference for its minimum zoom before zooming.
				MRect bounds = item.GetExtents();
				bounds = bounds.Inflate(1.1);
				m_viewer.ApplyMinZoom(ref bounds);
				m_viewer.ZoomTo(bounds);
			}
		}

		public void Add(TMFtrSet fset)
		{
			Add(fset,true);
		}
		public void Add(TMFtrSet fset,bool zoomNow)
		{
			TMLayerAttributes atts = m_viewer.Map.Attributes[fset.ParentLayer];
			if (atts != null)
			{
				atts = atts.getHighlighter();
			}
			else
			{
				atts = new TMLayerAttributes(Color.White);
				atts.dynAtts.lineWidth = 5;
			}
			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = fset;
			items[0].atts = atts;

			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}

		public void Add(TMEnt e)
		{
			Add(e,true);
		}
		public void Add(TMEnt e,bool zoomNow)
		{
			TMLayerAttributes atts = m_viewer.Map.Attributes[e.ParentLayer];
			if (atts != null)
			{
				atts = atts.getHighlighter();
			}
			else
			{
				atts = new TMLayerAttributes(Color.White);
				atts.dynAtts.lineWidth = 5;
			}
			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = e;
			items[0].atts = atts;
			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}
		public void Add(TMEntSet eset)
		{
			Add(eset,true);
		}
		public void Add(TMEntSet eset,bool zoomNow)
		{
			TMLayerAttributes atts = m_viewer.Map.Attributes[eset.ParentLayer];
			if (atts != null)
			{
				atts = atts.getHighlighter();
			}
			else
			{
				atts = new TMLayerAttributes(Color.White);
				atts.dynAtts.lineWidth = 5;
			}
			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = eset;
			items[0].atts = atts;
			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}

		public void Add(MPoint mpt)
		{
			Add(mpt,true);
		}
		/// <summary>
		/// A point has no layer, so it always gets the white, width-5 default style.
		/// </summary>
		public void Add(MPoint mpt,bool zoomNow)
		{
			TMLayerAttributes atts = new TMLayerAttributes(Color.White);
			atts.dynAtts.lineWidth = 5;

			OverlayItem[] items = new OverlayItem[1];
			items[0] = new OverlayItem();
			items[0].geom = mpt;
			items[0].atts = atts;
			LookupHistoryItem li = new LookupHistoryItem();
			li.Items = items;
			li.Checked = true;
			Add(li,zoomNow);
		}

		/// <summary>
		/// Walks the list newest first, so an older checked entry is painted over a newer one.
		/// </summary>
		public void Draw(Graphics g)
		{
			foreach (LookupHistoryItem li in m_items)
			{
				if (li.Checked)
				{
					li.Draw(g,m_viewer.View);
				}
				
			}
		}
	}
}
