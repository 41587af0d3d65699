/*
 * Draws a rubber-band rectangle from the point where the button went down to the current cursor,
 * with the same XOR outline and m_valid bookkeeping as PickSRect. m_down tracks a drag in
 * progress, m_p1 is the anchor and m_p2 is the moving corner. The release fixes m_p2, draws the
 * final outline and leaves it on screen.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace DORRELIO.WelveNia.TM5
{
	/// <summary>
	/// Implements a dynamic TMProcess to pick an SRect by dragging.
	/// Press the mouse button, drag and release to declare the SRect.
	/// Until the button is released, this process is still active.
	/// </summary>
	public class PickDynamicSRect : TMProcess
	{
		private bool m_finished;
		private bool m_success;
		private bool m_valid;
		private TM5Viewer m_owner;
		private Cursor m_cursor;
		private SPoint m_p1;
		private SPoint m_p2;
		private bool m_down;
		
		
		public bool Success 
		{
			get
			{
				return m_success;
			}
		}
		/// <summary>
		/// Returns an empty SRect whenever no outline is current, including after Redraw or Yield
		/// cleared m_valid; otherwise the two corners are passed through Validate.
		/// </summary>
		public SRect Rect
		{
			get
			{
				SRect r = new SRect();
				if (m_valid)
				{
					r.bottomLeft = m_p1;
					r.topRight = m_p2;
					r.Validate();
				}
				return r;
			}
		}

		public PickDynamicSRect(TM5Viewer owner,Cursor cursor)
		{
			
			m_owner = owner;
			m_cursor = cursor;
			m_success = false;
			m_valid = false;
			m_down = false;
		}
		/// <summary>
		/// Starts in the dragging state from p1, so the first move draws a rectangle without
		/// another button press.
		/// </summary>
		public PickDynamicSRect(TM5Viewer owner,Cursor cursor,SPoint p1)
		{
			
			m_owner = owner;
			m_cursor = cursor;
			m_success = false;
			m_valid = false;
			m_down = true;
			m_p1 = p1;
		}
		public bool KeyDown(KeyEventArgs e)
		{
			return false;
		}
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
				return "Pick Dynamice SRect";
			}
		}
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
			GDI.MoveToEx(g,m_p1.x,m_p1.y,0);
			GDI.LineTo(g,m_p2.x,m_p1.y);
			GDI.LineTo(g,m_p2.x,m_p2.y);
			GDI.LineTo(g,m_p1.x,m_p2.y);
			GDI.LineTo(g,m_p1.x,m_p1.y);

			GDI.SelectObject(g,oldPen);
			GDI.DeleteObject(pen);
			gg.ReleaseHdc(g);
			gg.Dispose();
			m_owner.m_busyDrawing = false;
			
		}

		/// <summary>
		/// A right press is ignored, leaving the right release to cancel. Any other press erases an
		/// earlier outline and re-anchors the rectangle at this point.
		/// </summary>
		public bool MouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				return true;
			}
			if (m_valid && m_down)
			{
				drawRect();
				m_valid = false;
			}
			m_p1.x = e.X;
			m_p1.y = e.Y;
			m_down = true;
			return true;
		}
		/// <summary>
		/// Unlike a move, the release leaves m_valid true after drawing, so the final outline stays
		/// visible.
		/// </summary>
		public bool MouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_success = false;
				m_finished = true;
				return true;
			}
			if (m_valid)
			{
				drawRect();
			}
			m_p2.x = e.X;
			m_p2.y = e.Y;
			m_valid = true;
			drawRect();
			m_success = true;
			m_finished = true;
			m_down = false;
			return true;
		}
		public bool MouseMove(MouseEventArgs e)
		{
			m_owner.Cursor = m_cursor;
			// Before a press, a move only sets the cursor; during a drag, the old outline is
			// erased before the corner moves.
			if (m_down)
			{
				if (m_valid){drawRect();}
				m_p2.x = e.X;
				m_p2.y = e.Y;
				m_valid = true;
				drawRect();
			}
			return true;
		}
		public bool MouseWheel(MouseEventArgs e)
		{
			return false;
		}
		public bool MouseHover()
		{
			return false;
		}
	}
}
