/*
 * Drives the sample CAD form and the dllFunctions library against a map program started from the
 * test assembly's folder. Results are checked in the program's request log, tm4dll.log, and in the
 * files written into a per-test temp folder. The constructor makes that folder with a GPSLocation
 * subfolder and deletes the log, so each test sees only its own requests. Dispose closes the map
 * program, removes the settings file and deletes the folder. The log and the settings file sit in
 * the shared assembly folder, so every test reads and deletes the same two files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DORRELIO.GarroRia.TM4.Interop.TM4Class;
using SampleCADScreen;
using Xunit;

namespace DORRELIO.Tests
{
	/// <summary>
	/// Retrieve by Map and the requests dllFunctions sends, through the stand-ins for the TM4 map
	/// program and its tm4dll.dll (stubs/tm4), which the build puts in this folder.
	/// </summary>
	public class RetrieveByMapTests : IDisposable
	{
		/// <summary>
		/// Folder ends with a separator, so file names are added by plain concatenation.
		/// </summary>
		static readonly string Folder = Path.GetDirectoryName(new Uri(typeof(dllFunctions).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;
		static readonly string SettingsFile = Folder + "DORRELIO.SampleCAD.config";
		static readonly string MapLog = Folder + "tm4dll.log";
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

		public RetrieveByMapTests()
		{
			Directory.CreateDirectory(_folder + "GPSLocation");
			File.Delete(MapLog);
		}

		public void Dispose()
		{
			// A fresh dllFunctions on a throwaway file closes the map program, so it does not
			// outlive the test.
			new dllFunctions(_folder + "close.gfe").CloseTM();
			File.Delete(SettingsFile);
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Starts the map program on a map in the test folder and waits until the library sees it.
		/// </summary>
		dllFunctions StartMap()
		{
			// The library is polled up to 50 times at 100 ms, about five seconds; a FunctionStatus
			// of 0 means it reached the program, and if that never happens a TimeoutException is
			// thrown.
			Process.Start(Folder + "tm4", _folder + "Base_County.tma");
			for (int i = 0; i < 50; i++)
			{
				dllFunctions oMap = new dllFunctions(_folder + "AVLFile.gfe");
				if (oMap.FunctionStatus == 0)
				{
					return oMap;
				}
				System.Threading.Thread.Sleep(100);
			}
			throw new TimeoutException("The map program did not start");
		}

		void WriteGpsFix(string latitude, string longitude)
		{
			// The values are written exactly as given, such as "41.8800", which lets the form's
			// shorter display be checked.
			File.WriteAllText(_folder + "GPSLocation" + Path.DirectorySeparatorChar + "DORRELIO.LocationFound.xml",
				"<LocationInformation><Latitude>" + latitude + "</Latitude><Longitude>" + longitude + "</Longitude></LocationInformation>");
		}

		[Fact]
		public void RetrieveByMapShowsAndSavesTheFixAndKeepsItWithoutAGpsFile()
		{
			ApplicationSettings oSettings = new ApplicationSettings();
			oSettings.XMLLocation = _folder;
			oSettings.CurrentGPSLocation = _folder + "GPSLocation";
			oSettings.TMProgramLocation = Folder + "tm4";
			oSettings.TM5MapFileLocation = _folder + "Base_County.tma";
			// The settings are saved to the config file before the form is created, and Dispose
			// deletes that file.
			ApplicationSettings.Save(oSettings);
			WriteGpsFix("41.8800", "-87.6300");

			using (wfMainForm oForm = new wfMainForm())
			{
				oForm.Show();
				Application.DoEvents();
				Button oButton = FormDriver.Field<Button>(oForm, "btnRetrieveXYByMapOnly");
				oButton.PerformClick();
				// "41.8800" is shown without trailing zeros, and the same values are saved in
				// XMLLocation and sent to the map as a circle command.
				Assert.Equal("41.88", FormDriver.Field<TextBox>(oForm, "txtLatitude").Text);
				Assert.Equal("-87.63", FormDriver.Field<TextBox>(oForm, "txtLongitude").Text);
				string szSaved = File.ReadAllText(_folder + "DORRELIO.LocationFound.xml");
				Assert.Contains("<Latitude>41.88</Latitude>", szSaved);
				Assert.Contains("<Longitude>-87.63</Longitude>", szSaved);
				Assert.Contains("circle \"GPS\" at -438150000,209400000 radius 10 feet", File.ReadAllText(MapLog));

				// With the GPS file gone and the latitude cleared, a second click still shows the
				// last location, so it is kept between picks.
				File.Delete(_folder + "GPSLocation" + Path.DirectorySeparatorChar + "DORRELIO.LocationFound.xml");
				FormDriver.Field<TextBox>(oForm, "txtLatitude").Text = "";
				oButton.PerformClick();
				Assert.Equal("41.88", FormDriver.Field<TextBox>(oForm, "txtLatitude").Text);
				Assert.Equal("-87.63", FormDriver.Field<TextBox>(oForm, "txtLongitude").Text);

				// A pick that fails, here as the map program has closed and does not start again,
				// leaves the location shown and saved as it was.
				new dllFunctions(_folder + "close.gfe").CloseTM();
				// Pointing the form's live settings at a program that exits at once keeps the map
				// from starting again.
				FormDriver.Field<ApplicationSettings>(oForm, "_settings").TMProgramLocation = "/bin/true";
				oButton.PerformClick();
				Assert.Equal("41.88", FormDriver.Field<TextBox>(oForm, "txtLatitude").Text);
				Assert.Contains("<Latitude>41.88</Latitude>", File.ReadAllText(_folder + "DORRELIO.LocationFound.xml"));
			}
		}

		[Fact]
		public void ZoomCommandsPutTheBoxInWestNorthEastSouthOrder()
		{
			dllFunctions oMap = StartMap();
			oMap.ZoomToFeature(100, 200, 10);
			oMap.ZoomToFeature(1000, 500, 2000, 1500, 50);
			oMap.ZoomToLocation(1000, 500, 2000, 1500);

			string szLog = File.ReadAllText(MapLog);
			// The three-argument call logs x+10, y-10, x-10, y+10. ZoomToLocation logs its fourth,
			// first, third and second arguments (1500,1000,2000,500), and the five-argument call
			// takes that order and adds its margin of 50 to the first and last and takes it from
			// the middle two, giving 1550,950,1950,550.
			Assert.Contains("\"ZoomTo 110,190,90,210\"", szLog);
			Assert.Contains("\"ZoomTo 1550,950,1950,550\"", szLog);
			Assert.Contains("\"ZoomTo 1500,1000,2000,500\"", szLog);
		}

		[Fact]
		public void OverlayCircleRecordsAreAppendedOrStartTheFileAfresh()
		{
			dllFunctions oMap = StartMap();
			string szOverlay = oMap.ProgramDirectory + Path.DirectorySeparatorChar + "c.olf";
			oMap.AppendOverlayCircle("GPS", -438150000, 209400000, 10, dllFunctions.UnitType.tmFeet, dllFunctions.FillType.tmHollow, 2, false);
			oMap.AppendOverlayCircle("Incident", 7, 8, 300, dllFunctions.UnitType.tmPixels, dllFunctions.FillType.tmFilled, 3, true);

			byte[] oRecords = File.ReadAllBytes(szOverlay);
			// Each circle record takes 64 bytes, so two appends give 128. The name is space-padded
			// to 32 bytes at offset 4, x and y sit at 40 and 44 and the radius at 48.
			Assert.Equal(128, oRecords.Length);
			Assert.Equal(new byte[] { 82, 1, 1, 0 }, new ArraySegment<byte>(oRecords, 0, 4));
			Assert.Equal("GPS".PadRight(32), System.Text.Encoding.ASCII.GetString(oRecords, 4, 32));
			Assert.Equal(1, BitConverter.ToInt32(oRecords, 36));
			Assert.Equal(-438150000, BitConverter.ToInt32(oRecords, 40));
			Assert.Equal(209400000, BitConverter.ToInt32(oRecords, 44));
			Assert.Equal(10, BitConverter.ToInt32(oRecords, 48));
			Assert.Equal(new byte[] { 0, 2, 0 }, new ArraySegment<byte>(oRecords, 56, 3));
			Assert.Equal(300, BitConverter.ToInt32(oRecords, 64 + 48));
			Assert.Equal(new byte[] { 1, 3, 1 }, new ArraySegment<byte>(oRecords, 64 + 56, 3));

			// With false as the last argument the file starts afresh and holds only this one
			// record.
			oMap.AppendOverlayCircle("Incident", 7, 8, 300, dllFunctions.UnitType.tmPixels, dllFunctions.FillType.tmFilled, 3, false);
			Assert.Equal(64, new FileInfo(szOverlay).Length);
		}

		[Fact]
		public void FeatureRecordsReachTheMapWithAllTheirFields()
		{
			dllFunctions oMap = StartMap();
			oMap.UpdateFeature(dllFunctions.UpdateAction.tmUpdateAnyway, 1, 2, 2, new string[] { "12", "Main" });
			oMap.CreateFeature(0, 1, 2, "7\0Oak\0");
			// An area given only its three points.
			Assert.Equal(0, oMap.AppendArea(1, 2, 0, 0, 3, new dllFunctions.udtShortPoints[3]));

			string szLog = File.ReadAllText(MapLog);
			// The field array reaches the map joined by '|'. The NUL-separated string also arrives
			// as 7|Oak, with its trailing NUL dropped.
			Assert.Contains("fields 2 record \"12|Main\"", szLog);
			Assert.Contains("fields 2 record \"7|Oak\"", szLog);
		}

		[Fact]
		public void AvlUnitsAreAddedReplacedAndRemovedInTheListAndTheFile()
		{
			dllFunctions oMap = StartMap();
			oMap.ConvertCoordinates(dllFunctions.CoordinateConversionTypes.tmLonLatToWelveNia, 0, 0, -87.63, 41.88);
			// The converted point is read back from X1 and Y1; the file check below shows -87.63
			// stored as -87630000.
			int iX = oMap.X1;
			int iY = oMap.Y1;
			oMap.AddAVLUnit("U1", 5, iX, iY, 255, "car.ico", "first");
			oMap.AddAVLUnit("U2", 6, iX, iY, 255, "truck.ico", "second");
			// Each unit takes 256 bytes in the AVL file.
			Assert.Equal(512, new FileInfo(_folder + "AVLFile.gfe").Length);

			// A session read reloads the list from the file.
			Assert.Equal(_folder + "Base_County.tma", oMap.CurrentMapDirectory + Path.DirectorySeparatorChar + oMap.CurrentMapName);
			// Adding U1 again replaces its record instead of adding one. Removing U2 returns true
			// once and false after that, which leaves one unit and a 256-byte file.
			oMap.AddAVLUnit("U1", 9, iX, iY, 65280, "fire_engine1.ico", "moved");
			Assert.True(oMap.RemoveAVLUnit("U2"));
			Assert.False(oMap.RemoveAVLUnit("U2"));
			Assert.Single(oMap.AVLUnits);
			Assert.Equal(256, new FileInfo(_folder + "AVLFile.gfe").Length);

			// A new instance reads the file, so these values prove the replaced record was
			// written, not just kept in memory.
			AVLItem oUnit = (AVLItem)new dllFunctions(_folder + "AVLFile.gfe").AVLUnits[0];
			Assert.Equal("U1", oUnit.ID);
			Assert.Equal(9, oUnit.Age);
			Assert.Equal(-87630000, oUnit.X);
			Assert.Equal(41880000, oUnit.Y);
			Assert.Equal(65280, oUnit.Color);
			// An icon name that fills its 16 chars comes back whole.
			Assert.Equal("fire_engine1.ico", oUnit.IconFile);
			Assert.Equal("moved", oUnit.Note);
		}
	}
}
