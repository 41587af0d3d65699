/*
 * Shows a fixed-size dialog with an instruction line above a list box, closed by OK or Cancel,
 * which set the dialog result to OK or Cancel. Callers fill and read the internal List and
 * Instructions directly.
 */
namespace DORRELIO.WelveNia.TM5
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Form that displays a list, which user selects
	/// </summary>

	public class PickListForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OKButton;
		/// <summary>
		/// This field hides Form.CancelButton under the same name, so the designer code assigns
		/// base.CancelButton to make Esc press this button, while Enter presses OK.
		/// </summary>
		private new System.Windows.Forms.Button CancelButton;
		internal System.Windows.Forms.ListBox List;
		internal System.Windows.Forms.Label Instructions;

		#region Form Stuff
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PickListForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion
	
		#region more Form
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


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.List = new System.Windows.Forms.ListBox();
			this.Instructions = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(53, 240);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 0;
			this.OKButton.Text = "OK";
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(165, 240);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.TabIndex = 1;
			this.CancelButton.Text = "Cancel";
			// 
			// List
			// 
			this.List.Location = new System.Drawing.Point(8, 32);
			this.List.Name = "List";
			this.List.Size = new System.Drawing.Size(280, 199);
			this.List.TabIndex = 2;
			// 
			// Instructions
			// 
			this.Instructions.Location = new System.Drawing.Point(8, 8);
			this.Instructions.Name = "Instructions";
			this.Instructions.Size = new System.Drawing.Size(280, 16);
			this.Instructions.TabIndex = 3;
			this.Instructions.Text = "Select an item from list";
			// 
			// PickListForm
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			base.CancelButton = this.CancelButton;
			this.ClientSize = new System.Drawing.Size(296, 269);
			this.Controls.Add(this.Instructions);
			this.Controls.Add(this.List);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "PickListForm";
			this.Text = "Pick List";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}

}
