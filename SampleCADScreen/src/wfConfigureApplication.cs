/*
 * Edits a copy of the application settings: one labelled field per setting, OK and Cancel. OK
 * saves the edited copy with ApplicationSettings.Save, so the next start loads it, and hands it
 * back through AlteredSettings; Cancel leaves the settings and their file as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SampleCADScreen
{
	public class wfConfigureApplication : Form
	{
		#region Attributes
		private ApplicationSettings		_alteredSettings;
		private TextBox					txtXMLLocation;
		private TextBox					txtCurrentGPSLocation;
		private TextBox					txtTMProgramLocation;
		private TextBox					txtTM5MapFileLocation;
		private NumericUpDown			numLocatingRange;
		private TextBox					txtSyncURL;
		private TextBox					txtSyncUserName;
		private TextBox					txtSyncPassword;
		private Button					btnOK;
		private Button					btnCancel;
		/// <summary>
		/// Top of the next row in pixels. It starts at 12 and each AddField adds 26, so after the
		/// eight fields it is 220, which puts the buttons at 228 and the client height at 263.
		/// </summary>
		private int						_nextTop = 12;
		#endregion

		#region Constructor
		/// <summary>
		/// Shows the given settings; they are not changed by the dialog.
		/// </summary>
		/// <param name="settings">Current settings</param>
		public wfConfigureApplication(ApplicationSettings settings)
		{
			this.Text = "Configure Application";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;

			// Rows are laid out in call order, so moving one of these lines moves its row on
			// screen.
			txtXMLLocation = AddTextField("XML Location", settings.XMLLocation);
			txtCurrentGPSLocation = AddTextField("Current GPS Location", settings.CurrentGPSLocation);
			txtTMProgramLocation = AddTextField("TM Program Location", settings.TMProgramLocation);
			txtTM5MapFileLocation = AddTextField("TM5 Map File Location", settings.TM5MapFileLocation);
			numLocatingRange = new NumericUpDown();
			// A NumericUpDown's Maximum is 100 by default, and setting Value above Maximum throws
			// ArgumentOutOfRangeException. Raising it first lets any non-negative LocatingRange
			// load; Minimum stays 0, so a negative one still throws.
			numLocatingRange.Maximum = int.MaxValue;
			numLocatingRange.Value = settings.LocatingRange;
			AddField("Locating Range", numLocatingRange);
			txtSyncURL = AddTextField("Sync URL", settings.SyncURL);
			txtSyncUserName = AddTextField("Sync User Name", settings.SyncUserName);
			txtSyncPassword = AddTextField("Sync Password", settings.SyncPassword);

			// Unlike Cancel, OK has no DialogResult. The dialog closes only when btnOK_Click sets
			// it after a successful save, so a failed save keeps it open.
			btnOK = new Button();
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(236, _nextTop + 8);
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel = new Button();
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(317, _nextTop + 8);
			this.Controls.Add(btnOK);
			this.Controls.Add(btnCancel);
			// Enter runs btnOK_Click; Escape presses Cancel and closes the dialog.
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			// The last 43 pixels hold the buttons: an 8-pixel gap, then the button row.
			this.ClientSize = new Size(404, _nextTop + 43);
		}
		#endregion

		#region Methods
		private TextBox AddTextField(string label, string value)
		{
			TextBox oTextBox = new TextBox();
			oTextBox.Text = value;
			AddField(label, oTextBox);
			return oTextBox;
		}

		/// <summary>
		/// The label sits 3 pixels lower than the field to line up with its text. Fields start at x
		/// 140 and are 252 wide, ending at 392 of the 404-pixel client width.
		/// </summary>
		private void AddField(string label, Control field)
		{
			Label oLabel = new Label();
			oLabel.Text = label;
			oLabel.AutoSize = true;
			oLabel.Location = new Point(12, _nextTop + 3);
			field.Location = new Point(140, _nextTop);
			field.Size = new Size(252, 20);
			this.Controls.Add(oLabel);
			this.Controls.Add(field);
			_nextTop += 26;
		}
		#endregion

		#region Events
		private void btnOK_Click(object sender, EventArgs e)
		{
			// A new object is filled from the controls, so the settings passed in are never
			// changed.
			ApplicationSettings oSettings = new ApplicationSettings();
			oSettings.XMLLocation = txtXMLLocation.Text;
			oSettings.CurrentGPSLocation = txtCurrentGPSLocation.Text;
			oSettings.TMProgramLocation = txtTMProgramLocation.Text;
			oSettings.TM5MapFileLocation = txtTM5MapFileLocation.Text;
			// Value is a decimal. With no decimal places and limits of 0 to int.MaxValue, the cast
			// to int fits.
			oSettings.LocatingRange = (int)numLocatingRange.Value;
			oSettings.SyncURL = txtSyncURL.Text;
			oSettings.SyncUserName = txtSyncUserName.Text;
			oSettings.SyncPassword = txtSyncPassword.Text;

			try
			{
				ApplicationSettings.Save(oSettings);
			}
			catch (SettingsAccessException ex)
			{
				wfMainForm.DisplayExceptionMessage(ex, "Configure Application");
				return;
			}

			_alteredSettings = oSettings;
			// Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The settings saved by OK; null until OK succeeds.
		/// </summary>
		public ApplicationSettings AlteredSettings
		{
			get { return _alteredSettings; }
		}
		#endregion
	}
}
