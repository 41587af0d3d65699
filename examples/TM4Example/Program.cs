/*
 * Example for DORRELIO.GarroRia.TM4.Interop.TM4Class: drives the TM4 map program through one
 * dllFunctions, from before the program runs to CloseTM, and prints each call's result and
 * FunctionStatus. The point given (longitude, latitude) places the zoom box, the feature's
 * entities, the overlay circle and the AVL units.
 * Usage: TM4Example.exe MAPPROGRAM MAPFILE AVLFILE [LONGITUDE LATITUDE]
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

using DORRELIO.GarroRia.TM4.Interop.TM4Class;

namespace TM4Example
{
	/// <summary>
	/// Drives a running map program through one shared dllFunctions. First it starts the program
	/// and polls DetermineMapStatus until it stops reporting TMNotRunning or about five seconds
	/// pass. It then opens the map, converts the given longitude/latitude to map units, and uses
	/// that point for the zoom box, a new layer and feature with several entities, an overlay
	/// circle and two AVL units. Most calls are printed through Show together with the
	/// FunctionStatus they leave behind, and the AVL file is dumped before and after a unit is
	/// removed.
	/// </summary>
	class Program
	{
		static dllFunctions _map;

		static void Show(string szCall, object oResult)
		{
			// Show's arguments are evaluated before it runs, so the status printed is the one left
			// by the call that produced oResult.
			Console.WriteLine("{0}: {1} (status {2})", szCall, oResult ?? "null", _map.FunctionStatus);
		}

		/// <summary>
		/// DetermineMapStatus leaves FunctionStatus as it was: its answer is the status.
		/// </summary>
		static void ShowMapStatus(string szWhen, dllFunctions.MapStatus eStatus)
		{
			Console.WriteLine("DetermineMapStatus {0}: {1} ({2})", szWhen, eStatus, (int)eStatus);
		}

		/// <summary>
		/// The unit IDs in the AVL file, one 256-byte record each, the ID at bytes 2 to 11.
		/// </summary>
		static void ShowAvlFile(string szAvlFile)
		{
			byte[] oFile = File.ReadAllBytes(szAvlFile);
			Console.Write("  {0}: {1} bytes, units", szAvlFile, oFile.Length);
			// Only whole 256-byte records are read: a 600-byte file shows 2 units and ignores the
			// last 88 bytes.
			for (int i = 0; i + 256 <= oFile.Length; i += 256)
				Console.Write(" {0}", Encoding.ASCII.GetString(oFile, i + 2, 10).Split('\0')[0].Trim());
			Console.WriteLine();
		}

		static int Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.WriteLine("Usage: TM4Example.exe MAPPROGRAM MAPFILE AVLFILE [LONGITUDE LATITUDE]");
				return 1;
			}
			string szProgram = Path.GetFullPath(args[0]);
			string szMapFile = Path.GetFullPath(args[1]);
			string szAvlFile = Path.GetFullPath(args[2]);
			// Both coordinates must be given (five arguments); with only a longitude, both
			// defaults are used.
			double dLongitude = args.Length > 4 ? double.Parse(args[3], CultureInfo.InvariantCulture) : -87.63;
			double dLatitude = args.Length > 4 ? double.Parse(args[4], CultureInfo.InvariantCulture) : 41.88;

			_map = new dllFunctions(szAvlFile);
			ShowMapStatus("before the map program runs", _map.DetermineMapStatus());

			// As SampleCADScreen does: the map program with the map file as its argument.
			Process.Start(szProgram, szMapFile);
			dllFunctions.MapStatus eStatus = dllFunctions.MapStatus.TMNotRunning;
			// At most 50 polls, 100 ms apart; the status printed can still be TMNotRunning if the
			// program never came up.
			for (int i = 0; i < 50 && eStatus == dllFunctions.MapStatus.TMNotRunning; i++)
			{
				System.Threading.Thread.Sleep(100);
				eStatus = _map.DetermineMapStatus();
			}
			ShowMapStatus("after Process.Start", eStatus);

			_map.OpenMap(szMapFile);
			// OpenMap's result is not captured; the path is printed instead.
			Show("OpenMap", szMapFile);
			Show("CurrentMapName", _map.CurrentMapName);
			Show("CurrentMapDirectory", _map.CurrentMapDirectory);
			Show("NumberOfLayers", _map.NumberOfLayers);
			Show("ProgramDirectory", _map.ProgramDirectory);

			_map.ConvertCoordinates(dllFunctions.CoordinateConversionTypes.tmLonLatToWelveNia, 0, 0, dLongitude, dLatitude);
			// ConvertCoordinates leaves its result in X1 and Y1, which must be read before the
			// next conversion.
			int iX = _map.X1;
			int iY = _map.Y1;
			Show("ConvertCoordinates " + dLongitude.ToString(CultureInfo.InvariantCulture) + "," + dLatitude.ToString(CultureInfo.InvariantCulture), iX + "," + iY);
			// The box reaches 2000 map units on each side of the point, 4000 across.
			_map.ZoomToLocation(iY + 2000, iY - 2000, iX + 2000, iX - 2000);
			Show("ZoomToLocation", "2000 units around the point");
			Show("RunTMCommand Redraw", _map.RunTMCommand("Redraw"));

			Show("AppendLayer Incidents", _map.AppendLayer("Incidents", 2, new string[] { "INCIDENT", "STREET" }, new short[] { 8, 40 }));
			int iLayer = _map.LayerNumber;
			// The record string holds the two field values of the new layer, each ended by a NUL.
			Show("CreateFeature", _map.CreateFeature(0, iLayer, 2, "I-1001\0Main St\0"));
			// The new feature's number is read from FeatureNumber after CreateFeature.
			int iFeature = _map.FeatureNumber;
			Show("UpdateFeature", _map.UpdateFeature(dllFunctions.UpdateAction.tmUpdateAnyway, iLayer, iFeature, 2, new string[] { "I-1001", "Oak Ave" }));
			string[] oFields = _map.GetAllFields(iLayer, iFeature);
			Show("GetAllFields", oFields == null ? null : string.Join("|", oFields));
			Show("GetFieldValue STREET", _map.GetFieldValue(iLayer, iFeature, "STREET") + " value " + (_map.FieldValue ?? "none"));

			// Only the first two entries, matching the count of 2 passed below, are set; the rest
			// stay zero.
			dllFunctions.udtShortPoints[] oPoints = new dllFunctions.udtShortPoints[1012];
			oPoints[0].x = 500;
			oPoints[1].x = 500;
			oPoints[1].y = 500;
			Show("AppendPolyline", _map.AppendPolyline(iLayer, iFeature, iX, iY, 2, oPoints));
			Show("AppendSymbol", _map.AppendSymbol(iLayer, iFeature, iX, iY));
			Show("AppendLabel", _map.AppendLabel(iLayer, iFeature, iX, iY, 12, 0, 0));
			Show("AppendLink", _map.AppendLink(iLayer, iFeature, 0, "Incident I-1001", "notepad I-1001.txt"));

			_map.AppendOverlayCircle("Incident", iX, iY, 500, dllFunctions.UnitType.tmFeet, dllFunctions.FillType.tmHollow, 2, false);
			// FileInfo.Length throws if AppendOverlayCircle left no c.olf in the program
			// directory.
			Show("AppendOverlayCircle", "c.olf " + new FileInfo(Path.Combine(_map.ProgramDirectory, "c.olf")).Length + " bytes");

			Show("AddAVLUnit Medic1", _map.AddAVLUnit("Medic1", 3, iX, iY, 255, "medic.ico", "at the incident"));
			Show("AddAVLUnit Engine2", _map.AddAVLUnit("Engine2", 7, iX + 5000, iY, 65280, "engine.ico", "on the way"));
			ShowAvlFile(szAvlFile);
			UnitStatsItem[] oItems = _map.GetUnitStatItems();
			Show("GetUnitStatItems", oItems == null ? null : oItems.Length + " items");
			foreach (AVLItem oUnit in _map.AVLUnits)
				Console.WriteLine("  {0} age {1} at {2},{3} color {4} {5} \"{6}\"", oUnit.ID, oUnit.Age, oUnit.X, oUnit.Y, oUnit.Color, oUnit.IconFile, oUnit.Note);
			Show("RemoveAVLUnit Engine2", _map.RemoveAVLUnit("Engine2"));
			ShowAvlFile(szAvlFile);

			// The concatenation is evaluated left to right, so X and Y are read after FindAddress
			// has run.
			Show("FindAddress 1200 N Main St, Springfield", _map.FindAddress("1200", "N", "Springfield", "St", "Main") + " at " + _map.X + "," + _map.Y);
			Show("FindIntersection", _map.FindIntersection(iLayer, iFeature, iLayer, iFeature) + " at " + _map.X + "," + _map.Y);
			Show("PickRectangle", _map.PickRectangle(4, 3, "Drag a box around the incident") + " west " + _map.West + " north " + _map.North + " east " + _map.East + " south " + _map.South);
			Show("CloseTM", _map.CloseTM());
			return 0;
		}
	}
}
