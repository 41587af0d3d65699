using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORRELIO.Tests
{
	/// <summary>
	/// Drives the program's forms the way an operator would: clicks their controls and answers the
	/// modal dialogs they open.
	/// </summary>
	static class FormDriver
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>
		/// Runs answer on the first visible form of type T once it shows, from inside its modal loop.
		/// </summary>
		public static void WhenShown<T>(Action<T> answer) where T : Form
		{
			Timer oTimer = new Timer();
			oTimer.Interval = 100;
			oTimer.Tick += delegate
			{
				foreach (Form oForm in Application.OpenForms)
				{
					if (oForm is T && oForm.Visible)
					{
						oTimer.Stop();
						oTimer.Dispose();
						answer((T)oForm);
						return;
					}
				}
			};
			oTimer.Start();
		}
	}
}
