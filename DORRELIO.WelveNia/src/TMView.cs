/*
 * Keeps a screen rectangle and a map extent in step, converts points and rectangles between them,
 * and can hold snap points per layer for picking the feature nearest the cursor. Both constructors
 * and the rectangle setters run validate. validate normalizes the rectangles and stretches the map
 * extent so map units per pixel match on both axes, scaled by the cosine of the middle latitude
 * for lat/lon projections. The conversions treat screen y as growing downward and map y as growing
 * upward. Snap data arrives as osLayer objects filled with screen points and registered with
 * AddOSLayer, and DrawSnaps and GetNearestOSEnt read it back; all three do nothing while OSOn is
 * false.
 */
namespace DORRELIO.WelveNia
{
	using System;

	using System.Drawing;
	using System.Collections;
	using System.Runtime.InteropServices;

	public class TMView 
	{ 
		/// <summary>
		/// Reports whether the snap list exists. Setting true always allocates a fresh empty list,
		/// so turning it on again discards the registered snap layers; setting false drops them.
		/// </summary>
		public bool OSOn
		{
			get
			{
				if (this.osLayers==null) return false;

				return true;
			}
			set
			{
				if (value==true)
				{
					this.osLayers = new ArrayList();
				}
				else
				{
					this.osLayers = null;
				}
			}
		}
		/// <summary>
		/// Snap layers, one per TMLayer; null means snapping is off.
		/// </summary>
		ArrayList osLayers;
		/// <summary>
		/// One entry per entity in an osLayer: entn is the id passed to TMLayer.GetEntity, and
		/// offset is the index in pts where that entity's points start.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		internal struct osEnt
		{
			public long entn;
			public int offset;
         
		}

		
		/// <summary>
		/// A snap point in screen pixels, stored as 16-bit values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=2)]
		internal struct OSPoint
		{
			public short x;
			public short y;
		}

		/// <summary>
		/// Holds the screen points of one layer's entities in one flat list. Fill it by calling
		/// add(entn, x, y) to start each entity with its first point, then add(x, y) for each
		/// further point of that entity, then end() once; entity k owns pts from ents[k].offset up
		/// to ents[k+1].offset.
		/// </summary>
		public class osLayer
		{
			public osLayer(TMLayer Layer)
			{
				layer = Layer;
				ents = new ArrayList();
				pts = new ArrayList();
			}
			public TMLayer layer;
			public ArrayList ents;
			public ArrayList pts;

			public void add(long entn, short x, short y)
			{
				osEnt oe = new osEnt();
				oe.entn = entn;
				oe.offset = this.pts.Count;
				this.ents.Add(oe);
				
				OSPoint pt = new OSPoint();
				pt.x = x;
				pt.y = y;
				this.pts.Add(pt);
			}

			public void add(short x, short y)
			{
				OSPoint pt = new OSPoint();
				pt.x = x;
				pt.y = y;
				this.pts.Add(pt);
			}

			/// <summary>
			/// Appends a sentinel with entn -1 whose offset is pts.Count, so the last real entity
			/// also has an end offset; without it GetNearestOSEnt, which walks ents only up to
			/// Count-1, would skip the last entity.
			/// </summary>
			public void end()
			{
				this.ents.TrimToSize();
				this.pts.TrimToSize();
				osEnt oe = new osEnt();
				oe.entn = -1;
				oe.offset = this.pts.Count;
				this.ents.Add(oe);
			}

			/// <summary>
			/// clear the snap entities and points of the layer
			/// </summary>
			public void clear()
			{
				// This also removes the sentinel, so end() must be called again after refilling.
				ents.Clear();		
				pts.Clear();
			}
			/// <summary>
			/// for the  layer of the view ,the point is exists
			/// </summary>
			/// <param name="vx">vx</param>
			/// <param name="vy">vy</param>
			/// <returns>return the result </returns>
			public bool pointExists(int vx, int vy)
			{
				// In the default unchecked context the casts keep only the low 16 bits, so values
				// outside -32768..32767 wrap before they are compared with the stored shorts.
				short x = (short)vx;
				short y = (short)vy;
				// Linear scan over every point of the layer, returning on the first exact match.
				foreach (object o in this.pts)
				{
					OSPoint pt = (OSPoint)o;
					if (pt.x==x && pt.y==y) 
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Keeps one entry per TMLayer. A new osLayer whose layer compares == to a registered one
		/// replaces it in place, keeping its position in draw and search order; otherwise it is
		/// appended. Does nothing while OSOn is false.
		/// </summary>
		public void AddOSLayer(osLayer oslayer)
		{
			if (this.osLayers==null) return;
			//already in the list? replace
			for (int i = 0; i<this.osLayers.Count; i++)
			{
				osLayer l = (osLayer)osLayers[i];
				if (l.layer==oslayer.layer)
				{
					this.osLayers[i] = oslayer;
					return;
				}
			}
			//not in the list, add
			this.osLayers.Add(oslayer);
		}

		public void DrawSnaps(Graphics graph)
		{
			if (this.osLayers==null) return;
			foreach (osLayer l in this.osLayers)
			{
				foreach (OSPoint pt in l.pts)
				{
					// Outlines a small white square centered on each snap point.
					graph.DrawRectangle(Pens.White, pt.x-1, pt.y-1, 2, 2);
				}	
			}
		}
		/// <summary>
		/// get the nearest ent from the map view
		/// </summary>
		/// <param name="pt">screen point</param>
		/// <param name="maxPixelDist">max distance to  search the  ent</param>
		/// <returns>return nearest ent</returns>
		public TMEnt GetNearestOSEnt(SPoint pt, int maxPixelDist)
		{
			// Both searches measure in screen pixels against pt. curmin starts at maxPixelDist and
			// only falls when a candidate's distance is <= curmin, so a later candidate wins a
			// tie.
			if (this.osLayers==null) return null;
			TMEnt ent;
			osEnt curEntPos = new osEnt();
			osEnt nextEntPos = new osEnt();
			osEnt nearEnt = new osEnt();
			// Placeholder only. It is dereferenced at the end only if curmin fell below
			// maxPixelDist, and curmin changes only together with nearLayer being set to a real
			// layer.
			osLayer nearLayer = new osLayer(null);
			int numPoints;
			int i;
			int d;

			int curmin = maxPixelDist;
			
			OSPoint tempPt = new OSPoint();
			OSPoint curPt = new OSPoint();

			// Map-space cursor, used only for the area and image containment test.
			MPoint mpt = this.ScreenToMap(pt);
			
			//for each layer
			foreach(osLayer l in this.osLayers)
			{
				
				// Stops at Count-1 because each entity's point count comes from the next entry's
				// offset; the sentinel from end() supplies the last one.
				for (int rec = 0; rec<l.ents.Count-1; rec++)
				{
					//for each complete entity
					curEntPos = (osEnt)l.ents[rec];
					nextEntPos = (osEnt)l.ents[rec+1];
					numPoints = nextEntPos.offset-curEntPos.offset;
					//only one point: a point entity
					if (numPoints==1)
					{
						tempPt = (OSPoint)l.pts[curEntPos.offset];
						// Euclidean pixel distance truncated to int, then reduced by 12, so point
						// entities compete with a 12-pixel head start: with maxPixelDist 10, a
						// point 20 pixels away gives d = 8 and is accepted.
						d = (int)System.Math.Sqrt(System.Math.Pow(tempPt.x - pt.x,2)+System.Math.Pow(tempPt.y - pt.y,2));
						d-=12;
						if (d<=curmin)
						{
							ent = l.layer.GetEntity(curEntPos.entn);
							curmin = d;
							nearEnt = curEntPos;
							nearLayer = l;
						}
					}
					//more than one point, find the nearest line
					else if (numPoints>1)
					{
						// Walks consecutive points as segments, with curPt holding the point from
						// the prior step.
						for (i = curEntPos.offset; i<nextEntPos.offset; i++)
						{
							tempPt = (OSPoint)l.pts[i];
							//make sure it's not the first one and continue to draw
							if (i > curEntPos.offset)
							{
								// Skipping the entity's first point keeps a segment from joining
								// the previous entity's last point to this one's first. The
								// distance comes from Geom.quickDistanceToLine, taken as an
								// absolute value.
								d = Math.Abs(Geom.quickDistanceToLine(pt.x, pt.y, curPt.x, curPt.y, tempPt.x, tempPt.y));

								if (d <= curmin)
								{
									ent = l.layer.GetEntity(curEntPos.entn);
									//if entity is area, check that the point is within the box?
									if (ent==null ||((ent.EntType == EntTypes.Area || ent.EntType == EntTypes.Image) && ent.Contains(mpt)==false)) continue;
									curmin = d;
									nearEnt = curEntPos;
									nearLayer = l;
								}
							}
							curPt = tempPt;
						}
					}
				}
				
				
			
				
			}
			
			// The test is strictly less than, so a best candidate exactly at maxPixelDist still
			// yields null.
			if (curmin<maxPixelDist) 
			{
				return nearLayer.layer.GetEntity(nearEnt.entn);
			}
			return null;
		}

		#region Constructors
		/// <summary>
		/// projection must not be null because validate reads its type; the rectangles passed in
		/// may come out swapped or resized by validate.
		/// </summary>
		public TMView(TMProjection projection, SRect screenRect, MRect mapRect)
		{
			this.m_projection = projection;
			this.m_scrRect = screenRect;
			this.m_mapRect = mapRect;
			validate();
		}
		/// <summary>
		/// Copies the Rectangle's edges, with Top as the smaller y.
		/// </summary>
		public TMView(TMProjection projection, Rectangle screenRect, MRect mapRect)
		{
			this.m_projection = projection;
			this.m_scrRect.left = screenRect.Left;
			this.m_scrRect.right = screenRect.Right;
			this.m_scrRect.top = screenRect.Top;
			this.m_scrRect.bottom = screenRect.Bottom;
			this.m_mapRect = mapRect;
			validate();
		}
		#endregion
		#region Public Members
		public SRect scrRect
		{
			get
			{
				return m_scrRect;
			}
			set
			{
				// Revalidates only on change. Because validate may stretch the map extent, setting
				// scrRect can alter mapRect.
				if(this.m_scrRect.Equals(value)==false)
				{
					this.m_scrRect = value;
					validate();
				}
			}
		}
		public MRect mapRect
		{
			get
			{
				return m_mapRect;
			}
			set
			{
				// The stored extent can differ from value, since validate reorders it and widens
				// or heightens it to fit the screen's aspect.
				m_mapRect = value;
				validate();
			}
		}

		/// <summary>
		/// Maps the pixel's fraction across the screen onto the map's left-to-right span: screen
		/// 0..800 and map 100..300 turn x = 200 into 0.25 and then 150.
		/// </summary>
		public double ScreenxToMap(int x)
		{
			int scrWidth = this.m_scrRect.right - this.m_scrRect.left;
			if (scrWidth==0)
			{
				throw new Exception("ScreenToMap:Device Width is zero");
			}
			// The division is done in float, so the fraction has only single precision before it
			// is scaled in double.
			float percentageFromLeft = (float)(x-this.m_scrRect.left)/((float)scrWidth);
			return this.m_mapRect.left + (percentageFromLeft)*(m_mapRect.right - m_mapRect.left);
		}
		public double ScreenyToMap(int y)
		{
			int scrHeight = this.m_scrRect.bottom - this.m_scrRect.top;
			if (scrHeight==0)
			{
				throw new Exception("ScreenToMap:Device Height is zero");
			}
			float percentageFromBottom = (float)(y-this.m_scrRect.top)/((float)scrHeight);
			// Screen top maps to map top and y runs the other way: screen 0..600 with map top 50
			// and bottom 0 turns y = 150 into 50 - 0.25*50 = 37.5.
			return this.m_mapRect.top-(percentageFromBottom)*(m_mapRect.top - m_mapRect.bottom);
		}

		public MPoint ScreenToMap(SPoint spt)
		{
			int scrWidth;
			int scrHeight;
			float percentage;
			MPoint mpt = new MPoint();

			scrWidth = this.m_scrRect.right - this.m_scrRect.left;
			if (scrWidth==0)
			{
				throw new Exception("ScreenToMap:Device Width is zero");
			}
			
			percentage = (float)(spt.x-this.m_scrRect.left)/((float)scrWidth);
			mpt.x = this.m_mapRect.left + (percentage)*(m_mapRect.right - m_mapRect.left);
			
			scrHeight = this.m_scrRect.bottom - this.m_scrRect.top;
			if (scrHeight==0)
			{
				throw new Exception("ScreenToMap:Device Height is zero");
			}
			
			percentage = (float)(spt.y-this.m_scrRect.top)/((float)scrHeight);
			mpt.y = this.m_mapRect.top-(percentage)*(m_mapRect.top - m_mapRect.bottom);
			return mpt;
		}
		/// <summary>
		/// Screen bottom-left maps to map bottom-left because screen bottom corresponds to map
		/// bottom, so a non-inverted screen rectangle gives a non-inverted map rectangle.
		/// </summary>
		public MRect ScreenToMap(SRect sr)
		{
			MRect mr = new MRect();
			mr.bottomLeft = this.ScreenToMap(sr.bottomLeft);
			mr.topRight = this.ScreenToMap(sr.topRight);
			return mr;
		}
		/// <summary>
		/// Inverse of ScreenyToMap: it measures the fraction up from the map bottom and subtracts
		/// its pixel length from the screen bottom. The int cast truncates toward zero.
		/// </summary>
		public int MapyToScreen(double y)
		{
			double mapHeight = m_mapRect.top - m_mapRect.bottom;
			if (mapHeight==0)
			{
				throw new Exception("ScreenToMap:Map Window Height is zero");
			}
			double percentageFromBottom = (double)(y-m_mapRect.bottom)/mapHeight;
			return m_scrRect.bottom - (int)(percentageFromBottom*(m_scrRect.bottom-m_scrRect.top));
		}
		public int MapxToScreen(double x)
		{
			double mapWidth = m_mapRect.right - m_mapRect.left;
			if (mapWidth == 0)
			{
				throw new Exception("ScreenToMap:Map Window Width is zero");
			}
			double percentageFromLeft = (double)(x-m_mapRect.left)/mapWidth;
			return m_scrRect.left + (int)(percentageFromLeft*(m_scrRect.right-m_scrRect.left));
		}

		public SPoint MapToScreen(MPoint mpt)
		{
			double percentage;
			double mapWidth;
			double mapHeight;
			SPoint spt  = new SPoint();

			mapWidth = m_mapRect.right - m_mapRect.left;
			if (mapWidth == 0)
			{
				throw new Exception("ScreenToMap:Map Window Width is zero");
			}
            
			percentage = (double)(mpt.x - m_mapRect.left)/mapWidth;
			spt.x = m_scrRect.left + (int)(percentage*(m_scrRect.right-m_scrRect.left));

			mapHeight = this.m_mapRect.top - this.m_mapRect.bottom;
			if (mapHeight==0)
			{
				throw new Exception("ScreenToMap:Map Window Height is zero");
			}
			percentage = (double)(mpt.y-m_mapRect.bottom)/mapHeight;
			spt.y = m_scrRect.bottom - (int)(percentage*(m_scrRect.bottom-m_scrRect.top));
			return spt;

		}
		public SRect MapToScreen(MRect mr)
		{
			SRect sr = new SRect();
			sr.bottomLeft = this.MapToScreen(mr.bottomLeft);
			sr.topRight = this.MapToScreen(mr.topRight);
			return sr;

		}
		#endregion
		#region Private Members
		/// <summary>
		/// Normalizes both rectangles and then fixes the map extent's aspect. Zero widths and
		/// heights become 1 first, then swapped edges are exchanged, so width and height are
		/// positive before the divisions below.
		/// </summary>
		private void validate()
		{
			int swap;
			double dswap;

			if (this.m_scrRect.width == 0)
			{
				this.m_scrRect.right = this.m_scrRect.left +1;
			}
			if (this.m_scrRect.height == 0)
			{
				this.m_scrRect.bottom = this.m_scrRect.top +1;
			}
			if (this.m_mapRect.width == 0)
			{
				this.m_mapRect.right = this.m_mapRect.left + 1;
			}
			if (this.m_mapRect.height == 0)
			{
				this.m_mapRect.top = this.m_mapRect.bottom + 1;
			}

			//make sure Screen rectangle is not inverted
			if (this.m_scrRect.width < 0)
			{
				swap = this.m_scrRect.left;
				this.m_scrRect.left = this.m_scrRect.right;
				this.m_scrRect.right = swap;
			}
			if (this.m_scrRect.height<0)
			{
				swap = this.m_scrRect.top;
				this.m_scrRect.top = this.m_scrRect.bottom;
				this.m_scrRect.bottom = swap;
			}
			//make sure map rectangle is not inverted
			if (this.m_mapRect.width<0)
			{
				dswap = this.m_mapRect.left;
				this.m_mapRect.left = this.m_mapRect.right;
				this.m_mapRect.right= dswap;
			}
			if (this.m_mapRect.height<0)
			{
				dswap = this.m_mapRect.top;
				this.m_mapRect.top = this.m_mapRect.bottom;
				this.m_mapRect.bottom = dswap;
			}
			double midpoint;
			double majorScale;
			double minorScale;
			double cosineMet;
			// projectedResolution is map units per pixel vertically, and actualResolution is map
			// units per pixel horizontally.
			double projectedResolution = this.m_mapRect.height/this.m_scrRect.height;
			double actualResolution = this.m_mapRect.width/this.m_scrRect.width;
			//current latitude

			if (this.m_projection.ProjectionType == ProjectionTypes.LatLon) 
			{
				// For lat/lon, the horizontal resolution is compared after scaling by the cosine
				// of the middle latitude, so a degree of longitude gets cosine times the pixels of
				// a degree of latitude. Other projections use 1.
				midpoint = (this.m_mapRect.top + this.m_mapRect.bottom) / 2;
				cosineMet = Math.Cos(midpoint * Math.PI / 180);
			}
            else
            {
				cosineMet = 1.0;
			}

			minorScale = actualResolution * cosineMet;
		
			//make map rect wider
			if (projectedResolution > minorScale)
			{
					// Here the vertical axis is coarser, so the height is kept and the extent is
					// widened equally on both sides until width per pixel equals vertical
					// resolution divided by the cosine. Example: non-lat/lon, screen 800x600, map
					// 400 wide and 600 tall gives 1 > 0.5, so the target width is 800 and left and
					// right each move out by 200.
					actualResolution = projectedResolution / cosineMet;
					midpoint = actualResolution * this.m_scrRect.width;
					midpoint = (midpoint - this.m_mapRect.width) / 2;
					
					this.m_mapRect.left = this.m_mapRect.left - midpoint;
					this.m_mapRect.right = this.m_mapRect.right + midpoint;
			}
			//make map rect taller
			else 
			{
				// Otherwise the width is kept and the height is set to screen height times
				// horizontal resolution times the cosine, centered on the old vertical middle;
				// this can shrink the height as well as grow it.
				actualResolution = this.m_mapRect.width / this.m_scrRect.width;
				projectedResolution = actualResolution * cosineMet;
				majorScale = projectedResolution * this.m_scrRect.height;
				majorScale /= 2;
				midpoint = (this.m_mapRect.top + this.m_mapRect.bottom) / 2;
					
				this.m_mapRect.bottom = midpoint - majorScale;
				this.m_mapRect.top = midpoint + majorScale;
			}

		
		}
		#endregion
		#region resolution
		/// <summary>
		/// Takes the projection's distance between the extent's bottom-left and top-left corners,
		/// converts it with Distance.MetersToSurveyFeet and divides by the screen height in pixels;
		/// Abs keeps the result positive.
		/// </summary>
		public double FeetPerPixel
		{
			get
			{
					double w = this.m_projection.GetDistance(this.m_mapRect.bottomLeft, this.m_mapRect.topLeft);
					return Math.Abs(Distance.MetersToSurveyFeet(w)/(this.m_scrRect.bottom-this.m_scrRect.top));
	
				
			}
		}
		#endregion
		private TMProjection m_projection;
		private MRect	m_mapRect;
		private SRect m_scrRect;
	}

}
