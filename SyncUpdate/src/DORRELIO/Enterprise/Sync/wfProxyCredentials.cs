/*
 * Asks for the user name and password of a proxy that answered 407 (proxy authentication
 * required). OK hands them back through UserName and Password; Cancel leaves both empty.
 */
namespace DORRELIO.Enterprise.Sync
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class wfProxyCredentials : Form
	{
		private TextBox txtUserName;
		private TextBox txtPassword;

		public wfProxyCredentials()
		{
			this.Text = "Proxy Credentials";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.Manual;

			txtUserName = AddTextField("User Name", 12);
			txtPassword = AddTextField("Password", 38);
			txtPassword.PasswordChar = '*';

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(92, 70);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(173, 70);
			this.Controls.Add(btnOK);
			this.Controls.Add(btnCancel);
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(260, 105);
		}

		private TextBox AddTextField(string label, int top)
		{
			Label oLabel = new Label();
			oLabel.Text = label;
			oLabel.AutoSize = true;
			oLabel.Location = new Point(12, top + 3);
			TextBox oTextBox = new TextBox();
			oTextBox.Location = new Point(92, top);
			oTextBox.Size = new Size(156, 20);
			this.Controls.Add(oLabel);
			this.Controls.Add(oTextBox);
			return oTextBox;
		}

		/// <summary>
		/// The proxy user name given; empty unless OK was chosen.
		/// </summary>
		public string UserName
		{
			get
			{
				return (this.DialogResult == DialogResult.OK) ? txtUserName.Text : string.Empty;
			}
		}

		/// <summary>
		/// The proxy password given; empty unless OK was chosen.
		/// </summary>
		public string Password
		{
			get
			{
				return (this.DialogResult == DialogResult.OK) ? txtPassword.Text : string.Empty;
			}
		}
	}
}
