/*
 * Pans the map live as the mouse moves and commits the new extent on a right-button release. The
 * constructor records the view's map rectangle and the start point in map coordinates. Each move
 * builds a temporary view shifted by the cursor's travel and redraws the map into it. The viewer's
 * real view stays unchanged until MouseUp calls ZoomTo and EndProcess.
 */
using System.Windows.Forms;
using System.Drawing;


namespace DORRELIO.WelveNia.TM5
{
	/// <summary>
	/// Implements the dynamic pan operation.
	/// </summary>
	public class DynamicPan : TMProcess
	{
		private MPoint m_startPt;
		private bool m_finished;
		private bool m_success;
		private TM5Viewer m_viewer;
		private MRect m_startRect;

		/// <summary>
		/// Returns an instance of the DynamicPan class.
		/// </summary>
		/// <param name="viewer">Reference to a TM5Viewer.</param>
		/// <param name="startingPt">The starting SPoint.</param>
		public DynamicPan(TM5Viewer viewer,SPoint startingPt)
		{
			m_finished = false;
			m_success = false;
			m_viewer = viewer;
			m_startRect = viewer.View.mapRect;
			m_startPt = viewer.View.ScreenToMap(startingPt);
		}

		/// <summary>
		/// Indicates whether or not the operation is completed (whether it was successul or not)
		/// </summary>
		public bool Finished
		{
			get
			{
				return m_finished;
			}
		}
		/// <summary>
		/// Indicates whether or not the operation was successful.
		/// </summary>
		public bool Success
		{
			get
			{
				return m_success;
			}
		}
		public TM5Viewer Owner
		{
			get
			{
				return m_viewer;
			}
			set
			{
				m_viewer = value;
			}
		}
		public string ProcID 
		{
			get
			{
				return "Dynamic Pan";
			}
		}
		public bool Yield(TMProcess newProc)
		{
			return false;
		}
		public bool Start()
		{
			m_finished = false;
			m_viewer.Cursor = Cursors.SizeAll;

			return true;
		}
		public void Abort()
		{
			m_success = false;
			m_finished = true;
		}
		public void Resume()
		{
		}
		public void Redraw()
		{
		}
		public bool MouseDown(MouseEventArgs e)
		{
			return true;
		}
		public bool MouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Only the right button commits the pan; a left release is consumed and the pan
				// continues.
				TMView v = calculateView(e.X,e.Y);
				m_viewer.ZoomTo(v.mapRect);
				m_viewer.Cursor = Cursors.Default;
				m_success = true;
				m_finished = true;
				m_viewer.EndProcess();
			}
			return true;
		}
		public bool MouseMove(MouseEventArgs e)
		{
			m_viewer.Cursor = Cursors.SizeAll;
			TMView v = calculateView(e.X,e.Y);
			
			// The viewer's busy flag stops this move from drawing while another drawing is in
			// progress; that frame is skipped, not deferred.
			if (!m_viewer.m_busyDrawing)
			{
				m_viewer.m_busyDrawing = true;
				Graphics g = m_viewer.CreateGraphics();
				if (m_viewer.Map != null)
				{
					Brush b = new SolidBrush(m_viewer.Map.BackgroundColor);
					g.FillRectangle(b,v.scrRect.left,v.scrRect.top,v.scrRect.width,v.scrRect.height);
					b.Dispose();
					v.OSOn = false;
					m_viewer.Map.Draw(g,v,true);
				}
				g.Dispose();
				m_viewer.m_busyDrawing = false;
			}
			return true;
		}
		/// <summary>
		/// Shifts the start rectangle against the cursor's travel in map units, so the point first
		/// grabbed stays under the cursor. Example: if the grab was at x=100 and the cursor now
		/// maps to x=110, then dx is 10 and a rectangle spanning 0..200 becomes -10..190. The
		/// conversion goes through the unchanged real view, which keeps every delta relative to the
		/// start.
		/// </summary>
		private TMView calculateView(int x,int y)
		{
			MPoint currentPt = m_viewer.View.ScreenToMap(new SPoint(x,y));
			double dx = currentPt.x - m_startPt.x;
			double dy = currentPt.y - m_startPt.y;
			MRect curRect = new MRect();
			curRect.left = m_startRect.left - dx;
			curRect.right = m_startRect.right - dx;
			curRect.top = m_startRect.top - dy;
			curRect.bottom = m_startRect.bottom - dy;
			TMView v = new TMView(m_viewer.Map.Projection,m_viewer.getClientRect(),curRect);
			return v;
		}
		public bool MouseWheel(MouseEventArgs e)
		{
			return false;
		}
		public bool KeyDown(KeyEventArgs e)
		{
			return false;
		}
		public bool MouseHover()
		{
			return false;
		}
	}
}
