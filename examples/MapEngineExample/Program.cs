/*
 * Example for the map engine (011 DORRELIO.WelveNia, 002 DORRELIO.WelveNia.TM4): opens a layer
 * (.TML as a TM4Layer, .shp with its .dbf and .prj as a ShpLayer), prints its projection, fields,
 * features and entities, selects features by a filter, by rectangle, by nearness and by indexed
 * search, writes the layer as TML and as shapefiles, prints the TML file's profile and draws the
 * layer into a PNG. Usage: MapEngineExample.exe LAYER OUTPUT-FOLDER [FILTER]
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM4;

namespace MapEngineExample
{
	/// <summary>
	/// Opens one layer, picking the reader by file extension, and prints its projection, extents,
	/// fields, every feature and each feature's entities. It then runs four selections on the same
	/// layer: by the optional filter, by a rectangle from the extents, by nearness to the centroid,
	/// and by a prefix search in a sorted copy of all features. The layer is written as TML, and
	/// that file is reopened to print its chunk profile. It is then written as one shapefile for
	/// each entity kind it holds and drawn into an 800 by 600 PNG. All output files are named from
	/// the layer's file name without its extension.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("Usage: MapEngineExample.exe LAYER OUTPUT-FOLDER [FILTER]");
				return;
			}
			string szOutput = args[1];
			Directory.CreateDirectory(szOutput);
			// The extension test ignores case, so ".SHP" also opens a ShpLayer; every other
			// extension, or none, opens a TM4Layer.
			TM4Layer oLayer = Path.GetExtension(args[0]).ToLower() == ".shp" ? new ShpLayer(args[0]) : new TM4Layer(args[0]);
			string szName = Path.GetFileNameWithoutExtension(args[0]);

			TMProjection oProjection = oLayer.Projection;
			Console.WriteLine("Layer {0} ({1})", args[0], oLayer.DataFormat);
			Console.WriteLine("Projection: {0}, {1}, datum {2}, units {3} ({4} m), {5}", oProjection.Description,
				oProjection.ProjectionType, oProjection.Datum, oProjection.Units.Name, oProjection.Units.UnitFractionOfMeter, oProjection.GetSRSName());
			Console.WriteLine("  .prj: " + oProjection.ToPrjString());
			MRect oExtents = oLayer.GetExtents();
			// Each corner is printed in map units and as latitude/longitude through the layer's
			// projection.
			Console.WriteLine("Extents: {0}", Describe(oExtents.bottomLeft, oProjection) + " to " + Describe(oExtents.topRight, oProjection));

			Console.WriteLine("Fields:");
			foreach (TMFieldDef oDef in oLayer.GetFieldDefs())
				Console.WriteLine("  {0} ({1})", oDef.Name, oDef.DataType.Name);

			TMFtrSet oAll = oLayer.SelectAllFtrs();
			Console.WriteLine("Features ({0}):", oAll.Count);
			foreach (TMFtr oFtr in oAll)
			{
				Console.WriteLine("  " + Describe(oFtr));
				foreach (TMEnt oEnt in oLayer.SelectEnts(oFtr))
					Console.WriteLine("    " + Describe(oEnt, oProjection));
			}

			// The filter selection runs only when a third argument is given; otherwise it is
			// skipped without a line.
			if (args.Length > 2)
				PrintFeatures("Filter " + args[2], oLayer.SelectFtrs(args[2]));
			MRect oCentre = oExtents.Inflate(0.5);
			PrintFeatures("Rectangle " + Describe(oCentre.bottomLeft, oProjection) + " to " + Describe(oCentre.topRight, oProjection),
				oLayer.SelectFtrs(oLayer.SelectEnts(oCentre)));
			// The search limit starts as the diagonal of the extents.
			double dDistance = oProjection.GetDistance(oExtents.bottomLeft, oExtents.topRight);
			// The distance is passed by ref, so the value printed next is whatever
			// SelectClosestEnts leaves in it.
			TMEntSet oClosest = oLayer.SelectClosestEnts(oExtents.centroid, ref dDistance, false);
			PrintFeatures(string.Format("Nearest to the centre ({0:F1} m)", dDistance), oLayer.SelectFtrs(oClosest));
			// The index is sorted by the second field, or by the only one. Find matches the start of
			// each feature's second field, so a layer with one field is sorted but not searched.
			int iKey = oLayer.FieldCount > 1 ? 1 : 0;
			TMFtrSet oSorted = oLayer.SelectAllFtrs();
			oSorted.SortBy(oLayer.GetFieldDef(iKey).Name);
			// The last feature after the sort gives the key; its first three characters (fewer if
			// shorter) become the prefix, so "Maple" searches "Map" and "AB" searches "AB".
			string szFirst = Convert.ToString(((TMFtr)oSorted[oSorted.Count - 1])[iKey]);
			string szPrefix = szFirst.Substring(0, Math.Min(3, szFirst.Length));
			// -1 stands for "not searched" when the layer has a single field.
			int iFound = iKey > 0 ? oSorted.Find(szPrefix) : -1;
			Console.WriteLine("Index search \"{0}\" by {1}: position {2}, {3}", szPrefix, oLayer.GetFieldDef(iKey).Name, iFound,
				iKey == 0 ? "not searched (Find reads a second field)" : iFound < 0 ? "none" : Describe((TMFtr)oSorted[iFound]));

			// A shapefile's entities are copied into a TM4Layer, whose records the TML writer takes.
			string szTml = Path.Combine(szOutput, szName + ".TML");
			new TMLWriter().WriteToFile(oLayer is ShpLayer ? new TM4Layer(oLayer) : oLayer, szTml);
			Console.WriteLine("Wrote " + szTml);
			// The file just written is reopened so its profile reflects what is on disk; the using
			// block closes it before the shapefiles are written.
			using (BinaryReader oReader = new BinaryReader(File.OpenRead(szTml)))
			{
				TMLProfile oProfile = new TMLProfile(oReader);
				Console.WriteLine("Profile of {0} ({1} chunks):", szTml, oProfile.m_parts.Count);
				for (int i = 0; i < oProfile.m_parts.Count; i++)
					Console.WriteLine("  chunk {0} at {1}: {2} bytes, CRC {3}", i, oProfile.GetFileOffset(i), oProfile[i].m_size,
						BitConverter.ToString(oProfile[i].m_hash).Replace("-", ""));
			}

			WriteShapes(oLayer, oAll, szOutput, szName);

			Bitmap oBitmap = new Bitmap(800, 600);
			using (Graphics oGraphics = Graphics.FromImage(oBitmap))
			{
				oGraphics.Clear(Color.Black);
				MRect oView = oExtents.Inflate(1.1);
				TMLayerAttributes oAtts = new TMLayerAttributes(Color.Yellow);
				oAtts.dynAtts.fillColor = Color.DarkGreen;
				oAtts.fillStyle = FillStyles.Solid;
				oAtts.dynAtts.lineWidth = 2;
				oAtts.dataDirectory = "";		// rasters named by a layer lie beside its file
				// TMView pairs the projection and the enlarged map rectangle with the bitmap's
				// pixel rectangle, so the whole view fills the image.
				oLayer.Draw(oGraphics, new TMView(oProjection, new Rectangle(0, 0, oBitmap.Width, oBitmap.Height), oView), oAtts);
			}
			string szPng = Path.Combine(szOutput, szName + ".png");
			oBitmap.Save(szPng, ImageFormat.Png);
			Console.WriteLine("Drew " + szPng);
		}

		/// <summary>
		/// One shapefile for each kind of entity the layer holds, each read back to count its features.
		/// </summary>
		static void WriteShapes(TM4Layer oLayer, TMFtrSet oAll, string szOutput, string szName)
		{
			// Slot i of bKinds matches oTypes[i] below: Polyline, Area, Symbol and Label become
			// Polyline, Polygon, Point and Annotation shapefiles; other kinds, such as Link and
			// Image, get no file.
			bool[] bKinds = new bool[4];
			foreach (TMFtr oFtr in oAll)
				foreach (TMEnt oEnt in oLayer.SelectEnts(oFtr))
				{
					if (oEnt.EntType == EntTypes.Polyline) bKinds[0] = true;
					if (oEnt.EntType == EntTypes.Area) bKinds[1] = true;
					if (oEnt.EntType == EntTypes.Symbol) bKinds[2] = true;
					if (oEnt.EntType == EntTypes.Label) bKinds[3] = true;
				}
			ShapeTypes[] oTypes = { ShapeTypes.Polyline, ShapeTypes.Polygon, ShapeTypes.Point, ShapeTypes.Annotation };
			for (int i = 0; i < oTypes.Length; i++)
			{
				if (!bKinds[i])
					continue;
				string szShp = Path.Combine(szOutput, szName + "_" + oTypes[i].ToString().ToLower() + ".shp");
				new ShapeWriter().Write(oLayer, oTypes[i], szShp);
				// Reading each file back checks it with the same reader used for input .shp
				// layers.
				ShpLayer oBack = new ShpLayer(szShp);
				Console.WriteLine("Wrote {0} (.shx, .dbf, .prj): {1} features read back", szShp, oBack.SelectAllFtrs().Count);
			}
		}

		static void PrintFeatures(string szTitle, TMFtrSet oFtrs)
		{
			// A null set is printed as 0 features with no list.
			Console.WriteLine("{0}: {1} features", szTitle, oFtrs == null ? 0 : oFtrs.Count);
			if (oFtrs != null)
				foreach (TMFtr oFtr in oFtrs)
					Console.WriteLine("  " + Describe(oFtr));
		}

		static string Describe(TMFtr oFtr)
		{
			string szText = "#" + oFtr.FtrNum;
			// Fields are printed in the layer's field order as name=value pairs.
			for (int i = 0; i < oFtr.ParentLayer.FieldCount; i++)
				szText += " " + oFtr.ParentLayer.GetFieldDef(i).Name + "=" + oFtr[i];
			return szText;
		}

		static string Describe(MPoint oPoint, TMProjection oProjection)
		{
			LLPoint oLatLon = oProjection.MapToLatLon(oPoint);
			return string.Format("({0:F2}, {1:F2}) = {2:F5}/{3:F5}", oPoint.x, oPoint.y, oLatLon.lat, oLatLon.lon);
		}

		static string Describe(TMEnt oEnt, TMProjection oProjection)
		{
			// An entity without geometry is reported by kind alone, before any Geometry[...] is
			// read.
			if (oEnt.Geometry == null)
				return oEnt.EntType + " with no geometry";
			switch (oEnt.EntType)
			{
				case EntTypes.Polyline:
				case EntTypes.Area:
					// Geometry here is a list of point arrays (parts or rings), so the total is
					// the sum of their lengths: parts of 3 and 5 points give 8.
					int iPoints = 0;
					foreach (MPoint[] oPart in oEnt.Geometry)
						iPoints += oPart.Length;
					string szFirst = Describe(((MPoint[])oEnt.Geometry[0])[0], oProjection);
					if (oEnt.EntType == EntTypes.Polyline)
						return string.Format("Polyline: {0} parts, {1} points from {2}, {3:F1} m long", oEnt.Geometry.Length, iPoints, szFirst, oEnt.GetLength());
					return string.Format("Area: {0} rings, {1} points from {2}, {3:F0} square meters ({4:F2} acres)", oEnt.Geometry.Length, iPoints,
						szFirst, oEnt.GetArea(), DORRELIO.WelveNia.Area.SqMetersToAcres(oEnt.GetArea()));
				case EntTypes.Label:
					// For labels, Geometry holds the position, then height, angle and a fourth
					// item printed as it stands.
					return string.Format("Label at {0}, height {1}, angle {2}, {3}", Describe((MPoint)oEnt.Geometry[0], oProjection),
						oEnt.Geometry[1], oEnt.Geometry[2], oEnt.Geometry[3]);
				case EntTypes.Symbol:
					return string.Format("Symbol at {0}, angle {1}", Describe((MPoint)oEnt.Geometry[0], oProjection), oEnt.Geometry[1]);
				case EntTypes.Link:
					return string.Format("Link {0} \"{1}\": {2}", oEnt.Geometry[0], oEnt.Geometry[1], oEnt.Geometry[2]);
				case EntTypes.Image:
					MRect oBox = (MRect)oEnt.Geometry[0];
					return "Image in " + Describe(oBox.bottomLeft, oProjection) + " to " + Describe(oBox.topRight, oProjection);
			}
			// Only kinds not listed in the switch reach here, printed by name.
			return oEnt.EntType.ToString();
		}
	}
}
