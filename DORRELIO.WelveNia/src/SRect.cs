/*
 * A pixel rectangle stored as four edges in screen orientation, where top is the smaller y and
 * height is bottom minus top. It converts from Windows Forms rectangles, grows by a factor,
 * reorders swapped edges, extends to include points and tests containment. The view's conversions
 * read and write it through bottomLeft and topRight.
 */
namespace DORRELIO.WelveNia
{
	using System;
	using System.Drawing;

	public struct SRect
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
		
		public int width
		{
			get
			{
				return (right - left);
			}
		}
		public int height
		{
			get
			{
				return (bottom - top);
			}
		}

		public SRect(System.Drawing.Rectangle r)
		{
			this.left = r.Left;
			this.bottom = r.Bottom;
			this.right = r.Right;
			this.top = r.Top;
		}
		public SRect(System.Drawing.RectangleF r)
		{
			// Convert.ToInt32 rounds to the nearest integer, with halves going to the even one, so
			// 2.5 becomes 2 and 3.5 becomes 4.
			this.left = Convert.ToInt32(r.Left);
			this.bottom = Convert.ToInt32(r.Bottom);
			this.right = Convert.ToInt32(r.Right);
			this.top = Convert.ToInt32(r.Top);
		}

		public SPoint bottomLeft
		{
			get
			{
				SPoint tmp = new SPoint();
				tmp.x = this.left;
				tmp.y = this.bottom;
				return tmp;
			}
			set
			{
				this.left = value.x;
				this.bottom = value.y;
			}
		}

		public SPoint topRight
		{
			get
			{
				SPoint tmp = new SPoint();
				tmp.x = this.right;
				tmp.y = this.top;
				return tmp;
			}
			set
			{
				this.right = value.x;
				this.top = value.y;
			}
		}
		/// <summary>
		/// Moves each edge out by half the growth, truncated: width 100 with multiplier 1.5 moves
		/// left and right out by 25 each. A multiplier below 1 shrinks the rectangle.
		/// </summary>
		public SRect Inflate(double multiplier)
		{
			SRect r = new SRect();
			double halfincrease;

			halfincrease = (multiplier - 1) * this.width;
			halfincrease /= 2;

			r.left = this.left - (int)halfincrease;
			r.right = this.right + (int)halfincrease;

			halfincrease = (multiplier - 1) * this.height;
			halfincrease /= 2;

			r.top = this.top - (int)halfincrease;
			r.bottom = this.bottom + (int)halfincrease;

			return r;
		}
		public void Validate()
		{
			int swap;
			//make sure rectangle is not inverted
			if (this.left> this.right)
			{
				swap = this.left;
				this.left = this.right;
				this.right = swap;
			}
			if (this.top>this.bottom)
			{
				swap = this.bottom;
				this.bottom = this.top;
				this.top = swap;
			}
		}
		/// <summary>
		/// An all-zero rectangle counts as empty and takes P as both corners. After that the edges
		/// only move outward, and a smaller y extends top.
		/// </summary>
		public void Include(SPoint P)
		{
			if (this.IsEmpty())
			{
				this.bottomLeft = P;
				this.topRight = P;
				return;
			}
			if (P.x > this.right)
			{
				this.right = P.x;
			}
			if (P.y < this.top)
			{
				this.top = P.y;
			}
			if (P.x < this.left)
			{
				this.left = P.x;
			}
			if (P.y > this.bottom)
			{
				this.bottom = P.y;
			}
		}
		/// <summary>
		/// The edges are inclusive.
		/// </summary>
		public bool Contains(SPoint P)
		{
			if (P.x < this.left)
			{
				return false;
			}
			if (P.x > this.right)
			{
				return false;
			}
			if (P.y > this.bottom)
			{
				
				return false;
			}
			if (P.y < this.top)
			{
				return false;
			}
			return true;
		}
		public bool IsEmpty()
		{
			if (this.left==0 && this.right==0 && this.top ==0 && this.bottom==0)
			{
				return true;
			}
			return false;
		}
		public void Clear()
		{
			this.left = 0;
			this.top = 0;
			this.right = 0;
			this.bottom =0;
		}
	}
}
