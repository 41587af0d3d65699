/*
 * Runs the map engine end to end against sample layers kept in a data folder beside the test
 * assembly. It covers reading and writing TML and shapefile layers, filter expressions, spatial
 * and indexed selection, projections, geometry, drawing into a bitmap and the chunk profile of a
 * TML file. Each test instance makes its own temp folder in the constructor, and Dispose deletes
 * it, so written copies never touch the sample data. Contents turns a layer into one text line per
 * feature, and the round-trip tests compare those lines before and after writing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM4;
using Xunit;

namespace DORRELIO.Tests
{
	public class MapEngineTests : IDisposable
	{
		/// <summary>
		/// The folder comes from the assembly's CodeBase URI turned into a local path, so it sits
		/// next to the built test assembly and does not depend on the working directory.
		/// </summary>
		static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(MapEngineTests).Assembly.CodeBase).LocalPath), "data");
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own GUID-named folder.
		/// </summary>
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public MapEngineTests()
		{
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			// The recursive delete also removes every copy a test wrote.
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// The sample layer, opened as TMMap opens a .TML layer.
		/// </summary>
		static TM4Layer Streets()
		{
			return new TM4Layer(Path.Combine(DataFolder, "streets.TML"));
		}

		/// <summary>
		/// Each feature's fields and entities as text, in feature order.
		/// </summary>
		static List<string> Contents(TM4Layer oLayer)
		{
			// Each line holds the feature's trimmed fields joined by '|', then each entity's type
			// and geometry. Points are printed to one decimal, so round trips are compared only to
			// a tenth of a map unit, and any other geometry part is printed by its string form and
			// a comma.
			List<string> oLines = new List<string>();
			foreach (TMFtr oFtr in oLayer.SelectAllFtrs())
			{
				string szLine = "";
				for (int i = 0; i < oLayer.FieldCount; i++)
					szLine += Convert.ToString(oFtr[i]).Trim() + "|";
				foreach (TMEnt oEnt in oLayer.SelectEnts(oFtr))
				{
					szLine += " " + oEnt.EntType + ":";
					foreach (object oPart in oEnt.Geometry)
					{
						if (oPart is MPoint[])
							foreach (MPoint oPoint in (MPoint[])oPart)
								szLine += string.Format("({0:F1},{1:F1})", oPoint.x, oPoint.y);
						else if (oPart is MPoint)
							szLine += string.Format("({0:F1},{1:F1})", ((MPoint)oPart).x, ((MPoint)oPart).y);
						else
							szLine += oPart + ",";
					}
				}
				oLines.Add(szLine);
			}
			return oLines;
		}

		static List<string> Names(TMFtrSet oFtrs)
		{
			List<string> oNames = new List<string>();
			// The names come back in set order, and the tests compare them as ordered sequences.
			foreach (TMFtr oFtr in oFtrs)
				oNames.Add((string)oFtr["NAME"]);
			return oNames;
		}

		[Fact]
		public void TmlLayerWrittenBackReadsTheSame()
		{
			TM4Layer oLayer = Streets();
			List<string> oBefore = Contents(oLayer);
			// There are seven sample features: the fifth holds a Link entity, whose fields print
			// joined by commas, and the last two hold a label and a symbol, so the round trip
			// covers these entity kinds as well as plain geometry.
			Assert.Equal(7, oBefore.Count);
			Assert.Contains("Link:0,Park office,popup Lincoln Park office: 555-0100,", oBefore[4]);
			Assert.Contains("Label:", oBefore[5]);
			Assert.Contains("Symbol:", oBefore[6]);

			string szCopy = Path.Combine(_folder, "copy.TML");
			// The copy is read back through the same constructor and must give identical lines and
			// keep the layer name, the short label format and the projection.
			new TMLWriter().WriteToFile(oLayer, szCopy);
			TM4Layer oCopy = new TM4Layer(szCopy);
			Assert.Equal(oBefore, Contents(oCopy));
			Assert.Equal(oLayer.GetProperty("DefaultAttributes.LayerName"), oCopy.GetProperty("DefaultAttributes.LayerName"));
			Assert.Equal(oLayer.GetProperty("ShortLabelFormat"), oCopy.GetProperty("ShortLabelFormat"));
			Assert.True(oLayer.Projection.Equals(oCopy.Projection));
		}

		[Fact]
		public void ShapefileMadeElsewhereExportsAndReadsBackTheSame()
		{
			ShpLayer oRivers = new ShpLayer(Path.Combine(DataFolder, "rivers.shp"));
			List<string> oBefore = Contents(oRivers);
			Assert.Equal(3, oBefore.Count);
			// The third name has a non-ASCII letter, so this also tests the text of the attribute
			// file; splitting on "Polyline:" into two parts means that feature has exactly one
			// Polyline entity.
			Assert.StartsWith("Foss\u00e9 4|", oBefore[2]);
			Assert.Equal(2, oBefore[2].Split(new string[] { "Polyline:" }, StringSplitOptions.None).Length);
			Assert.Equal("EPSG:26916", oRivers.Projection.GetSRSName());

			string szCopy = Path.Combine(_folder, "rivers.shp");
			// Write returns true, and the .shx, .dbf and .prj files must appear beside the .shp.
			Assert.True(new ShapeWriter().Write(oRivers, ShapeTypes.Polyline, szCopy));
			foreach (string szExtension in new string[] { ".shx", ".dbf", ".prj" })
				Assert.True(File.Exists(Path.ChangeExtension(szCopy, szExtension)));
			ShpLayer oCopy = new ShpLayer(szCopy);
			Assert.Equal(oBefore, Contents(oCopy));
			Assert.True(oRivers.Projection.Equals(oCopy.Projection));

			// As TML (through a TM4Layer, as the example writes it), every part keeps its length;
			// long steps are split into shorter ones.
			string szTml = Path.Combine(_folder, "rivers.TML");
			new TMLWriter().WriteToFile(new TM4Layer(oRivers), szTml);
			TM4Layer oTml = new TM4Layer(szTml);
			TMFtrSet oFtrs = oTml.SelectAllFtrs();
			// Features are matched by position, so writing must keep feature order. Only the first
			// entity of each feature is compared, and lengths are rounded to whole units.
			for (int i = 0; i < oFtrs.Count; i++)
			{
				TMEnt oBefore1 = (TMEnt)oRivers.SelectEnts((TMFtr)oRivers.SelectAllFtrs()[i])[0];
				TMEnt oAfter = (TMEnt)oTml.SelectEnts((TMFtr)oFtrs[i])[0];
				Assert.Equal(oBefore1.Geometry.Length, oAfter.Geometry.Length);
				Assert.Equal(oBefore1.GetLength(), oAfter.GetLength(), 0);
			}
		}

		[Fact]
		public void FiltersFollowPrecedenceBracketsLikeAndComparisons()
		{
			TM4Layer oLayer = Streets();
			// AND binds tighter than OR, brackets first; LIKE takes % at either end.
			Assert.Equal(4, oLayer.SelectFtrs("KIND = 'Street' OR KIND = 'Park' AND NAME LIKE 'X%'").Count);
			Assert.Equal(0, oLayer.SelectFtrs("(KIND = 'Street' OR KIND = 'Park') AND NAME LIKE 'X%'").Count);
			Assert.Equal(new[] { "N MAIN ST", "W ELM ST" }, Names(oLayer.SelectFtrs("KIND = 'Street' AND (NAME LIKE '%MAIN%' OR NAME LIKE '%ELM%')")));
			Assert.Equal(new[] { "LINCOLN PARK" }, Names(oLayer.SelectFtrs("NAME LIKE '%PARK'")));
			// Backquotes name fields that contain spaces.
			Assert.Equal(new[] { "N OAK AVE", "W PINE ST" }, Names(oLayer.SelectFtrs("`LEFT FROM` >= 200")));
			Assert.Equal(new[] { "W PINE ST" }, Names(oLayer.SelectFtrs("`LEFT TO` > 299")));
			Assert.Equal(new[] { "N MAIN ST", "W ELM ST" }, Names(oLayer.SelectFtrs("`LEFT FROM` <> 0 AND `RIGHT TO` < 200")));
			Assert.Equal(4, oLayer.SelectFtrs("`LEFT TO` <= 99").Count);
			// A fractional literal against a whole-number field is not rounded first.
			Assert.Equal(new[] { "N OAK AVE", "W PINE ST" }, Names(oLayer.SelectFtrs("`LEFT TO` > 298.6")));
		}

		[Fact]
		public void SelectsByRectangleNearnessAndIndexedSearch()
		{
			TM4Layer oLayer = Streets();
			TMProjection oProjection = oLayer.Projection;
			// A small box around the Main and Elm crossing holds those two streets alone.
			MPoint oCrossing = oProjection.LatLonToMap(new LLPoint(41.878, -87.630));
			MRect oBox = new MRect();
			// Include grows the empty rectangle to cover both corners, giving a box 40 units
			// across around the crossing; the entities found in it are then mapped to their
			// features.
			oBox.Include(oProjection.GetOffsetPoint(oCrossing, -20, -20));
			oBox.Include(oProjection.GetOffsetPoint(oCrossing, 20, 20));
			Assert.Equal(new[] { "N MAIN ST", "W ELM ST" }, Names(oLayer.SelectFtrs(oLayer.SelectEnts(oBox))));

			// 30 m east of Main Street, Main is the nearest entity.
			double dDistance = 500;
			TMEntSet oNearest = oLayer.SelectClosestEnts(oProjection.GetOffsetPoint(oProjection.LatLonToMap(new LLPoint(41.8815, -87.630)), 30, 0), ref dDistance, false);
			Assert.Equal(new[] { "N MAIN ST" }, Names(oLayer.SelectFtrs(oNearest)));
			Assert.InRange(dDistance, 29, 31);

			TMFtrSet oIndex = oLayer.SelectAllFtrs();
			oIndex.SortBy("NAME");
			// Find matches a name prefix in the set sorted by NAME, regardless of case as "w p"
			// shows, and returns -1 when no name starts with the text.
			int iFound = oIndex.Find("w p");
			Assert.Equal("W PINE ST", ((TMFtr)oIndex[iFound])["NAME"]);
			Assert.Equal(-1, oIndex.Find("Q"));
		}

		[Fact]
		public void ProjectionsConvertBothWaysAndKeepTheirPrjText()
		{
			TMProjection[] oProjections = {
				TMProjection.FromSRS("EPSG:26971"),				// Illinois East, transverse Mercator
				TMProjection.FromName("3901", "feet"),			// South Carolina North, NAD27
				TMProjection.FromSRS("EPSG:32133"),				// South Carolina, Lambert
				TMProjection.FromSRS("EPSG:26916") };			// UTM zone 16
			foreach (TMProjection oProjection in oProjections)
			{
				// The origin of every zone lands on its false offsets.
				MPoint oOrigin = oProjection.LatLonToMap(LLPoint.FromRadians(oProjection.Lat0, oProjection.Lon0));
				// Map x and y are scaled by UnitFractionOfMeter before they are compared with the
				// false offsets, so the zone in feet also tests its unit conversion.
				Assert.InRange(oOrigin.x * oProjection.Units.UnitFractionOfMeter - oProjection.falseeasting, -0.01, 0.01);
				Assert.InRange(oOrigin.y * oProjection.Units.UnitFractionOfMeter - oProjection.falsenorthing, -0.01, 0.01);

				LLPoint oPlace = new LLPoint(41.88, -87.63);
				MPoint oMap = oProjection.LatLonToMap(oPlace);
				TMProjection oLatLon = TMProjection.DefaultProjection();
				// In the default projection a map point is (longitude, latitude), so the place
				// taken to map and back must land within 1 unit of (-87.63, 41.88).
				Assert.InRange(oLatLon.GetDistance(new MPoint(-87.63, 41.88), oLatLon.LatLonToMap(oProjection.MapToLatLon(oMap))), 0, 1);

				// The PRJ text must parse back to an equal projection with the same units. The SRS
				// name round trip is checked only for NAD83, as the NAD27 zone was built by name.
				TMProjection oRead = TMProjection.FromPrjString(oProjection.ToPrjString());
				Assert.Equal(oProjection.Units.Name, oRead.Units.Name);
				Assert.True(oProjection.Equals(oRead));
				if (oProjection.Datum == Datums.NAD83)
					Assert.Equal(oProjection.GetSRSName(), TMProjection.FromSRS(oProjection.GetSRSName()).GetSRSName());
			}
			Assert.Equal(Datums.NAD27, oProjections[1].Datum);
			Assert.Equal(ProjectionTypes.Lamberts, oProjections[2].ProjectionType);
			Assert.Equal(ProjectionTypes.LatLon, TMProjection.FromPrjString(TMProjection.DefaultProjection().ToPrjString()).ProjectionType);
			// An unsupported projection in PRJ text gives Unknown instead of throwing, while an
			// unknown EPSG code throws; Assert.Throws needs exactly Exception, not a subtype.
			Assert.Equal(ProjectionTypes.Unknown, TMProjection.FromPrjString("PROJCS[\"Albers\",PROJECTION[\"Albers_Conic_Equal_Area\"],UNIT[\"metre\",1]]").ProjectionType);
			Assert.Throws<Exception>(() => TMProjection.FromSRS("EPSG:99999"));
		}

		[Fact]
		public void GeometryIntersectsContainsAndMeasures()
		{
			TM4Layer oLayer = Streets();
			TMFtrSet oStreets = oLayer.SelectFtrs("NAME = 'N MAIN ST' OR NAME = 'W ELM ST'");
			// The first intersection point of the two streets, taken back to latitude and
			// longitude, must be the crossing to four decimals.
			MPoint[] oCrossing = Geom.GetIntersection((TMFtr)oStreets[0], (TMFtr)oStreets[1]);
			LLPoint oPlace = oLayer.Projection.MapToLatLon(oCrossing[0]);
			Assert.Equal(41.878, oPlace.lat, 4);
			Assert.Equal(-87.630, oPlace.lon, 4);

			// A 100 m square with a 10 m hole, in UTM meters.
			TMProjection oUtm = TMProjection.FromSRS("EPSG:26916");
			MPoint[] oOuter = { new MPoint(0, 0), new MPoint(100, 0), new MPoint(100, 100), new MPoint(0, 100), new MPoint(0, 0) };
			MPoint[] oHole = { new MPoint(40, 40), new MPoint(50, 40), new MPoint(50, 50), new MPoint(40, 50), new MPoint(40, 40) };
			// In UTM meters the 100 m square gives 10000 for area and 400 for length; the repeated
			// closing point adds the fourth side and nothing more.
			Assert.Equal(10000, Geom.CalculateArea(oOuter, oUtm), 6);
			Assert.Equal(400, Geom.CalculateLength(oOuter, oUtm), 6);
			// The first ring is the outer one and the second is a hole, so (45,45) inside the hole
			// counts as outside the area, as does (120,20) beyond the square.
			TMEnt oArea = TMEnt.MakeMultiRingArea(new System.Collections.ArrayList { oOuter, oHole });
			Assert.True(Geom.IsPointInArea(new MPoint(20, 20), oArea));
			Assert.False(Geom.IsPointInArea(new MPoint(45, 45), oArea));
			Assert.False(Geom.IsPointInArea(new MPoint(120, 20), oArea));
			// A line from the origin has the origin in its extents.
			MRect oLine = Geom.GetExtents(new MPoint[] { new MPoint(0, 0), new MPoint(100, 50) });
			Assert.Equal(0, oLine.left);
			// The width is right minus left, 100 - 0.
			Assert.Equal(100, oLine.width);

			TMFtr oPark = (TMFtr)oLayer.SelectFtrs("KIND = 'Park'")[0];
			// GetArea gives square meters, which are converted to acres here.
			double dAcres = DORRELIO.WelveNia.Area.SqMetersToAcres(oPark.GetArea());
			Assert.InRange(dAcres, 35.0, 35.5);
		}

		/// <summary>
		/// Draws a layer as TMMap draws its layers, on a bitmap of the layer's extents.
		/// </summary>
		static Bitmap Draw(TM4Layer oLayer, out TMView oView, string szLabelFormat = null)
		{
			// The view fits the layer's extents grown by 1.1, for a margin. Lines are yellow and 3
			// wide, areas are solid green, and the background is cleared to black, so any pixel
			// left undrawn reads black.
			Bitmap oBitmap = new Bitmap(400, 300);
			oView = new TMView(oLayer.Projection, new Rectangle(0, 0, 400, 300), oLayer.GetExtents().Inflate(1.1));
			TMLayerAttributes oAtts = new TMLayerAttributes(Color.Yellow);
			oAtts.dynAtts.fillColor = Color.Green;
			oAtts.fillStyle = FillStyles.Solid;
			oAtts.dynAtts.lineWidth = 3;
			oAtts.dataDirectory = "";
			oAtts.shortLabelFormat = szLabelFormat;
			using (Graphics oGraphics = Graphics.FromImage(oBitmap))
			{
				oGraphics.Clear(Color.Black);
				oLayer.Draw(oGraphics, oView, oAtts);
			}
			return oBitmap;
		}

		static Color Pixel(Bitmap oBitmap, TMView oView, TMProjection oProjection, double dLatitude, double dLongitude)
		{
			// Goes from latitude and longitude to map coordinates to a screen pixel; the chosen
			// places lie on features, so a 3-pixel line covers them.
			SPoint oPoint = oView.MapToScreen(oProjection.LatLonToMap(new LLPoint(dLatitude, dLongitude)));
			return oBitmap.GetPixel(oPoint.x, oPoint.y);
		}

		[Fact]
		public void DrawsLinesAreasAndRastersIntoABitmap()
		{
			TMView oView;
			TM4Layer oStreets = Streets();
			Bitmap oBitmap = Draw(oStreets, out oView);
			Assert.Equal(Color.Yellow.ToArgb(), Pixel(oBitmap, oView, oStreets.Projection, 41.8815, -87.630).ToArgb());	// Main Street
			Assert.Equal(Color.Green.ToArgb(), Pixel(oBitmap, oView, oStreets.Projection, 41.880, -87.626).ToArgb());	// inside the park
			Assert.Equal(Color.Black.ToArgb(), Pixel(oBitmap, oView, oStreets.Projection, 41.8765, -87.626).ToArgb());
			// A label format with an unclosed bracket draws, and so does the next draw.
			Draw(oStreets, out oView, "[NAME");
			oBitmap = Draw(oStreets, out oView);
			Assert.Equal(Color.Yellow.ToArgb(), Pixel(oBitmap, oView, oStreets.Projection, 41.8815, -87.630).ToArgb());
			// Attributes read from XML that has no link give a highlighter too.
			TMLayerAttributes oRead = (TMLayerAttributes)new System.Xml.Serialization.XmlSerializer(typeof(TMLayerAttributes)).Deserialize(new StringReader("<TMLayerAttributes />"));
			// The highlighter exists even without a link from the XML, and its line width is 5.
			Assert.Equal(5, oRead.getHighlighter().dynAtts.lineWidth);

			TM4Layer oRasters = new TM4Layer(Path.Combine(DataFolder, "rasters.TML"));
			oBitmap = Draw(oRasters, out oView);
			// Raster colors are checked by ranges, not exact values: grey means equal channels
			// above 50.
			Color oBmp = Pixel(oBitmap, oView, oRasters.Projection, 41.8795, -87.6335);
			Assert.True(oBmp.R == oBmp.G && oBmp.G == oBmp.B && oBmp.R > 50, oBmp.ToString());		// the grey checkerboard
			Color oTop = Pixel(oBitmap, oView, oRasters.Projection, 41.8835, -87.622);
			Color oBottom = Pixel(oBitmap, oView, oRasters.Projection, 41.8765, -87.622);
			Assert.True(oTop.B > 200 && oTop.R < 50, oTop.ToString());								// the TIFF's blue top
			Assert.True(oBottom.R > 200 && oBottom.G > 200 && oBottom.B < 50, oBottom.ToString());	// and yellow bottom
		}

		[Fact]
		public void ProfileChunksTrackChangedBytes()
		{
			string szCopy = Path.Combine(_folder, "streets.TML");
			// The file is copied so its bytes can be changed without touching the sample.
			File.Copy(Path.Combine(DataFolder, "streets.TML"), szCopy);
			TMLProfile oBefore = Profile(szCopy);
			// The offsets are running sums of the chunk sizes, and their total equals the file
			// length, so the chunks cover the file with no gap or overlap.
			Assert.True(oBefore.m_parts.Count > 3);
			int iTotal = 0;
			for (int i = 0; i < oBefore.m_parts.Count; i++)
			{
				Assert.Equal(iTotal, oBefore.GetFileOffset(i));
				iTotal += oBefore[i].m_size;
			}
			Assert.Equal(new FileInfo(szCopy).Length, iTotal);

			byte[] oBytes = File.ReadAllBytes(szCopy);
			// Flipping every bit of one byte, 10 bytes into chunk 1, must change only that chunk:
			// each other old chunk is still found at its own index.
			oBytes[oBefore.GetFileOffset(1) + 10] ^= 0xFF;
			File.WriteAllBytes(szCopy, oBytes);
			TMLProfile oAfter = Profile(szCopy);
			for (int i = 0; i < oBefore.m_parts.Count; i++)
				Assert.Equal(i != 1, oAfter.IndexOf(oBefore[i], i) == i);
		}

		static TMLProfile Profile(string szFile)
		{
			// The reader is disposed once the constructor returns, so the profile must read all it
			// needs while it is built.
			using (BinaryReader oReader = new BinaryReader(File.OpenRead(szFile)))
				return new TMLProfile(oReader);
		}
	}
}
