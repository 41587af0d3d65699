/*
 * Lets the user place a screen rectangle that follows the mouse, can be resized with the wheel
 * when sizeable, and is accepted on any non-right button release. The outline is drawn with an XOR
 * pen, so drawing the same rectangle twice erases it. m_valid records whether an outline is on
 * screen, and every move or wheel step erases the old outline before drawing the new one.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace DORRELIO.WelveNia.TM5
{
	public class PickSRect : TMProcess
	{
		private bool m_finished;
		private bool m_success;
		private bool m_valid;
		private TM5Viewer m_owner;
		private Cursor m_cursor;
		private bool m_sizeable;
		private SRect m_srect;
		public bool Success 
		{
			get
			{
				return m_success;
			}
		}
		public SRect Rect
		{
			get
			{
				return m_srect;
			}
		}
		private void initialize(TM5Viewer owner,Cursor cursor,SRect initialRect,bool sizeable)
		{
			m_owner = owner;
			m_cursor = cursor;
			m_srect = initialRect;
			m_sizeable = sizeable;
			m_success = false;
		}
		public PickSRect(TM5Viewer owner,Cursor cursor,SRect initialRect,bool sizeable)
		{
			initialize(owner,cursor,initialRect,sizeable);
		}
		/// <summary>
		/// Defaults to the middle third of the view: for a view 900 pixels wide, off is 300, so the
		/// rectangle runs from left+300 to right-300.
		/// </summary>
		public PickSRect(TM5Viewer owner,Cursor cursor)
		{
			int off;
			SRect r = new SRect();
			r = owner.View.scrRect;
			off = r.width/3;
			r.left = r.left + off;
			r.right = r.right - off;
			off = r.height/3;
			r.bottom =  r.bottom - off;
			r.top = r.top+off;
			initialize(owner,cursor,r,true);
		}
		public bool KeyDown(KeyEventArgs e)
		{
			return false;
		}
		/// <summary>
		/// A repaint has already wiped the XOR outline, so clearing m_valid stops the next erase
		/// from drawing a stale outline back onto the screen.
		/// </summary>
		public void Redraw()
		{
			m_valid = false;
		}
		public bool Finished 
		{
			get
			{
				return m_finished;
			}
		}
		public TM5Viewer Owner 
		{
			get
			{
				return m_owner;
			}
			set
			{
				m_owner = value;
			}
		}
		public string ProcID 
		{
			get
			{
				return "Pick SRect";
			}
		}
		/// <summary>
		/// Erases the outline before another process takes over, then marks it as gone.
		/// </summary>
		public bool Yield(TMProcess newProc)
		{
			drawRect();
			m_valid = false;
			return true;
		}
		public bool Start()
		{
			m_valid = false;
			m_owner.Cursor = m_cursor;
			m_finished = false;
			return true;
		}
		public void Abort()
		{
			m_finished = true;
		}
		public void Resume(){}
		private void drawRect()
		{
			if (!m_valid) {return;}
			if (m_owner.m_busyDrawing) {return;}
			m_owner.m_busyDrawing = true;
			Graphics gg = m_owner.CreateGraphics();
			IntPtr g = gg.GetHdc();
			IntPtr pen = GDI.CreatePen(0,1,Color.White);
			IntPtr oldPen = GDI.SelectObject(g,pen);
			GDI.SetROP2(g,GDI.drawingMode.R2_XORPEN);
			GDI.MoveToEx(g,m_srect.left,m_srect.top,0);
			GDI.LineTo(g,m_srect.right,m_srect.top);
			GDI.LineTo(g,m_srect.right,m_srect.bottom);
			GDI.LineTo(g,m_srect.left,m_srect.bottom);
			GDI.LineTo(g,m_srect.left,m_srect.top);

			GDI.SelectObject(g,oldPen);
			GDI.DeleteObject(pen);
			gg.ReleaseHdc(g);
			gg.Dispose();
			m_owner.m_busyDrawing = false;
		}
		public bool MouseDown(MouseEventArgs e)
		{
			return true;
		}
		public bool MouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_success = false;
				m_finished = true;
				return true;
			}
			m_success = true;
			m_finished = true;
			return true;
		}
		public bool MouseMove(MouseEventArgs e)
		{
			m_owner.Cursor = m_cursor;
			drawRect();
			// Recentres the rectangle on the cursor and keeps its size. With w=101 and X=250, left
			// becomes 200 and right 301, so the odd pixel goes to the right.
			int w = m_srect.width;
			int h = m_srect.height;
			m_srect.left = e.X - w/2;
			m_srect.right = m_srect.left + w;
			m_srect.top = e.Y - h/2;
			m_srect.bottom = m_srect.top + h;
			m_valid = true;
			drawRect();
			return true;
		}
		public bool MouseWheel(MouseEventArgs e)
		{
			if (!m_sizeable)
			{
				return true;
			}
			drawRect();

			// Wheel up shrinks the rectangle by 0.9 and wheel down grows it by 1.111111, roughly
			// the inverse, so one step each way returns close to the original size; a zero delta
			// leaves it unchanged.
			if (e.Delta > 0)
			{
				m_srect = m_srect.Inflate(0.9);
			}
			if (e.Delta < 0)
			{
				m_srect = m_srect.Inflate(1.111111);
			}
			m_valid = true;
			drawRect();
			return true;
		}
		public bool MouseHover()
		{
			return false;
		}
	}
}
