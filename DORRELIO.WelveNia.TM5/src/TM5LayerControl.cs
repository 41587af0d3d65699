/*
 * Shows one row per map layer with a name, three check boxes that act as a single On, Off or
 * Visible-at choice, and a miles label. Setup reads each layer's name, visibility and range from
 * the map and builds a rowEntry, which places its controls on this panel under the column
 * headings. The click handlers keep exactly one box checked per row and show the miles label only
 * for Visible-at. The scroll bar moves rows by rewriting each row's top, and a row that would rise
 * into the heading strip is hidden. Clicks and scrolling do nothing until Setup has run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5
{
	public class LayerVisibilityControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// One entry per layer, in the map's layer order; it stays null until Setup runs, and every
		/// handler returns early while it is.
		/// </summary>
		public rowEntry[] m_rows;
		private TMMap m_map;

		#region Form Stuff

		private System.Windows.Forms.VScrollBar VScroll;
		internal System.Windows.Forms.Label LayerNameHeading, OnHeading, OffHeading, VisibleAtHeading;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LayerVisibilityControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion
	
		/// <summary>
		/// Every row's On box shares this handler, so the sender is matched against the rows to
		/// find which row to update.
		/// </summary>
		internal void on_Click(object sender, System.EventArgs e)
		{
			if (m_rows == null)
				return;
			CheckBox cb = (CheckBox)sender;
			// A click on an already checked box unchecks it, so it is checked again and nothing
			// else changes; a row can never end with no choice.
			if (cb.Checked == false)
			{
				cb.Checked = true;
				return;
			}
			foreach (rowEntry row in m_rows)
			{
				if (row.on == sender)
				{
					row.on.Checked = true;
					row.off.Checked = false;
					row.visat.Checked = false;
					row.miles.Visible = false;
					return;
				}
			}
		}

		internal void off_Click(object sender, System.EventArgs e)
		{
			if (m_rows == null)
				return;
			CheckBox cb = (CheckBox)sender;
			if (cb.Checked == false)
			{
				cb.Checked = true;
				return;
			}
			foreach (rowEntry row in m_rows)
			{
				if (row.off == sender)
				{
					row.off.Checked = true;
					row.on.Checked = false;
					row.visat.Checked = false;
					row.miles.Visible = false;
					return;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as on_Click, but this choice also reveals the row's miles
		/// label.
		/// </summary>
		internal void visat_Click(object sender, System.EventArgs e)
		{
			if (m_rows == null)
				return;
			CheckBox cb = (CheckBox)sender;
			if (cb.Checked == false)
			{
				cb.Checked = true;
				return;
			}
			foreach (rowEntry row in m_rows)
			{
				if (row.visat == sender)
				{
					row.on.Checked = false;
					row.off.Checked = false;
					row.visat.Checked = true;
					row.miles.Visible = true;
					return;
				}
			}
		}

		/// <summary>
		/// Rows start 18 pixels apart, with the first at 18, just below the 16-pixel heading; each
		/// layer's attributes are read at the same index as the layer.
		/// </summary>
		public void Setup(TMMap map)
		{
			m_map = map;

			VScroll.Minimum = 0;
			VScroll.Maximum = map.Layers.Count;

			m_rows = new rowEntry[map.Layers.Count];

			for (int i = 0; i < map.Layers.Count; i++)
			{
				TMLayerAttributes attributes =map.Attributes[i];
				m_rows[i] = new rowEntry(attributes.name,attributes.visibility,attributes.maxDispRange,(i+1)*18,this);
			}
		}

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
			this.LayerNameHeading = new System.Windows.Forms.Label();
			this.OnHeading = new System.Windows.Forms.Label();
			this.OffHeading = new System.Windows.Forms.Label();
			this.VisibleAtHeading = new System.Windows.Forms.Label();
			this.VScroll = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// LayerNameHeading
			// 
			this.LayerNameHeading.BackColor = System.Drawing.SystemColors.Menu;
			this.LayerNameHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LayerNameHeading.Location = new System.Drawing.Point(0, 0);
			this.LayerNameHeading.Name = "LayerNameHeading";
			this.LayerNameHeading.Size = new System.Drawing.Size(144, 16);
			this.LayerNameHeading.TabIndex = 0;
			this.LayerNameHeading.Text = "Layer Name";
			this.LayerNameHeading.Click += new System.EventHandler(this.label1_Click);
			// 
			// OnHeading
			// 
			this.OnHeading.BackColor = System.Drawing.SystemColors.Menu;
			this.OnHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.OnHeading.Location = new System.Drawing.Point(144, 0);
			this.OnHeading.Name = "OnHeading";
			this.OnHeading.Size = new System.Drawing.Size(24, 16);
			this.OnHeading.TabIndex = 1;
			this.OnHeading.Text = "On";
			// 
			// OffHeading
			// 
			this.OffHeading.BackColor = System.Drawing.SystemColors.Menu;
			this.OffHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.OffHeading.Location = new System.Drawing.Point(168, 0);
			this.OffHeading.Name = "OffHeading";
			this.OffHeading.Size = new System.Drawing.Size(24, 16);
			this.OffHeading.TabIndex = 2;
			this.OffHeading.Text = "Off";
			// 
			// VisibleAtHeading
			// 
			this.VisibleAtHeading.BackColor = System.Drawing.SystemColors.Menu;
			this.VisibleAtHeading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.VisibleAtHeading.Location = new System.Drawing.Point(192, 0);
			this.VisibleAtHeading.Name = "VisibleAtHeading";
			this.VisibleAtHeading.Size = new System.Drawing.Size(88, 16);
			this.VisibleAtHeading.TabIndex = 3;
			this.VisibleAtHeading.Text = "Visible at...";
			// 
			// VScroll
			// 
			this.VScroll.Location = new System.Drawing.Point(264, 16);
			this.VScroll.Name = "VScroll";
			this.VScroll.Size = new System.Drawing.Size(16, 216);
			this.VScroll.TabIndex = 4;
			this.VScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VScroll_Scroll);
			// 
			// LayerVisibilityControl
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.VScroll);
			this.Controls.Add(this.VisibleAtHeading);
			this.Controls.Add(this.OffHeading);
			this.Controls.Add(this.OnHeading);
			this.Controls.Add(this.LayerNameHeading);
			this.Name = "LayerVisibilityControl";
			this.Size = new System.Drawing.Size(280, 240);
			this.Resize += new System.EventHandler(this.LayerVisibilityControl_Resize);
			this.ResumeLayout(false);
		}
		#endregion

		private void label1_Click(object sender, System.EventArgs e)
		{
		}

		private void LayerVisibilityControl_Resize(object sender, System.EventArgs e)
		{
			// Stretches the scroll bar from its top down to the panel's bottom edge.
			VScroll.Height = this.Height - VScroll.Top;
		}

		private void VScroll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (m_rows == null)
				return;
			this.SuspendLayout();
			for (int i = 0; i < m_rows.Length; i++)
			{
				// For example, with NewValue 2, row 0 goes to -18 and is hidden, while row 2 goes
				// to 18, just under the headings.
				m_rows[i].top =  (i+1-e.NewValue)*18;
			}
			this.ResumeLayout(true);
		}
		#endregion
	}

	/// <summary>
	/// Holds the five controls of one layer row; giving each control the panel as Parent puts it on
	/// the panel, and the boxes' Click events go to the panel's handlers.
	/// </summary>
	public class rowEntry
	{
		public Label name;
		public CheckBox on;
		public CheckBox off;
		public CheckBox visat;
		public Label miles;

		public rowEntry(  string Name,Visibilities Vis, float MaxRange,int Top, LayerVisibilityControl parent)
		{
			this.name = new Label();
			this.name.Parent = parent;
			this.name.Text = Name;
			this.name.Left = parent.LayerNameHeading.Left;
			this.name.Height = 16;
			this.name.Width = parent.LayerNameHeading.Width;

			this.on = new CheckBox();
			this.on.Parent = parent;
			this.on.Text = "";
			this.on.Left = parent.OnHeading.Left+5;
			this.on.Checked = false;
			this.on.Width = 24;
			this.on.Click += new System.EventHandler(parent.on_Click);
			this.on.ForeColor = Color.Green;

			this.off = new CheckBox();
			this.off.Parent = parent;
			this.off.Text = "";
			this.off.Left = parent.OffHeading.Left+5;
			this.off.Checked = false;
			this.off.Width = 24;
			this.off.Click += new System.EventHandler(parent.off_Click);
			this.off.ForeColor = Color.Red;

			this.visat = new CheckBox();
			this.visat.Parent = parent;
			this.visat.Text = "";
			this.visat.Left = parent.VisibleAtHeading.Left+5;
			this.visat.Checked = false;
			this.visat.Width = 24;
			this.visat.Click += new System.EventHandler(parent.visat_Click);
			this.visat.ForeColor = Color.Orange;

			// A visibility that matches no case leaves all three boxes unchecked.
			switch (Vis)
			{
				case Visibilities.On:this.on.Checked = true;break;
				case Visibilities.Off:this.off.Checked= true;break;
				case Visibilities.VisibleAt:this.visat.Checked= true;break;
			}

			this.miles = new Label();
			this.miles.Parent = parent;
			// For example, a range of 2.5 shows as "2.5mi".
			this.miles.Text = MaxRange.ToString()+"mi";
			this.miles.Left = parent.VisibleAtHeading.Left+30;
			this.miles.Width = parent.VisibleAtHeading.Width-30;
			this.miles.Height = 16;

			this.top = Top;
		}

		public int top
		{
			get 
			{
				return name.Top;
			}
			set
			{
				bool visible = true;
				// A row above 16 would overlap the heading labels, so it is hidden instead.
				if (value < 16)
					visible = false;

				name.Visible = visible;
				on.Visible = visible;
	
				off.Visible = visible;
				visat.Visible = visible;

				// The miles label shows with the row only while Visible-at is chosen.
				if (visat.Checked)
					miles.Visible = visible;
				else miles.Visible = false;

				// Hidden rows keep their old positions; only visible rows are moved.
				if (visible == true)
				{
					name.Top = value;
					// Centers each box in the 16-pixel row; for example, a 20-pixel box at row top
					// 40 goes to 38.
					on.Top = value + (16-on.Height)/2;
					off.Top = value + (16-off.Height)/2;
					visat.Top = value + (16-visat.Height)/2;
					miles.Top = value;
				}
			}
		}
	}

}
