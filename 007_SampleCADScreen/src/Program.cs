using System;
using System.Windows.Forms;

namespace SampleCADScreen
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new wfMainForm());
		}
	}
}
