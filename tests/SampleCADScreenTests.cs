/*
 * Drives SampleCADScreen's main form, its settings dialog and the settings and location classes
 * from xUnit tests, fetching private controls and fields by member name through FormDriver.Field.
 * Each test gets a new temporary folder and starts with no settings file beside the assembly under
 * test, so the main form's first start writes defaults; Dispose removes both again. Forms are
 * shown and their messages pumped with Application.DoEvents. Dialogs opened from a menu item are
 * handled by callbacks passed to FormDriver.WhenShown before the click that opens them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SampleCADScreen;
using Xunit;

namespace DORRELIO.Tests
{
	public class SampleCADScreenTests : IDisposable
	{
		/// <summary>
		/// The settings file sits beside the assembly that defines ApplicationSettings, not in the
		/// temporary folder. The main-form tests therefore delete it before and after each run so
		/// that every start begins from defaults.
		/// </summary>
		static readonly string SettingsFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ApplicationSettings).Assembly.CodeBase).LocalPath), "DORRELIO.SampleCAD.config");
		/// <summary>
		/// Ends with a directory separator because the tests build paths by plain string
		/// concatenation onto it.
		/// </summary>
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

		public SampleCADScreenTests()
		{
			Directory.CreateDirectory(_folder);
			// File.Delete does not throw when the file is absent, so this also works on a first
			// run.
			File.Delete(SettingsFile);
		}

		public void Dispose()
		{
			File.Delete(SettingsFile);
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Show raises Load, and one DoEvents pass handles queued messages, so start-up work is
		/// done before the caller inspects the form.
		/// </summary>
		static wfMainForm StartMainForm()
		{
			wfMainForm oForm = new wfMainForm();
			oForm.Show();
			Application.DoEvents();
			return oForm;
		}

		[Fact]
		public void StartWritesDefaultsThenLoadsTheSavedFile()
		{
			using (wfMainForm oForm = StartMainForm())
			{
				// First start: no file existed, so the defaults are written to disk (LocatingRange
				// 2000), and the close button must lie inside the client area.
				Assert.True(File.Exists(SettingsFile));
				Assert.True(oForm.ClientRectangle.Contains(FormDriver.Field<Button>(oForm, "btnClose").Bounds));
				Assert.Equal(2000, FormDriver.Field<ApplicationSettings>(oForm, "_settings").LocatingRange);
			}

			// Edited on disk between starts, so the second form must read 500 from the file rather
			// than use defaults.
			ApplicationSettings oSettings = ApplicationSettings.Load();
			oSettings.LocatingRange = 500;
			ApplicationSettings.Save(oSettings);
			using (wfMainForm oForm = StartMainForm())
			{
				Assert.Equal(500, FormDriver.Field<ApplicationSettings>(oForm, "_settings").LocatingRange);
			}
		}

		[Fact]
		public void ConfigureApplicationOkSavesAndCancelKeeps()
		{
			using (wfMainForm oForm = StartMainForm())
			{
				ToolStripMenuItem oItem = FormDriver.Field<ToolStripMenuItem>(oForm, "mnuOptions_ConfigureApplication");
				// The callback has to be in place before the click. The asserts straight after
				// PerformClick rely on the dialog having closed by then.
				FormDriver.WhenShown<wfConfigureApplication>(delegate(wfConfigureApplication oDialog)
				{
					FormDriver.Field<TextBox>(oDialog, "txtTM5MapFileLocation").Text = "/maps/edited.tma";
					FormDriver.Field<NumericUpDown>(oDialog, "numLocatingRange").Value = 750;
					FormDriver.Field<Button>(oDialog, "btnOK").PerformClick();
				});
				oItem.PerformClick();
				// OK both updates the form's in-memory settings and saves them, since 750 comes
				// back from disk.
				Assert.Equal("/maps/edited.tma", FormDriver.Field<ApplicationSettings>(oForm, "_settings").TM5MapFileLocation);
				Assert.Equal(750, ApplicationSettings.Load().LocatingRange);

				// Cancel after setting the range to 10 must leave both the in-memory value and the
				// saved value at 750.
				FormDriver.WhenShown<wfConfigureApplication>(delegate(wfConfigureApplication oDialog)
				{
					FormDriver.Field<NumericUpDown>(oDialog, "numLocatingRange").Value = 10;
					FormDriver.Field<Button>(oDialog, "btnCancel").PerformClick();
				});
				oItem.PerformClick();
				Assert.Equal(750, FormDriver.Field<ApplicationSettings>(oForm, "_settings").LocatingRange);
				Assert.Equal(750, ApplicationSettings.Load().LocatingRange);
			}
		}

		/// <summary>
		/// Update Application with no sync server listening: the error is shown and the main window
		/// goes on.
		/// </summary>
		[Fact]
		public void UpdateWithNoServerShowsTheErrorAndGoesOn()
		{
			using (wfMainForm oForm = StartMainForm())
			{
				// The form's own settings object is edited in place, so the update run uses these
				// credentials and a URL on port 1, where nothing is expected to listen.
				ApplicationSettings oSettings = FormDriver.Field<ApplicationSettings>(oForm, "_settings");
				oSettings.SyncUserName = "1234567890";
				oSettings.SyncPassword = "abcdefghijklmnop";
				oSettings.SyncURL = "http://localhost:1/SyncService.asmx";
				int iBoxes = 0;
				// This Windows Forms timer ticks on the UI thread even while a message box runs
				// its own loop. It closes one box per tick so that PerformClick can return, and
				// iBoxes shows that at least one box appeared.
				Timer oCloser = new Timer();
				oCloser.Interval = 100;
				oCloser.Tick += delegate
				{
					foreach (Form oBox in Application.OpenForms)
						if (oBox.GetType().Name == "MessageBoxForm")
						{
							iBoxes++;
							oBox.Close();
							break;
						}
				};
				oCloser.Start();
				try
				{
					FormDriver.Field<ToolStripMenuItem>(oForm, "mnuOptions_UpdateApplication").PerformClick();
				}
				finally
				{
					oCloser.Dispose();
				}
				Assert.True(iBoxes > 0);
				Assert.True(oForm.Visible);
			}
		}

		[Fact]
		public void CloseButtonClosesTheMainWindow()
		{
			// No using block here: the close button is expected to dispose the form, which is
			// checked after one more message pump.
			wfMainForm oForm = StartMainForm();
			FormDriver.Field<Button>(oForm, "btnClose").PerformClick();
			Application.DoEvents();
			Assert.True(oForm.IsDisposed);
		}

		[Fact]
		public void SettingsLoadAndSaveReportFailuresAsSettingsAccessException()
		{
			// Uses only the overloads that take a folder, so the settings file beside the assembly
			// is not touched.
			ApplicationSettings oSettings = new ApplicationSettings();
			oSettings.TMProgramLocation = "/opt/tm4";
			ApplicationSettings.Save(oSettings, _folder);
			Assert.Equal("/opt/tm4", ApplicationSettings.Load(_folder).TMProgramLocation);

			// A missing folder gives SettingsAccessException with no inner exception. Malformed
			// content gives one that carries the underlying error, and saving into a missing
			// folder also throws it.
			SettingsAccessException oMissing = Assert.Throws<SettingsAccessException>(() => ApplicationSettings.Load(_folder + "none" + Path.DirectorySeparatorChar));
			Assert.Null(oMissing.InnerException);

			// The content stops inside an element, so it cannot be read as XML.
			File.WriteAllText(_folder + "DORRELIO.SampleCAD.config", "<ApplicationSettings><LocatingRange>x");
			Assert.NotNull(Assert.Throws<SettingsAccessException>(() => ApplicationSettings.Load(_folder)).InnerException);
			Assert.Throws<SettingsAccessException>(() => ApplicationSettings.Save(oSettings, _folder + "none" + Path.DirectorySeparatorChar));
		}

		[Fact]
		public void LocationInformationSaveAndDelete()
		{
			LocationInformation oLocation = new LocationInformation();
			oLocation.Latitude = 41.88;
			oLocation.Longitude = -87.63;
			LocationInformation.Save(oLocation, _folder);
			// Location data goes to a fixed file name inside the given folder.
			string szFile = _folder + "DORRELIO.LocationFound.xml";
			Assert.Contains("<Latitude>41.88</Latitude>", File.ReadAllText(szFile));

			LocationInformation.Delete(_folder);
			Assert.False(File.Exists(szFile));
			// A second Delete after the file is gone must not throw.
			LocationInformation.Delete(_folder);
		}
	}
}
