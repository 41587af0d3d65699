/*
 * Stores a serial GPS receiver's port name and baud rate and reads or writes them as XML in a file
 * with a fixed name. Load and Save append that file name to a directory, which defaults to the
 * executable's directory. Both close the stream in every case and report any failure as
 * SettingsAccessException.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using DORRELIO.GPS.Core;
using DORRELIO.GPS.Core.Exceptions;
using DORRELIO.Enterprise.Core.CommonTools;
namespace DORRELIO.GPS.Adapters {
	public class GPSSettings {
		private const string FILENAME = "GPS.Serial.config";

		private string _comPort; private int _baudRate;

		/// <summary>
		/// Clear sets the unset state, an empty port name and baud rate 0, which Serial.Open treats
		/// as "no configuration supplied".
		/// </summary>
		public GPSSettings(){ Clear(); } public void Clear(){
			_baudRate = 0;
			_comPort = string.Empty;
		}
		public static GPSSettings Load() {
			return Load(IO.GetExecutingDirectory(true));
		}
		public static GPSSettings Load(
			string pathToFile) {
			FileStream f_stream = null;
			GPSSettings settings = null;
			try {
				XmlSerializer reader = null;
				string filePath = string.Empty;

				// The directory is joined without a separator, so pathToFile must already end with
				// one.
				filePath = pathToFile + FILENAME;
				reader = new XmlSerializer(typeof(GPSSettings));

				FileInfo fileInformation = new FileInfo(filePath);
				if(fileInformation.Exists){
					f_stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
					settings = (GPSSettings)reader.Deserialize(f_stream);
				} else {
					throw new SettingsAccessException("Settings file does not exist.");
				}
			} catch (SettingsAccessException ioe) {
				throw ioe;
			}catch (Exception e){
				throw new SettingsAccessException("Error reading Settings from file.", e);
			} finally {
				if(f_stream != null){f_stream.Close();}
			}
			return settings;
		}
		public static void Save(
			GPSSettings settings) {
			Save(settings, IO.GetExecutingDirectory(true));
		}
		public static void Save(
			GPSSettings settings,
			string pathToFile) {
			FileStream fileStream = null;
			try {
				string filePath = string.Empty;
				XmlSerializer writer = null;

				filePath = pathToFile + FILENAME;
				writer = new XmlSerializer(typeof(GPSSettings));

				// FileMode.Create replaces any existing file.
				fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
				writer.Serialize(fileStream, settings);
			} catch (Exception e) {
				throw new SettingsAccessException("Error writing Settings to file.", e);
			} finally {
				if(fileStream != null){fileStream.Close();}
			}
		}
		/// <summary>
		/// XmlSerializer writes only public read-write members, so these two properties make up the
		/// whole file.
		/// </summary>
		public string ComPort {
			set { _comPort = value; }
			get { return _comPort; }
		}
		public int BaudRate {
			set { _baudRate = value; }
			get { return _baudRate; }
		}
	}
}
