/*
 * A line segment stored as two endpoint coordinate pairs, with an endpoint test and a bounding
 * rectangle built from both ends.
 */
namespace DORRELIO.WelveNia
{
	public struct MLine
	{
		public double x1;
		public double y1;
		public double x2;
		public double y2;

		/// <summary>
		/// Matches only the exact endpoints; points along the segment and near misses return false.
		/// </summary>
		public bool Contains(MPoint pt)
		{
			if (x1 == pt.x && y1 == pt.y) return true;
			if (x2 == pt.x && y2 == pt.y) return true;
			return false;
		}
		
		public MLine(double X1, double Y1, double X2, double Y2)
		{
			this.x1 = X1;
			this.y1 = Y1;
			this.x2 = X2;
			this.y2 = Y2;
		}

		public MLine(MPoint p1, MPoint p2)
		{
			this.x1 = p1.x;
			this.y1 = p1.y;
			this.x2 = p2.x;
			this.y2 = p2.y;
		}

		public MRect GetExtents()
		{
			MRect extents = new MRect();
			extents.Include(new MPoint(this.x1, this.y1));
			extents.Include(new MPoint(this.x2, this.y2));
			return extents;
		}
	}
}
