/*
 * Turns a single click into a map point. A left-button release converts the screen position
 * through the owner's current view and succeeds, and a right-button release cancels. Other buttons
 * are left unhandled. The supplied cursor is set again on every move and on Resume, so it returns
 * after anything else changes it.
 */
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5
{
	public class PickMPoint : TMProcess
	{
		private bool m_success;
		private bool m_finished;
		private MPoint m_mpt;
		private Cursor m_cursor;
		private TM5Viewer m_owner;

		/// <summary>
		/// Returns an instance of the PickMPoint class.
		/// </summary>
		/// <param name="owner">Reference to a TM5Viewer.</param>
		/// <param name="cursor">The cursor to use.</param>
		public PickMPoint(TM5Viewer owner,Cursor cursor)
		{
			m_success = false;
			m_finished = false;
			m_cursor = cursor;
			m_owner = owner;
		}

		/// <summary>
		/// Unset until a left-button release; read it only when Success is true.
		/// </summary>
		public MPoint MPt 
		{
			get
			{
				return m_mpt;
			}
		}
		/// <summary>
		/// Indicates whether or not the operation is completed.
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
				return "Pick MPoint";
			}
		}
		public bool Yield(TMProcess newProc)
		{
			return true;
		}
		public bool Start()
		{
			m_finished = false;
			m_owner.Cursor = m_cursor;
			return true;
		}
		public void Abort()
		{
			m_finished = true;
		}
		public void Resume()
		{
			m_owner.Cursor = m_cursor;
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
				m_success = false;
				m_finished = true;
				return true;
			}
			if (e.Button == MouseButtons.Left)
			{
				SPoint p = new SPoint(e.X,e.Y);
				m_mpt = m_owner.View.ScreenToMap(p);
				m_success = true;
				m_finished = true;
				return true;
			}
			// Returning false reports a middle or extra button as not handled.
			return false;
		}
		public bool MouseMove(MouseEventArgs e)
		{
			m_owner.Cursor = m_cursor;
			return false;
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
