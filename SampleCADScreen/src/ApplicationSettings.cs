/*
 * Stores the application's paths, the zoom range and the sync server and account, and reads and
 * writes them as one XML file with a fixed name. The constructor calls Clear, so a new object,
 * including one XmlSerializer builds before filling properties, starts with empty paths, a range
 * of 2000 and the placeholder sync server and account. Load and Save append the file name
 * straight to the given folder, so the folder must already end in a separator. Every failure in
 * Load and Save surfaces as SettingsAccessException.
 */
using System;
using System.IO;
using DORRELIO.Enterprise.Core;
using DORRELIO.Enterprise.Core.Exceptions;
using System.Xml.Serialization;

namespace SampleCADScreen
{
	public class ApplicationSettings
	{
		#region Attributes
		private const string FILENAME = "DORRELIO.SampleCAD.config";
		private string				_xmlLocation;
		private string				_currentGPSLocation;
		private string				_tm5MapFileLocation;
		private string				_tmProgramLocation;
		/// <summary>
		/// Read by the main form as the zoom range around the GPS fix.
		/// </summary>
		private int				_locatingRange;
		/// <summary>
		/// The sync server and account that Options > Update Application uses.
		/// </summary>
		private string				_syncURL;
		private string				_syncUserName;
		private string				_syncPassword;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor for the Application Settings.
		/// </summary>
		public ApplicationSettings()
		{
			Clear();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Clears the values of the attributes.
		/// </summary>
		public void Clear()
		{
			_xmlLocation = string.Empty;
			_currentGPSLocation = string.Empty;
			_tm5MapFileLocation = string.Empty;
			_tmProgramLocation = string.Empty;
			// A settings file without a LocatingRange element deserializes with this 2000, since
			// Clear runs in the constructor first.
			_locatingRange = 2000;
			_syncURL = "https://sync.example/syncservice/syncservice.asmx";
			_syncUserName = "YOUR_SYNC_USERNAME";
			_syncPassword = "YOUR_SYNC_PASSWORD";
		}

		/// <summary>
		/// Load the settings from the default file location.
		/// </summary>
		/// <returns>Setting object</returns>
		public static ApplicationSettings Load()
		{
			return Load(DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory(true));
		}

		/// <summary>
		/// Load the settings from the specified file location.
		/// </summary>
		/// <param name="pathToFile">Setting File Path</param>
		/// <returns>Setting Object</returns>
		public static ApplicationSettings Load(string pathToFile)
		{
			ApplicationSettings oSettings = null;
			XmlSerializer oSerializer;
			FileStream oStream = null;

			try
			{
				//Determine the different file paths
				oSerializer = null;
				string szFilePath = string.Empty;
				// No separator is added, so a folder C:\App\ gives C:\App\DORRELIO.SampleCAD.config.
				szFilePath = pathToFile + FILENAME;

				//Create object and file stream
				oSerializer = new XmlSerializer(typeof(ApplicationSettings));
				FileInfo oFile = new FileInfo(szFilePath);

				if (oFile.Exists)
				{
					oStream = new FileStream(szFilePath, FileMode.Open, FileAccess.Read);
					oSettings = (ApplicationSettings)oSerializer.Deserialize(oStream);
				}
				else
				{
					// A missing file is reported as an error rather than returning defaults; its
					// message reads "Unable to access Settings file.  Settings file does not
					// exist."
					throw new SettingsAccessException("Settings file does not exist.");
				}
			}
			catch (SettingsAccessException ex)
			{
				// Rethrown as is, so the missing-file exception is not wrapped again by the
				// general handler below.
				throw ex;
			}
			catch (Exception ex)
			{
				// Other failures, such as unreadable or malformed XML, are wrapped with the
				// original as inner exception.
				throw new SettingsAccessException("Error reading Settings from file.", ex);
			}
			finally
			{
				if (oStream != null)
				{
					oStream.Close();
				}
			}
			// Reached only after a successful deserialize, since every other path throws.
			return oSettings;
		}

		/// <summary>
		/// Save the settings to the default path
		/// </summary>
		/// <param name="settings">Setting object</param>
		public static void Save(ApplicationSettings settings)
		{
			Save(settings, DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory(true));
		}

		/// <summary>
		/// Save the settings to the specified file
		/// </summary>
		/// <param name="settings">Setting Object</param>
		/// <param name="pathToFile">Path to the Settings File</param>
		public static void Save(ApplicationSettings settings, string pathToFile)
		{
			XmlSerializer oSerializer;
			FileStream oStream = null;

			try
			{
				//Determine the different file paths
				string szFilePath = string.Empty;
				oSerializer = null;
				szFilePath = pathToFile + FILENAME;

				//Set object and stream to be in scope
				oSerializer = new XmlSerializer(typeof(ApplicationSettings));
				// FileMode.Create creates the file or overwrites an existing one.
				oStream = new FileStream(szFilePath, FileMode.Create, FileAccess.Write);

				//Serialize
				oSerializer.Serialize(oStream, settings);
			}
			catch (Exception ex)
			{
				throw new SettingsAccessException("Error writing Settings to file.", ex);
			}
			finally
			{
				if (oStream != null)
				{
					oStream.Close();
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the xml document.
		/// </summary>
		/// <value>The XML location.</value>
		public string XMLLocation
		{
			get { return _xmlLocation; }
			set { _xmlLocation = value; }
		}
		
		/// <summary>
		/// Gets or sets the default GPS location.
		/// </summary>
		/// <value>The current GPS location.</value>
		public string CurrentGPSLocation
		{
			get { return _currentGPSLocation; }
			set { _currentGPSLocation = value; }
		}

		/// <summary>
		/// Gets or sets the TM prgram location in the sample.
		/// </summary>
		/// <value>The TM program location.</value>
		public string TMProgramLocation
		{
			get { return _tmProgramLocation; }
			set { _tmProgramLocation = value; }
		}

		/// <summary>
		/// Gets or sets the TM5 map file location.
		/// </summary>
		/// <value>The TM5 map file location.</value>
		public string TM5MapFileLocation
		{
			get { return _tm5MapFileLocation; }
			set { _tm5MapFileLocation = value; }
		}

		/// <summary>
		/// Gets or sets the locating range to zoom to when looking for the incident.
		/// </summary>
		/// <value>The locating range.</value>
		public int LocatingRange
		{
			get { return _locatingRange; }
			set { _locatingRange = value; }
		}

		/// <summary>
		/// Gets or sets the address of the sync server that updates are fetched from.
		/// </summary>
		/// <value>The sync server URL.</value>
		public string SyncURL
		{
			get { return _syncURL; }
			set { _syncURL = value; }
		}

		/// <summary>
		/// Gets or sets the user name of the sync account (10 characters).
		/// </summary>
		/// <value>The sync user name.</value>
		public string SyncUserName
		{
			get { return _syncUserName; }
			set { _syncUserName = value; }
		}

		/// <summary>
		/// Gets or sets the password of the sync account (16 characters).
		/// </summary>
		/// <value>The sync password.</value>
		public string SyncPassword
		{
			get { return _syncPassword; }
			set { _syncPassword = value; }
		}
		#endregion
	}
}
