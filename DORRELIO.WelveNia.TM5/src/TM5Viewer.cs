/*
 * A Windows Forms control that shows a loaded map and handles navigating it. Each zoom or pan
 * builds a new view through setView and pushes it onto a view stack, whose front entry is the
 * current view; Draw then paints from that view. Interactive tools are processes on a separate
 * stack. Mouse and key events go first to the process on top, and the built-in behaviour runs only
 * when that process does not consume the event. DoProcess runs a process modally by pumping
 * messages until it finishes. A timer checks the cursor position every 250 ms to detect hovering,
 * shows the label of the feature under the cursor, and raises IDFtr.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORRELIO.WelveNia.TM5
{
	public class TM5Viewer : System.Windows.Forms.UserControl
	{
		public enum PanDirection {N, S, E, W, NE, NW, SE, SW};

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.OpenFileDialog OFD;
		private System.Windows.Forms.MenuItem RedrawItem;
		private System.Windows.Forms.MenuItem MaxViewItem;
		public System.Windows.Forms.ContextMenu Menu;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem OpenItem;
		private System.Windows.Forms.MenuItem ZoomInItem;
		private System.Windows.Forms.MenuItem PanItem;
		private System.Windows.Forms.MenuItem ZoomOutItem;
		private System.Windows.Forms.MenuItem PreviousViewItem;
		private StatusBar m_messageLine;
		private StatusBarPanel p1;
		private StatusBarPanel p2;
		private StatusBarPanel p3;
		private ImageList m_imageList;
		private ToolBar m_toolBar;
		private ToolBarButton ZoomInButton;
		private ToolBarButton ZoomOutButton;
		private ToolBarButton MaxViewButton;
		private ToolBarButton PreviousViewButton;
		private ToolBarButton PanViewButton;
		private MenuItem IndexMenuItem;
		private ToolBarButton IndexButton;
		private ToolBarButton FindAddress;
		private ToolBarButton LayerSettingsButton;
		private System.Timers.Timer timer1;

		enum m_buttons {ZoomIn, ZoomOut};
		/// <summary>
		/// Process stack with the newest at index 0. Only index 0 receives input and Redraw calls,
		/// and EndProcess pops it and resumes the next one.
		/// </summary>
		ArrayList m_procs = new ArrayList();
		/// <summary>
		/// View history with the current view at index 0. setView inserts at the front and caps the
		/// list at 100; ZoomPrevious removes from the front.
		/// </summary>
		ArrayList m_views = new ArrayList();
		TMMap m_map = null;
		private System.ComponentModel.IContainer components;

		public TMCursors tmCursors = new TMCursors();
		public LookupHistoryManager lookupHistory;
		private ToolTip m_toolTip;
		/// <summary>
		/// Cursor position the timer recorded at its last tick. Two equal consecutive samples mean
		/// the cursor is resting.
		/// </summary>
		private Point m_lastXY = new Point();
		/// <summary>
		/// Last coordinates MouseMove handled, used to drop move events that repeat the same
		/// position.
		/// </summary>
		private SPoint m_lastMouseMove;
		/// <summary>
		/// Set when the timer detects a resting cursor and cleared by movement, so the hover lookup
		/// runs once per rest rather than on every tick.
		/// </summary>
		private bool m_hovering = false;
		private CommandProcessor m_cmdProcessor = null;

		/// <summary>
		/// Created on first access with this viewer as its argument, then reused for all later
		/// calls.
		/// </summary>
		public CommandProcessor CmdProcessor {
			get
			{
				if (m_cmdProcessor == null)
				{
					m_cmdProcessor = new CommandProcessor(this);
				}
				return m_cmdProcessor;
			}
		}
	
		private bool m_leftMouseDown = false;
		private bool m_rightMouseDown = false;
		private bool m_middleMouseDown = false;

		public TM5Viewer()
		{
			InitializeComponent();
			// Mono's toolbar keeps the focus once clicked (the Windows one never takes it), so the
			// keys it gets are the viewer's.
			m_toolBar.KeyDown += new KeyEventHandler(this.TM5Viewer_KeyDown);
			m_toolTip = new ToolTip(this.components);
			lookupHistory = new LookupHistoryManager(this);
		}

		protected override void Dispose( bool disposing )
		{
			// Stops the hover timer before teardown so no further ticks reach this control.
			timer1.Enabled = false;
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TM5Viewer));
			this.Menu = new System.Windows.Forms.ContextMenu();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.OpenItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.IndexMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.ZoomInItem = new System.Windows.Forms.MenuItem();
			this.ZoomOutItem = new System.Windows.Forms.MenuItem();
			this.MaxViewItem = new System.Windows.Forms.MenuItem();
			this.RedrawItem = new System.Windows.Forms.MenuItem();
			this.PanItem = new System.Windows.Forms.MenuItem();
			this.PreviousViewItem = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.OFD = new System.Windows.Forms.OpenFileDialog();
			this.m_messageLine = new System.Windows.Forms.StatusBar();
			this.p1 = new System.Windows.Forms.StatusBarPanel();
			this.p2 = new System.Windows.Forms.StatusBarPanel();
			this.p3 = new System.Windows.Forms.StatusBarPanel();
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.FindAddress = new System.Windows.Forms.ToolBarButton();
			this.IndexButton = new System.Windows.Forms.ToolBarButton();
			this.ZoomInButton = new System.Windows.Forms.ToolBarButton();
			this.ZoomOutButton = new System.Windows.Forms.ToolBarButton();
			this.MaxViewButton = new System.Windows.Forms.ToolBarButton();
			this.PreviousViewButton = new System.Windows.Forms.ToolBarButton();
			this.PanViewButton = new System.Windows.Forms.ToolBarButton();
			this.LayerSettingsButton = new System.Windows.Forms.ToolBarButton();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.timer1 = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.p1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.p2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.p3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
			this.SuspendLayout();
			// 
			// Menu
			// 
			this.Menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.menuItem6,
																				 this.menuItem2,
																				 this.menuItem1,
																				 this.menuItem3});
			this.Menu.Popup += new System.EventHandler(this.Menu_Popup);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 0;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.OpenItem});
			this.menuItem6.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItem6.Text = "File";
			// 
			// OpenItem
			// 
			this.OpenItem.Index = 0;
			this.OpenItem.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.OpenItem.Text = "Open";
			this.OpenItem.Click += new System.EventHandler(this.OpenItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.IndexMenuItem});
			this.menuItem2.Text = "Lookup";
			// 
			// IndexMenuItem
			// 
			this.IndexMenuItem.Index = 0;
			this.IndexMenuItem.Text = "Index";
			this.IndexMenuItem.Click += new System.EventHandler(this.IndexMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.ZoomInItem,
																					  this.ZoomOutItem,
																					  this.MaxViewItem,
																					  this.RedrawItem,
																					  this.PanItem,
																					  this.PreviousViewItem});
			this.menuItem1.Text = "View";
			// 
			// ZoomInItem
			// 
			this.ZoomInItem.Index = 0;
			this.ZoomInItem.Text = "Zoom In";
			this.ZoomInItem.Click += new System.EventHandler(this.ZoomInItem_Click);
			// 
			// ZoomOutItem
			// 
			this.ZoomOutItem.Index = 1;
			this.ZoomOutItem.Text = "Zoom Out";
			this.ZoomOutItem.Click += new System.EventHandler(this.ZoomOutItem_Click);
			// 
			// MaxViewItem
			// 
			this.MaxViewItem.Index = 2;
			this.MaxViewItem.Text = "Max View";
			this.MaxViewItem.Click += new System.EventHandler(this.MaxViewItem_Click);
			// 
			// RedrawItem
			// 
			this.RedrawItem.Index = 3;
			this.RedrawItem.Text = "Redraw";
			this.RedrawItem.Click += new System.EventHandler(this.RedrawItem_Click);
			// 
			// PanItem
			// 
			this.PanItem.Index = 4;
			this.PanItem.Text = "Pan";
			this.PanItem.Click += new System.EventHandler(this.PanItem_Click);
			// 
			// PreviousViewItem
			// 
			this.PreviousViewItem.Index = 5;
			this.PreviousViewItem.Text = "Previous View";
			this.PreviousViewItem.Click += new System.EventHandler(this.PreviousViewItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.Text = "Setup";
			// 
			// m_messageLine
			// 
			// Mono's StatusBar takes the viewer's black BackColor and draws black text on it.
			this.m_messageLine.BackColor = System.Drawing.SystemColors.Control;
			this.m_messageLine.Location = new System.Drawing.Point(0, 282);
			this.m_messageLine.Name = "m_messageLine";
			this.m_messageLine.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																							 this.p1,
																							 this.p2,
																							 this.p3});
			this.m_messageLine.ShowPanels = true;
			this.m_messageLine.Size = new System.Drawing.Size(416, 22);
			this.m_messageLine.SizingGrip = false;
			this.m_messageLine.TabIndex = 0;
			// 
			// p1
			// 
			this.p1.MinWidth = 100;
			this.p1.Width = 200;
			// 
			// p2
			// 
			this.p2.MinWidth = 100;
			this.p2.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			// 
			// p3
			// 
			this.p3.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.p3.Width = 116;
			// 
			// m_toolBar
			// 
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						 this.FindAddress,
																						 this.IndexButton,
																						 this.ZoomInButton,
																						 this.ZoomOutButton,
																						 this.MaxViewButton,
																						 this.PreviousViewButton,
																						 this.PanViewButton,
																						 this.LayerSettingsButton});
			this.m_toolBar.ButtonSize = new System.Drawing.Size(40, 30);
			this.m_toolBar.DropDownArrows = true;
			this.m_toolBar.ImageList = this.m_imageList;
			this.m_toolBar.Location = new System.Drawing.Point(0, 0);
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.ShowToolTips = true;
			this.m_toolBar.Size = new System.Drawing.Size(416, 38);
			this.m_toolBar.TabIndex = 1;
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_toolBar_ButtonClick);
			// 
			// FindAddress
			// 
			this.FindAddress.ImageIndex = 9;
			this.FindAddress.Text = "Find Address";
			// 
			// IndexButton
			// 
			this.IndexButton.ImageIndex = 4;
			this.IndexButton.Text = "Index";
			// 
			// ZoomInButton
			// 
			this.ZoomInButton.ImageIndex = 0;
			this.ZoomInButton.Text = "ZoomIn";
			// 
			// ZoomOutButton
			// 
			this.ZoomOutButton.ImageIndex = 1;
			this.ZoomOutButton.Text = "ZoomOut";
			// 
			// MaxViewButton
			// 
			this.MaxViewButton.ImageIndex = 6;
			this.MaxViewButton.Text = "ZoomMax";
			// 
			// PreviousViewButton
			// 
			this.PreviousViewButton.ImageIndex = 8;
			this.PreviousViewButton.Text = "ZoomPrevious";
			// 
			// PanViewButton
			// 
			this.PanViewButton.ImageIndex = 7;
			this.PanViewButton.Text = "Pan";
			// 
			// LayerSettingsButton
			// 
			this.LayerSettingsButton.ImageIndex = 5;
			this.LayerSettingsButton.Text = "LayerSettings";
			// 
			// m_imageList
			// 
			this.m_imageList.ImageSize = new System.Drawing.Size(40, 26);
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// timer1
			// 
			this.timer1.Interval = 250;
			this.timer1.SynchronizingObject = this;
			this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);
			// 
			// TM5Viewer
			// 
			this.BackColor = System.Drawing.SystemColors.WindowText;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_toolBar,
																		  this.m_messageLine});
			this.Name = "TM5Viewer";
			this.Size = new System.Drawing.Size(416, 304);
			this.VisibleChanged += new System.EventHandler(this.TM5Viewer_VisibleChanged);
			this.Resize += new System.EventHandler(this.TM5Viewer_Resize);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TM5Viewer_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TM5Viewer_Paint);
			this.MouseHover += new System.EventHandler(this.TM5Viewer_MouseHover);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TM5Viewer_KeyDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TM5Viewer_MouseMove);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.TM5Viewer_MouseWheel);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TM5Viewer_MouseDown);
			((System.ComponentModel.ISupportInitialize)(this.p1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.p2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.p3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void TM5Viewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Repeated move events at an unchanged position are ignored entirely, including by the
			// active process.
			if (e.X == m_lastMouseMove.x && e.Y == m_lastMouseMove.y) return;
			m_lastMouseMove.x = e.X;
			m_lastMouseMove.y = e.Y;

			if (m_hovering)
			{
				if (e.X != m_lastXY.X || e.Y != m_lastXY.Y)
				{
					// Switching Active off and back on dismisses the tooltip now showing while
					// keeping tooltips enabled for the next hover.
					m_hovering = false;
					m_toolTip.Active = false;
					m_toolTip.Active = true;
				}
			}

			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				if (proc.MouseMove(e)) return;
			}

			// While the right button is held, each move queues a DynamicPan from the cursor
			// position. It is queued only if the current top process yields to it.
			if (m_rightMouseDown) 
			{
				SPoint p = new SPoint(e.X, e.Y);
				TMProcess proc = new DynamicPan(this, p);
				QueProcess(proc);
			}
		}

		/// <summary>
		/// Runs once per detected rest. The nearest entity within a tolerance of 15 is resolved to
		/// its feature, IDFtr is raised with hover set, and the tooltip shows the feature's short
		/// label from its layer's attributes. The handled flag is not read here. With no feature,
		/// the tooltip text is cleared.
		/// </summary>
		private void MouseHoverEvent()
		{
			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				if (proc.MouseHover()) return;
			}

			if (View == null) return;
			SPoint pt = new SPoint(m_lastXY.X, m_lastXY.Y);
			TMEnt ent = (TMEnt) View.GetNearestOSEnt(pt, 15);

			if (ent != null)
			{
				TMFtr ftr = ent.ParentLayer.GetParent(ent);
				if (ftr != null)
				{
					if (IDFtr != null)
					{
						IDFtrEventArgs ea = new IDFtrEventArgs();
						ea.ent = ent;
						ea.ftr = ftr;
						ea.layer = ftr.ParentLayer;
						ea.hover = true;
						ea.handled = false;
						ea.screenPoint = m_lastXY;
						ea.mapPoint = View.ScreenToMap(pt);
						IDFtr(this, ea);
					}
					m_toolTip.SetToolTip( this, ftr.GetLabelText(m_map.Attributes[ftr.ParentLayer].shortLabelFormat));				
					
					return;
				}
			}
			m_toolTip.SetToolTip( this, "");
		}

		private void TM5Viewer_MouseHover(object sender, System.EventArgs e)
		{
		}	
	
		private void TM5Viewer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				e.Handled = proc.KeyDown(e);
				if (e.Handled) return;
			}

			if (e.KeyCode == Keys.S)
			{
				// Snaps are drawn straight onto the control without a full redraw, and not at all
				// while another draw holds m_busyDrawing.
				if (m_busyDrawing == true) return;
				m_busyDrawing = true;

				Graphics g = this.CreateGraphics();
				View.DrawSnaps(g);
				g.Dispose();

				e.Handled = true;
				m_busyDrawing = false;
			}

			// Numeric keypad keys pan by half the view's width and/or height in the compass
			// direction of the key's position on the pad.
			if (e.KeyCode == Keys.NumPad8) 
			{
				Pan(PanDirection.N, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad2) 
			{
				Pan(PanDirection.S, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad6) 
			{
				Pan(PanDirection.E, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad4) 
			{
				Pan(PanDirection.W, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad9) 
			{
				Pan(PanDirection.NE, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad7) 
			{
				Pan(PanDirection.NW, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad3) 
			{
				Pan(PanDirection.SE, 50);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.NumPad1) 
			{
				Pan(PanDirection.SW, 50);
				e.Handled = true;
			}
		}

		private void OpenItem_Click(object sender, System.EventArgs e)
		{
			Open();
		}

		private void TM5Viewer_Resize(object sender, System.EventArgs e)
		{
			// A zero width skips the resize, so the view keeps its last screen rectangle until the
			// control has a real size again; before a map is open there is no view to resize.
			if (Width > 0 && View != null) 
			{
				View.scrRect = getClientRect();
				Invalidate();
			}
		}

		private void MaxViewItem_Click(object sender, System.EventArgs e)
		{
			ZoomMax();
		}

		private void RedrawItem_Click(object sender, System.EventArgs e)
		{
			// Clears the checked state of lookup entries before redrawing.
			lookupHistory.UncheckAll();
			Draw();
		}

		#region paint
		private void TM5Viewer_Paint(object sender , System.Windows.Forms.PaintEventArgs e)
		{
			try 
			{
				// Drawing errors are shown in a message box instead of escaping the Paint event.
				Draw(e.Graphics);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + ex.StackTrace, "Draw Error");
			}
		}
		#endregion
		
		/// <summary>
		/// Button flags are cleared before the active process sees the release, so a right-button
		/// drag stops queuing pans even when the process consumes the event.
		/// </summary>
		private void TM5Viewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_leftMouseDown = false;
			}
			if (e.Button == MouseButtons.Middle)
			{
				m_middleMouseDown = false;
			}
			if (e.Button == MouseButtons.Right)
			{
				m_rightMouseDown = false;
			}


			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				if (proc.MouseUp(e)) return;
			}
			
			// An unconsumed right-button release recentres the map at the cursor. The cursor
			// position is read from Cursor.Position, not from the event.
			if (e.Button == MouseButtons.Right) 
			{
				Point p1 = PointToClient(Cursor.Position);
				SPoint sp = new SPoint(p1.X, p1.Y);
				PanTo(View.ScreenToMap(sp));
			}
		}
		
		private void TM5Viewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_leftMouseDown = true;
			}
			if (e.Button == MouseButtons.Middle)
			{
				m_middleMouseDown = true;
			}
			if (e.Button == MouseButtons.Right)
			{
				m_rightMouseDown = true;
			}

			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				if (proc.MouseDown(e)) return;
			}

			// Double-click identifies the nearest entity within a tolerance of 20. A subscriber
			// that sets handled stops the default action. Otherwise the feature is drawn with its
			// layer's highlighter, unless a draw is in progress, and FtrForm shows its details.
			if (e.Button == MouseButtons.Left && e.Clicks == 2)	//Mouse is double click left
			{
				if (View == null) return;
				Point p1 = PointToClient(Cursor.Position);
				SPoint sp = new SPoint(p1.X, p1.Y);
				TMEnt ent = View.GetNearestOSEnt(sp, 20);

				if (ent == null) return;

				TMFtr ftr = ent.ParentLayer.GetParent(ent);
				if (ftr == null) return;

				if (IDFtr != null)
				{
					IDFtrEventArgs ea = new IDFtrEventArgs();
					ea.ent = ent;
					ea.ftr = ftr;
					ea.layer = ftr.ParentLayer;
					ea.hover = false;
					ea.handled = false;
					ea.screenPoint = p1;
					ea.mapPoint = View.ScreenToMap(sp);
					IDFtr(this, ea);
					if (ea.handled) return;
				}

				TMLayerAttributes attr = m_map.Attributes[ftr.ParentLayer].getHighlighter();

				if (m_busyDrawing == false)
				{
					m_busyDrawing = true;
					Graphics g = this.CreateGraphics();
					ftr.Draw(g, View, attr);
					g.Dispose();
					m_busyDrawing = false;
				}
				FtrForm.ShowFtr(ref ftr, true, false, this);
				return;
			}

			if (e.Button == MouseButtons.Left)				//Mouse is single left button
			{
				SPoint p;
				p.x = e.X;
				p.y = e.Y;

				// A single left press starts a modal rubber-band pick. The handler returns only
				// after the pick ends.
				PickDynamicSRect pickRect = new PickDynamicSRect(this, tmCursors.ZoomIn, p);
				if (DoProcess(pickRect))
				{
					SRect rect = pickRect.Rect;
					// A drag smaller than 10 pixels in both directions counts as a click and does
					// not zoom. For example, 8 by 30 still zooms because the height reaches 10.
					if (rect.width < 10 && rect.height < 10) return;
					MRect mrect = View.ScreenToMap(rect);
					ZoomTo(mrect);
				}
			}
		}

		private void TM5Viewer_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				if (proc.MouseWheel(e)) return;
			}

			// Wheel up shrinks the view to 0.9 of its size, zooming in; wheel down scales by
			// 1.11111111, about 1/0.9. One notch each way therefore roughly restores the view.
			if (e.Delta > 0) ZoomBy(0.9);
			else if (e.Delta < 0) ZoomBy(1.11111111);
		}

		private void PanItem_Click(object sender, System.EventArgs e)
		{
			// Picks a rectangle sized to the current screen rectangle and zooms to wherever it is
			// placed, which moves the view.
			PickSRect dyn = new PickSRect(this, Cursors.SizeAll, View.scrRect, true);

			if (DoProcess(dyn)) 
			{
				SRect rect = dyn.Rect;
				MRect mrect = View.ScreenToMap(rect);
				ZoomTo(mrect);
			}

		}
		
		private void ZoomInItem_Click(object sender, System.EventArgs e)
		{
			PickSRect rv = new PickSRect(this, tmCursors.ZoomIn);
			if (DoProcess(rv)) 
			{
				SRect rect = rv.Rect;
				MRect mrect = View.ScreenToMap(rect);
				ZoomTo(mrect);
			}
		}

		private void ZoomOutItem_Click(object sender, System.EventArgs e)
		{
			ZoomOut();
		}

		private void PreviousViewItem_Click(object sender, System.EventArgs e)
		{
			ZoomPrevious();
		}

		/// <summary>
		/// Buttons are matched by their Text, so changing a button's text in the designer stops its
		/// action from running.
		/// </summary>
		private void m_toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Mono raises ButtonClick while the toolbar still holds the mouse capture, which would
			// keep the mouse from the tool started here.
			m_toolBar.Capture = false;
			if (e.Button.Text == "ZoomIn") 
			{				
				PickSRect rv = new PickSRect(this, tmCursors.ZoomIn);
				if (DoProcess(rv)) 
				{
					SRect rect = rv.Rect;
					MRect mrect = View.ScreenToMap(rect);
					ZoomTo(mrect);
				}
			}
			else if (e.Button.Text == "ZoomOut") 
			{
				ZoomOut();
			}
			else if (e.Button.Text == "ZoomMax") 
			{
				ZoomMax();
			}
			else if (e.Button.Text == "ZoomPrevious") 
			{
				ZoomPrevious();
			}
			else if (e.Button.Text == "Pan") 
			{
				PickSRect dyn = new PickSRect(this, Cursors.SizeAll, View.scrRect, true);

				if (DoProcess(dyn)) 
				{
					SRect rect = dyn.Rect;
					MRect mrect = View.ScreenToMap(rect);
					ZoomTo(mrect);
				}
			}
			else if (e.Button.Text == "Index") 			
			{
				DoIndex();
			}
			else if (e.Button.Text == "Find Address")
			{
				DoFindAddress();
			}
			else if (e.Button.Text == "LayerSettings") 
			{
				LayerSettingsForm.DoForm(this, m_map);
				Invalidate();
			}
		}

		/// <summary>
		/// Returns -1 when the dialog is not confirmed with OK; otherwise returns the list's
		/// SelectedIndex.
		/// </summary>
		public int PickFromList(string title, string instructions, string[] items)
		{
			PickListForm form = new PickListForm();
			form.Text = title;
			form.List.Items.AddRange(items);
			form.Instructions.Text = instructions;
			DialogResult result = form.ShowDialog(this.FindForm());
			if (result != DialogResult.OK) return -1;
			return form.List.SelectedIndex;
		}

		public void DoFindAddress()
		{
			FindAddressForm form = new FindAddressForm();
			DialogResult drslt = form.ShowDialog(this.FindForm());
			if (drslt == DialogResult.OK) 
			{
				// The second address argument is always passed empty. A lookup result is added to
				// the history, along with its highlighter, only when one is found.
				AddressFinder f = new AddressFinder(m_map, this, true);
				AddressFinder.Result rslt = f.FindResult(form.House.Text, "", form.Dir.Text, form.Street.Text, form.Zone.Text);
				if (rslt != null) 
				{
					lookupHistory.Add(rslt, rslt.GetHighlighter(m_map), true);
				}
				return;
			}
		}

		public void DoLayerSettings()
		{
			LayerSettingsForm.DoForm(this, m_map);
			Invalidate();
		}

		public void DoIndex()
		{
			IndexForm form = new IndexForm();
			// The picked feature set is added to the lookup history. A null result, from closing
			// the form, leaves the history unchanged.
			TMFtrSet results = form.PickFtrs(FindForm(), Map, "Locate", "Close", "Index", true);
			if (results != null)
			{
				lookupHistory.Add(results);
			}

		}

		private void IndexMenuItem_Click(object sender, System.EventArgs e)
		{
			DoIndex();
		}
		
		//--------------TM5 process queing stuff

		private bool
			QueProcess(TMProcess newProc)
		{
			// Owner is set before Yield and Start so the process can refer to this viewer during
			// them. Returns false if the current top refuses to yield or Start fails. The process
			// is pushed after a successful Start, and true is returned only when it has not
			// already finished.
			if (newProc == null) return false;
			newProc.Owner = this;
			if (m_procs.Count > 0)
			{
				TMProcess oldProc = (TMProcess) m_procs[0];
				if (! oldProc.Yield(newProc)) return false;
			}

			// Focus lets key events reach the control, and so the process, while it runs.
			Focus();
			if (! newProc.Start()) return false;
			m_procs.Insert(0, newProc);
			return !newProc.Finished;
		}

		/// <summary>
		/// Runs a process modally: Application.DoEvents pumps messages until it finishes, and
		/// handlers reached that way may queue further processes on top. Afterwards the cursor is
		/// reset, the process is popped, and its Success is returned, also for one that finished
		/// during Start; false is returned if it could not be queued or was aborted.
		/// </summary>
		public bool DoProcess(TMProcess proc)
		{
			bool res = QueProcess(proc);
			if (! res && (m_procs.Count == 0 || m_procs[0] != proc)) return false;

			while (! proc.Finished)
			{
				// A missing or disposing parent sets ShuttingDown, which aborts this process and
				// every later one.
				if (Parent == null || Parent.IsDisposed || Parent.Disposing)
				{
					ShuttingDown = true;
				}
				if (ShuttingDown) 
				{
					proc.Abort();
					if (proc.Owner != null) proc.Owner.Cursor = Cursors.Default;
					EndProcess();
					return false;
				}
				Application.DoEvents();
			}
			if (proc.Owner != null) proc.Owner.Cursor = Cursors.Default;
			EndProcess();
			return proc.Success;
		}

		/// <summary>
		/// Pops the top process and resumes the one now on top. Returns false when the stack was
		/// already empty.
		/// </summary>
		internal bool EndProcess()
		{
			if (m_procs.Count > 0) 
			{
				m_procs.RemoveAt(0);
				if (m_procs.Count > 0)
				{
					TMProcess proc = (TMProcess) m_procs[0];
					proc.Resume();
				}
				return true;
			}
			return false;
		}

		#region exposed TM5 functions

		/// <summary>
		/// Null until the first ZoomTo creates a view. Members that use it directly, such as Pan,
		/// ZoomBy and the resize handler, need a view to exist.
		/// </summary>
		public TMView View
		{
			get
			{
				if (m_views.Count <1) 
				{
					return null;
				}

				return (TMView) m_views[0];
			}
		}

		public void Mes1(string text) 
		{
			m_messageLine.Panels[0].Text = text;
		}

		/// <summary>
		/// The map object must be assigned through Map beforehand. Exceptions from Load propagate;
		/// otherwise the result is always true, and the view is set to the map's full extent.
		/// </summary>
		public bool Open(string mapFileName)
		{
			Mes1("opening map...");
			m_map.Load(mapFileName);
			Mes1("Map Opened.");
			ZoomMax();
			return true;
		}
		
		public bool Open()
		{
			OFD.AddExtension = true;
			OFD.CheckFileExists = true;
			OFD.Filter = "Map Files (*.TMA)|*.TMA;*.tma";
			// Reads MapDirectory from the map, so Map must be assigned before the dialog is shown.
			OFD.InitialDirectory = m_map.MapDirectory;
			OFD.Multiselect = false;
			OFD.RestoreDirectory = true;
			OFD.ShowHelp = false;
			OFD.ShowReadOnly= false;
			OFD.Title = "Open a map";
			
			if (OFD.ShowDialog(this) != DialogResult.OK ) return false;
			if (Open(OFD.FileName)) return true;
			return false;
		}

		public TMMap Map
		{
			get
			{
				return m_map;
			}
			set
			{
				m_map = value;
			}
		}
		
		/// <summary>
		/// Re-entrancy guard shared by Draw, the snap key and the double-click highlight. Each one
		/// checks it, sets it, draws and clears it.
		/// </summary>
		internal bool m_busyDrawing = false;
		
		public void Draw()
		{
			if (m_busyDrawing == true) return;
			m_busyDrawing = true;
			Graphics g = this.CreateGraphics();
			Draw(g);
			g.Dispose();
			m_busyDrawing = false;
		}

		/// <summary>
		/// Paints in layers: background, then map, then lookup history, then the top process's
		/// feedback so that it stays visible. Nothing is drawn, not even the background, until the
		/// map has a Status of at least 1 and a view exists.
		/// </summary>
		private void Draw(Graphics g)
		{
			if (g == null) return;
			if (m_map == null || m_views.Count < 1 || m_map.Status < 1) return;

			SolidBrush backBrush = new SolidBrush(m_map.BackgroundColor);
			g.FillRectangle(backBrush, View.scrRect.left, View.scrRect.top, View.scrRect.width, View.scrRect.height);
			backBrush.Dispose();

			if (m_map == null || m_views.Count < 1 || m_map.Status < 1) return;

			// Turns the current view's OSOn back on; setView switches it off on the view being
			// replaced.
			View.OSOn = true;
			m_map.Draw(g, View);

			lookupHistory.Draw(g);
			
			if (m_procs.Count > 0)
			{
				TMProcess proc = (TMProcess) m_procs[0];
				proc.Redraw();
			}
		}

		public bool MessageLineVisible
		{
			get
			{
				return m_messageLine.Visible;
			}
			set
			{
				// getClientRect leaves out a visible status bar, so the view's screen rectangle is
				// recomputed only when visibility actually changes.
				bool changed = (value != m_messageLine.Visible);
				m_messageLine.Visible = value;
				if (changed) 
				{
					View.scrRect = getClientRect();
					Invalidate();
				}
			}
		}

		public bool ToolBarVisible
		{
			get
			{
				return m_toolBar.Visible;
			}
			set
			{
				bool changed = (value != m_toolBar.Visible);
				m_toolBar.Visible = value;
				if (changed) 
				{
					View.scrRect = getClientRect();
					Invalidate();
				}
			}
		}
		
		public void ZoomMax()
		{
			// Uses the map's stored MaxView when it has one and computes the extents only when
			// that is empty.
			if (!m_map.MaxView.IsEmpty())
			{
				ZoomTo(m_map.MaxView);
				return;
			}

			Mes1("calculating extents...");
			ZoomTo(m_map.GetExtents());		
			Mes1("Done.");
		}

		public void ZoomTo(MRect r) 
		{
			// Empty rectangles are ignored. A single point, meaning zero width and height, is
			// widened by ApplyMinZoom before a new view is pushed and drawn.
			if (r.IsEmpty()) return;
			if (r.width == 0 && r.height == 0)
			{
				ApplyMinZoom(ref r);
			}
			setView(r);
			Draw();
		}

		public void Pan(PanDirection direction, int percent)
		{
			// The offset is a percentage of the current view size. With a view 1000 map units
			// wide, E at 50 gives dx = 500, so the rectangle shifts right by 500. N adds to top
			// and bottom, so larger y is treated as north.
			double w = View.mapRect.width;
			double h = View.mapRect.height;
			double dx = 0;
			double dy = 0;
			switch (direction)
			{
				case PanDirection.N:
					dy = h;
					break;
				case PanDirection.S:
					dy = -h;
					break;
				case PanDirection.E:
					dx = w;
					break;
				case PanDirection.W:
					dx = -w;
					break;
				case PanDirection.NE:
					dx = w;
					dy = h;
					break;
				case PanDirection.NW:
					dx = -w;
					dy = h;
					break;
				case PanDirection.SE:
					dx = w;
					dy = -h;
					break;
				case PanDirection.SW:
					dx = -w;
					dy = -h;
					break;
			}
			double factor = ((double)percent)/ 100;
			dx = dx * factor;
			dy = dy * factor;
			MRect r = new MRect();
			r.left = View.mapRect.left + dx;
			r.right = View.mapRect.right + dx;
			r.top = View.mapRect.top + dy;
			r.bottom = View.mapRect.bottom + dy;
			ZoomTo(r);
		}

		/// <summary>
		/// Centres the view on the point and keeps its size. With a point at (500, 200) and a view
		/// 100 by 40, the result spans x 450 to 550 and y 180 to 220.
		/// </summary>
		public void PanTo(MPoint mpt)
		{
			MRect r = new MRect();
			r.left = mpt.x - View.mapRect.width/2;
			r.bottom = mpt.y - View.mapRect.height/2;
			r.right = r.left + View.mapRect.width;
			r.top = r.bottom + View.mapRect.height;
			ZoomTo(r);
		}

		public void ZoomTo(MPoint mpt)
		{
			MRect r = new MRect();
			r.bottomLeft = mpt;
			r.topRight = mpt;
			ApplyMinZoom(ref r);
			ZoomTo(r);
		}

		/// <summary>
		/// Extends the rectangle to include points offset 0.2 survey miles on both axes from its
		/// centre, in each direction. The offsets go through the projection because map units are
		/// not assumed to be meters, so a point becomes an area about 0.4 survey miles across.
		/// </summary>
		public void ApplyMinZoom(ref MRect r)
		{
			MPoint mp;
			mp.x = (r.left + r.right) / 2;
			mp.y = (r.top + r.bottom) / 2;
			MPoint mp2;
			double ofx = Distance.SurveyMilesToMeters(.2);
			double ofy = Distance.SurveyMilesToMeters(.2);
			mp2 = m_map.Projection.GetOffsetPoint(mp, ofx, ofy);
			r.Include(mp2);
			ofx = -ofx;
			ofy = -ofy;
			mp2 = m_map.Projection.GetOffsetPoint(mp, ofx, ofy);
			r.Include(mp2);
		}

		public void ZoomPrevious()
		{
			// Does nothing unless at least three views are stored, so this method never reduces
			// the history below two views. The restored view's screen rectangle is refreshed
			// because the client size may have changed since it was stored.
			if (m_views.Count <= 2) return;
			m_views.RemoveAt(0);
			View.scrRect = getClientRect();
			Draw();
		}

		public void ZoomBy(double multiplier)
		{
			// Multipliers below 0.1 are ignored. Each side moves by half the change in size: with
			// width 100 and multiplier 3, dw = 100, so the new width is 300 around the same
			// centre.
			if (multiplier < .1) return;

			MRect r = View.mapRect;

			double dw = (r.width * multiplier - r.width)/2;
			double dh = (r.height * multiplier - r.height)/2;
			
			r.left = r.left - dw;
			r.right = r.right + dw;
			r.bottom = r.bottom - dh;
			r.top = r.top + dh;

			ZoomTo(r);
		}

		public void ZoomOut() 
		{
			ZoomBy(3);
		}

		/// <summary>
		/// Screen rectangle available to the map: the client area minus a visible status bar at the
		/// bottom and a visible toolbar at the top.
		/// </summary>
		internal SRect getClientRect()
		{
			SRect r;
			r.left = ClientRectangle.Left;
			r.right = ClientRectangle.Right;
			r.top = ClientRectangle.Top;
			r.bottom = ClientRectangle.Bottom;
			if (m_messageLine != null && m_messageLine.Visible)
			{
				r.bottom = r.bottom - m_messageLine.Height;
			}
			if (m_toolBar != null && m_toolBar.Visible)
			{
				r.top = r.top + m_toolBar.Height;
			}
			return r;
		}

		private void setView(MRect rect)
		{
			// The outgoing view's OSOn is switched off. Once the history passes 100 entries, the
			// oldest view is dropped.
			TMView v = new TMView(m_map.Projection, getClientRect(), rect);
			if (m_views.Count > 0)
			{
				TMView v2 = (TMView) m_views[0];
				v2.OSOn = false;
			}
			m_views.Insert(0, v);
			if (m_views.Count > 100) 
			{
				m_views.RemoveAt(100);
			}
		}
		#endregion

		/// <summary>
		/// Set by DoProcess and never cleared here, so once it is true every later DoProcess call
		/// aborts immediately.
		/// </summary>
		bool ShuttingDown = false;

		private void Menu_Popup(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Raised on hover, where hover is true and handled is not read, and on double-click, where
		/// setting handled suppresses the highlight and details form.
		/// </summary>
		public event IDFtrEventHandler IDFtr;

		private void TM5Viewer_Disposed(object sender, System.EventArgs e)
		{
			if (m_map != null)
			{
				m_map.Close();
			}
		}

		private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// SynchronizingObject makes ticks run on the UI thread. Ticks that arrive during
			// teardown are skipped.
			if (Disposing || IsDisposed ) return;
			Point p1 = PointToClient(Cursor.Position);
		
			// A rest is detected when the cursor is at the same point on two ticks 250 ms apart.
			// m_hovering then blocks repeats until MouseMove clears it.
			if (! m_hovering && p1.X == m_lastXY.X && p1.Y == m_lastXY.Y) 
			{
				m_hovering = true;
				MouseHoverEvent();
			}
			m_lastXY = p1;
		}

		private void TM5Viewer_VisibleChanged(object sender, System.EventArgs e)
		{
			// The hover timer runs only while the control is visible.
			if (Visible) timer1.Enabled = true; else 
			{
				timer1.Enabled = false;
			}
		}
	}
}
