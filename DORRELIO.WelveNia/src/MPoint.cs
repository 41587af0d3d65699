/*
 * A map coordinate in doubles that can draw itself as a cross marker and report its own zero-size
 * extent.
 */
namespace DORRELIO.WelveNia
{
	using System;
	using System.Drawing;

	public struct MPoint : IDrawable
	{
		/// <summary>
		/// Compares both doubles exactly, so points that differ only by rounding are unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is MPoint)
			{
				MPoint pt = (MPoint)obj;
				if(pt.x==this.x && pt.y==this.y) 
				{
					return true;
				}
			}
			return false;
		}
		public double x;
		public double y;
		public MPoint(double X, double Y)
		{
			this.x = X;
			this.y = Y;
		}
		public bool IsEmpty()
		{
			if(this.x == 0 && this.y ==0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Skips points outside the view's map extent, edges included, then draws a 20-pixel X
		/// centered on the screen position using the attributes' line color and width.
		/// </summary>
		public void Draw(Graphics graph, TMView view, TMLayerAttributes atts)
		{
			if (!view.mapRect.Contains(this))
			{
				return;
			}

			SPoint tmp;

			tmp = view.MapToScreen(this);
			using (SolidBrush b = new SolidBrush(atts.dynAtts.lineColor))
			using (Pen p = new Pen(b, atts.dynAtts.lineWidth))
			{
				graph.DrawLine(p, tmp.x - 10, tmp.y - 10, tmp.x + 10, tmp.y + 10);
				graph.DrawLine(p, tmp.x + 10, tmp.y - 10, tmp.x - 10, tmp.y + 10);
			}
		
		}
		
		public MRect GetExtents()
		{
			MRect mr = new MRect();
			mr.topRight = this;
			mr.bottomLeft = this;
			return mr;
		}
	}

}
