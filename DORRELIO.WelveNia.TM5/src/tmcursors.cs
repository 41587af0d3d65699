/*
 * Loads the zoom-in cursor once from an embedded resource. Only slot 0 of the ten-slot array is
 * ever filled, and if the resource is missing, ZoomIn returns null.
 */
using System.Windows.Forms;
using System.Reflection;
using System.IO;


namespace DORRELIO.WelveNia.TM5
{
	public class TMCursors
	{
		private enum cur 
		{
			ZoomIn = 0
		}
		private Cursor[] m_cursors;
		public Cursor ZoomIn
		{
			get
			{
				return m_cursors[(int)cur.ZoomIn];
			}
		}

		public TMCursors()
		{
			m_cursors = new Cursor[10];

			Assembly a = Assembly.GetExecutingAssembly();
			Stream i = a.GetManifestResourceStream("TM5.ZoomIn.cur");

			if (i == null)
				return;
            

			m_cursors[(int)cur.ZoomIn] = new Cursor(i);


		}
	}
}
