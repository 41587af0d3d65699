/*
 * The other half of TMProjection: projections built from a zone name (the state-plane and UTM
 * zones that FromSRS names), read back from the projection-file text that ToPrjString writes, and
 * the planar projection of a layer whose projection is not known.
 */
using System;

namespace DORRELIO.WelveNia
{
	public partial struct TMProjection
	{
		/// <summary>
		/// One published state-plane zone: its FIPS code, the datum it is defined on, and its
		/// parameters in degrees and meters. A Lambert zone has two standard parallels and no
		/// scale factor.
		/// </summary>
		private struct zone
		{
			public string code;
			public Datums datum;
			public ProjectionTypes type;
			public double lat0, lon0, scale, lat1, lat2, falseEasting, falseNorthing;

			public zone(string code, Datums datum, ProjectionTypes type, double lat0, double lon0,
				double scale, double lat1, double lat2, double falseEasting, double falseNorthing)
			{
				this.code = code; this.datum = datum; this.type = type;
				this.lat0 = lat0; this.lon0 = lon0; this.scale = scale; this.lat1 = lat1; this.lat2 = lat2;
				this.falseEasting = falseEasting; this.falseNorthing = falseNorthing;
			}
		}

		private const double feet2m = 609601.2192;		// 2,000,000 US survey feet in meters

		private static readonly zone[] zones = new zone[]
		{
			new zone("1201", Datums.NAD83, ProjectionTypes.TransMerc, 36 + 40/60.0, -(88 + 20/60.0), 0.999975, 0, 0, 300000, 0),
			new zone("1202", Datums.NAD83, ProjectionTypes.TransMerc, 36 + 40/60.0, -(90 + 10/60.0), 0.999941177, 0, 0, 700000, 0),
			new zone("1301", Datums.NAD83, ProjectionTypes.TransMerc, 37.5, -(85 + 40/60.0), 0.999966667, 0, 0, 100000, 250000),
			new zone("1302", Datums.NAD83, ProjectionTypes.TransMerc, 37.5, -(87 + 5/60.0), 0.999966667, 0, 0, 900000, 250000),
			new zone("2900", Datums.NAD83, ProjectionTypes.TransMerc, 38 + 50/60.0, -74.5, 0.9999, 0, 0, 150000, 0),
			// South Carolina is one zone on NAD83 and two (north, south) on NAD27 only.
			new zone("3900", Datums.NAD83, ProjectionTypes.Lamberts, 31 + 50/60.0, -81, 1, 34 + 50/60.0, 32.5, 609600, 0),
			new zone("3901", Datums.NAD27, ProjectionTypes.Lamberts, 33, -81, 1, 33 + 46/60.0, 34 + 58/60.0, feet2m, 0),
			new zone("3902", Datums.NAD27, ProjectionTypes.Lamberts, 31 + 50/60.0, -81, 1, 32 + 20/60.0, 33 + 40/60.0, feet2m, 0),
		};

		/// <summary>
		/// Builds the projection a zone name describes, in the units named. The description holds a
		/// state-plane FIPS code ("1201 IL_E Nad 83"; the datum comes from its text, and a zone
		/// defined on one datum only takes that datum), or a UTM zone as "26916 UTM" (EPSG code) or
		/// "16 UTM". An unknown name throws.
		/// </summary>
		public static TMProjection FromName(string description, string units)
		{
			TMProjection projection = new TMProjection();
			projection.Description = description;
			projection.Units = TMUnits.FromName(units);
			projection.Datum = parseDatum(description);
			if (description.ToLower().IndexOf("utm") >= 0)
			{
				int utmZone = Tools.atoi(description) % 100;
				if (utmZone < 1 || utmZone > 60)
					throw new Exception("'" + description + "' names no UTM zone");
				projection.ProjectionType = ProjectionTypes.TransMerc;
				projection.Lon0 = Tools.deg2rad(utmZone * 6 - 183);
				projection.scalefactor = 0.9996;
				projection.falseeasting = 500000;
				return projection;
			}
			zone found = new zone();
			foreach (zone z in zones)
			{
				if (description.IndexOf(z.code) < 0)
					continue;
				if (found.code == null || z.datum == projection.Datum)
					found = z;
			}
			if (found.code == null)
				throw new Exception("'" + description + "' is not a known projection");
			projection.Datum = found.datum;
			projection.ProjectionType = found.type;
			projection.Lat0 = Tools.deg2rad(found.lat0);
			projection.Lon0 = Tools.deg2rad(found.lon0);
			projection.scalefactor = found.scale;
			projection.Lat1 = Tools.deg2rad(found.lat1);
			projection.Lat2 = Tools.deg2rad(found.lat2);
			projection.falseeasting = found.falseEasting;
			projection.falsenorthing = found.falseNorthing;
			return projection;
		}

		/// <summary>
		/// Reads the projection-file text that ToPrjString writes (and .prj files in that form):
		/// a GEOGCS alone is lat/lon; a PROJCS names the projection, its parameters in degrees and
		/// map units, and the unit. The 1927 datum names select NAD27. A projection other than
		/// transverse Mercator and Lambert is not known: it gives UnknownProjection.
		/// </summary>
		public static TMProjection FromPrjString(string prj)
		{
			TMProjection projection = DefaultProjection();
			prj = prj.Trim();
			if (prj.IndexOf("1927") >= 0)
				projection.Datum = Datums.NAD27;
			if (!prj.ToUpper().StartsWith("PROJCS["))
				return projection;

			string[] items = parseBracketedText(prj.Substring(7, prj.Length - 8));
			projection.Description = items[0].Trim('"').Replace("_", " ");
			projection.Units = TMUnits.Meters;
			for (int i = 1; i < items.Length; i++)
			{
				string item = items[i].Trim();
				int open = item.IndexOf('[');
				if (open < 0 || !item.EndsWith("]"))
					continue;
				string key = item.Substring(0, open).ToUpper();
				string[] values = parseBracketedText(item.Substring(open + 1, item.Length - open - 2));
				string name = values[0].Trim('"').ToLower();
				double value = values.Length > 1 ? Tools.atof(values[1]) : 0;
				if (key == "PROJECTION" && name.StartsWith("lambert"))
					projection.ProjectionType = ProjectionTypes.Lamberts;
				else if (key == "PROJECTION" && name == "transverse_mercator")
					projection.ProjectionType = ProjectionTypes.TransMerc;
				else if (key == "PROJECTION")
					return UnknownProjection();
				else if (key == "UNIT")
					projection.Units = new TMUnits(name == "foot_us" ? TMUnits.Feet.Name : name == "foot" ? "InternationalFeet" : name == "meter" ? "meters" : values[0].Trim('"'), value);
				else if (key != "PARAMETER")
					continue;
				else if (name == "false_easting")
					projection.falseeasting = value;
				else if (name == "false_northing")
					projection.falsenorthing = value;
				else if (name == "central_meridian")
					projection.Lon0 = Tools.deg2rad(value);
				else if (name == "latitude_of_origin")
					projection.Lat0 = Tools.deg2rad(value);
				else if (name == "scale_factor")
					projection.scalefactor = value;
				else if (name == "standard_parallel_1")
					projection.Lat1 = Tools.deg2rad(value);
				else if (name == "standard_parallel_2")
					projection.Lat2 = Tools.deg2rad(value);
			}
			// The false offsets are written in map units and kept in meters.
			projection.falseeasting *= projection.Units.UnitFractionOfMeter;
			projection.falsenorthing *= projection.Units.UnitFractionOfMeter;
			return projection;
		}

		/// <summary>
		/// A planar projection in meters with no known parameters, for layers that name none: its
		/// map coordinates are not converted to latitude and longitude.
		/// </summary>
		public static TMProjection UnknownProjection()
		{
			TMProjection projection = new TMProjection();
			projection.Description = "Unknown";
			projection.ProjectionType = ProjectionTypes.Unknown;
			projection.Units = TMUnits.Meters;
			return projection;
		}
	}
}
