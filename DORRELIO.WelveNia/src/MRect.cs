/*
 * A map-space rectangle with y growing upward, so top is the larger y and height is top minus
 * bottom. It provides corner and center points, growth by a factor, extension to include points,
 * containment, overlap and intersection. The view reads corners from it when converting and
 * measuring.
 */
namespace DORRELIO.WelveNia
{
	public struct MRect
	{
		public double left;
		public double right;
		public double top;
		public double bottom;
		/// <summary>
		/// Set by Include, so a rectangle that has taken the origin as its first point is not
		/// seeded again by the next one.
		/// </summary>
		private bool included;
		public MPoint centroid
		{
			get
			{
				MPoint pt = new MPoint();
				pt.x = (left + right) / 2;
				pt.y = (top + bottom) / 2;
				return pt;
			}
		}
		public double width
		{
			get
			{
				return right-left;
			}
		}
		public double height
		{
			get
			{	
				return top - bottom;
			}
		}
		public MPoint bottomLeft
		{
			get
			{
				MPoint pt = new MPoint();
				pt.x = left;
				pt.y = bottom;
				return pt;
			}
			set
			{
				left = value.x;
				bottom = value.y;
			}
		}
		public MPoint topRight
		{
			get
			{
				MPoint pt = new MPoint();
				pt.x = right;
				pt.y = top;
				return pt;
			}
			set
			{
				right = value.x;
				top = value.y;
			}
		}
		public MPoint topLeft
		{
			get
			{
				MPoint pt = new MPoint();
				pt.x = left;
				pt.y = top;
				return pt;
			}
			set
			{
				left = value.x;
				top = value.y;
			}
		}
		public MPoint bottomRight
		{
			get
			{
				MPoint pt = new MPoint();
				pt.x = right;
				pt.y = bottom;
				return pt;
			}
			set
			{
				right = value.x;
				bottom = value.y;
			}
		}

		/// <summary>
		/// Works like SRect.Inflate but without truncation, and top moves up: multiplier 2 on
		/// height 10 moves top up 5 and bottom down 5.
		/// </summary>
		public MRect Inflate(double multiplier)
		{
			MRect r = new MRect();
			double halfincrease;

			halfincrease = (multiplier - 1) * this.width;
			halfincrease /= 2;

			r.left = this.left - halfincrease;
			r.right = this.right + halfincrease;

			halfincrease = (multiplier - 1) * this.height;
			halfincrease /= 2;

			r.top = this.top + halfincrease;
			r.bottom = this.bottom - halfincrease;

			return r;
		}

		public void Include(MPoint P)
		{
			if (!this.included && this.IsEmpty())
			{
				this.bottomLeft = P;
				this.topRight = P;
				this.included = true;
				return;
			}
			if (P.x > this.right)
			{
				this.right = P.x;
			}
			if (P.y > this.top)
			{
				this.top = P.y;
			}
			if (P.x < this.left)
			{
				this.left = P.x;
			}
			if (P.y < this.bottom)
			{
				this.bottom = P.y;
			}
		}
		public bool Contains(MPoint P)
		{
			if (P.x < this.left)
			{
				return false;
			}
			if (P.x > this.right)
			{
				return false;
			}
			if (P.y < this.bottom)
			{
				return false;
			}
			if (P.y > this.top)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// True only when left, bottom, right and top are all zero, tested through MPoint.IsEmpty
		/// on two corners; Include relies on this, until it has taken a point, to seed its first
		/// point.
		/// </summary>
		public bool IsEmpty()
		{
			if (this.bottomLeft.IsEmpty())
			{
				if (this.topRight.IsEmpty())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Touching edges count as overlapping.
		/// </summary>
		public bool Overlaps(MRect r)
		{
			if (r.left > this.right)
			{
				return false;
			}
			if (r.right < this.left)
			{
				return false;
			}
			if (r.bottom > this.top)
			{
				return false;
			}
			if (r.top < this.bottom)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Clamps a copy to r. If the result has no positive width or height it is zeroed, which
		/// IsEmpty then reports as empty. For example, 0..10 and 5..20 on both axes give 5..10.
		/// </summary>
		public MRect IntersectionOf(MRect r)
		{
			MRect target = this;
			if (target.left < r.left)
			{
				target.left = r.left;
			}
			if (target.right > r.right)
			{
				target.right = r.right;
			}
			if (target.bottom < r.bottom)
			{
				target.bottom = r.bottom;
			}
			if (target.top > r.top)
			{
				target.top = r.top;
			}
			if (target.width <= 0 || target.height <= 0)
			{
				target.Clear();
			}
			return target;
		}
		public void Clear()
		{
			this.left = 0;
			this.top = 0;
			this.right=0;
			this.bottom=0;
		}
		
	}
}
