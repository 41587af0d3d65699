/*
 * Tests the GPS adapters and their settings. The serial unit is driven end to end through the
 * GPSExample program, reading NMEA lines from a process that plays the receiver on a port path in
 * a temp folder. Other tests cover the Garmin USB unit reading position packets, the saved
 * settings files of both units, and the configuration dialog that edits a unit's parameters. The
 * serial and USB settings files in the adapters' output folder are deleted before and after each
 * test, and each test gets its own temp folder for ports, scripts and output, which Dispose
 * removes. The serial tests judge the example by its printed Fix and Status lines; the dialog
 * tests show the dialog modally and answer it through FormDriver.WhenShown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DORRELIO.Enterprise.Core.Configuration;
using DORRELIO.Enterprise.Core.Configuration.Presentation.WindowsForms;
using DORRELIO.GPS.Adapters;
using DORRELIO.GPS.Adapters.USB;
using DORRELIO.GPS.Core;
using DORRELIO.GPS.Core.Objects;
using Xunit;
using GPSSettingsAccessException = DORRELIO.GPS.Core.Exceptions.SettingsAccessException;
using SerialSettings = DORRELIO.GPS.Adapters.GPSSettings;
using USBSettings = DORRELIO.GPS.Adapters.USB.GPSSettings;

namespace DORRELIO.Tests
{
	public class GPSUnitTests : IDisposable
	{
		/// <summary>
		/// Folder of the Serial adapter's assembly, which also holds GPSExample.exe, the preload
		/// library and the default settings files; the trailing separator lets file names be
		/// appended directly.
		/// </summary>
		static readonly string OutputFolder = Path.GetDirectoryName(new Uri(typeof(Serial).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;
		/// <summary>
		/// A unique temp folder for each test instance, also with a trailing separator.
		/// </summary>
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

		public GPSUnitTests()
		{
			Directory.CreateDirectory(_folder);
			// With no saved file left, Load with no folder and the units' defaults, such as Com2
			// for a new Serial, behave as the tests expect.
			File.Delete(OutputFolder + "GPS.Serial.config");
			File.Delete(OutputFolder + "GPS.USB.config");
		}

		public void Dispose()
		{
			File.Delete(OutputFolder + "GPS.Serial.config");
			File.Delete(OutputFolder + "GPS.USB.config");
			// The recursive delete clears port links, scripts and the GPSLocation output together.
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Uses the same text for the internal and the public name.
		/// </summary>
		static DataProviderParameterType Parameter(DataProviderParameterDataType dataType, string name, string[] values, string[] options)
		{
			DataProviderParameterType oParameter = new DataProviderParameterType();
			oParameter.DataType = dataType;
			oParameter.ParameterName = name;
			oParameter.PublicName = name;
			oParameter.ParameterValues = values;
			oParameter.ParameterOptions = options;
			return oParameter;
		}

		/// <summary>
		/// Joins every value of the named parameter with commas, so multi-select values read as
		/// Tue,Wed; returns null when no parameter has that name.
		/// </summary>
		static string Value(DataProviderParameterTypeCollection parameters, string name)
		{
			foreach (DataProviderParameterType oParameter in parameters)
			{
				if (oParameter.ParameterName == name)
				{
					return string.Join(",", oParameter.ParameterValues);
				}
			}
			return null;
		}

		/// <summary>
		/// Reads the dialog's private options panel by reflection and keeps the panel's order, so
		/// index 0 is the first control of that type.
		/// </summary>
		static List<T> Controls<T>(ConfigurationDialog dialog) where T : Control
		{
			List<T> oList = new List<T>();
			foreach (Control oControl in FormDriver.Field<Panel>(dialog, "pnlOptions").Controls)
			{
				if (oControl is T)
				{
					oList.Add((T)oControl);
				}
			}
			return oList;
		}

		/// <summary>
		/// Waits for the receiver stand-in's port, then starts GPSExample serial on it, as the README
		/// does; its output lines are collected in lines.
		/// </summary>
		Process StartSerialExample(string szPort, List<string> lines)
		{
			// Waits at most about five seconds, 50 tries of 100 ms, for the port path to appear;
			// if it never does, the example still starts and the test fails on its output.
			for (int i = 0; i < 50 && !File.Exists(szPort); i++)
			{
				Thread.Sleep(100);
			}
			// Runs GPSExample under mono in serial mode, with the folder for its location file;
			// the paths are quoted in case they contain spaces.
			ProcessStartInfo oStart = new ProcessStartInfo("mono", "\"" + OutputFolder + "GPSExample.exe\" serial \"" + _folder + "GPSLocation\"");
			oStart.UseShellExecute = false;
			// Standard input is redirected because the tests end the example by writing a line to
			// it.
			oStart.RedirectStandardInput = true;
			oStart.RedirectStandardOutput = true;
			oStart.EnvironmentVariables["LD_PRELOAD"] = OutputFolder + "libptyshim.so";
			oStart.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process oExample = Process.Start(oStart);
			// Output arrives on another thread, so each add is locked on the list; a null Data
			// marks the end of the stream and is skipped.
			oExample.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (lines) { if (e.Data != null) lines.Add(e.Data); } };
			oExample.BeginOutputReadLine();
			return oExample;
		}

		[Fact]
		public void SerialUnitTurnsGGALinesIntoFixesAndTheLocationFile()
		{
			string szPort = _folder + "gps0";
			// Latitude is ddmm.mmmm, so 4152.8000 N gives 41 + 52.8/60 = 41.88, and 08737.8000 W
			// gives -(87 + 37.8/60) = -87.63.
			File.WriteAllLines(_folder + "positions.nmea", new string[] {
				"$GPGGA,151200.000,4152.8000,N,08737.8000,W,1,08,0.9,181.0,M,-34.0,M,,*63",
				"$GPGGA,151201.000,4153.1000,N,08738.2500,W,1,08,0.9,181.0,M,-34.0,M,,*6A" });
			SerialSettings oSettings = new SerialSettings();
			oSettings.ComPort = szPort;
			oSettings.BaudRate = 4800;
			// Saved to the default file, so the example, which takes no port argument, opens this
			// port path at 4800 baud.
			SerialSettings.Save(oSettings);

			string szStubs = OutputFolder;
			// Walks up one directory at a time from the output folder to the first one that
			// contains stubs.
			while (!Directory.Exists(szStubs + "stubs"))
			{
				szStubs = Path.GetDirectoryName(szStubs.TrimEnd(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar;
			}
			// The receiver script gets the port path it is to create and the NMEA file it is to
			// send.
			Process oReceiver = Process.Start(new ProcessStartInfo("sh", szStubs + "stubs/gps-serial/gps-serial.sh " + szPort + " " + _folder + "positions.nmea") { UseShellExecute = false });
			try
			{
				List<string> oLines = new List<string>();
				using (Process oExample = StartSerialExample(szPort, oLines))
				{
					// Polls for up to 20 seconds until two Fix lines have arrived.
					for (int i = 0; i < 200 && oLines.FindAll(l => l.StartsWith("Fix:")).Count < 2; i++)
					{
						Thread.Sleep(100);
					}
					// The receiver is unplugged while a line is awaited: the reader stops, and the
					// example still ends normally.
					oReceiver.Kill();
					// The pause lets the example meet the lost port before the input line tells it
					// to end.
					Thread.Sleep(1500);
					oExample.StandardInput.WriteLine();
					Assert.True(oExample.WaitForExit(10000));
					// WaitForExit with a timeout can return before redirected output is drained,
					// while the call with no argument waits for the asynchronous output too, so
					// oLines is complete before it is checked.
					oExample.WaitForExit();
					Assert.Equal(0, oExample.ExitCode);
				}

				// GGA sentences carry no speed, hence 0.0; the second fix is 41 + 53.1/60 = 41.885
				// and -(87 + 38.25/60) = -87.6375.
				Assert.Equal(new string[] {
					"Fix: latitude 41.880000, longitude -87.630000, speed 0.0 mph",
					"Fix: latitude 41.885000, longitude -87.637500, speed 0.0 mph" }, oLines.FindAll(l => l.StartsWith("Fix:")));
				Assert.Contains("Status: OpenButNoData", oLines);
				Assert.Contains("Status: OK", oLines);
				// The last status printed must be Closed, after the OpenButNoData and OK seen
				// earlier.
				Assert.Equal("Status: Closed", oLines[oLines.Count - 1]);

				DataSet oDataSet = new DataSet();
				oDataSet.ReadXml(_folder + "GPSLocation" + Path.DirectorySeparatorChar + "DORRELIO.LocationFound.xml");
				// The first row read holds the second fix, not the first.
				Assert.Equal(41.885, Convert.ToDouble(oDataSet.Tables[0].Rows[0]["Latitude"]), 6);
				Assert.Equal(-87.6375, Convert.ToDouble(oDataSet.Tables[0].Rows[0]["Longitude"]), 6);
			}
			finally
			{
				// The receiver is killed on failure paths too, so it does not keep the port open.
				if (!oReceiver.HasExited)
				{
					oReceiver.Kill();
				}
			}
		}

		/// <summary>
		/// A receiver that sends one line and then falls silent, with its port still open: the read
		/// gives up, the silent port is closed and opened again, and the example still ends.
		/// </summary>
		[Fact]
		public void SerialReceiverThatFallsSilentIsClosedAndOpenedAgain()
		{
			string szPort = _folder + "gps1";
			// The script sends one GGA line after a second, then stays silent for a minute without
			// closing.
			File.WriteAllText(_folder + "silent.sh", "sleep 1; printf '%s\\r\\n' '$GPGGA,151200.000,4152.8000,N,08737.8000,W,1,08,0.9,181.0,M,-34.0,M,,*63'; sleep 60");
			SerialSettings oSettings = new SerialSettings();
			oSettings.ComPort = szPort;
			oSettings.BaudRate = 4800;
			SerialSettings.Save(oSettings);
			// socat creates a pty linked at the port path and runs the script on its other end.
			Process oReceiver = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,wait-slave,link=" + szPort + " \"EXEC:sh " + _folder + "silent.sh\"") { UseShellExecute = false });
			Process oExample = null;
			try
			{
				List<string> oLines = new List<string>();
				oExample = StartSerialExample(szPort, oLines);
				bool bClosedAfterFix = false;
				// Polls for up to 15 seconds for a Closed status after the first OK, which shows
				// that the port was given up on after data had arrived; the lock guards against
				// output callbacks adding lines at the same time.
				for (int i = 0; i < 150 && !bClosedAfterFix; i++)
				{
					Thread.Sleep(100);
					lock (oLines)
					{
						int iFix = oLines.IndexOf("Status: OK");
						bClosedAfterFix = iFix >= 0 && oLines.IndexOf("Status: Closed", iFix) > iFix;
					}
				}
				// The line is sent whether or not the close was seen, so the example can end
				// before the assertions run.
				oExample.StandardInput.WriteLine();

				Assert.True(bClosedAfterFix);
				Assert.True(oExample.WaitForExit(10000));
			}
			finally
			{
				if (oExample != null && !oExample.HasExited)
				{
					oExample.Kill();
				}
				if (!oReceiver.HasExited)
				{
					oReceiver.Kill();
				}
			}
		}

		[Fact]
		public void SerialPortThatCannotBeOpenedEndsInClosedStatus()
		{
			List<GPSStatus> oStatuses = new List<GPSStatus>();
			Serial oUnit = new Serial(_folder + "no-such-port", 4800);
			oUnit.StatusChanged += delegate(StatusChangedEventArguments e) { lock (oStatuses) { oStatuses.Add(e.CurrentStatus); } };
			// The port path does not exist, so the unit never gets past Closed during the 2.5
			// seconds it is given.
			oUnit.Open();
			Thread.Sleep(2500);
			oUnit.Close();

			// The constructor deleted the settings file, so the port found here was saved while
			// the unit was created or opened.
			Assert.Equal(_folder + "no-such-port", SerialSettings.Load().ComPort);
			// Every reported status must be Closed, and NotEmpty rules out an empty list passing
			// Assert.All.
			Assert.All(oStatuses, s => Assert.Equal(GPSStatus.Closed, s));
			Assert.NotEmpty(oStatuses);
		}

		[Fact]
		public void GarminUnitTurnsPVTPacketsWithAFixIntoFixes()
		{
			File.WriteAllText(_folder + "track.txt", "# one point, then the stand-in sends packets without a fix\n41.88 -87.63 3 4 0\n");
			// The track file is named through an environment variable of the whole test process.
			Environment.SetEnvironmentVariable("GARMIN_USB_TRACK", _folder + "track.txt");
			List<LocationFix> oFixes = new List<LocationFix>();
			GARMIN oUnit = new GARMIN();
			oUnit.PositionReceived += delegate(PositionReceivedEventArguments e) { lock (oFixes) { oFixes.Add(e.Location); } };
			oUnit.Open();
			// Waits up to 10 seconds for the first fix, then 2.5 seconds more while packets
			// without a fix arrive; Single then checks that those packets raised no event.
			for (int i = 0; i < 100 && oFixes.Count == 0; i++)
			{
				Thread.Sleep(100);
			}
			Thread.Sleep(2500);
			oUnit.Close();

			Assert.Single(oFixes);
			Assert.Equal(41.88, oFixes[0].Latitude, 6);
			Assert.Equal(-87.63, oFixes[0].Longitude, 6);
			// 5 times 2.2369 converts metres per second to miles per hour; 5 matches the length of
			// the 3 and 4 on the track line.
			Assert.Equal(5 * 2.2369, oFixes[0].Speed, 4);
			Assert.Equal(1, oUnit.ProductInfo.ProductNumber);
			Assert.Equal(100, oUnit.ProductInfo.SoftwareVersion);
			Assert.Equal("USB GPS stand-in (stubs/garmin-usb)", oUnit.ProductInfo.ProductDescription[0]);
			// The constructor deleted the USB settings file, so this GUID was saved by the unit
			// itself.
			Assert.Equal(new Guid("2C9C45C2-8E7D-4C08-A12D-816BBAE722C0"), USBSettings.Load().DeviceID);
		}

		[Fact]
		public void SerialSettingsLoadSaveAndConfiguration()
		{
			SerialSettings oSettings = new SerialSettings();
			oSettings.ComPort = "/dev/ttyS1";
			oSettings.BaudRate = 9600;
			SerialSettings.Save(oSettings, _folder);
			Assert.Equal("/dev/ttyS1", SerialSettings.Load(_folder).ComPort);
			Assert.Equal(9600, SerialSettings.Load(_folder).BaudRate);
			// A missing file throws with no inner exception, while the truncated XML below fails
			// with the parse error as its inner exception.
			Assert.Null(Assert.Throws<GPSSettingsAccessException>(() => SerialSettings.Load(_folder + "none" + Path.DirectorySeparatorChar)).InnerException);
			File.WriteAllText(_folder + "GPS.Serial.config", "<GPSSettings><BaudRate>x");
			Assert.NotNull(Assert.Throws<GPSSettingsAccessException>(() => SerialSettings.Load(_folder)).InnerException);

			Serial oUnit = new Serial();
			// With no settings file, a new Serial reports Com2 as its port.
			Assert.Equal("Com2", Value(oUnit.GetCurrentConfiguration(), "ComPort"));
			DataProviderParameterTypeCollection oParameters = new DataProviderParameterTypeCollection();
			oParameters.Add(Parameter(DataProviderParameterDataType.Text, "ComPort", new string[] { "/dev/ttyUSB0" }, null));
			oParameters.Add(Parameter(DataProviderParameterDataType.Text, "BaudRate", new string[] { "9600" }, null));
			// Parameters are matched by name, and the values are saved to the default file at
			// once.
			oUnit.SetCurrentConfiguration(oParameters);
			Assert.Equal("/dev/ttyUSB0", SerialSettings.Load().ComPort);
			// BaudRate is reported back as text, although it is stored as a number.
			Assert.Equal("9600", Value(oUnit.GetCurrentConfiguration(), "BaudRate"));
		}

		[Fact]
		public void USBSettingsLoadSaveAndConfiguration()
		{
			Guid oClass = Guid.NewGuid();
			USBSettings oSettings = new USBSettings();
			oSettings.DeviceID = oClass;
			USBSettings.Save(oSettings, _folder);
			Assert.Equal(oClass, USBSettings.Load(_folder).DeviceID);
			Assert.Null(Assert.Throws<GPSSettingsAccessException>(() => USBSettings.Load(_folder + "none" + Path.DirectorySeparatorChar)).InnerException);
			File.WriteAllText(_folder + "GPS.USB.config", "<GPSSettings><DeviceID>x</DeviceID></GPSSettings>");
			Assert.NotNull(Assert.Throws<GPSSettingsAccessException>(() => USBSettings.Load(_folder)).InnerException);

			GARMIN oUnit = new GARMIN();
			// With no settings file, a new GARMIN reports the GUID asserted in the Garmin test, in
			// lowercase text.
			Assert.Equal("2c9c45c2-8e7d-4c08-a12d-816bbae722c0", Value(oUnit.GetCurrentConfiguration(), "DeviceID"));
			DataProviderParameterTypeCollection oParameters = new DataProviderParameterTypeCollection();
			oParameters.Add(Parameter(DataProviderParameterDataType.Text, "DeviceID", new string[] { oClass.ToString() }, null));
			// The DeviceID text is parsed into a GUID, saved, and reported back in Guid.ToString
			// form.
			oUnit.SetCurrentConfiguration(oParameters);
			Assert.Equal(oClass, USBSettings.Load().DeviceID);
			Assert.Equal(oClass.ToString(), Value(oUnit.GetCurrentConfiguration(), "DeviceID"));
		}

		[Fact]
		public void ConfigurationDialogSaveAppliesTheEditedUnitParameters()
		{
			Serial oUnit = new Serial();
			using (ConfigurationDialog oDialog = new ConfigurationDialog())
			{
				oDialog.AvailableParameters = oUnit.GetCurrentConfiguration();
				// The timer fires inside ShowDialog's message loop; text boxes 0 and 1 are the
				// port and the baud rate, in the unit's parameter order.
				FormDriver.WhenShown<ConfigurationDialog>(delegate(ConfigurationDialog oShown)
				{
					List<TextBox> oBoxes = Controls<TextBox>(oShown);
					Assert.Equal("Com2", oBoxes[0].Text);
					oBoxes[0].Text = "/dev/ttyUSB1";
					oBoxes[1].Text = "9600";
					FormDriver.Field<Button>(oShown, "btnSave").PerformClick();
				});
				// ShowDialog returns once Save has closed the dialog.
				oDialog.ShowDialog();
				Assert.True(oDialog.ApplyChanges);
				// AvailableParameters now holds the edited text, which the unit saves; the baud
				// text 9600 comes back as a number.
				oUnit.SetCurrentConfiguration(oDialog.AvailableParameters);
			}
			Assert.Equal("/dev/ttyUSB1", SerialSettings.Load().ComPort);
			Assert.Equal(9600, SerialSettings.Load().BaudRate);
		}

		[Fact]
		public void ConfigurationDialogReadsEachKindOfRowBackAndCancelDoesNotApply()
		{
			DataProviderParameterTypeCollection oParameters = new DataProviderParameterTypeCollection();
			oParameters.Add(Parameter(DataProviderParameterDataType.FilePath, "Log", new string[] { "/var/log/a" }, null));
			oParameters.Add(Parameter(DataProviderParameterDataType.Hidden, "Key", new string[] { "k1" }, null));
			oParameters.Add(Parameter(DataProviderParameterDataType.MultiSelect, "Days", new string[] { "Tue" }, new string[] { "Mon", "Tue", "Wed" }));
			oParameters.Add(Parameter(DataProviderParameterDataType.Boolean, "Enabled", new string[] { "false" }, null));
			oParameters.Add(Parameter(DataProviderParameterDataType.SingleSelect, "Rate", new string[] { "4800" }, new string[] { "4800", "9600" }));
			// One row of each kind: FilePath and Password get text boxes, each MultiSelect option
			// and the Boolean get check boxes, SingleSelect gets a combo box, and Hidden gets no
			// text box.
			oParameters.Add(Parameter(DataProviderParameterDataType.Password, "Pin", new string[] { "1234" }, null));
			using (ConfigurationDialog oDialog = new ConfigurationDialog())
			{
				oDialog.AvailableParameters = oParameters;
				FormDriver.WhenShown<ConfigurationDialog>(delegate(ConfigurationDialog oShown)
				{
					// Text box 0 is the file path and text box 1 is the password, because the
					// hidden row adds no text box between them.
					Controls<TextBox>(oShown)[0].Text = "/var/log/b";
					Controls<TextBox>(oShown)[1].Text = "4321";
					// Check boxes 0 to 2 are Mon, Tue and Wed, with Tue already checked from its
					// value, and 3 is the Boolean; checking Wed makes the values Tue,Wed.
					List<CheckBox> oChecks = Controls<CheckBox>(oShown);
					Assert.True(oChecks[1].Checked);
					oChecks[2].Checked = true;
					oChecks[3].Checked = true;
					// Index 1 selects the second option, 9600.
					Controls<ComboBox>(oShown)[0].SelectedIndex = 1;
					FormDriver.Field<Button>(oShown, "btnSave").PerformClick();
				});
				oDialog.ShowDialog();
				Assert.True(oDialog.ApplyChanges);
				Assert.Equal("/var/log/b", Value(oDialog.AvailableParameters, "Log"));
				// The hidden value passes through unchanged.
				Assert.Equal("k1", Value(oDialog.AvailableParameters, "Key"));
				Assert.Equal("Tue,Wed", Value(oDialog.AvailableParameters, "Days"));
				Assert.Equal("True", Value(oDialog.AvailableParameters, "Enabled"));
				Assert.Equal("9600", Value(oDialog.AvailableParameters, "Rate"));
				Assert.Equal("4321", Value(oDialog.AvailableParameters, "Pin"));
			}

			using (ConfigurationDialog oDialog = new ConfigurationDialog())
			{
				oDialog.AvailableParameters = oParameters;
				FormDriver.WhenShown<ConfigurationDialog>(delegate(ConfigurationDialog oShown)
				{
					FormDriver.Field<Button>(oShown, "btnCancel").PerformClick();
				});
				oDialog.ShowDialog();
				// Cancel closes the dialog with ApplyChanges false.
				Assert.False(oDialog.ApplyChanges);
			}

			DataProviderParameterTypeCollection oHidden = new DataProviderParameterTypeCollection();
			oHidden.Add(Parameter(DataProviderParameterDataType.Hidden, "Key", new string[] { "k1" }, null));
			using (ConfigurationDialog oDialog = new ConfigurationDialog())
			{
				oDialog.AvailableParameters = oHidden;
				// With only hidden parameters there is nothing to show, and ApplyChanges is
				// already true without the dialog being shown.
				Assert.False(oDialog.HasVisibleParameters);
				Assert.True(oDialog.ApplyChanges);
			}
		}
	}
}
