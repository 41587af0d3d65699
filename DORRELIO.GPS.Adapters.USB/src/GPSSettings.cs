/*
 * Persists one setting, the device interface class GUID used to find the receiver, as XML in a
 * file named GPS.USB.config. A new or cleared instance holds the built-in default class. Load
 * reads the file from a given folder or from the executing directory, and Save writes it there.
 * XmlSerializer rebuilds the object through the public parameterless constructor and then assigns
 * DeviceID, so a value from the file replaces the default. I/O and serialization failures in
 * either direction surface as SettingsAccessException.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using DORRELIO.GPS.Core.Exceptions;
using DORRELIO.Enterprise.Core;
using CommonTools = DORRELIO.Enterprise.Core.CommonTools;

namespace DORRELIO.GPS.Adapters.USB
{
    /// <summary>
    /// Contains all settings needed to configure a USB GPS Adapter
    /// </summary>
    public class GPSSettings
    {
        #region "Class Constants"

        //File name used by this class
        private const string FILENAME = "GPS.USB.config";

        // Device Class ID's for the GARMIN USB GPS 
        private readonly Guid DEVICE_ID = new Guid("2C9C45C2-8E7D-4C08-A12D-816BBAE722C0");
        #endregion

        /// <summary>
        /// Backing field for DeviceID, the only value XmlSerializer writes and reads back.
        /// </summary>
        private Guid _deviceId;

        /// <summary>
        /// Construction
        /// </summary>
        public GPSSettings()
        {
            Clear();
        }

        /// <summary>
        /// Clears the current settings
        /// </summary>
        public void Clear()
        {
            // Ends on the built-in default class, which Clear, the constructor and every
            // deserialized instance start from before the file's value is assigned.
            _deviceId = new Guid();
			_deviceId = Guid.Empty;
            _deviceId= DEVICE_ID;
        }

        /// <summary>
        /// Load the GPSSettings from the supplied location
        /// </summary>
        /// <param name="pathToFile">Location of file</param>
        /// <returns>GPSSettings</returns>
        public static GPSSettings Load(string pathToFile)
        {
            GPSSettings GPSConfiguration = null;
            FileStream s = null;
            
            try
            {
                String strFile = String.Empty;
                XmlSerializer xmlConfig = null;
                // The folder and file name are joined by plain concatenation, so pathToFile must
                // already end with a directory separator or the name is glued onto the folder
                // name.
                strFile = pathToFile + FILENAME;
                xmlConfig = new XmlSerializer(typeof(GPSSettings));
                FileInfo xmlConfigurationFile = new FileInfo(strFile);

                // A missing file is an error rather than a reason to return defaults; callers such
                // as the adapter's Open catch it and write a default file.
                if (xmlConfigurationFile.Exists)
                {
                    s = new FileStream(strFile, FileMode.Open, FileAccess.Read);

                    GPSConfiguration = (GPSSettings)xmlConfig.Deserialize(s);
                }
                else
                {
                    throw new SettingsAccessException("Settings file does not exist.");
                }
            }
            catch (SettingsAccessException e)
            {
                // Passes the missing-file exception on unchanged so the general handler below does
                // not wrap it a second time.
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure, such as malformed XML or denied access, is wrapped with the
                // original as inner exception.
                throw new SettingsAccessException("Error reading Settings from file.", e);
            }
            finally
            {
                // Runs on success and on failure, so the file is closed even when deserialization
                // throws.
                if (s != null)
                {
                    s.Close();
                }
            }
            return GPSConfiguration;
        }

        /// <summary>
        /// Load the GPSSettings from the default location
        /// </summary>
        /// <returns>GPSSettings</returns>
        public static GPSSettings Load()
        {
            // Default location is the folder reported by CommonTools.IO.GetExecutingDirectory.
            return Load(CommonTools.IO.GetExecutingDirectory(true));
        }

        /// <summary>
        /// Saves the GPSSettings to the default location
        /// </summary>
        /// <param name="settings"></param>
        public static void Save(GPSSettings settings)
        {
            Save(settings, CommonTools.IO.GetExecutingDirectory(true));
        }

        /// <summary>
        /// Saves the GPSSettings to the location specified
        /// </summary>
        /// <param name="settings">GPSSettings</param>
        /// <param name="pathToFile">Location of file</param>
        public static void Save(GPSSettings settings, string pathToFile)
        {
            FileStream s = null;
            try
            {
                String strFile = String.Empty;
                XmlSerializer xmlConfig = null;

                strFile = pathToFile + FILENAME;
                xmlConfig = new XmlSerializer(typeof(GPSSettings));
                // FileMode.Create replaces any earlier file of that name.
                s = new FileStream(strFile, FileMode.Create, FileAccess.Write);
                xmlConfig.Serialize(s, settings);
            }
            catch (Exception e)
            {
                throw new SettingsAccessException("Error writing Settings to file.", e);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }
        }

        /// <summary>
        /// The Device Unique Identifier
        /// </summary>
        public Guid DeviceID
        {
            // Serialized by XmlSerializer as the DeviceID element, which is why it needs both a
            // public getter and a public setter.
            get { return _deviceId; }
            set { _deviceId = value; }
        }
    }
}
