/*
 * Example for the TM5 map viewer (003 DORRELIO.WelveNia.TM5): a Form that hosts a TM5Viewer and
 * opens the .tma named on its command line, with the viewer's menu merged into its own. It makes
 * the calls that only a host makes: its "Pick Point" menu item runs PickMPoint through DoProcess and
 * shows the point picked, and --icons FILE adds a CadLayer of icons, one line each as
 * "id|description|icon|colour|location" (location: "latitude longitude", an address, or two streets
 * as "STREET / STREET"), removes those listed as "-id", and zooms to the last one added. The icons
 * are read from the folder of FILE.
 * Usage: TM5ViewerExample.exe MAP.tma [--icons FILE]
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM5;

namespace TM5ViewerExample
{
	class ViewerForm : Form
	{
		readonly TM5Viewer _viewer = new TM5Viewer();
		readonly string _map;
		readonly string _icons;
		CadLayer _units;

		public ViewerForm(string szMap, string szIcons)
		{
			_map = szMap;
			_icons = szIcons;
			Text = "TM5 viewer - " + Path.GetFileName(szMap);
			ClientSize = new Size(800, 600);
			MenuItem oPick = new MenuItem("Pick Point", new EventHandler(PickPoint));
			Menu = new MainMenu(new MenuItem[] { new MenuItem("Map", new MenuItem[] { oPick }) });
			// The viewer's own menu (File, Lookup, View, Setup) joins the form's.
			Menu.MergeMenu(_viewer.Menu);
			// The viewer fills the form before its map is opened, so the first view has the form's size.
			_viewer.Dock = DockStyle.Fill;
			Controls.Add(_viewer);
			_viewer.Map = new TMMap();
			_viewer.Open(_map);
			if (_icons != null)
				Load += new EventHandler(AddIcons);
		}

		void PickPoint(object sender, EventArgs e)
		{
			_viewer.Mes1("Click a point (right button cancels)");
			PickMPoint oPick = new PickMPoint(_viewer, Cursors.Cross);
			if (!_viewer.DoProcess(oPick))
			{
				_viewer.Mes1("No point picked");
				return;
			}
			LLPoint oLatLon = _viewer.Map.Projection.MapToLatLon(oPick.MPt);
			string szPoint = string.Format("Map {0:F2}, {1:F2}; latitude {2:F6}, longitude {3:F6}", oPick.MPt.x, oPick.MPt.y, oLatLon.lat, oLatLon.lon);
			// The status panel is too narrow for the whole line: it shows the latitude and longitude.
			_viewer.Mes1(string.Format("{0:F6}, {1:F6}", oLatLon.lat, oLatLon.lon));
			Console.WriteLine("Picked " + szPoint);
		}

		void AddIcons(object sender, EventArgs e)
		{
			_units = new CadLayer(_viewer, "Units", Path.GetDirectoryName(Path.GetFullPath(_icons)), true);
			System.Collections.Generic.List<string> oShown = new System.Collections.Generic.List<string>();
			foreach (string szLine in File.ReadAllLines(_icons))
			{
				if (szLine.Trim().Length == 0)
					continue;
				if (szLine.StartsWith("-"))
				{
					Console.WriteLine("Remove {0}: {1}", szLine.Substring(1), _units.Remove(szLine.Substring(1)));
					oShown.Remove(szLine.Substring(1));
					continue;
				}
				string[] oParts = szLine.Split('|');
				string[] oLatLon = oParts[4].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				double dLatitude, dLongitude;
				bool bAdded;
				if (oLatLon.Length == 2 && double.TryParse(oLatLon[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dLatitude)
					&& double.TryParse(oLatLon[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dLongitude))
					bAdded = _units.Add(oParts[0], oParts[1], oParts[2], Color.FromName(oParts[3]), dLatitude, dLongitude);
				else
					bAdded = _units.Add(oParts[0], oParts[1], oParts[2], Color.FromName(oParts[3]), oParts[4]);
				Console.WriteLine("Add {0} at {1}: {2}", oParts[0], oParts[4], bAdded);
				if (bAdded)
					oShown.Add(oParts[0]);
			}
			if (oShown.Count > 0)
				Console.WriteLine("Zoom to {0}: {1}", oShown[oShown.Count - 1], _units.ZoomTo(oShown[oShown.Count - 1]));
		}

		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: TM5ViewerExample.exe MAP.tma [--icons FILE]");
				return;
			}
			string szIcons = args.Length > 2 && args[1] == "--icons" ? args[2] : null;
			Application.Run(new ViewerForm(args[0], szIcons));
		}
	}
}
