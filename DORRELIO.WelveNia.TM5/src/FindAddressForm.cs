/*
 * Dialog that collects a house number, direction, street, and community or zip. Its OK and Cancel
 * buttons close it with the matching DialogResult, and Enter and Escape trigger them through
 * AcceptButton and CancelButton.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5
{
	/// <summary>
	/// Summary description for FindAddressForm.
	/// </summary>
	public class FindAddressForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Internal, so code in this assembly can read the entered values after the dialog closes;
		/// Dir offers N, S, E, W and the four diagonals, and with the default combo style it also
		/// accepts typed text.
		/// </summary>
		internal System.Windows.Forms.TextBox House;
		internal System.Windows.Forms.TextBox Street;
		internal System.Windows.Forms.TextBox Zone;
		internal System.Windows.Forms.ComboBox Dir;
		private System.Windows.Forms.Button OKButton;
		/// <summary>
		/// Declared new because it hides Form.CancelButton, which is why InitializeComponent
		/// assigns this button through base.CancelButton.
		/// </summary>
		private new System.Windows.Forms.Button CancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FindAddressForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.House = new System.Windows.Forms.TextBox();
			this.Street = new System.Windows.Forms.TextBox();
			this.Zone = new System.Windows.Forms.TextBox();
			this.Dir = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// House
			// 
			this.House.Location = new System.Drawing.Point(8, 24);
			this.House.Name = "House";
			this.House.Size = new System.Drawing.Size(48, 20);
			this.House.TabIndex = 0;
			this.House.Text = "";
			// 
			// Street
			// 
			this.Street.Location = new System.Drawing.Point(128, 24);
			this.Street.Name = "Street";
			this.Street.Size = new System.Drawing.Size(232, 20);
			this.Street.TabIndex = 2;
			this.Street.Text = "";
			// 
			// Zone
			// 
			this.Zone.Location = new System.Drawing.Point(368, 24);
			this.Zone.Name = "Zone";
			this.Zone.Size = new System.Drawing.Size(104, 20);
			this.Zone.TabIndex = 3;
			this.Zone.Text = "";
			// 
			// Dir
			// 
			this.Dir.Items.AddRange(new object[] {
														 "N",
														 "S",
														 "E",
														 "W",
														 "NE",
														 "NW",
														 "SE",
														 "SW"});
			this.Dir.Location = new System.Drawing.Point(72, 24);
			this.Dir.Name = "Dir";
			this.Dir.Size = new System.Drawing.Size(48, 21);
			this.Dir.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(37, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "House";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(72, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(19, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Dir";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(128, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(34, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "Street";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(368, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(86, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Community / Zip";
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(148, 56);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 4;
			this.OKButton.Text = "OK";
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(260, 56);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.TabIndex = 5;
			this.CancelButton.Text = "Cancel";
			// 
			// FindAddressForm
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			base.CancelButton = this.CancelButton;
			this.ClientSize = new System.Drawing.Size(482, 87);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Dir);
			this.Controls.Add(this.Zone);
			this.Controls.Add(this.Street);
			this.Controls.Add(this.House);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FindAddressForm";
			this.Text = "Find Address";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
