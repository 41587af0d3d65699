/*
 * Lets an operator pin an incident on a map and records the chosen point. On load it reads
 * ApplicationSettings; if loading throws, it builds defaults and saves them. The map button starts
 * the map program named in the settings and reads a GPS fix from an XML file into _gpsLatitude and
 * _gpsLongitude. It converts that fix to map coordinates, zooms to it and circles it, then has the
 * operator pick a point. That point's converted latitude and longitude are shown and saved through
 * LocationInformation. The menu can replace _settings with a dialog's result, or query a sync
 * server and install updates, exiting the process after an update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DORRELIO.GarroRia.TM4.Interop.TM4Class;
using DORRELIO.Enterprise.Core;
using ApplicationUpdate = DORRELIO.Enterprise.Sync.ApplicationUpdate;

namespace SampleCADScreen
{
	public partial class wfMainForm : Form
	{
		/// <summary>
		/// _gpsLatitude and _gpsLongitude stay 0 until ReadCurrentGPS finds a single-row file, and
		/// keep their last values when a later read finds none.
		/// </summary>
		double							_gpsLatitude;
		double							_gpsLongitude;
		ApplicationSettings				_settings;
		/// <summary>
		/// Created anew on each map button click, after the map program has been started.
		/// </summary>
		dllFunctions					_tm4;
		/// <summary>
		/// Last picked incident point; WriteXMLFile saves it when set and deletes the file when
		/// null.
		/// </summary>
		LocationInformation				_locationFound;


		public wfMainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Reads the current GPS location from the xml file in the CurrentGPSLocation folder.
		/// </summary>
		private void ReadCurrentGPS(bool useMap)
		{
			DataSet oDataSet;
			DataTable oDataTable;
			System.IO.FileInfo oFileInfo = new System.IO.FileInfo(System.IO.Path.Combine(_settings.CurrentGPSLocation, "DORRELIO.LocationFound.xml"));

			// A missing file is not an error; the stored fix is simply left as it was.
			if (oFileInfo.Exists)
			{
				oDataSet = new DataSet();
				oDataSet.ReadXml(oFileInfo.FullName);

				if ((oDataSet.Tables != null) && (oDataSet.Tables.Count > 0))
				{
					oDataTable = oDataSet.Tables[0];

					if ((oDataTable.Rows != null) && (oDataTable.Rows.Count == 1))
					{
						_gpsLatitude = Convert.ToDouble(oDataTable.Rows[0]["Latitude"]);
						_gpsLongitude = Convert.ToDouble(oDataTable.Rows[0]["Longitude"]);
					}
				}
			}
		}

		#region Updating Applications

		/// <summary>
		/// Used to udpate the application
		/// </summary>
		private void UpdateApplication()
		{
			ApplicationUpdate.Update oUpdate;
			ApplicationUpdate.Update.UpdateQueryResults oResults;

			// CheckForUpdates queries the server first; only when it reports a non-zero size is a
			// second, fully configured Update object built and queried again before installing.
			if (CheckForUpdates())
			{
				try
				{
					oUpdate = new ApplicationUpdate.Update();
					oResults = new ApplicationUpdate.Update.UpdateQueryResults();

					oUpdate.ApplicationToRun = "SampleCADScreen.exe";
					oUpdate.SyncUpdateName = "SyncUpdate.exe";
					oUpdate.OutputFolder = DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory();
					oUpdate.UserName = _settings.SyncUserName;
					oUpdate.Password = _settings.SyncPassword;
					oUpdate.Stealth = false;
					oUpdate.UseOpacity = false;

					//Setting text to display through the update...just a nice feature
					oUpdate.TextToDisplay.Download = "Downloading Sample Cad updates...";
					oUpdate.TextToDisplay.Connect = "Connecting to UDX to retrieve updates...";
					oUpdate.TextToDisplay.Commit = "Committing Sample Cad file updates...";
					oUpdate.TextToDisplay.Configure = "Searching for updated Sample Cad files...";
					oUpdate.TextToDisplay.Failure = "The update failed, check the log file for errors!";
					oUpdate.TextToDisplay.Launch = "Re-loading the Sample Cad...";
					oUpdate.TextToDisplay.Rollback = "Un-installing patch files due to an error...";
					oUpdate.SyncURL = _settings.SyncURL;
					oResults = oUpdate.QueryForUpdates();

					// PerformUpdate is followed by Environment.Exit(0), so nothing further in this
					// form runs once an update is installed.
					if (oResults.UpdateSize > 0)
					{
						oUpdate.PerformUpdate();

						System.Environment.Exit(0);
					}
					else
					{
						MessageBox.Show("No updates available at this time!", "Application Current");
					}
				}
				catch (Exception ee)
				{
					// Errors during the query or install are shown to the user and not rethrown.
					DisplayExceptionMessage(ee, "Update Program");
				}
			}
			else
			{
				MessageBox.Show("No updates available at this time!", "Application Current");
			}
		}

		/// <summary>
		/// Check if there are any updates from the update server.
		/// </summary>
		/// <returns>True if updates are available.</returns>
		private bool CheckForUpdates()
		{
			ApplicationUpdate.Update oUpdate = new ApplicationUpdate.Update();
			ApplicationUpdate.Update.UpdateQueryResults oResults = new ApplicationUpdate.Update.UpdateQueryResults();

			try
			{
				oUpdate.ApplicationToRun = "SampleCADScreen.exe";
				oUpdate.SyncUpdateName = "SyncUpdate.exe";
				oUpdate.OutputFolder = DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory();
				oUpdate.UserName = _settings.SyncUserName;
				oUpdate.Password = _settings.SyncPassword;
				oUpdate.SyncURL = _settings.SyncURL;

				oResults = oUpdate.QueryForUpdates();
			}
			catch (Exception ee)
			{
				// Sync settings the query refuses, or a server that can't be reached or refuses it,
				// are shown as the second query's errors are, and count as no update.
				DisplayExceptionMessage(ee, "Update Program");
				return false;
			}

			// Any update size above zero counts as available.
			if (oResults.UpdateSize > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion


		#region Taken from 2008

		public static void DisplayExceptionMessage(Exception ex, string functionName)
		{
			Exception oException = null;
			oException = ex;
			// Shows one message box per exception in the InnerException chain, outermost first; an
			// exception wrapping one inner exception gives two boxes.
			while (oException != null)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("There was an error encountered in the " + functionName + " procedure");
				sb.Append("\r\n\r\n");
				sb.Append("The error information is as follows:");
				sb.Append("\r\n\r\n");
				sb.Append("Error Message:");
				sb.Append("\r\n");
				sb.Append(oException.Message);
				sb.Append("\r\n\r\n");
				sb.Append("Stack Trace:");
				sb.Append("\r\n\r\n");
				sb.Append(oException.StackTrace);
				MessageBox.Show(sb.ToString(), "Exception Encountered!");
				if (oException.InnerException != null)
				{
					oException = oException.InnerException;
				}
				else
				{
					oException = null;
				}
			}
		}
		#endregion


		/// <summary>
		/// Writes the location information to the xml doc, if not delete the file if it exists
		/// </summary>
		/// <param name="fileLocation">file location</param>
		private void WriteXMLFile(string fileLocation)
		{
			// Saves a fresh copy holding only the coordinates; with no point found, any earlier
			// file in that folder is removed instead.
			if (_locationFound != null)
			{
				LocationInformation oLocation = new LocationInformation();
				oLocation.Latitude = _locationFound.Latitude;
				oLocation.Longitude = _locationFound.Longitude;
				LocationInformation.Save(oLocation, fileLocation);
			}
			else
			{
				LocationInformation.Delete(fileLocation);
			}
		}

		#region Events

		private void wfMainForm_Load(object sender, EventArgs e)
		{
			this.Top = 100;
			this.Left = 100;
			// The size for the designer's 6 x 13 font, grown as the controls were grown for the font
			// in use (Mono's is larger).
			this.Height = (int)(301 * CurrentAutoScaleDimensions.Height / 13);
			this.Width = (int)(456 * CurrentAutoScaleDimensions.Width / 6);

			try
			{
				_settings = ApplicationSettings.Load();
			}
			catch
			{
				// Any failure to load, including a missing file, falls back to these defaults,
				// which are written so the next start loads them.
				_settings = new ApplicationSettings();
				_settings.XMLLocation = DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory();
				_settings.CurrentGPSLocation = DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory(true) + @"GPSLocation";
				_settings.TMProgramLocation = @"C:\GarroRia\tm4.exe";
				_settings.TM5MapFileLocation = @"C:\GarroRia\County\Base_County.tma";

				ApplicationSettings.Save(_settings);
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnRetrieveXYByMapOnly_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process oProc = new System.Diagnostics.Process();
			System.Diagnostics.ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo(_settings.TMProgramLocation,
				_settings.TM5MapFileLocation);

			oProc.StartInfo = procStartInfo;
			oProc.Start();
			// Waits five seconds after starting the map program before the map calls below are
			// made.
			System.Threading.Thread.Sleep(5000);

			// Load TM Instance
			_tm4 = new dllFunctions();

			// Read the current GPS from file.
			ReadCurrentGPS(true);

			int iX = 0;
			int iY = 0;
			int X = 0;
			int Y = 0;
			double latitude = 0;
			double longitude = 0;

			_tm4.ConvertCoordinates(dllFunctions.CoordinateConversionTypes.tmLonLatToWelveNia, 0, 0,
				_gpsLongitude, _gpsLatitude);

			// If conversion fails, iX and iY stay 0, so the zoom and the GPS circle use the point
			// 0,0.
			if (_tm4.FunctionStatus == 0)
			{
				iX = _tm4.X1;
				iY = _tm4.Y1;
			}

			// LocatingRange is 2000 unless the settings file gives another value.
			_tm4.ZoomToFeature(iX, iY, _settings.LocatingRange);
			_tm4.AppendOverlayCircle("GPS", iX, iY, 10,
				dllFunctions.UnitType.tmFeet, dllFunctions.FillType.tmHollow, 2, false);

			_tm4.PickMapPoint(0, true, "Please select the point of the incident");

			// When picking fails or is cancelled, the shown and saved location stay as they were.
			if (_tm4.FunctionStatus == 0)
			{
				X = _tm4.X;
				Y = _tm4.Y;
			}
			else
			{
				return;
			}

			_tm4.ConvertCoordinates(dllFunctions.CoordinateConversionTypes.tmWelveNiaToLonLat, X, Y, 0, 0);

			// A failed conversion, too, leaves the shown and saved location as they were.
			if (_tm4.FunctionStatus == 0)
			{
				longitude = _tm4.XLongitude;
				latitude = _tm4.YLatitude;
			}
			else
			{
				return;
			}

			txtLatitude.Text = latitude.ToString();
			txtLongitude.Text = longitude.ToString();

			_tm4.AppendOverlayCircle("Incident", X, Y, 10, dllFunctions.UnitType.tmFeet,
				dllFunctions.FillType.tmHollow, 2, false);

			// _locationFound is always set just before WriteXMLFile here, so this path always
			// saves rather than deletes.
			_locationFound = new LocationInformation();
			_locationFound.Latitude = latitude;
			_locationFound.Longitude = longitude;
			WriteXMLFile(_settings.XMLLocation);
		}

		private void mnuOptions_ConfigureApplication_Click(object sender, EventArgs e)
		{
			wfConfigureApplication wfDialog = new wfConfigureApplication(_settings);
			// Only OK replaces _settings with the dialog's settings; No and any other result keep
			// the current ones.
			switch (wfDialog.ShowDialog(this))
			{
				case DialogResult.OK:
					_settings = wfDialog.AlteredSettings;
					break;
				case DialogResult.No:
					break;
				default:
					break;
			}
		}

		private void mnuOptions_UpdateApplication_Click(object sender, EventArgs e)
		{
			UpdateApplication();
		}

		#endregion		
	}
}
