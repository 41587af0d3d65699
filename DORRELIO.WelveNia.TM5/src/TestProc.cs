/*
 * A minimal TMProcess that sets a hand cursor, shows a message box on every mouse release and
 * finishes only on a right-button release. Success always reports true, and Yield always agrees to
 * give way to another process.
 */
using System.Windows.Forms;

using DORRELIO.WelveNia.TM5;

namespace DORRELIO.WelveNia.TM5
{
	public class TestProc : TMProcess
	{
		private bool m_finished;
		private TM5Viewer m_owner;
		public bool Success 
		{
			get
			{
				return true;
			}
		}
		public bool KeyDown(KeyEventArgs e)
		{
			return false;
		}
		public void Redraw()
		{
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
				return "Test proceedure";
			}
		}
		public bool Yield(TMProcess newProc) {return true;}
		public bool Start()
		{
			
			m_owner.Cursor = Cursors.Hand;
			m_finished = false;
			return true;
		}
		public void Abort()
		{
			m_finished = true;
		}
		public void Resume()
		{
		}
		public bool MouseDown(MouseEventArgs e) {return false;}
		/// <summary>
		/// A right-button release ends the process after its message; any other button only shows a
		/// message and leaves the process running.
		/// </summary>
		public bool MouseUp(MouseEventArgs e) 
		{
			if (e.Button == MouseButtons.Right)
			{
				MessageBox.Show("Test-GOODBYE");
				m_finished = true;
				return true;
			}
			
			MessageBox.Show("mouse up");
			return true;
		}
		public bool MouseMove(MouseEventArgs e) 
		{
			m_owner.Cursor = Cursors.Hand;
			return false;
		}
		public bool MouseWheel(MouseEventArgs e) {return false;}
		public bool MouseHover() {return false;}
	}
}
