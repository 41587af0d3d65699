/*
 * Holds one latitude and longitude pair and saves it as XML under a fixed file name, or deletes
 * that file. The static Save and Delete overloads add a trailing backslash to the folder before
 * appending the name, so a folder given with or without one reaches the same file. XmlSerializer
 * writes the public Latitude and Longitude properties.
 */
using System;
using System.IO;
using DORRELIO.Enterprise.Core;
using System.Xml.Serialization;

namespace SampleCADScreen
{
	public class LocationInformation
	{
		#region Attributes
		private const string FILENAME = @"DORRELIO.LocationFound.xml";
		private double				_latitude;
		private double				_longitude;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor for getting and setting the xml information from the location found
		/// </summary>
		public LocationInformation()
		{
			// Starting from zero coordinates means an object whose values are never set saves as
			// 0, 0.
			Clear();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Clears the value of the atttributes
		/// </summary>
		public void Clear()
		{
			_latitude = 0;
			_longitude = 0;
		}

		/// <summary>
		/// Deletes the location file from the default path
		/// </summary>
		public static void Delete()
		{
			Delete(DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory(true));
		}

		/// <summary>
		/// Deletes the location file from the specified path.
		/// </summary>
		/// <param name="pathToFile">Path to the location file</param>
		public static void Delete(string pathToFile)
		{
			// For example, a folder C:\Data becomes C:\Data\ and the target
			// C:\Data\DORRELIO.LocationFound.xml.
			if (!pathToFile.EndsWith(@"\"))
			{
				pathToFile += @"\";
			}

			FileInfo oFileInformation = new FileInfo(pathToFile + FILENAME);

			// A missing file is left alone, so a second delete does nothing.
			if (oFileInformation != null && oFileInformation.Exists)
			{
				oFileInformation.Delete();
			}
		}


		/// <summary>
		/// Save the location to the default path
		/// </summary>
		/// <param name="location">Location object</param>
		public static void Save(LocationInformation location)
		{
			Save(location, DORRELIO.Enterprise.Core.CommonTools.IO.GetExecutingDirectory(true));
		}

		/// <summary>
		/// Save the location to the specified file
		/// </summary>
		/// <param name="location">Location Object</param>
		/// <param name="pathToFile">Path to the location file</param>
		public static void Save(LocationInformation location, string pathToFile)
		{
			XmlSerializer oSerializer;
			FileStream oStream = null;

			try
			{


				//Determine the different file paths
				string szFilePath = string.Empty;

				oSerializer = null;

				if (!pathToFile.EndsWith(@"\"))
				{
					pathToFile += @"\";
				}

				szFilePath = pathToFile + FILENAME;

				//Set object and stream to be in scope
				oSerializer = new XmlSerializer(typeof(LocationInformation));
				// FileMode.Create replaces any earlier file at that path.
				oStream = new FileStream(szFilePath, FileMode.Create, FileAccess.Write);

				//Serialize
				oSerializer.Serialize(oStream, location);
			}
			catch (Exception ex)
			{
				// Any failure, including one from serialization, reaches callers as
				// WritingLocationResultsException with the original as inner exception.
				throw new WritingLocationResultsException("Error writing Settings to file.", ex);
			}
			finally
			{
				// The stream is closed whether or not serialization succeeded; it stays null if
				// opening the file failed.
				if (oStream != null)
				{
					oStream.Close();
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the latitude.
		/// </summary>
		/// <value>The latitude.</value>
		public double Latitude
		{
			get { return _latitude; }
			set { _latitude = value; }
		}

		/// <summary>
		/// Gets or sets the longitude.
		/// </summary>
		/// <value>The longitude.</value>
		public double Longitude
		{
			get { return _longitude; }
			set { _longitude = value; }
		}
		#endregion
	}
}
