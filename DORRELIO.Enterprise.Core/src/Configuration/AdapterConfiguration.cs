/*
 * Saves a settings object to an XML file beside the assembly that defines its type and reads it
 * back. Subclasses call the protected static Serialize and Deserialize with their own runtime
 * type. Each call first rebuilds the shared static file path from that assembly's folder, its
 * assembly name and an extension, then opens the file and runs XmlSerializer over it. Because the
 * path lives in one static field, every call sets it just before using it, and afterwards it holds
 * whatever the last call set.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;

using DORRELIO.Enterprise.Core.Exceptions;

namespace DORRELIO.Enterprise.Core.Configuration
{
	/// <summary>
	/// Dynamically stores and retrieves configuration settings to disk from a configuration file. Must be inherited.
	/// </summary>
	[Serializable]
	public abstract class AdapterConfiguration
	{
		#region Constants
		/// <summary>
		/// Default extension value for configuration files.
		/// </summary>
		private const string DEFAULT_CONFIG_FILE_EXTENSION = ".config";
		/// <summary>
		/// {0} Path to executing assembly
		///	{1} \
		///	{2} Name of executing assembly
		///	{3} Extension of configuration file, normally .config
		/// </summary>
		private const string CONFIG_FILE_PATH_FORMAT = "{0}{1}{2}{3}";
		/// <summary>
		/// Escape character to separate path elements.
		/// </summary>
		private const char BACKSLASH = '\\';
		#endregion

		/// <summary>
		/// Full name of the configuration file to be written and read.
		/// </summary>
		private static string m_configFilePath;

		/// <summary>
		/// Guards setting and reading the configuration file path.
		/// </summary>
		private static readonly object m_configFilePathLock = new object();


		#region Methods
		/// <summary>
		/// Sets the full name of the configuration file to be written and read.
		/// </summary>
		/// <param name="type">Runtime type.</param>
		/// <param name="configFileExtension">Extension of the configuration file.</param>
		private static void SetConfigFilePath(Type type, string configFileExtension)
		{
			// build the path to the config file
			StringBuilder sb = new StringBuilder();
			// The file is placed by the assembly that defines type, not by the program that
			// started, so a settings class in a library gets the library's folder and name.
			System.Reflection.Assembly a = System.Reflection.Assembly.GetAssembly(type);
			// A null or empty extension falls back to .config; for example, an assembly named Foo
			// in C:\Apps gives C:\Apps\Foo.config.
			if (configFileExtension == null || configFileExtension == String.Empty)
			{
				// The CodeBase URI (file:///...) is turned into a local path before its directory
				// is taken. The extension is appended exactly as given, so a caller's extension
				// needs its own leading dot.
				sb.AppendFormat(CONFIG_FILE_PATH_FORMAT, Path.GetDirectoryName(new Uri(a.CodeBase).LocalPath), BACKSLASH, a.GetName().Name, DEFAULT_CONFIG_FILE_EXTENSION);
			}
			else
			{
				sb.AppendFormat(CONFIG_FILE_PATH_FORMAT, Path.GetDirectoryName(new Uri(a.CodeBase).LocalPath), BACKSLASH, a.GetName().Name, configFileExtension);
			}
			// Overwrites the path left by any earlier call, for any type.
			m_configFilePath = sb.ToString();
		}

		/// <summary>
		/// Serialize an object to disk.
		/// </summary>
		/// <param name="type">Runtime type.</param>
		/// <param name="configuration">Classes that inherit from AdapterConfiguration.</param>
		/// <param name="configFileExtension">Extension of the configuration file.</param>
		protected static void Serialize(Type type, AdapterConfiguration configuration, string configFileExtension)
		{
			// The serializer is built for the runtime type, so the derived class's public members
			// are written, not just those of AdapterConfiguration.
			XmlSerializer serializer = new XmlSerializer(type);
			FileStream writer = null;
			string configFilePath;
			lock (m_configFilePathLock)
			{
				SetConfigFilePath(type, configFileExtension);
				configFilePath = m_configFilePath;
			}
			try
			{
				// FileMode.Create replaces an existing file or makes a new one, and FileShare.Read
				// lets others read it during the write; a missing folder throws
				// DirectoryNotFoundException.
				writer = new FileStream(configFilePath, FileMode.Create, FileAccess.Write, FileShare.Read);
				serializer.Serialize(writer, configuration);
			}
			finally
			{
				// Closing in finally releases the file even when serialization fails, and the
				// exception still reaches the caller.
				if (writer != null) writer.Close();
			}
		}

		/// <summary>
		/// Serialize an object to disk.
		/// </summary>
		/// <param name="type">Runtime type.</param>
		/// <param name="configuration">Classes that inherit from AdapterConfiguration.</param>
		protected static void Serialize(Type type, AdapterConfiguration configuration)
		{
			Serialize(type, configuration, DEFAULT_CONFIG_FILE_EXTENSION);
		}

		/// <summary>
		/// Deserialize an object from disk.
		/// </summary>
		/// <param name="type">Runtime type.</param>
		/// <param name="configFileExtension">Extension of the configuration file.</param>
		/// <returns>Classes that inherit from AdapterConfiguration.</returns>
		protected static AdapterConfiguration Deserialize(Type type, string configFileExtension)
		{
			XmlSerializer deserializer = new XmlSerializer(type);
			FileStream reader = null;
			string configFilePath;
			lock (m_configFilePathLock)
			{
				SetConfigFilePath(type, configFileExtension);
				configFilePath = m_configFilePath;
			}
			try
			{
				// FileMode.Open throws FileNotFoundException when no settings file exists yet, and
				// that exception goes straight to the caller.
				reader = new FileStream(configFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				// The cast throws InvalidCastException if type does not derive from
				// AdapterConfiguration; returning from inside try still runs the finally that
				// closes the stream.
				return (AdapterConfiguration)deserializer.Deserialize(reader);
			}
			finally
			{
				if (reader != null) reader.Close();
			}
		}

		/// <summary>
		/// Deserialize an object from disk.
		/// </summary>
		/// <param name="type">Runtime type.</param>
		/// <returns>Classes that inherit from AdapterConfiguration.</returns>
		protected static AdapterConfiguration Deserialize(Type type)
		{
			return Deserialize(type, DEFAULT_CONFIG_FILE_EXTENSION);
		}

		/// <summary>
		/// Append the backslash character to a path if it ends without the character.
		/// </summary>
		/// <param name="path">Path from other source.</param>
		/// <returns>Path either unmodified or with the add character appended.</returns>
		protected static string AddBackSlashToPath(string path)
		{
			// Null or empty input gives an empty string, not a lone backslash.
			if (path == null || path == String.Empty)
			{
				return String.Empty;
			}
			else
			{
				// Only a backslash is checked for, so a path ending in a forward slash still gets
				// a backslash added; C:\Data becomes C:\Data\.
				if (!path.EndsWith(BACKSLASH.ToString()))
				{
					return (path + BACKSLASH);
				}
				else
				{
					return path;
				}
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// How the configuration file should appear on disk.
		/// </summary>
		[Obsolete("This functionality has now been removed.  The configuration file extension is now passed in as a parameter to the protected Serialize and Deserialize methods.  Please change your code accordingly", true)]
		protected static string ConfigFileExtension { set { throw new ObsoleteException("Obsolete - This functionality has now been removed.  The configuration file extension is now passed in as a parameter to the protected Serialize and Deserialize methods.  Please change your code accordingly"); } }
		#endregion
	}
}
