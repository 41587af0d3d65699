using System;
using System.Threading;
using System.Windows.Forms;

namespace SampleCADScreen
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			// An error a menu or button leaves unhandled is shown and the window stays open, as the
			// .NET Framework does by default; Mono would end the program instead.
			Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e)
			{
				wfMainForm.DisplayExceptionMessage(e.Exception, "SampleCADScreen");
			};
			Application.Run(new wfMainForm());
		}
	}
}
