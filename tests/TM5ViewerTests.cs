/*
 * Exercises a TM5Viewer docked in an 800 by 600 form on a sample map. Toolbar clicks, mouse, wheel
 * and keys arrive as from a user: the viewer's private handlers and Control's protected On methods
 * are called through reflection. Each test starts with the map opened and zoomed to full extent,
 * then checks the view's map rectangle, features the layers return, and pixels copied from the
 * screen. Pick tools and dialogs block in their own message loops, so input that must reach them
 * is queued with Later, and dialogs are handled through FormDriver.WhenShown callbacks set
 * beforehand.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM5;
using Xunit;

namespace DORRELIO.Tests
{
	/// <summary>
	/// The jobs of the map viewer (003), run as examples/TM5ViewerExample runs them: a TM5Viewer filling
	/// a Form, on the example's sample map, driven by its toolbar, menu, mouse and keys.
	/// </summary>
	public class TM5ViewerTests : IDisposable
	{
		/// <summary>
		/// Sample map data is looked up beside the test assembly, under
		/// data/TM5ViewerExample/samples.
		/// </summary>
		static readonly string Samples = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TM5ViewerTests).Assembly.CodeBase).LocalPath), "data", "TM5ViewerExample", "samples");
		readonly Form _form = new Form();
		readonly TM5Viewer _viewer = new TM5Viewer();

		public TM5ViewerTests()
		{
			_form.ClientSize = new Size(800, 600);
			_form.StartPosition = FormStartPosition.Manual;
			_viewer.Map = new TMMap();
			_viewer.Open(Path.Combine(Samples, "sample.tma"));
			_viewer.Dock = DockStyle.Fill;
			_form.Controls.Add(_viewer);
			_form.Show();
			// Timed pumps let the form lay out and paint before and after the zoom to full extent,
			// which every test takes as its starting view.
			Pump(300);
			Click("ZoomMax");
			Pump(300);
		}

		public void Dispose()
		{
			_form.Dispose();
		}

		/// <summary>
		/// Runs the message loop for about ms milliseconds, sleeping 10 ms between passes so
		/// painting and timers are handled without a busy spin.
		/// </summary>
		static void Pump(int ms)
		{
			DateTime oEnd = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < oEnd)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Runs action once, from the message loop of whatever runs modally by then.
		/// </summary>
		static void Later(Action action)
		{
			// The 200 ms delay lets the caller enter its blocking call first. Stopping the timer
			// before running the action keeps another tick from firing while a slow action is
			// still running.
			System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
			oTimer.Interval = 200;
			oTimer.Tick += delegate
			{
				oTimer.Stop();
				oTimer.Dispose();
				action();
			};
			oTimer.Start();
		}

		/// <summary>
		/// Invokes a protected On method of Control by name, so the control's own handlers run as
		/// they would for real input.
		/// </summary>
		static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		void Mouse(string method, MouseButtons button, int clicks, Point p)
		{
			Raise(_viewer, method, new MouseEventArgs(button, clicks, p.X, p.Y, 0));
		}

		/// <summary>
		/// Finds the button by its Text and calls the viewer's private toolbar handler directly. A
		/// name that matches no button does nothing.
		/// </summary>
		void Click(string button)
		{
			ToolBar oBar = FormDriver.Field<ToolBar>(_viewer, "m_toolBar");
			foreach (ToolBarButton oButton in oBar.Buttons)
				if (oButton.Text == button)
					typeof(TM5Viewer).GetMethod("m_toolBar_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(_viewer, new object[] { oBar, new ToolBarButtonClickEventArgs(oButton) });
		}

		/// <summary>
		/// Converts a map point to a point in the viewer's client area through the current view.
		/// </summary>
		Point Screen(MPoint p)
		{
			SPoint s = _viewer.View.MapToScreen(p);
			return new Point(s.x, s.y);
		}

		/// <summary>
		/// The colour on the screen at a map point, as the viewer has painted it.
		/// </summary>
		Color Pixel(MPoint p)
		{
			// Refresh paints synchronously, and the pump lets queued drawing finish.
			// CopyFromScreen reads what is actually on screen, so the form must be visible and
			// uncovered.
			_viewer.Refresh();
			Pump(200);
			using (Bitmap oBitmap = new Bitmap(1, 1))
			{
				using (Graphics g = Graphics.FromImage(oBitmap))
					g.CopyFromScreen(_viewer.PointToScreen(Screen(p)), Point.Empty, new Size(1, 1));
				return oBitmap.GetPixel(0, 0);
			}
		}

		TMFtr Feature(string layer, string name)
		{
			// Returns the first feature in the layer whose NAME field equals name.
			return (TMFtr)_viewer.Map.Layers[layer].SelectFtrs("NAME='" + name + "'")[0];
		}

		/// <summary>
		/// Picks a point on the centre line, a third of the way along the longer side. For a
		/// straight feature along that axis the point lies on it, away from its ends and midpoint.
		/// Example: extents 30 wide and 90 high give the centre x and y = bottom + 30.
		/// </summary>
		MPoint Along(TMFtr ftr)
		{
			MRect r = ftr.GetExtents();
			return r.height > r.width ? new MPoint(r.centroid.x, r.bottom + r.height / 3) : new MPoint(r.left + r.width / 3, r.centroid.y);
		}

		static void AssertNear(double expected, double actual, double tolerance)
		{
			Assert.True(Math.Abs(expected - actual) <= tolerance, string.Format("expected {0}, got {1}", expected, actual));
		}

		[Fact]
		public void OpensTheMapAndZoomsPansAndRedraws()
		{
			TMMap oMap = _viewer.Map;
			Assert.Equal(3, oMap.Layers.Count);
			for (int i = 0; i < 3; i++)
				Assert.NotNull(oMap.Layers[i]);
			MPoint oPark = Feature("Streets", "LINCOLN PARK").GetExtents().centroid;
			// Any colour other than the background at the park's centre shows that the map was
			// painted.
			Assert.NotEqual(oMap.BackgroundColor.ToArgb(), Pixel(oPark).ToArgb());
			MRect oMax = _viewer.View.mapRect;

			// ZoomOut triples the width and ZoomPrevious restores it. One wheel notch (delta 120)
			// zooms in to 90% of the width, and ZoomMax returns the left edge to the full extent.
			Click("ZoomOut");
			AssertNear(oMax.width * 3, _viewer.View.mapRect.width, 1);
			Click("ZoomPrevious");
			AssertNear(oMax.width, _viewer.View.mapRect.width, 1);
			Raise(_viewer, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 400, 300, 120));
			AssertNear(oMax.width * 0.9, _viewer.View.mapRect.width, 1);
			Click("ZoomMax");
			AssertNear(oMax.left, _viewer.View.mapRect.left, 0.01);

			// Under Mono the toolbar keeps the focus once clicked, and the keypad reaches it.
			Raise(FormDriver.Field<ToolBar>(_viewer, "m_toolBar"), "OnKeyDown", new KeyEventArgs(Keys.NumPad6));
			// NumPad6 pans right by half the view's width.
			AssertNear(oMax.left + oMax.width / 2, _viewer.View.mapRect.left, 0.01);

			// The toolbar's pan places the view's rectangle 100 pixels further left.
			double dPerPixel = _viewer.View.mapRect.width / _viewer.View.scrRect.width;
			// Converts a 100-pixel drag into map units. For example, a view 4000 units wide on 800
			// pixels gives 5 units per pixel, so the left edge is expected to move by 500.
			double dLeft = _viewer.View.mapRect.left;
			Point oCentre = new Point(400, (_viewer.View.scrRect.top + _viewer.View.scrRect.bottom) / 2);
			// Queued before the click because the Pan tool returns only after the mouse-up ends
			// it. The allowed error is two pixels.
			Later(delegate
			{
				Mouse("OnMouseMove", MouseButtons.None, 0, new Point(oCentre.X - 100, oCentre.Y));
				Mouse("OnMouseUp", MouseButtons.Left, 1, new Point(oCentre.X - 100, oCentre.Y));
			});
			Click("Pan");
			AssertNear(dLeft - 100 * dPerPixel, _viewer.View.mapRect.left, dPerPixel * 2);

			// After Redraw from the context menu, the centre must still show map colour, not just
			// background.
			FormDriver.Field<MenuItem>(_viewer, "RedrawItem").PerformClick();
			Assert.NotEqual(oMap.BackgroundColor.ToArgb(), Pixel(_viewer.View.mapRect.centroid).ToArgb());
		}

		[Fact]
		public void IdentifiesByHoverAndDoubleClickAndRunsFormLinks()
		{
			// With no map opened yet, a resting cursor or a double-click does nothing.
			using (Form oEmpty = new Form())
			{
				// A viewer with no map gets a hover and a double-click. The test only requires
				// that neither throws.
				TM5Viewer oNoMap = new TM5Viewer();
				oEmpty.Controls.Add(oNoMap);
				oEmpty.Show();
				typeof(TM5Viewer).GetMethod("MouseHoverEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oNoMap, null);
				Raise(oNoMap, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0));
			}

			IDFtrEventArgs oHover = null;
			// Only hover identifications are kept. The cursor is moved onto the road, and 1.2 s of
			// pumping gives the hover time to fire and set the tooltip.
			_viewer.IDFtr += delegate(object sender, IDFtrEventArgs e) { if (e.hover) oHover = e; };
			Cursor.Position = _viewer.PointToScreen(Screen(Along(Feature("Roads", "W ELM ST"))));
			Pump(1200);
			Assert.NotNull(oHover);
			Assert.Equal("W ELM ST", FormDriver.Field<ToolTip>(_viewer, "m_toolTip").GetToolTip(_viewer));

			// A double-click on the park's edge opens its form; its link pops up the office's number.
			MRect oPark = Feature("Streets", "LINCOLN PARK").GetExtents();
			// A point just inside the park's top edge, a fiftieth of its height below it.
			Point oEdge = Screen(new MPoint(oPark.centroid.x, oPark.top - oPark.height / 50));
			Cursor.Position = _viewer.PointToScreen(oEdge);
			string szFields = null, szPopup = null;
			// Runs inside the feature form's loop: it collects the field texts, then clicks the
			// link, which blocks in a message box. The Later set up just before the click reads
			// and closes that box.
			FormDriver.WhenShown<FtrForm>(delegate(FtrForm oForm)
			{
				Panel oArea = FormDriver.Field<Panel>(oForm, "ScrollArea");
				foreach (Control c in oArea.Controls)
					szFields += c.Text + "|";
				Later(delegate
				{
					foreach (Form oBox in Application.OpenForms)
						if (oBox.GetType().Name == "MessageBoxForm")
						{
							// The message box's text is read from its private msgbox_text field.
							szPopup = FormDriver.Field<string>(oBox, "msgbox_text");
							oBox.Close();
							break;
						}
					// Queued on a further tick, so the form closes after the link handler has
					// returned from its message box.
					Later(oForm.Close);
				});
				foreach (Control c in oArea.Controls)
					if (c.Text == "Park office")
						oForm.LinkClick(c, EventArgs.Empty);
			});
			Mouse("OnMouseDown", MouseButtons.Left, 2, oEdge);
			Assert.Contains("LINCOLN PARK|", szFields);
			Assert.Contains("Lincoln Park office: 555-0100", szPopup);

			// run starts a program, runwait waits for it to end.
			string szMarker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// The working directory is saved and put back in finally, so the command runs cannot
			// leave it changed for later tests.
			string szDirectory = Environment.CurrentDirectory;
			try
			{
				// runwait returns only after the shell's one-second sleep and the touch, so the
				// marker file must exist at once.
				Assert.True(_viewer.CmdProcessor.Do("runwait /bin/sh -c \"sleep 1; touch " + szMarker + "\""));
				Assert.True(File.Exists(szMarker));
				File.Delete(szMarker);
				Assert.True(_viewer.CmdProcessor.Do("run /bin/touch " + szMarker));
				// run returns without waiting, so the test polls up to 50 times at 100 ms each for
				// the marker.
				for (int i = 0; i < 50 && !File.Exists(szMarker); i++)
					Pump(100);
				Assert.True(File.Exists(szMarker));
			}
			finally
			{
				Environment.CurrentDirectory = szDirectory;
				File.Delete(szMarker);
			}
		}

		[Fact]
		public void IndexPicksAFeatureZoomsToItAndRemembersIt()
		{
			// Before a layer is chosen, the index grid takes the wheel, clicks and keys without effect.
			using (FtrGrid oGrid = new FtrGrid())
			{
				// A new FtrGrid with no layer set must take the wheel, a click and a key without
				// throwing.
				Raise(oGrid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 30, -120));
				Raise(oGrid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
				Raise(oGrid, "OnKeyDown", new KeyEventArgs(Keys.Down));
			}

			TMFtr oPark = Feature("Streets", "LINCOLN PARK");
			int iRow = -1;
			bool bPickedBefore = true;
			FormDriver.WhenShown<IndexForm>(delegate(IndexForm oForm)
			{
				// A feature picked in one layer is no longer picked once another layer is shown.
				TreeView oLayers = FormDriver.Field<TreeView>(oForm, "LList");
				// Choosing row 0 in the second layer and then switching to the third must clear
				// the pick, so GetSelection returns false.
				oLayers.SelectedNode = oLayers.Nodes[1];
				oForm.FGrid.CurrentRow = 0;
				oLayers.SelectedNode = oLayers.Nodes[2];
				int[] aiPicked;
				TMLayer oPicked;
				bPickedBefore = oForm.FGrid.GetSelection(out aiPicked, out oPicked);
				// The park's row is found by matching feature numbers in the grid's private set.
				// It is then made current, and OK zooms to it.
				TMFtrSet oRows = FormDriver.Field<TMFtrSet>(oForm.FGrid, "m_fset");
				for (int i = 0; i < oRows.Count; i++)
					if ((int)oRows.FtrNums[i] == oPark.FtrNum)
						iRow = i;
				oForm.FGrid.CurrentRow = iRow;
				FormDriver.Field<Button>(oForm, "OKButton").PerformClick();
			});
			_viewer.DoIndex();
			Assert.False(bPickedBefore);
			// The view must contain the park's centre and be less than three park widths across,
			// and exactly one lookup is recorded in the history.
			Assert.True(_viewer.View.mapRect.Contains(oPark.GetExtents().centroid));
			Assert.True(_viewer.View.mapRect.width < oPark.GetExtents().width * 3);
			Assert.Single(FormDriver.Field<ArrayList>(_viewer.lookupHistory, "m_items"));

			string szLayer = null;
			int iRemembered = -2;
			// Reopening the index must show the Streets layer again with the row picked last time.
			FormDriver.WhenShown<IndexForm>(delegate(IndexForm oForm)
			{
				szLayer = FormDriver.Field<TreeView>(oForm, "LList").SelectedNode.Text;
				iRemembered = oForm.FGrid.CurrentRow;
				oForm.Close();
			});
			_viewer.DoIndex();
			Assert.Equal("Streets", szLayer);
			Assert.Equal(iRow, iRemembered);
		}

		[Fact]
		public void LayerSettingsTurnALayerOffAndOnAgain()
		{
			MPoint oAerial = _viewer.Map.Layers["Aerials"].GetExtents().centroid;
			// Moved a quarter of the view's width left of the Aerials layer's centre, where the
			// first sample must differ from the background.
			oAerial.x -= _viewer.View.mapRect.width / 4;
			Color oDrawn = Pixel(oAerial);
			Assert.NotEqual(_viewer.Map.BackgroundColor.ToArgb(), oDrawn.ToArgb());

			// Turns the first layer row off, then on. The pixel must become the background colour,
			// then the colour seen before.
			foreach (bool bOn in new bool[] { false, true })
			{
				FormDriver.WhenShown<LayerSettingsForm>(delegate(LayerSettingsForm oForm)
				{
					rowEntry oRow = FormDriver.Field<LayerVisibilityControl>(oForm, "LaySet").m_rows[0];
					Raise(bOn ? oRow.on : oRow.off, "OnClick", EventArgs.Empty);
					FormDriver.Field<Button>(oForm, "CloseButton").PerformClick();
				});
				Click("LayerSettings");
				Assert.Equal(bOn ? oDrawn.ToArgb() : _viewer.Map.BackgroundColor.ToArgb(), Pixel(oAerial).ToArgb());
			}
		}

		[Fact]
		public void PickToolsRunThroughDoProcess()
		{
			Point oPoint = new Point(300, 200);
			// DoProcess blocks until the pick ends, so the mouse-up is queued first. The picked
			// point must equal ScreenToMap of the click.
			PickMPoint oPick = new PickMPoint(_viewer, Cursors.Cross);
			Later(delegate { Mouse("OnMouseUp", MouseButtons.Left, 1, oPoint); });
			Assert.True(_viewer.DoProcess(oPick));
			MPoint oExpected = _viewer.View.ScreenToMap(new SPoint(oPoint.X, oPoint.Y));
			Assert.Equal(oExpected.x, oPick.MPt.x);
			Assert.Equal(oExpected.y, oPick.MPt.y);

			// Zoom in by a rectangle (PickSRect, a third of the view across) centred where the mouse puts it.
			SRect oScreen = _viewer.View.scrRect;
			Point oAt = new Point(300, 250);
			MPoint oCentre = _viewer.View.ScreenToMap(new SPoint(oAt.X, oAt.Y));
			// The expected width is about a third of the view's map width. On an 800-pixel screen
			// the box is roughly 267 pixels, so a view 3000 units wide becomes about 1000 units.
			// The tolerance is a fiftieth of that.
			double dWidth = (oScreen.width - oScreen.width / 3 * 2) * _viewer.View.mapRect.width / oScreen.width;
			Later(delegate
			{
				Mouse("OnMouseMove", MouseButtons.None, 0, oAt);
				Mouse("OnMouseUp", MouseButtons.Left, 1, oAt);
			});
			Click("ZoomIn");
			AssertNear(oCentre.x, _viewer.View.mapRect.centroid.x, dWidth / 50);
			AssertNear(dWidth, _viewer.View.mapRect.width, dWidth / 50);

			// A left drag picks a rectangle (PickDynamicSRect) and zooms to it.
			MRect oDragged = _viewer.View.ScreenToMap(new SRect(new Rectangle(100, 100, 200, 150)));
			Later(delegate
			{
				Mouse("OnMouseMove", MouseButtons.Left, 0, new Point(300, 250));
				Mouse("OnMouseUp", MouseButtons.Left, 1, new Point(300, 250));
			});
			// This mouse-down starts the drag pick and blocks inside it. The queued move and
			// mouse-up at 300,250 finish it.
			Mouse("OnMouseDown", MouseButtons.Left, 1, new Point(100, 100));
			AssertNear(oDragged.centroid.x, _viewer.View.mapRect.centroid.x, oDragged.width / 50);
			AssertNear(oDragged.centroid.y, _viewer.View.mapRect.centroid.y, oDragged.height / 50);

			// A right drag pans (DynamicPan, from the first move): the point grabbed follows the mouse.
			MPoint oGrabbed = _viewer.View.ScreenToMap(new SPoint(410, 300));
			Mouse("OnMouseDown", MouseButtons.Right, 1, new Point(400, 300));
			Mouse("OnMouseMove", MouseButtons.Right, 0, new Point(410, 300));
			Mouse("OnMouseMove", MouseButtons.Right, 0, new Point(500, 350));
			Mouse("OnMouseUp", MouseButtons.Right, 1, new Point(500, 350));
			MPoint oNow = _viewer.View.ScreenToMap(new SPoint(500, 350));
			double dPixel = _viewer.View.mapRect.width / _viewer.View.scrRect.width;
			AssertNear(oGrabbed.x, oNow.x, dPixel * 2);
			AssertNear(oGrabbed.y, oNow.y, dPixel * 2);

			// A process that is done as soon as it starts is popped, and its result returned.
			Assert.True(_viewer.DoProcess(new DoneAtStart()));
			Assert.Empty(FormDriver.Field<ArrayList>(_viewer, "m_procs"));
		}

		/// <summary>
		/// A process that has done its work by the end of Start, as a tool that needs no input does.
		/// </summary>
		class DoneAtStart : TMProcess
		{
			public bool Finished { get; private set; }
			/// <summary>
			/// Mirrors Finished, so it is true once Start or Abort has run.
			/// </summary>
			public bool Success { get { return Finished; } }
			public string ProcID { get { return "DoneAtStart"; } }
			public TM5Viewer Owner { get; set; }
			public bool Start() { Finished = true; return true; }
			public bool Yield(TMProcess newProc) { return true; }
			public void Abort() { Finished = true; }
			public void Resume() { }
			public void Redraw() { }
			/// <summary>
			/// Every input handler returns false, so the process handles no mouse or key events.
			/// </summary>
			public bool MouseDown(MouseEventArgs e) { return false; }
			public bool MouseUp(MouseEventArgs e) { return false; }
			public bool MouseMove(MouseEventArgs e) { return false; }
			public bool MouseWheel(MouseEventArgs e) { return false; }
			public bool KeyDown(KeyEventArgs e) { return false; }
			public bool MouseHover() { return false; }
		}

		[Fact]
		public void CadLayerShowsAddedIconsDropsRemovedOnesAndZoomsToOne()
		{
			// Units are added by latitude and longitude, by street address, and by street
			// crossing, and each Add must report success.
			CadLayer oUnits = new CadLayer(_viewer, "Units", Samples, true);
			Assert.True(oUnits.Add("E5", "Engine 5", "fire.bmp", Color.Orange, 41.8770, -87.6240));
			Assert.True(oUnits.Add("M1", "Medic 1", "medic.bmp", Color.Red, "150 N MAIN ST"));
			Assert.True(oUnits.Add("P7", "Car 7", "police.bmp", Color.Blue, "N OAK AVE / W ELM ST"));
			Assert.True(oUnits.Add("X9", "Old unit", "fire.bmp", Color.Gray, 41.8830, -87.6330));
			TMLayer oLayer = _viewer.Map.Layers["Units"];
			Assert.Equal(Visibilities.On, _viewer.Map.Attributes["Units"].autoLabelVisibility);
			Assert.Equal(4, oLayer.SelectAllFtrs().Count);

			// P7, placed at a crossing, must lie within one map unit of the map's own location for
			// that intersection.
			MPoint oCrossing = _viewer.Map.GetPointLocationOf("N OAK AVE", "W ELM ST");
			MPoint oP7 = ((TMFtr)oLayer.SelectFtrs("ID='P7'")[0]).GetExtents().centroid;
			AssertNear(oCrossing.x, oP7.x, 1);
			AssertNear(oCrossing.y, oP7.y, 1);

			// The fire icon's black disc shows at X9; once removed, the map under it shows again.
			MPoint oX9 = _viewer.Map.Projection.LatLonToMap(new LLPoint(41.8830, -87.6330));
			// Sampled before removal so it can be compared with the pixel afterwards.
			Color oIcon = Pixel(oX9);
			Assert.True(oUnits.Remove("X9"));
			Assert.Equal(3, oLayer.SelectAllFtrs().Count);
			Assert.NotEqual(oIcon.ToArgb(), Pixel(oX9).ToArgb());

			// ZoomTo centres the view on P7 within a hundredth of the view's width and leaves it
			// narrower than the map's full extent.
			Assert.True(oUnits.ZoomTo("P7"));
			AssertNear(oP7.x, _viewer.View.mapRect.centroid.x, _viewer.View.mapRect.width / 100);
			Assert.True(_viewer.View.mapRect.width < _viewer.Map.MaxView.width);
		}
	}
}
