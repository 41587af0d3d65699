/*
 * Static planar geometry over point arrays and map entities, plus metric-to-imperial conversions.
 * SliceArea finds where a vertical line x = const crosses rings, and the point-in-ring,
 * point-in-area and interior-point tests and the clockwise test all build on its sorted crossing
 * list. Entity intersection runs from features to their entities, then to every pair of ring or
 * path segments, and finally to the single segment test, with duplicates removed at each level.
 * Area intersection orients both areas, breaks their edges into segments split at mutual
 * crossings, keeps the pieces that bound the overlap and relinks them into rings. Distance work
 * goes through a TMProjection, which turns coordinate pairs into measured offsets and back.
 */
using System;
using System.Collections;

namespace DORRELIO.WelveNia
{
	/// <summary>
	/// Every member is static; all state lives in the arrays and entities passed in, and some
	/// methods reorder or reverse those arrays in place.
	/// </summary>
	public class Geom
	{
		/// <summary>
		/// Array that lists the intersection points of x, along the Y axis
		/// </summary>
		/// <param name="pts"> Array of points</param>
		/// <param name="x"> Location intersected</param>
		/// <returns>Array of distances along the y axis of where x is intersected</returns>
		public static double[] SliceArea(MPoint[] pts, double x)
		{
			ArrayList yList = new ArrayList();
			// p1,p2 hold the start vertex of the current edge and x1,x2 its end, while tmp keeps
			// the x of the vertex before p1 for the vertex test. Seeding from pts[points-2] treats
			// the ring as closed with its last point repeating the first, so the vertex before
			// pts[0] is the second-to-last point.
			double p1=0.0,p2=0.0,x1=0.0,x2=0.0;
			double tmp=0.0;
			int i, points;
			if (pts != null)
			{
				points = pts.Length;
				if (points >= 2)
				{
					p1 = pts[points-2].x;
					p2 = pts[points-2].y;
					x1 = pts[0].x;
					x2 = pts[0].y;

					for(i=1; i < points; i++)
					{
						tmp = p1;
						p1 = x1;
						p2 = x2;
						x1 = pts[i].x;
						x2 = pts[i].y;
						// A vertical edge adds no crossing, and p1 is set back to the earlier x so
						// the next edge's vertex test compares against the x before the vertical
						// run.
						if (p1 == x1)
							p1 = tmp;
						else if (x == p1 && ((tmp > p1 && x1 > p1) || (tmp < p1 && x1 < p1))) 
						{
							// special case: don't count intercepting a vertex twice!
							//   if we intercept that vertex, it will not count
						}
						else if ( (x >= p1 && x < x1) || (x <= p1 && x > x1) )
						{
							//	the point is in the range
							tmp = (x2-p2)/(x1-p1);
							// The range is half-open, [p1, x1) or (x1, p1], so a crossing through
							// a shared vertex is counted on just one of its edges; tmp is reused
							// as the edge slope. Example: square (0,0),(2,0),(2,2),(0,2),(0,0)
							// sliced at x = 1 gives 0 from the bottom edge and 2 from the top
							// edge, and the vertical sides add nothing.
							yList.Add( p2 + (tmp * (x-p1)) );
						}
					}
					// Sorted so consecutive pairs bound the inside spans of the ring, which
					// IsPointInRing relies on.
					yList.Sort();
				}
			}
			// A null ring or one with fewer than two points yields an empty array, never null.
			double[] ret = new double[yList.Count];
			yList.CopyTo(ret);
			return ret;
		}

		/// <summary>
		/// Merges the crossings of every ring of an area entity into one sorted array; returns null
		/// for non-area entities or missing geometry. Any exception inside is replaced by a new
		/// Exception whose message holds only the step counter.
		/// </summary>
		public static double[] SliceArea(TMEnt E, double x)
		{
			double[] ret;
			int step = 0;
			try
			{
				if (E.EntType != EntTypes.Area)
					return null;

				ArrayList yList = new ArrayList();
				if (E.Geometry == null)
					return null;
				foreach(MPoint[] pts in E.Geometry)
				{
					ret = Geom.SliceArea(pts, x);
					foreach(double y in ret)
					{
						yList.Add(y);
					}
				}
				// Sorting again interleaves the crossings of outer rings and holes along the line.
				yList.Sort();
				ret = new double[yList.Count];
				yList.CopyTo(ret);
				return ret;
			}
			catch(Exception e)
			{
				throw new Exception("last step = " + step.ToString());
			}
		}

		public static void FillArea(IntPtr hdc, TMView view, TMLayerAttributes atts, TMEnt E)
		{
		}

		/// <summary>
		/// Gives a rough signed distance from integer point (x, y) to the segment (x1, y1)-(x2,
		/// y2), measured along one axis only: vertically for segments wider than tall, horizontally
		/// otherwise. int.MaxValue means a zero-length segment or a point outside the segment's
		/// span on that axis. Example: segment (0,0)-(10,5) and point (4,7): slope 0.5 gives iy =
		/// 2, so the result is 5.
		/// </summary>
		public static int quickDistanceToLine(int x, int y, int x1, int y1, int x2, int y2)
		{
			int ix, iy;	// intercepts from both lines
			int width = x2 - x1;
			int height = y2 - y1;

			if (width == 0 && height == 0)
				return int.MaxValue;
			else if (Math.Abs(width) > Math.Abs(height))
			{
				if (x < x2 && x < x1)
					return int.MaxValue;
				else if (x > x2 && x > x1)
					return int.MaxValue;
				else
				{
					// Taking the slope along the dominant axis keeps it within ±1, so the division
					// never has a small denominator.
					float m = (float)height / (float)width;
					iy = (int)(y1 + m * (x-x1));
					ix = x;
				}
			}
			else
			{
				if (y < y1 && y < y2)
					return int.MaxValue;
				else if (y > y1 && y > y2)
					return int.MaxValue;
				else
				{
					float m = (float)width / (float)height;
					ix = (int)(x1 + m * (y-y1));
					return x-ix;
				}
			}
			return y-iy;
		}

		/// <summary>
		/// Returns the smallest distance from mpt to any segment of the polyline mpts, with the
		/// nearest point in ptOnLine. With fewer than two points no segment is tested: the result
		/// is double.MaxValue and ptOnLine stays mpt.
		/// </summary>
		public static double GetDistance(MPoint mpt, MPoint[] mpts, TMProjection prj, out MPoint ptOnLine)
		{
			double dist = double.MaxValue;
			ptOnLine = mpt;
			if (mpts == null || mpts.Length < 1)
				return dist;

			double dist2;
			MPoint pt2;
			for (int i=1; i < mpts.Length; i++)
			{
				// Consecutive points form the segments; on a tie the earlier segment wins, since
				// only a strictly smaller distance replaces the best.
				dist2 = Geom.GetDistance(mpt, mpts[i-1], mpts[i], prj, out pt2);
				if (dist2 < dist)
				{
					dist = dist2;
					ptOnLine = pt2;
				}
			}
			return dist;
		}

		/// <summary>
		/// Works in an offset frame with pt at the origin, where each endpoint becomes its x and y
		/// offsets from pt as measured by the projection. The nearer endpoint is the default
		/// answer; the perpendicular foot replaces it only when it lies within the segment's
		/// bounding box on both axes, and is then turned back into map coordinates with
		/// prj.GetOffsetPoint from the original pt.
		/// </summary>
		public static double GetDistance(MPoint pt, MPoint p1a, MPoint p2a, TMProjection prj, out MPoint ptOnLine)
		{
			double dist2;
			double dist=double.MaxValue;

			MPoint ptNearest;
			MPoint p1o;
			MPoint p2o;
			MPoint ptOrig = pt;
			ptOnLine = pt;

			p1o.x = prj.GetXDistance(pt,p1a);
			p1o.y = prj.GetYDistance(pt,p1a);
			p2o.x = prj.GetXDistance(pt,p2a);
			p2o.y = prj.GetYDistance(pt,p2a);
			// pt is a local value; zeroing it makes it the origin of the offset frame while ptOrig
			// keeps the real position.
			pt.x = 0;
			pt.y = 0;

			dist2 = Math.Sqrt( Math.Pow(p1o.x, 2) + Math.Pow(p1o.y, 2) );
			if (dist2 < dist)
			{
				dist = dist2;
				ptOnLine = p1a;
			}

			dist2 = Math.Sqrt( Math.Pow(p2o.x, 2) + Math.Pow(p2o.y, 2) );
			if (dist2 < dist)
			{
				dist = dist2;
				ptOnLine = p2a;
			}

			ptNearest = GetNearestPointOnLine(pt, p1o, p2o);
			// A foot outside the bounding box on any axis means the perpendicular misses the
			// segment, so the nearer endpoint's distance stands.
			if (ptNearest.x < p1o.x && ptNearest.x < p2o.x)
				return dist;
			if (ptNearest.x > p1o.x && ptNearest.x > p2o.x)
				return dist;
			if (ptNearest.y < p1o.y && ptNearest.y < p2o.y)
				return dist;
			if (ptNearest.y > p1o.y && ptNearest.y > p2o.y)
				return dist;

			ptOnLine = prj.GetOffsetPoint(ptOrig, ptNearest.x, ptNearest.y);
			return Math.Sqrt( Math.Pow(ptNearest.x, 2) + Math.Pow(ptNearest.y, 2) );
		}

		/// <summary>
		/// Returns the foot of the perpendicular from pt to the infinite line through p1 and p2, or
		/// p1 when they coincide. A zero slope means an axis-aligned line, where the first estimate
		/// is already the foot. Example: p1 = (0,0), p2 = (4,2), pt = (0,5): m = 0.5, m2 = -2, x =
		/// 0 + 5 / 2.5 = 2, y = 1, giving (2,1).
		/// </summary>
		internal static MPoint GetNearestPointOnLine(MPoint pt, MPoint p1, MPoint p2)
		{
			double dx, dy;
			double m, m2, b;
			double x=0, y=0;

			dx = p2.x - p1.x;
			dy = p2.y - p1.y;
			if (dx == 0 && dy == 0)
				return p1;
			else if (Math.Abs(dx) > Math.Abs(dy))
			{
				m = dy / dx;
				x = pt.x;
				y = p1.y + m * (pt.x-p1.x);
				if (m != 0)
				{
					m2 = (-1)/m;
					x = pt.x + (pt.y-y)/(m-m2);
					y = p1.y + m * (x - p1.x);
				}
			}
			else
			{
				m = dx / dy;
				y = pt.y;
				x = p1.x + m * (pt.y-p1.y);
				if (m != 0)
				{
					m2 = (-1)/m;
					y += (pt.x-x)/(m-m2);
					x = p1.x + m * (y - p1.y);
				}
			}

			return new MPoint(x, y);
		}

		/// <summary>
		/// Calculates the intersection of any two features
		/// </summary>
		/// <param name="F1"> First feature (make sure it is part of a TMLayer</param>
		/// <param name="F2"> Second feature (make sure it is part of the same TMLayer!)</param>
		/// <returns>A list of MPoints that indicate points of intersection</returns>
		public static MPoint[] GetIntersection(TMFtr F1, TMFtr F2)
		{
			// Both features must belong to a layer, because their entities are fetched through it;
			// otherwise null.
			if (F1.ParentLayer == null || F2.ParentLayer == null)
				return null;
			System.Collections.ArrayList mpts = new System.Collections.ArrayList();
			MPoint[] pts;
			TMEntSet ents1 = F1.ParentLayer.SelectEnts(F1);
			if (ents1 == null || ents1.Count < 1) return null;
			TMEntSet ents2 = F2.ParentLayer.SelectEnts(F2);
			if (ents2 == null || ents2.Count < 1) return null;

			// Every area or polyline entity of the first feature is tested against every such
			// entity of the second; other entity types are skipped.
			foreach(TMEnt E1 in ents1)
			{
				if (E1.EntType == EntTypes.Area || E1.EntType == EntTypes.Polyline)
				{
					foreach (TMEnt E2 in ents2)
					{
						if (E2.EntType == EntTypes.Area || E2.EntType == EntTypes.Polyline)
						{
							pts = Geom.GetIntersection(E1, E2);
							if (pts != null)
							{
								foreach(MPoint pt in pts)
								{
									mpts.Add(pt);
								}
							}
						}
					}
				}
			}
			// null, not an empty array, signals that no intersection was found.
			if (mpts.Count > 0)
			{
				removeRedundantMPoints(ref mpts);
				pts = new MPoint[mpts.Count];
				mpts.CopyTo(pts);
				return pts;
			}
			else
				return null;
		}

		/// <summary>
		/// Removes exact duplicate points in place, keeping the first occurrence; after each
		/// removal j steps back so the item shifted into slot j is still checked. The work grows
		/// with the square of the list length.
		/// </summary>
		private static void removeRedundantMPoints(ref System.Collections.ArrayList mpts)
		{
			MPoint p1, p2;
			for(int i=0; i < mpts.Count-1; i++)
			{
				p1 = (MPoint)mpts[i];
				for (int j=i+1; j < mpts.Count; j++)
				{
					p2 = (MPoint)mpts[j];
					if (p1.x == p2.x && p1.y == p2.y)
					{
						mpts.RemoveAt(j);
						j--;
					}
				}
			}
		}

		/// <summary>
		/// Calculates the intersection of the ArcWorld geometry of any two TMEnt (Entity in TMFtr) (must be area or polyline)
		/// </summary>
		/// <param name="E1"> First TMEnt</param>
		/// <param name="E2"> Second TMEnt</param>
		/// <returns>A list of MPoints that indicate points of intersection</returns>
		public static MPoint[] GetIntersection(TMEnt E1, TMEnt E2)
		{

			if (E1 == null || (E1.EntType != EntTypes.Area && E1.EntType!= EntTypes.Polyline))
				return null;
			if (E2 == null || (E2.EntType != EntTypes.Area && E2.EntType!= EntTypes.Polyline))
				return null;
			if (E1.Geometry == null || E2.Geometry == null)
				return null;

			// Entities whose extents don't overlap cannot cross, so the segment-by-segment search
			// is skipped.
			if (!E1.GetExtents().Overlaps(E2.GetExtents()))
				return null;

			MLine l1, l2;
			MPoint pt;
			System.Collections.ArrayList mpts = new System.Collections.ArrayList();
			int i, j;
			// Each ring or path contributes its consecutive point pairs as segments, and every
			// segment of E1 is tested against every segment of E2 without extension.
			foreach(MPoint[] pts in E1.Geometry)
			{
				for(i=1; i < pts.Length; i++)
				{
					l1 = new MLine(pts[i-1], pts[i]);
					foreach(MPoint[] pts2 in E2.Geometry)
					{
						for(j=1; j < pts2.Length; j++)
						{
							l2 = new MLine(pts2[j-1], pts2[j]);
							pt = Geom.GetIntersection(l1, l2, false);
							if (!pt.IsEmpty())
								mpts.Add(pt);
						}
					}
				}
			}
			if (mpts.Count > 0)
			{
				removeRedundantMPoints(ref mpts);
				MPoint[] ret2 = new MPoint[mpts.Count];
				mpts.CopyTo(ret2);
				return ret2;
			}
			else
				return null;
		}

		/// <summary>
		/// Calculates the intersection between two lines (does not work if lines are extended)
		/// </summary>
		/// <param name="l1"> First line (MLine)</param>
		/// <param name="l2"> Second line (MLine)</param>
		/// <returns></returns>
		public static MPoint GetIntersection(MLine l1, MLine l2, bool extend)
		{
			// The point built from (0, 0) is the no-intersection result; callers detect it with
			// IsEmpty.
			MPoint pt = new MPoint(0, 0);

			// Segments whose bounding boxes don't overlap cannot meet.
			if (!l1.GetExtents().Overlaps(l2.GetExtents()))
				return pt;

			double dx1 = l1.x2 - l1.x1;
			double dx2 = l2.x2 - l2.x1;
			
			double dy1 = l1.y2 - l1.y1;
			double dy2 = l2.y2 - l2.y1;

			double x, y;
			double slop1,slop2,aint1,aint2;
			
			double closeness=0;
			// When every coordinate lies within ±180 by ±90 the data is taken as degrees and a
			// very small tolerance is used; otherwise the tolerance is one coordinate unit.
			if (Math.Abs(l1.x1) < 180 && Math.Abs(l1.x2) < 180 && Math.Abs(l2.x1) < 180 && Math.Abs(l2.x2) < 180 && Math.Abs(l1.y1) < 90 && Math.Abs(l1.y2) < 90 && Math.Abs(l2.y1) < 90 && Math.Abs(l2.y2) < 90)
				closeness = 0.0000007;
			else
				closeness = 1;

			// Vertical segments have no slope, so each pairing of vertical and sloped segments is
			// solved on its own.
			if (dx1 == 0)
			{
				if (dx2 == 0)	// two vertical lines
				{
					// Two vertical segments meet only on the same x; when they overlap, the first
					// endpoint strictly inside the other segment is reported. Segments that only
					// touch end to end fall through to the no-intersection result.
					if(l1.x1 == l2.x1)
					{
						if ( (l1.y1 > l2.y1 && l1.y1 < l2.y2 ) || (l1.y1 > l2.y2 && l1.y1 < l2.y1 ) )
						{
							x = l1.x1;
							y = l1.y1;
						}
						else if ( (l1.y2 > l2.y1 && l1.y2 < l2.y2 ) || (l1.y2 > l2.y2 && l1.y2 < l2.y1 ) )
						{
							x = l1.x2;
							y = l1.y2;
						}
						else if ( (l2.y1 > l1.y1 && l2.y1 < l1.y2 ) || (l2.y1 > l1.y2 && l2.y1 < l1.y1 ) )
						{
							x = l2.x1;
							y = l2.y1;
						}
						else if ( (l2.y2 > l1.y1 && l2.y2 < l1.y2 ) || (l2.y2 > l1.y2 && l2.y2 < l1.y1 ) )
						{
							x = l2.x2;
							y = l2.y2;
						}
						else 
							return pt;
					}
					else
						return pt;
				}
				else
				{
					// l1 is vertical, so l2's line is evaluated at l1's x.
					x = l1.x1;
					slop2 = dy2 / dx2;
					aint2 = l2.y1 - (slop2 * l2.x1);
					y = (slop2 * x) + aint2;
				}
			}
			else
			{
				slop1 = dy1 / dx1;
				aint1 = l1.y1 - (slop1 * l1.x1);
				if (dx2 == 0)
				{
					x = l2.x1;
					y = (slop1 * x) + aint1;
				}
				else
				{
					slop2 = dy2 / dx2;
					aint2 = l2.y1 -(slop2 * l2.x1);
					// Equal slopes mean parallel lines, which meet only when their intercepts are
					// also equal, and are then handled like the two-vertical case with x in place
					// of y.
					if (slop1 - slop2 == 0)
					{
						if ( aint2 - aint1 == 0)
						{
							if ( (l1.x1 > l2.x1 && l1.x1 < l2.x2) || (l1.x1 > l2.x2 && l1.x1 < l2.x1) )
							{
								x = l1.x1;
								y = l1.y1;
							}
							else if ( (l1.x2 > l2.x1 && l1.x2 < l2.x2) || (l1.x2 > l2.x2 && l1.x2 < l2.x1) )
							{
								x = l1.x2;
								y = l1.y2;
							}
							else if ( (l2.x1 > l1.x1 && l2.x1 < l1.x2) || (l2.x1 > l1.x2 && l2.x1 < l1.x1) )
							{
								x = l2.x1;
								y = l2.y1;
							}
							else if ( (l2.x2 > l1.x1 && l2.x2 < l1.x2) || (l2.x2 > l1.x2 && l2.x2 < l1.x1) )
							{
								x = l2.x2;
								y = l2.y2;
							}
							else
								return pt;
						}
						else
							return pt;
					}
					else
					{
						// Example: l1 (0,0)-(4,4) and l2 (0,4)-(4,0) give slopes 1 and -1 and
						// intercepts 0 and 4, so x = 4 / 2 = 2 and y = 2.
						x = (aint2-aint1) / (slop1-slop2);
						y = (slop1 * x) + aint1;
					}
				}
			}
			dx1 = Math.Abs(dx1);
			dx2 = Math.Abs(dx2);
			dy1 = Math.Abs(dy1);
			dy2 = Math.Abs(dy2);
			// Without extension the point must fall within each segment's span on that segment's
			// dominant axis, widened by the tolerance; a point beyond either segment gives the
			// no-intersection result.
			if (!extend)
			{
				if (dx1 > dy1)
				{
					if (x < l1.x1-closeness && x < l1.x2-closeness)
						return pt;
					if (x > l1.x1+closeness && x > l1.x2+closeness)
						return pt;
				}
				if (dx2 > dy2)
				{
					if (x < l2.x1-closeness && x < l2.x2-closeness)
						return pt;
					if (x > l2.x1+closeness && x > l2.x2+closeness)
						return pt;
				}
				if (dy1 >= dx1)
				{
					if (y < l1.y1-closeness && y < l1.y2-closeness)
						return pt;
					if (y > l1.y1+closeness && y > l1.y2+closeness)
						return pt;
				}
				if (dy2 >= dx2)
				{
					if (y < l2.y1-closeness && y < l2.y2-closeness)
						return pt;
					if (y > l2.y1+closeness && y > l2.y2+closeness)
						return pt;
				}
				pt = new MPoint(x,y);
				// A result within tolerance of an endpoint is snapped to that exact endpoint, so
				// crossings at shared vertices compare equal and removeRedundantMPoints can drop
				// the duplicates.
				if (Math.Abs(x-l1.x1) < closeness && Math.Abs( y-l1.y1 ) < closeness)
					pt = new MPoint(l1.x1, l1.y1);
				else if (Math.Abs(x-l1.x2) < closeness && Math.Abs( y-l1.y2 ) < closeness)
					pt = new MPoint(l1.x2, l1.y2);
				else if (Math.Abs(x-l2.x1) < closeness && Math.Abs( y-l2.y1 ) < closeness)
					pt = new MPoint(l2.x1, l2.y1);
				else if (Math.Abs(x-l2.x2) < closeness && Math.Abs( y-l2.y2 ) < closeness)
					pt = new MPoint(l2.x2, l2.y2);
			}
			return pt;
		}

		/// <summary>
		/// Calculates the length of a set of points to the nearest projection unit
		/// </summary>
		/// <param name="mpts">Array of MPoints</param>
		/// <param name="prj">The map's projection</param>
		/// <returns></returns>
		public static double CalculateLength(MPoint[] mpts, TMProjection prj)
		{
			// Sums the projection's distance between consecutive points; an array with fewer than
			// two points gives 0.
			double dist = 0;
			for(int i=1; i < mpts.Length; i++)
			{
				dist += prj.GetDistance(mpts[i-1], mpts[i]);
			}

			return dist;
		}

		/// <summary>
		/// Calculates the signed area of a ring in square meters, positive when its points run
		/// counter-clockwise; the projection turns each point's offset from the first into meters.
		/// </summary>
		/// <param name="mpts">Array of MPoints</param>
		/// <param name="prj">The map's projection</param>
		/// <returns></returns>
		public static double CalculateArea(MPoint[] mpts, TMProjection prj)
		{
			double area = 0;
			for(int i=1; i < mpts.Length; i++)
			{
				int j = (i + 1) % mpts.Length;
				area += prj.GetXDistance(mpts[0], mpts[i]) * prj.GetYDistance(mpts[0], mpts[j]) -
					prj.GetXDistance(mpts[0], mpts[j]) * prj.GetYDistance(mpts[0], mpts[i]);
			}
			return area / 2;
		}

		/// <summary>
		/// Gets the extents of the MBR of a set of points
		/// </summary>
		/// <param name="mpts">Array of MPoints</param>
		/// <returns></returns>
		public static MRect GetExtents(MPoint[] mpts)
		{
			// Grows an MRect by each point; an empty array returns the MRect as newly constructed.
			MRect rect = new MRect();
			foreach(MPoint pt in mpts)
			{
				rect.Include(pt);
			}

			return rect;
		}

		/// <summary>
		/// Returns true if the MPoint is within the ring or false if it is outside of it
		/// </summary>
		/// <param name="mpt">The point to check</param>
		/// <param name="mpts">The list of points that create a closed ring</param>
		/// <returns></returns>
		public static bool IsPointInRing(MPoint mpt, MPoint[] mpts)
		{
			int i;
			bool ret = false;
			// Sorted crossings at the point's x come in pairs, each bounding one span inside the
			// ring; the point is inside when its y falls within any span, ends included. An odd
			// trailing crossing is ignored.
			double[] ys = Geom.SliceArea(mpts, mpt.x);
			for(i=0; i < ys.Length-1; i += 2)
			{
				if (mpt.y >= ys[i] && mpt.y <= ys[i+1])
				{
					ret = true;
					break;
				}

			}
			return ret;
		}

		/// <summary>
		/// Returns true if the MPoint is within the Area TMEnt or false if it is outside of it
		/// </summary>
		/// <param name="mpt">The point to check</param>
		/// <param name="E">The TMEnt that contains the ring(s)</param>
		/// <returns></returns>
		public static bool IsPointInArea(MPoint pt, TMEnt E)
		{
			// Even-odd rule over rings: a point inside an outer ring and one hole counts 2 and is
			// outside. Non-area entities and missing geometry give false.
			int ipCount = 0;
			if (E == null || E.Geometry == null || E.EntType != EntTypes.Area)
				return false;
			foreach(MPoint[] mpts in E.Geometry)
			{
				if (Geom.IsPointInRing(pt, mpts))
					ipCount++;
			}
			if (ipCount % 2 == 1)
				return true;
			else
				return false;
		}
		/// <summary>
		/// Gets a point that is ont he interior line of a ring
		/// </summary>
		/// <param name="mpts">The list of points</param>
		/// <returns></returns>
		public static MPoint GetInteriorPoint(MPoint[] mpts)
		{
			// Slices the vertical line through the average x of all vertices and returns the
			// middle of the first inside span; a closing point that repeats the first vertex is
			// counted in the average too. With no crossing the result is (0, 0), with one crossing
			// that crossing itself.
			double xavg=0;
			foreach(MPoint pt in mpts)
			{
				xavg += pt.x;
			}
			xavg /= mpts.Length;
			double[] ys = Geom.SliceArea(mpts, xavg);
			if (ys.Length < 1)
			{
				return new MPoint(0, 0);
			}
			else if (ys.Length < 2)
				return new MPoint(xavg, ys[0]);
			else
			{
				return new MPoint(xavg, (ys[0]+ys[1])/2);
			}

		}

		/// <summary>
		/// Gets a point along the specified path (a line composed of the set of points specified) at a spceific distance, and also provides the offset from the path
		/// </summary>
		/// <param name="path">the set of points composing the path</param>
		/// <param name="distance">the distance along the path to go</param>
		/// <param name="offsetDistance">the offset of that point perpendicular to the path (in the map's projection units)</param>
		/// <param name="proj">The map's projection</param>
		/// <param name="pt">An MPoint containing the coordinates of the point along the path plus the offset</param>
		/// <returns>true if the distance is within the path's extents. False if not</returns>
		public static bool GetPointAlongPath(MPoint[] path, double distance, double offsetDistance, TMProjection proj, out MPoint pt)
		{
			// Adds each segment's projection length to walk until the remaining distance fits in
			// the current segment, then interpolates linearly in coordinates. Example: path
			// (0,0),(10,0),(10,10) whose segments measure 10 each, distance 15: the second segment
			// has dif = 5 and ratio 0.5, so pt = (10,5). A distance past the end returns false
			// with pt at (0,0).
			double walk=0;
			pt = new MPoint(0,0);
			for(int i=1; i < path.Length; i++)
			{
				double dist = proj.GetDistance(path[i-1], path[i]);
				double dif = distance-walk;
				if (dif <= dist)
				{
					double ratio;
					// A zero-length segment puts the point on its start vertex.
					if (dist > 0)
						ratio = dif / dist;
					else
						ratio =0;
					pt.x = path[i-1].x + ratio*(path[i].x - path[i-1].x);
					pt.y = path[i-1].y + ratio*(path[i].y - path[i-1].y);
					if (offsetDistance != 0)
					{
						// The offset direction comes from the point toward the segment's end
						// vertex; when the point sits on that vertex, the start vertex is used
						// with the offset negated, so the point still moves to the same side of
						// the path.
						if (!pt.Equals(path[i]))
							pt = Geom.GetOffsetPoint(pt, path[i], offsetDistance, proj);
						else if (!pt.Equals(path[i-1]))
							pt = Geom.GetOffsetPoint(pt, path[i-1], -offsetDistance, proj);
					}
					return true;
				}
				walk += dist;
			}
			return false;
		}
		/// <summary>
		/// Gets a point a specific distance away from another point along a line.  Usually used to obtain the offset point for rendering a line segment as part of a path.
		/// </summary>
		/// <param name="p1">the reference point</param>
		/// <param name="p2">the endpoint of a line that the offset point will be somewhere away from.</param>
		/// <param name="dist">the distance the offset point will be away from p1</param>
		/// <param name="proj">The map's projection</param>
		/// <returns>an Mpoint that contains the offset position</returns>
		public static MPoint GetOffsetPoint(MPoint p1, MPoint p2, double dist, TMProjection proj)
		{
			// Moves p1 by dist at a right angle to the direction toward p2: the offsets (dy, -dx)
			// are that direction turned a quarter turn, scaled by dist over the projection's
			// length between the points, held in angle. Example: dx = 3, dy = 4, length 5 and dist
			// 10 give offsets (8, -6). Coincident points return p1 unchanged.
			double dx, dy;
			double angle,tmp;
			dx = proj.GetXDistance(p1, p2);
			dy = proj.GetYDistance(p1, p2);
			if (dx == 0 && dy == 0)
				return p1;
			angle = proj.GetDistance(p1,p2);
			tmp = dist / angle;
			return proj.GetOffsetPoint(p1, dy * tmp,(-dx) * tmp);
		}

		/// <summary>
		/// Reverses, in place, each ring of an area for which most test points beside its edges
		/// fall outside the area. The projection is chosen once from the first vertex of the first
		/// ring: degrees with a tiny step inside ±180 by ±90, otherwise meters with a step of 1.
		/// </summary>
		public static void makeAreaClockwise(ref TMEnt E)
		{
			if (E.EntType != EntTypes.Area || E.Geometry == null)
				return;

			TMProjection proj = TMProjection.UnknownProjection();
			bool usedProj = false;
			MPoint pt = new MPoint(0,0);
			double closeness=1.0;
			int checkCount;
			foreach(MPoint[] pts in E.Geometry)
			{
				if (!usedProj)
				{
					// An empty first ring ends the whole pass.
					if (pts.Length < 1)
						break;
					if (Math.Abs(pts[0].x) < 180 && Math.Abs(pts[0].y) < 90)
					{
						proj.ProjectionType = ProjectionTypes.LatLon;
						closeness = 0.0000007;
					}
					else
					{
						proj.Units.UnitFractionOfMeter = 1.0;
						closeness = 1.0;
					}
					usedProj = true;
				}
				checkCount=0;
				for(int i=1; i < pts.Length; i++)
				{
					// The edge's end vertex sets the direction, and the test point is placed one
					// tolerance step sideways from the edge midpoint; points inside count
					// down and points outside count up.
					pt.x = (pts[i].x/2) + (pts[i-1].x/2);
					pt.y = (pts[i].y/2) + (pts[i-1].y/2);
					pt = GetOffsetPoint(pt, pts[i], closeness, proj);
					if (IsPointInArea(pt, E))
						checkCount--;
					else
						checkCount++;
				}
				// More outside than inside votes means the ring runs the other way, so its points
				// are swapped end for end within the same array, which changes E's geometry.
				if (checkCount > 0)
				{
					MPoint ptHold;
					int ctr;
					int length = pts.Length;
					for(ctr=0; ctr < length/2; ctr++)
					{
						ptHold = pts[ctr];
						pts[ctr] = pts[length-ctr-1];
						pts[length-ctr-1] = ptHold;
					}
						
				}
			}
		}

		/// <summary>
		/// Writes every consecutive point pair of each ring or path into lines from index 0 and
		/// returns the count; a ring of n points gives n - 1 segments, and lines must already have
		/// room for all of them. Entities other than areas and polylines, or without geometry, give
		/// 0.
		/// </summary>
		public static int ListSegments(TMEnt E, MLine[] lines)
		{
			if (E.EntType != EntTypes.Area && E.EntType != EntTypes.Polyline)
				return 0;
			if (E.Geometry == null)
				return 0;
			int count=0;
			foreach(MPoint[] pts in E.Geometry)
			{
				for(int i=0; i < pts.Length-1; i++)
				{
					lines[count].x1 = pts[i].x;
					lines[count].y1 = pts[i].y;
					lines[count].x2 = pts[i+1].x;
					lines[count].y2 = pts[i+1].y;
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Builds an area entity covering the overlap of two area entities, or null. Both are first
		/// made clockwise, which reverses their ring arrays in place. Edges are then listed as
		/// segments, split at mutual crossings, filtered to the pieces bounding the overlap and
		/// passed to buildAreaFromLines with forced closing.
		/// </summary>
		public static TMEnt GetAreaIntersection(TMEnt E1, TMEnt E2)
		{
			int i, j, count1, count2, count2_estimated, count1_estimated;
			int copycount=0;
			int RING_LINE_COUNT = 128000;
			if (E1.Geometry == null || E2.Geometry == null)
				return null;
			if (E1.EntType != EntTypes.Area || E2.EntType != EntTypes.Area)
				return null;

			//	make sure both are clockwise
			Geom.makeAreaClockwise(ref E1);
			Geom.makeAreaClockwise(ref E2);

			// Capacity is 1000 plus four slots per vertex; E1's estimate also includes E2's
			// vertices, and both are capped at RING_LINE_COUNT. Example: two rings of 5 points
			// give 1020 slots for E2 and 1040 for E1.
			count2_estimated=1000;
			foreach(MPoint[] pts in E2.Geometry)
			{
				count2_estimated += pts.Length*4;
			}
			count1_estimated = count2_estimated;
			foreach(MPoint[] pts in E1.Geometry)
			{
				count1_estimated += pts.Length*4;
			}
			if (count1_estimated > RING_LINE_COUNT)
				count1_estimated = RING_LINE_COUNT;
			if (count2_estimated > RING_LINE_COUNT)
				count2_estimated = RING_LINE_COUNT;

			MLine[] lines1 = new MLine[count1_estimated];
			MLine[] lines2 = new MLine[count2_estimated];
			count1 = 0;
			count2 = 0;
			count1 = Geom.ListSegments(E1, lines1);
			count2 = Geom.ListSegments(E2, lines2);
			// Each pass splits a segment at a crossing that its Contains check rejects: slot
			// count1 or count2 takes the segment with its start moved to the crossing, and the
			// original now ends there. Passes repeat until one splits nothing, or stop at once
			// when either array is full.
			do
			{
				copycount = 0;
				for(i=0; i < count1; i++)
				{
					for(j=0; j < count2; j++)
					{
						MPoint ptinter = Geom.GetIntersection(lines1[i], lines2[j], false);
						if (!ptinter.IsEmpty())
						{
							bool bNothing1 = (!lines1[i].Contains(ptinter));
							bool bNothing2 = (!lines2[j].Contains(ptinter));
							if (bNothing1 || bNothing2)
							{
								if (count1 >= count1_estimated || count2 >= count2_estimated)
									goto EndDo;
								if (bNothing1)
								{
									//	combine the two lines
									lines1[count1] = lines1[i];
									lines1[count1].x1 = ptinter.x;
									lines1[count1].y1 = ptinter.y;
									lines1[i].x2 = ptinter.x;
									lines1[i].y2 = ptinter.y;
									count1++;
									copycount++;
								}
								if (bNothing2)
								{
									lines2[count2] = lines2[j];
									lines2[count2].x1 = ptinter.x;
									lines2[count2].y1 = ptinter.y;
									lines2[j].x2 = ptinter.x;
									lines2[j].y2 = ptinter.y;
									count2++;
									copycount++;
								}
							}
						}
					}
				}
			}while(copycount > 0);

			// Segments shared by both areas: the same direction keeps the E1 segment and drops the
			// E2 one, while opposite directions drop both. Any other E1 segment survives only if
			// its midpoint is inside E2. Deleting shifts later entries down, and i-- revisits the
			// slot.
			EndDo:
			for(i=0; i < count1; i++)
			{
				for(j=0; j < count2; j++)
				{
					if (lines1[i].x1 == lines2[j].x1 && lines1[i].y1 == lines2[j].y1 && lines1[i].x2 == lines2[j].x2 && lines1[i].y2 == lines2[j].y2)
					{
						//	delete the current line #2, starting with the first point of the current line #1
						for(copycount=j+1; copycount < count2; copycount++)
						{
							lines2[copycount-1] = lines2[copycount];
						}
						count2--;
						goto NEXTI;
					}
					else if (lines1[i].x1 == lines2[j].x2 && lines1[i].y1 == lines2[j].y2 && lines1[i].x2 == lines2[j].x1 && lines1[i].y2 == lines2[j].y1)
					{
						//	delete the current line #2, starting with the first point of the current line #1
						for(copycount=j+1; copycount < count2; copycount++)
						{
							lines2[copycount-1] = lines2[copycount];
						}
						count2--;
						goto DELETEI;
					}
				}
				//	remove lines1[i] if it is inside area2
				MPoint pt;
				pt.x =(lines1[i].x1 + lines1[i].x2)/2;
				pt.y =(lines1[i].y1 + lines1[i].y2)/2;
				if (Geom.IsPointInArea(pt, E2))
					goto NEXTI;
			
				DELETEI:
				//	delete the current lines1          lines1[i] starts with E2 points, ends with E1 points
				for(copycount=i+1; copycount < count1; copycount++)
				{
					lines1[copycount-1] = lines1[copycount];
				}
				count1--;
				i--;
				NEXTI:;
			}
			//	add all of lines2 that start or end inside area1, so they are going the opposite
			//	direction of area1
			for(j=0; j < count2; j++)
			{
				MPoint pt;
				pt.x =(lines2[j].x1 + lines2[j].x2)/2;
				pt.y =(lines2[j].y1 + lines2[j].y2)/2;
				if (Geom.IsPointInArea(pt, E1))
				{
					lines1[count1].x1 = lines2[j].x2;
					lines1[count1].y1 = lines2[j].y2;
					lines1[count1].x2 = lines2[j].x1;
					lines1[count1].y2 = lines2[j].y1;
					count1++;
				}
			}

			//	loop thru lines1 to construct rings
			if (count1 < 3)
				return null;
			// Fewer than three segments cannot enclose anything, so that case returns null before
			// ring building.
			TMEnt owlTree = Geom.buildAreaFromLines(lines1, count1, true);
			return owlTree;
		}

		/// <summary>
		/// Orders segments in place into head-to-tail chains and turns each finished chain into a
		/// ring; i marks the ring's first segment and j the last one linked. A segment starting at
		/// j's end is swapped to j+1, and a segment ending at the ring's start is rotated into slot
		/// i. When neither fits, a second pass accepts segments pointing the wrong way and flips
		/// them. An open chain with forceClosed false makes the whole result null.
		/// </summary>
		public static TMEnt buildAreaFromLines(MLine[] line, int nlines, bool forceClosed)
		{
			int i, j, k;
			int RING_LINE_COUNT = 128000;
			TMEnt head=null;
			if (nlines < 1)
				return head;
			MLine hold;
			MPoint[] pts;
			System.Collections.ArrayList rings = new System.Collections.ArrayList();
			i=0;
			for(j=0; j < nlines; j++)
			{
				//	build a closed ring by matching up lines from the remainder of the array
				LinkStart:
				k=j+1;
				while(k < nlines)
				{
					if (k - j+4 > RING_LINE_COUNT)
						break;	// ring probably will not close given the number of lines left
					if (line[k].x1 == line[j].x2 && line[k].y1 == line[j].y2)
					{
						//	next line link found
						if (k != j+1)
						{
							//	move it to position j+1
							hold = line[j+1];
							line[j+1] = line[k];
							line[k] = hold;
						}
						goto NEXTLINE;
					}
					else if (line[k].x2 == line[i].x1 && line[k].y2 == line[i].y1)
					{
						//	this line closes the ring!
						hold = line[k];
						// Shifting slots i to k-1 up by one puts the closing segment first; j++
						// keeps j on the same segment, which moved up a slot.
						for(int m=k; m > i; m--)
						{
							line[m] = line[m-1];
						}
						line[i] = hold;
						j++;
						goto LinkStart;
					}
					k++;
				}
				//	check all of the unprocessed lines in case some go the wrong way
				WhileStart:
				while(true)
				{
					k = j+1;
					while(k < nlines)
					{
						// A segment ending where j ends points the wrong way, so it is flipped as
						// it moves to j+1.
						if (line[k].x2 == line[j].x2 && line[k].y2 == line[j].y2)
						{
							// flip these points around
							if (k != j+1)
							{
								hold = line[j+1];
								line[j+1].x1 = line[k].x2;
								line[j+1].y1 = line[k].y2;
								line[j+1].x2 = line[k].x1;
								line[j+1].y2 = line[k].y1;
								line[k] = hold;
							}
							else
							{
								hold = line[j+1];
								line[j+1].x1 = hold.x2;
								line[j+1].y1 = hold.y2;
								line[j+1].x2 = hold.x1;
								line[j+1].y2 = hold.y1;
							}
							goto NEXTLINE;
						}
						else if (line[k].x1 == line[i].x1 && line[k].y1 == line[i].y1)
						{
							//	this line closes the ring!
							hold = line[k];
							for(int m=k; m > i; m--)
							{
								line[m] = line[m-1];
							}
							line[i].x1 = hold.x2;
							line[i].y1 = hold.y2;
							line[i].x2 = hold.x1;
							line[i].y2 = hold.y1;
							j++;
							goto WhileStart;
						}
						k++;
					}
					break;
				}
				if ( (line[i].x1 == line[j].x2 && line[i].y1 == line[j].y2) || forceClosed)
				{
					// A ring of segments i..j has j - i + 2 points: every segment's start plus the
					// last segment's end. Example: segments a (0,0)-(1,0), b (1,1)-(0,0), c
					// (1,0)-(1,1) in that order: b closes on a's start and is rotated first, then
					// c follows a, giving points (1,1),(0,0),(1,0),(1,1).
					pts = new MPoint[j-i+2];
					k=0;
					for(int m=i; m <= j; m++)
					{
						pts[k].x = line[m].x1;
						pts[k].y = line[m].y1;
						k++;
					}
					pts[k].x = line[j].x2;
					pts[k].y = line[j].y2;
					rings.Add(pts);
				}
				else
				{
					return null;
				}
				// The next ring starts after the last segment used; NEXTLINE skips this step, so j
				// keeps extending the same chain.
				i = j+1;
				NEXTLINE:;
			}
			if (rings.Count > 0)
			{
				// All rings go into a single multi-ring area entity.
				head = TMEnt.MakeMultiRingArea(rings);
				return head;
			}
			return null;
		}

	}
	/// <summary>
	/// Length conversions between meters and feet or miles, with the survey foot and the
	/// international foot as separate constants; a mile is 5280 of the chosen foot. Example:
	/// 1609.344 meters is exactly one international mile, and slightly less than one survey mile.
	/// </summary>
	public class Distance
	{
		public const double MetersPerSurveyFoot = 0.3048006096;
		public const double MetersPerInternationalFoot = 0.3048;
		public const double FeetPerMile = 5280;
		public static double MetersToSurveyFeet(double Meters)
		{
			return Meters / MetersPerSurveyFoot;
		}
		public static double SurveyFeetToMeters(double Feet)
		{
			return Feet * MetersPerSurveyFoot;
		}

		public static double MetersToInternationalFeet(double Meters)
		{
			return Meters / MetersPerInternationalFoot;
		}
		public static double InternationalFeetToMeters(double Feet)
		{
			return Feet * MetersPerInternationalFoot;
		}

		public static double MetersToSurveyMiles(double Meters)
		{
			double Feet = Meters / MetersPerSurveyFoot;
			return Feet / FeetPerMile;
		}
		public static double SurveyMilesToMeters(double Miles)
		{
			return SurveyFeetToMeters(Miles * FeetPerMile);
		}

		public static double MetersToInternationalMile(double Meters)
		{
			double Feet = Meters / MetersPerInternationalFoot;
			return Feet / FeetPerMile;
		}
		public static double InternationalMilesToMeters(double Miles)
		{
			return InternationalFeetToMeters(Miles * FeetPerMile);
		}
	}

	/// <summary>
	/// Area conversions from square meters, all through the survey foot; an acre is 43560 square
	/// feet and a square mile is 5280 squared square feet. Example: about 4046.87 square meters
	/// gives one acre.
	/// </summary>
	public class Area
	{
		const double SqFeetPerAcre = 43560;
		public static double SqMetersToSqFeet(double SqMeters)
		{
			double metersPerFoot = 0.3048006096;
			double sametersPerFoot = metersPerFoot * metersPerFoot;

			return SqMeters / sametersPerFoot;
		}
		public static double SqMetersToAcres(double SqMeters)
		{
			return SqMetersToSqFeet(SqMeters) / SqFeetPerAcre;
		}
		public static double SqMetersToSqMiles(double SqMeters)
		{
			double sqFeetPerMile = 5280 * 5280;
			return SqMetersToSqFeet(SqMeters) / sqFeetPerMile;
		}
	}
}
