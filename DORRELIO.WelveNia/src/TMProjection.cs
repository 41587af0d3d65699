/*
 * Describes a map projection and converts points between planar map coordinates and
 * latitude/longitude in degrees. It does this by handing the stored parameters, plus ellipsoid
 * radii chosen by Datum, to the coordinate conversion classes. Map coordinates are in Units:
 * MapToLatLon multiplies them by UnitFractionOfMeter to get meters, and LatLonToMap divides meters
 * back into map units. Reproject chains the two through latitude/longitude whenever source and
 * destination differ. GetSRSName and FromSRS map projections to and from EPSG codes, ToPrjString
 * writes projection-file text, and the distance methods turn coordinate differences into meters.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace DORRELIO.WelveNia
{
	/// <summary>
	/// Operational Summary:
	///   Information in this structure tells TMProjection how to convert map (planar) coordinates
	///   to spherical coordinates (Latitude and Longitude).  Not all parameters are used in all
	///   projections.  How LatLonToMap and MapToLatLon use these parameters depends on which methods
	///   these methods use in the coordinate conversion library.  All methods in the library require parameters 
	///   using floating point measurements in radians or meters.
	///   
	/// TransMerc: 
	///   For this projection Lat0, Lon0, ScaleFactor and the false easting and northing are required.  The others are ignored.
	/// 
	/// Lambert Conformal Conic:
	///   All parameters except ScaleFactor are required for this projection.
	/// 
	/// Lat/Lon:
	///   No conversion takes place for this projection.
	/// </summary>
	public partial struct TMProjection
	{
		/// <summary>
		/// Meters in one degree of latitude. The LatLon branches of the distance and offset methods
		/// scale degree differences by it, and scale longitude also by the cosine of latitude.
		/// </summary>
		private const double metersPerLat = 111228.92004682551;

		const double NAD27a = 6378206.000; // equatorial radius, in meters, of NAD 27 ellipsoid
		const double NAD27b = 6356584.000; // polar radius, in meters, of NAD 27 ellipsoid
		const double NAD83a = 6378137.000; // equatorial radius, in meters, of NAD 83 ellipsoid
		const double NAD83b = 6356752.000;	//  polar radius, in meters, of NAD 83 ellipsoid

		public string Description;
		/// <summary>
		/// One map unit expressed in meters. Multiplying map coordinates by UnitFractionOfMeter
		/// gives meters, and dividing meters by it gives map units.
		/// </summary>
		public TMUnits Units;
		public ProjectionTypes ProjectionType;
		/// <summary>
		/// WGS84 and NAD83 share the value 0, so only NAD27 changes the ellipsoid radii and the
		/// datum written by ToPrjString.
		/// </summary>
		public Datums Datum;

		/// <summary>
		/// The argument order matches the managed Lambert calls below: ellipsoid radii, origin
		/// latitude and central meridian, the two standard parallels, then the false offsets.
		/// </summary>
		[DllImport("tmcc.dll", EntryPoint="_Set_Lambert_Parameters")]
		public static extern long _Set_Lambert_Parameters(
			double a,
			double b,
			double Origin_Latitude,
			double Central_Meridian,
			double Std_Parallel_1,
			double Std_Parallel_2,
			double False_Easting,
			double False_Northing
			);

		[DllImport("tmcc.dll", EntryPoint="_Convert_Geodetic_To_Lambert")]
		public static extern long _Convert_Geodetic_To_Lambert(
			Double Latitude,
			Double Longitude,
			ref Double Easting,
			ref Double Northing
			);

		[DllImport("tmcc.dll", EntryPoint="_Convert_Lambert_To_Geodetic")]
		public static extern long _Convert_Lambert_To_Geodetic(
			Double Easting,
			Double Northing,
			ref Double Latitude,
			ref Double Longitude
			);

		[DllImport("tmcc.dll", EntryPoint="_Convert_Transverse_Mercator_To_Geodetic")]
		public static extern int _Convert_Transverse_Mercator_To_Geodetic(
			Double Easting,
			Double Northing,
			ref Double Latitude,
			ref Double Longitude
			);

		[DllImport("tmcc.dll", EntryPoint="_Convert_Geodetic_To_Transverse_Mercator")]
		public static extern int _Convert_Geodetic_To_Transverse_Mercator(
			Double Latitude,
			Double Longitude,
			ref Double Easting,
			ref Double Northing
			);

		[DllImport("tmcc.dll", EntryPoint="_Set_Transverse_Mercator_Parameters")]
		public static extern int _Set_Transverse_Mercator_Parameters(
			Double a,
			Double b,
			Double Origin_Latitude,
			Double Central_Meridian,
			Double False_Easting,
			Double False_Northing,
			Double Scale_Factor
			);

		public double Lat0;  // in radians
		public double Lon0;  // in radians
		/// <summary>
		/// The false offsets are stored in meters. The converters receive them unchanged, while
		/// ToPrjString divides them by UnitFractionOfMeter to write them in map units.
		/// </summary>
		public double falseeasting;
		public double falsenorthing;

		public double scalefactor; // Scale factor
	
		public double Lat1;  // Standard parallel (south or single) (radians)
		public double Lat2;  // Standard parallel (north)  (radians)

		/// <summary>
		/// Only NAD27 selects the NAD27 radii; every other Datum value uses NAD83.
		/// </summary>
		private double equatorRadius
		{
			get
			{
				if (Datum == Datums.NAD27)
					return NAD27a;
				else
					return NAD83a;
			}
		}
		private double polarRadius
		{
			get
			{
				if (Datum == Datums.NAD27)
					return NAD27b;
				else 
					return NAD83b;
			}
		}

		/// <summary>
		/// Compares within tolerances rather than exactly. Origins and standard parallels must
		/// agree within the fixed tolerance in radians, and false offsets within 0.3 meters. For
		/// projected types the unit ratios must agree within 0.01, so US survey feet (0.3048006096)
		/// and international feet (0.3048) count as equal. Description and scalefactor are not
		/// compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			double tolerance = 0.000000047;
			double offsetTolerance = 0.3;
			if (obj is TMProjection)
			{
				TMProjection p = (TMProjection)obj;
				if (Math.Abs(p.Lat0 - Lat0) > tolerance ||
					Math.Abs(p.Lon0 - Lon0) > tolerance)
					return false;
				if (p.ProjectionType != ProjectionType || p.Datum != Datum)
					return false;
				if (Math.Abs(p.Lat1 - Lat1) > tolerance ||
					Math.Abs(p.Lat2 - Lat2) > tolerance)
					return false;

				if (Math.Abs(p.falseeasting - falseeasting) > offsetTolerance || 
					Math.Abs(p.falsenorthing - falsenorthing) > offsetTolerance)
					return false;
				if (ProjectionType != ProjectionTypes.LatLon &&
					Math.Abs(p.Units.UnitFractionOfMeter - Units.UnitFractionOfMeter) > 0.01) 
					return false;
					
				return true;
			}
			return false;
		}
		/// <summary>
		/// Looks for zone text in the lowercased Description, and for transverse Mercator picks the
		/// NAD27 or NAD83 code from Datum. The first matching substring wins, and a description
		/// that matches nothing yields "NONE".
		/// </summary>
		public string GetSRSName()
		{
			string desc = this.Description.ToLower();
			switch (ProjectionType)
			{
				case ProjectionTypes.LatLon:
					return "EPSG:4326";
				case ProjectionTypes.Lamberts:
					if (desc.IndexOf("3900") >= 0) 
						return "EPSG:32133";
					if (desc.IndexOf("3901") >= 0) 
						return "EPSG:32031";
					if (desc.IndexOf("3902") >= 0) 
						return "EPSG:32033";
					break;
				case ProjectionTypes.TransMerc:
					if (desc.IndexOf("1301") >= 0) 
						if (Datum == Datums.NAD27)
							return "EPSG:26773";
						else
							return "EPSG:26973";

					if (desc.IndexOf("1302") >= 0) 
						if (Datum == Datums.NAD27)
							return "EPSG:26774";
						else
							return "EPSG:26974";

					if (desc.IndexOf("1201") >= 0) 
						if (Datum == Datums.NAD27)
							return "EPSG:26771";
						else
							return "EPSG:26971";

					if (desc.IndexOf("1202") >= 0) 
						if (Datum == Datums.NAD27)
							return "EPSG:26772";
						else
							return "EPSG:26972";

					if (desc.IndexOf("2900") >= 0) 
						if (Datum == Datums.NAD27)
							return "EPSG:32011";
						else
							return "EPSG:32111";

					// The UTM code comes from the central meridian. For a Lon0 of -87 degrees,
					// (-87 + 183) / 6 = 16, giving EPSG:26916 under NAD83 or EPSG:26716 under
					// NAD27.
					if (desc.IndexOf("utm") >= 0) 
					{
						int deg = (int)Tools.rad2deg(Lon0);
						deg = (deg + 183) / 6;
						int code;
						if (Datum == Datums.NAD27)
							code = 26700 + deg;
						else
							code = 26900 + deg;
						return "EPSG:" + code.ToString();
					}
					break;
			}
			return "NONE";
		}
		/// <summary>
		/// Uppercases the code so that "epsg:4326" also matches, then compares it against the fixed
		/// codes. The number parsed by atoi from index 5 onward is used only for the range 26901 to
		/// 26960, which passes text such as "26916 UTM" with meters to FromName. The input must be
		/// at least five characters long, and any code not listed throws.
		/// </summary>
		public static TMProjection FromSRS(string srs)
		{
			srs = srs.ToUpper();
			int i = Tools.atoi(srs.Substring(5));
			if (srs == "EPSG:4326")
				return DefaultProjection();
			if (srs == "EPSG:32133") 
				return TMProjection.FromName("3900", "meters");
			if (srs == "EPSG:32031")
				return TMProjection.FromName("3901", "meters");
			if (srs == "EPSG:32033")
				return TMProjection.FromName("3902", "meters");

			if (srs == "EPSG:26973")
				return TMProjection.FromName("1301 IN_E Nad 83", "meters");
			if (srs == "EPSG:26974")
				return TMProjection.FromName("1302 IN_W Nad 83", "meters");

			if (srs == "EPSG:26971")
				return TMProjection.FromName("1201 IL_E Nad 83", "meters");
			if (srs == "EPSG:26972")
				return TMProjection.FromName("1202 IL_W Nad 83", "meters");

			if (srs == "EPSG:32111")
				return TMProjection.FromName("2900 NJ Nad 83", "meters");

			if (i > 26900 && i <= 26960)
				return TMProjection.FromName( i.ToString() + " UTM", "meters");

			throw new Exception("SRS '" + srs + "' is unknown");
		}
		/// <summary>
		/// A default struct already has ProjectionType LatLon and Datum 0 (NAD83), so only
		/// Description is set. Units stays at its default, which the LatLon branches never read.
		/// </summary>
		public static TMProjection DefaultProjection()
		{
			TMProjection projection = new TMProjection();
			projection.Description = "Lat/Lon Nad83";
			return projection;
		}

		/// <summary>
		/// Builds WKT-style text. Projected types get a PROJCS wrapper named after the Description,
		/// with spaces and commas turned into underscores. Next come the GEOGCS block for the
		/// datum, the projection parameters, and a closing UNIT. For LatLon only the GEOGCS block
		/// is returned. Angles are written in degrees.
		/// </summary>
		public string ToPrjString()
		{
			string prj = "";
			if (ProjectionType != ProjectionTypes.LatLon)
			{
				prj += "PROJCS[\"" + this.Description.Replace(" ", "_").Replace(",", "_") + "\",";
			}
					
			prj += "GEOGCS[";
			if (Datum == Datums.NAD27) 
			{
				prj += "\"GCS_North_American_1927\",DATUM[\"D_North_American_1927\"";
				prj += ",SPHEROID[\"Clarke_1866\",6378206,294.9786982]]";
			}
			else
			{
				prj += "\"GCS_North_American_1983\",DATUM[\"D_North_American_1983\"";
				prj += ",SPHEROID[\"GRS_1980\",6378137,298.257222101]]";
			}
			prj += ",PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
			double tmpF;
			switch (ProjectionType)
			{
				case ProjectionTypes.TransMerc:
					prj += ",PROJECTION[\"Transverse_Mercator\"]";
					// False offsets are kept in meters, so they are converted here: a 100000 m
					// easting in US survey feet is written as about 328083.33.
					tmpF = falseeasting/Units.UnitFractionOfMeter;
					prj += ",PARAMETER[\"False_Easting\"," + tmpF.ToString() + "]";
					tmpF = falsenorthing/Units.UnitFractionOfMeter;
					prj += ",PARAMETER[\"False_Northing\"," + tmpF.ToString() + "]";
					tmpF = Tools.rad2deg(Lon0);
					prj += ",PARAMETER[\"Central_Meridian\"," + tmpF.ToString() + "]";
					tmpF = Tools.rad2deg(Lat0);
					prj += ",PARAMETER[\"Latitude_Of_Origin\"," + tmpF.ToString() + "]";
					prj += ",PARAMETER[\"Scale_Factor\"," + scalefactor.ToString() + "]";
					break;
				case ProjectionTypes.Lamberts:
					prj += ",PROJECTION[\"Lambert_Conformal_Conic\"]";
					tmpF = falseeasting/Units.UnitFractionOfMeter;
					prj += ",PARAMETER[\"False_Easting\"," + tmpF.ToString() + "]";
					tmpF = falsenorthing/Units.UnitFractionOfMeter;
					prj += ",PARAMETER[\"False_Northing\"," + tmpF.ToString() + "]";
					tmpF = Tools.rad2deg(Lon0);
					prj += ",PARAMETER[\"Central_Meridian\"," + tmpF.ToString() + "]";
					tmpF = Tools.rad2deg(Lat0);
					prj += ",PARAMETER[\"Latitude_Of_Origin\"," + tmpF.ToString() + "]";
					prj += ",PARAMETER[\"Scale_Factor\"," + scalefactor.ToString() + "]";
					tmpF = Tools.rad2deg(Lat1);
					prj += ",PARAMETER[\"Standard_Parallel_1\"," + tmpF.ToString() + "]";
					tmpF = Tools.rad2deg(Lat2);
					prj += ",PARAMETER[\"Standard_Parallel_2\"," + tmpF.ToString() + "]";
					break;
				case ProjectionTypes.LatLon:
					break;
			}
			if (ProjectionType != ProjectionTypes.LatLon)
			{
				prj += ",UNIT[";
				// Exactly 0.3048 is written as FOOT, a ratio just above it such as 0.3048006096 as
				// FOOT_US, and exactly 1 as METER. Any other ratio uses Units.Name, and the ratio
				// itself always follows.
				if (Units.UnitFractionOfMeter == .3048) 
					prj += "\"FOOT\"";
				else if (Units.UnitFractionOfMeter > .3048 && Units.UnitFractionOfMeter < .31) 
					prj += "\"FOOT_US\"";
				else if (Units.UnitFractionOfMeter == 1) 
					prj += "\"METER\"";
				else
					prj += "\"" + Units.Name + "\"";
				prj += "," + this.Units.UnitFractionOfMeter.ToString() + "]]";
			}
			return prj;
		}

		/// <summary>
		/// Only the first line of the file is read, so the projection text must be on a single
		/// line.
		/// </summary>
		public static TMProjection FromPrjFile(string fileName)
		{
			StreamReader reader = new StreamReader(fileName);
			string proj = reader.ReadLine();
			reader.Close();
			return FromPrjString(proj);
		}

		/// <summary>
		/// Splits on commas outside brackets and keeps bracketed groups whole, so "A[1,2],B,C[3]"
		/// gives "A[1,2]", "B" and "C[3]". An unmatched closing bracket makes depth negative, and
		/// everything after it is dropped. A trailing comma adds no empty item, but leading or
		/// doubled commas do.
		/// </summary>
		public static string[] parseBracketedText(string str)
		{
			char[] chars = str.ToCharArray();
			string tmp = "";
			int depth=0;
			ArrayList list = new ArrayList();
			foreach (char c in chars)
			{
				if (depth < 0)
					break;
				switch (c)
				{
					case '[':
						depth++;
						tmp += c;
						break;
					case ']':
						depth--;
						tmp += c;
						break;
					case ',':
						if (depth == 0)
						{
							list.Add(tmp);
							tmp = "";
						}
						else
							tmp += c;
						break;
					default:
						tmp += c;
						break;
				}
			}	
			if (tmp.Length > 0)
				list.Add(tmp);
			string[] returnStrings = new string[list.Count];
			list.CopyTo(returnStrings, 0);
			return returnStrings;
		} // parseBracketedText

		/// <summary>
		/// Returns NAD27 only when the lowercased text contains "nad27" or "nad 27" anywhere.
		/// Null and all other text give NAD83.
		/// </summary>
		private static Datums parseDatum(string description)
		{
			if (description == null)
				return Datums.NAD83;
			description = description.ToLower();
			// NAD83 is default datum, look for NAD27
			if (description.IndexOf("nad27") >= 0 || description.IndexOf("nad 27") >= 0)
				return Datums.NAD27;
			return Datums.NAD83;
		}

		// Convert from this projection to a destination projection
		public MPoint Reproject(MPoint pt, TMProjection destProjection)
		{
			try
			{
				TMProjection pDst = destProjection;
				// All parameters are compared exactly, except that scalefactor is ignored when the
				// destination is Lambert. On a match the point is copied unchanged and no
				// conversion call is made.
				if (this.Units.UnitFractionOfMeter == pDst.Units.UnitFractionOfMeter &&
					this.ProjectionType           == pDst.ProjectionType &&
					this.Datum                    == pDst.Datum && 
					this.Lat0                     == pDst.Lat0 &&
					this.Lon0                     == pDst.Lon0 &&
					this.falseeasting             == pDst.falseeasting &&
					this.falsenorthing            == pDst.falsenorthing &&
					(this.scalefactor             == pDst.scalefactor || pDst.ProjectionType == ProjectionTypes.Lamberts) &&
					this.Lat1                     == pDst.Lat1 &&
					this.Lat2                     == pDst.Lat2)
				{
					return new MPoint(pt.x, pt.y);
				}
				else
				{
					// Convert original coordinates to LatLon
					LLPoint ll = this.MapToLatLon(pt);
					// Convert LatLon coordinates to coords in target projection
					// (converstion parameters in destProjection will be used).
					MPoint p = pDst.LatLonToMap(ll);
					return p;
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Computes distance between p1 and p2 East/West comp.  Resulting units are based on projection.
		/// </summary>
		/// <param name="p1">start point</param>
		/// <param name="p2">end point</param>
		/// <returns>distance between points in feet or meters</returns>
		public double GetXDistance(MPoint p1, MPoint p2)
		{
			// Both branches return meters. For LatLon the longitude difference is scaled by
			// metersPerLat and by the cosine of the average latitude: one degree at 40 degrees
			// north gives about 111229 × 0.766 ≈ 85206 m. For projected types, map units times
			// UnitFractionOfMeter give meters.
			double xcomp = (double)(p2.x - p1.x);
			if (ProjectionType == ProjectionTypes.LatLon) 
			{
				double theta = (p1.y + p2.y)/2; // avg latitude
				// Longtiude line segments geting shorter the farther we get from equator
				theta = theta * Math.PI/180;
				xcomp *= Math.Cos(theta);
				return xcomp * TMProjection.metersPerLat;
			}
			else
				return xcomp * Units.UnitFractionOfMeter;
		}

		/// <summary>
		/// Computes distance between p1 and p2 North/South comp.  Resulting units are based on projection.
		/// </summary>
		/// <param name="p1">start point</param>
		/// <param name="p2">end point</param>
		/// <returns>distance between points in feet or meters</returns>
		public double GetYDistance(MPoint p1, MPoint p2)
		{
			// Latitude degrees need no cosine factor; a difference of 0.5 degrees gives about
			// 55614 m.
			double ycomp = (double)(p2.y - p1.y);
			if (ProjectionType == ProjectionTypes.LatLon)
				return ycomp * TMProjection.metersPerLat;
			else
				return ycomp * Units.UnitFractionOfMeter;
		}

		/// <summary>
		/// Computes distance between p1 and p2.  Resulting units are based on projection.
		/// </summary>
		/// <param name="p1">start point</param>
		/// <param name="p2">end point</param>
		/// <returns>distance between points in feet or meters</returns>
		public double GetDistance(MPoint p1, MPoint p2)
		{
			// Combines the two components with Pythagoras, so for LatLon the result is a flat
			// approximation around the average latitude.
			double x = GetXDistance(p1, p2);
			double y = GetYDistance(p1, p2);
			return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
		}

		/// <summary>
		/// Inverse of the distance methods: the offsets are in meters and are turned into map
		/// units. In LatLon the x offset uses the cosine of the base latitude, so 1000 m east at 40
		/// degrees adds about 0.01174 degrees of longitude.
		/// </summary>
		public MPoint GetOffsetPoint(MPoint basePoint, double xOffset, double yOffset)
		{
			MPoint offsetPoint = new MPoint();
			if (this.ProjectionType == ProjectionTypes.LatLon)
			{
				double theta = (double)(basePoint.y)*Math.PI/180;
				double cosTheta = Math.Cos(theta);
				offsetPoint.x = basePoint.x + (xOffset / TMProjection.metersPerLat) / cosTheta;
				offsetPoint.y = basePoint.y + (yOffset / TMProjection.metersPerLat);
			}
			else
			{
				offsetPoint.x = (double)basePoint.x + xOffset / this.Units.UnitFractionOfMeter;
				offsetPoint.y = (double)basePoint.y + yOffset / this.Units.UnitFractionOfMeter;
			}
			return offsetPoint;
		}

		/// <summary>
		/// Convert from map (planar) coordinates to LatLon (lat and lon in radians)
		/// </summary>
		/// <param name="mpt"></param>
		/// <returns></returns>
		public LLPoint MapToLatLon(MPoint mpt)
		{
			// For LatLon, map x is longitude and y is latitude in degrees, swapped into LLPoint
			// order. For projected types the parameters are set before every conversion, because
			// the conversion call takes none and another projection may have set its own in
			// between. Map coordinates are converted to meters, the radians returned are converted
			// to degrees, and an unknown ProjectionType gives (0,0).
			double lat=0, lon=0;
			switch (this.ProjectionType)
			{
				case ProjectionTypes.LatLon:
					return new LLPoint(mpt.y, mpt.x);
				case ProjectionTypes.TransMerc:
					DORRELIO.GarroRia.TM5.CoordinateConverions.TranMerc.Set_Transverse_Mercator_Parameters(this.equatorRadius, this.polarRadius, this.Lat0, this.Lon0, this.falseeasting, this.falsenorthing, this.scalefactor);
					DORRELIO.GarroRia.TM5.CoordinateConverions.TranMerc.Convert_Transverse_Mercator_To_Geodetic(mpt.x*Units.UnitFractionOfMeter, mpt.y*Units.UnitFractionOfMeter, ref lat, ref lon);
					return LLPoint.FromRadians(lat, lon);
				case ProjectionTypes.Lamberts:
					DORRELIO.GarroRia.TM5.CoordinateConverions.Lambert.Set_Lambert_Parameters(this.equatorRadius, this.polarRadius, this.Lat0, this.Lon0,this.Lat1, this.Lat2, this.falseeasting, this.falsenorthing);
					DORRELIO.GarroRia.TM5.CoordinateConverions.Lambert.Convert_Lambert_To_Geodetic(mpt.x*Units.UnitFractionOfMeter, mpt.y*Units.UnitFractionOfMeter, ref lat, ref lon);
					return LLPoint.FromRadians(lat, lon);
			}
			return new LLPoint(0,0);
		} // MapToLatLon
		
		/// <summary>
		/// Convert from LatLon (lat and lon in radians) to current (this) projection coordinates
		/// using current (this) projections parameters.
		/// </summary>
		/// <param name="latLon"></param>
		/// <returns></returns>
		public MPoint LatLonToMap(LLPoint latLon)
		{
			// Mirrors MapToLatLon: degrees are passed as radians, and the meters returned are
			// divided by UnitFractionOfMeter. A nonzero status from the transverse Mercator
			// conversion yields (0,0).
			double x=0, y=0;
			switch (this.ProjectionType)
			{
				case ProjectionTypes.LatLon:
					return new MPoint(latLon.lon, latLon.lat);
				case ProjectionTypes.TransMerc:
					DORRELIO.GarroRia.TM5.CoordinateConverions.TranMerc.Set_Transverse_Mercator_Parameters(this.equatorRadius, this.polarRadius, this.Lat0, this.Lon0, this.falseeasting, this.falsenorthing, this.scalefactor);
					if (DORRELIO.GarroRia.TM5.CoordinateConverions.TranMerc.Convert_Geodetic_To_Transverse_Mercator( latLon.radiansLat, latLon.radiansLon, ref x, ref y) != 0)
						return new MPoint(0,0);
					else
						return new MPoint(x/Units.UnitFractionOfMeter, y/Units.UnitFractionOfMeter);
				case ProjectionTypes.Lamberts:
					DORRELIO.GarroRia.TM5.CoordinateConverions.Lambert.Set_Lambert_Parameters(this.equatorRadius, this.polarRadius, this.Lat0, this.Lon0,this.Lat1, this.Lat2, this.falseeasting, this.falsenorthing);
					DORRELIO.GarroRia.TM5.CoordinateConverions.Lambert.Convert_Geodetic_To_Lambert(latLon.radiansLat, latLon.radiansLon, ref x, ref y);
					return new MPoint(x/Units.UnitFractionOfMeter, y/Units.UnitFractionOfMeter);
			}
			return new MPoint(0,0);
		} // LatLonToMap
	} // TMProjection

	public enum ProjectionTypes {
		LatLon = 0,
			TransMerc = 1,
			Lamberts = 2,
			Unknown = 3
	}

	/// <summary>
	/// WGS84 and NAD83 are the same value in every comparison, so NAD27 is the only distinct datum.
	/// </summary>
	public enum Datums {
		WGS84 = 0,
			NAD83 = 0,
			NAD27 = 27,
	}

}
