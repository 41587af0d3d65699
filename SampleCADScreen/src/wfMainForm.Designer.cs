namespace SampleCADScreen
{
	partial class wfMainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(wfMainForm));
			this.txtNatureOfCall = new System.Windows.Forms.TextBox();
			this.lblNatureOfCall = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblOfficerReportedLocation = new System.Windows.Forms.Label();
			this.txtOfficerReportedLocation = new System.Windows.Forms.TextBox();
			this.lblOfficersAssigned = new System.Windows.Forms.Label();
			this.txtOfficersAssigned = new System.Windows.Forms.TextBox();
			this.grpPinPointLocation = new System.Windows.Forms.GroupBox();
			this.btnRetrieveXYByMapOnly = new System.Windows.Forms.Button();
			this.txtLongitude = new System.Windows.Forms.TextBox();
			this.lblLongitude = new System.Windows.Forms.Label();
			this.txtLatitude = new System.Windows.Forms.TextBox();
			this.lblLatitude = new System.Windows.Forms.Label();
			this.mnuMainMenu = new System.Windows.Forms.MenuStrip();
			this.mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuOptions_ConfigureApplication = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuOptions_UpdateApplication = new System.Windows.Forms.ToolStripMenuItem();
			this.grpPinPointLocation.SuspendLayout();
			this.mnuMainMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtNatureOfCall
			// 
			this.txtNatureOfCall.Location = new System.Drawing.Point(12, 45);
			this.txtNatureOfCall.Name = "txtNatureOfCall";
			this.txtNatureOfCall.Size = new System.Drawing.Size(208, 20);
			this.txtNatureOfCall.TabIndex = 0;
			this.txtNatureOfCall.Text = "Domestic Disturbance";
			// 
			// lblNatureOfCall
			// 
			this.lblNatureOfCall.AutoSize = true;
			this.lblNatureOfCall.Location = new System.Drawing.Point(9, 29);
			this.lblNatureOfCall.Name = "lblNatureOfCall";
			this.lblNatureOfCall.Size = new System.Drawing.Size(73, 13);
			this.lblNatureOfCall.TabIndex = 1;
			this.lblNatureOfCall.Text = "Nature Of Call";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(361, 232);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblOfficerReportedLocation
			// 
			this.lblOfficerReportedLocation.AutoSize = true;
			this.lblOfficerReportedLocation.Location = new System.Drawing.Point(9, 68);
			this.lblOfficerReportedLocation.Name = "lblOfficerReportedLocation";
			this.lblOfficerReportedLocation.Size = new System.Drawing.Size(129, 13);
			this.lblOfficerReportedLocation.TabIndex = 4;
			this.lblOfficerReportedLocation.Text = "Officer Reported Location";
			// 
			// txtOfficerReportedLocation
			// 
			this.txtOfficerReportedLocation.Location = new System.Drawing.Point(12, 84);
			this.txtOfficerReportedLocation.Name = "txtOfficerReportedLocation";
			this.txtOfficerReportedLocation.Size = new System.Drawing.Size(208, 20);
			this.txtOfficerReportedLocation.TabIndex = 3;
			this.txtOfficerReportedLocation.Text = "Intersection North of McDonalds";
			// 
			// lblOfficersAssigned
			// 
			this.lblOfficersAssigned.AutoSize = true;
			this.lblOfficersAssigned.Location = new System.Drawing.Point(9, 107);
			this.lblOfficersAssigned.Name = "lblOfficersAssigned";
			this.lblOfficersAssigned.Size = new System.Drawing.Size(89, 13);
			this.lblOfficersAssigned.TabIndex = 6;
			this.lblOfficersAssigned.Text = "Officers Assigned";
			// 
			// txtOfficersAssigned
			// 
			this.txtOfficersAssigned.Location = new System.Drawing.Point(12, 123);
			this.txtOfficersAssigned.Multiline = true;
			this.txtOfficersAssigned.Name = "txtOfficersAssigned";
			this.txtOfficersAssigned.Size = new System.Drawing.Size(208, 106);
			this.txtOfficersAssigned.TabIndex = 5;
			this.txtOfficersAssigned.Text = "Det Paul Hardy\r\nSrg Dan Reeves\r\nDep Tom Walsh";
			// 
			// grpPinPointLocation
			// 
			this.grpPinPointLocation.Controls.Add(this.btnRetrieveXYByMapOnly);
			this.grpPinPointLocation.Controls.Add(this.txtLongitude);
			this.grpPinPointLocation.Controls.Add(this.lblLongitude);
			this.grpPinPointLocation.Controls.Add(this.txtLatitude);
			this.grpPinPointLocation.Controls.Add(this.lblLatitude);
			this.grpPinPointLocation.Location = new System.Drawing.Point(253, 32);
			this.grpPinPointLocation.Name = "grpPinPointLocation";
			this.grpPinPointLocation.Size = new System.Drawing.Size(180, 133);
			this.grpPinPointLocation.TabIndex = 9;
			this.grpPinPointLocation.TabStop = false;
			this.grpPinPointLocation.Text = "Pin Point Location";
			// 
			// btnRetrieveXYByMapOnly
			// 
			this.btnRetrieveXYByMapOnly.Location = new System.Drawing.Point(74, 101);
			this.btnRetrieveXYByMapOnly.Name = "btnRetrieveXYByMapOnly";
			this.btnRetrieveXYByMapOnly.Size = new System.Drawing.Size(100, 23);
			this.btnRetrieveXYByMapOnly.TabIndex = 5;
			this.btnRetrieveXYByMapOnly.Text = "Retrieve by Map";
			this.btnRetrieveXYByMapOnly.UseVisualStyleBackColor = true;
			this.btnRetrieveXYByMapOnly.Click += new System.EventHandler(this.btnRetrieveXYByMapOnly_Click);
			// 
			// txtLongitude
			// 
			this.txtLongitude.Location = new System.Drawing.Point(22, 75);
			this.txtLongitude.Name = "txtLongitude";
			this.txtLongitude.Size = new System.Drawing.Size(149, 20);
			this.txtLongitude.TabIndex = 3;
			// 
			// lblLongitude
			// 
			this.lblLongitude.AutoSize = true;
			this.lblLongitude.Location = new System.Drawing.Point(6, 59);
			this.lblLongitude.Name = "lblLongitude";
			this.lblLongitude.Size = new System.Drawing.Size(54, 13);
			this.lblLongitude.TabIndex = 2;
			this.lblLongitude.Text = "Longitude";
			// 
			// txtLatitude
			// 
			this.txtLatitude.Location = new System.Drawing.Point(22, 36);
			this.txtLatitude.Name = "txtLatitude";
			this.txtLatitude.Size = new System.Drawing.Size(149, 20);
			this.txtLatitude.TabIndex = 1;
			// 
			// lblLatitude
			// 
			this.lblLatitude.AutoSize = true;
			this.lblLatitude.Location = new System.Drawing.Point(6, 20);
			this.lblLatitude.Name = "lblLatitude";
			this.lblLatitude.Size = new System.Drawing.Size(45, 13);
			this.lblLatitude.TabIndex = 0;
			this.lblLatitude.Text = "Latitude";
			// 
			// mnuMainMenu
			// 
			this.mnuMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.mnuOptions});
			this.mnuMainMenu.Location = new System.Drawing.Point(0, 0);
			this.mnuMainMenu.Name = "mnuMainMenu";
			this.mnuMainMenu.Size = new System.Drawing.Size(448, 24);
			this.mnuMainMenu.TabIndex = 10;
			this.mnuMainMenu.Text = "menuStrip1";
			// 
			// mnuOptions
			// 
			this.mnuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.mnuOptions_ConfigureApplication,
				this.mnuOptions_UpdateApplication});
			this.mnuOptions.Name = "mnuOptions";
			this.mnuOptions.Size = new System.Drawing.Size(56, 20);
			this.mnuOptions.Text = "Options";
			// 
			// mnuOptions_ConfigureApplication
			// 
			this.mnuOptions_ConfigureApplication.Image = global::SampleCADScreen.Properties.Resources._029_app;
			this.mnuOptions_ConfigureApplication.Name = "mnuOptions_ConfigureApplication";
			this.mnuOptions_ConfigureApplication.Size = new System.Drawing.Size(187, 22);
			this.mnuOptions_ConfigureApplication.Text = "Configure Application";
			this.mnuOptions_ConfigureApplication.Click += new System.EventHandler(this.mnuOptions_ConfigureApplication_Click);
			// 
			// mnuOptions_UpdateApplication
			// 
			this.mnuOptions_UpdateApplication.Image = global::SampleCADScreen.Properties.Resources._062_refresh;
			this.mnuOptions_UpdateApplication.Name = "mnuOptions_UpdateApplication";
			this.mnuOptions_UpdateApplication.Size = new System.Drawing.Size(187, 22);
			this.mnuOptions_UpdateApplication.Text = "Update Application";
			this.mnuOptions_UpdateApplication.Click += new System.EventHandler(this.mnuOptions_UpdateApplication_Click);
			// 
			// wfMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(448, 267);
			this.Controls.Add(this.grpPinPointLocation);
			this.Controls.Add(this.lblOfficersAssigned);
			this.Controls.Add(this.txtOfficersAssigned);
			this.Controls.Add(this.lblOfficerReportedLocation);
			this.Controls.Add(this.txtOfficerReportedLocation);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblNatureOfCall);
			this.Controls.Add(this.txtNatureOfCall);
			this.Controls.Add(this.mnuMainMenu);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.mnuMainMenu;
			this.Name = "wfMainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = "Sample CAD Screen";
			this.Load += new System.EventHandler(this.wfMainForm_Load);
			this.grpPinPointLocation.ResumeLayout(false);
			this.grpPinPointLocation.PerformLayout();
			this.mnuMainMenu.ResumeLayout(false);
			this.mnuMainMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox txtNatureOfCall;
		private System.Windows.Forms.Label lblNatureOfCall;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblOfficerReportedLocation;
		private System.Windows.Forms.TextBox txtOfficerReportedLocation;
		private System.Windows.Forms.Label lblOfficersAssigned;
		private System.Windows.Forms.TextBox txtOfficersAssigned;
		private System.Windows.Forms.GroupBox grpPinPointLocation;
		private System.Windows.Forms.TextBox txtLongitude;
		private System.Windows.Forms.Label lblLongitude;
		private System.Windows.Forms.TextBox txtLatitude;
		private System.Windows.Forms.Label lblLatitude;
		private System.Windows.Forms.Button btnRetrieveXYByMapOnly;
		private System.Windows.Forms.MenuStrip mnuMainMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuOptions;
		private System.Windows.Forms.ToolStripMenuItem mnuOptions_ConfigureApplication;
		private System.Windows.Forms.ToolStripMenuItem mnuOptions_UpdateApplication;
	}
}
