/*
 * STAND-IN: replaces the outside coordinate conversion classes TranMerc and Lambert that 011's
 * TMProjection calls (that assembly can't be had). Each Set_*_Parameters call keeps the ellipsoid
 * and projection parameters (radians and meters, as TMProjection passes them); the conversions
 * hand the math to ProjNET. Every call returns 0 for success, as the callers expect.
 */
using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DORRELIO.GarroRia.TM5.CoordinateConverions
{
	internal static class Projector
	{
		static readonly CoordinateSystemFactory csFactory = new CoordinateSystemFactory();
		static readonly CoordinateTransformationFactory ctFactory = new CoordinateTransformationFactory();

		/// <summary>Builds a transform from geographic degrees to the projection given.</summary>
		public static ICoordinateTransformation Create(string projection, double a, double b, List<ProjectionParameter> parameters)
		{
			Ellipsoid ellipsoid = csFactory.CreateFlattenedSphere("ellipsoid", a, a == b ? 0 : a / (a - b), LinearUnit.Metre);
			HorizontalDatum datum = csFactory.CreateHorizontalDatum("datum", DatumType.HD_Geocentric, ellipsoid, null);
			GeographicCoordinateSystem geographic = csFactory.CreateGeographicCoordinateSystem("geographic", AngularUnit.Degrees,
				datum, PrimeMeridian.Greenwich, new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));
			IProjection proj = csFactory.CreateProjection(projection, projection, parameters);
			ProjectedCoordinateSystem projected = csFactory.CreateProjectedCoordinateSystem("projected", geographic, proj, LinearUnit.Metre,
				new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
			return ctFactory.CreateFromCoordinateSystems(geographic, projected);
		}

		public static double Degrees(double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		public static long Forward(ICoordinateTransformation transform, double latitude, double longitude, ref double easting, ref double northing)
		{
			if (transform == null)
				return 1;
			double[] xy = transform.MathTransform.Transform(new double[] { Degrees(longitude), Degrees(latitude) });
			easting = xy[0];
			northing = xy[1];
			return 0;
		}

		public static long Inverse(ICoordinateTransformation transform, double easting, double northing, ref double latitude, ref double longitude)
		{
			if (transform == null)
				return 1;
			double[] lonLat = transform.MathTransform.Inverse().Transform(new double[] { easting, northing });
			latitude = lonLat[1] * Math.PI / 180.0;
			longitude = lonLat[0] * Math.PI / 180.0;
			return 0;
		}
	}

	public class TranMerc
	{
		static ICoordinateTransformation transform;

		public static int Set_Transverse_Mercator_Parameters(double a, double b, double Origin_Latitude, double Central_Meridian,
			double False_Easting, double False_Northing, double Scale_Factor)
		{
			transform = Projector.Create("Transverse_Mercator", a, b, new List<ProjectionParameter> {
				new ProjectionParameter("latitude_of_origin", Projector.Degrees(Origin_Latitude)),
				new ProjectionParameter("central_meridian", Projector.Degrees(Central_Meridian)),
				new ProjectionParameter("scale_factor", Scale_Factor),
				new ProjectionParameter("false_easting", False_Easting),
				new ProjectionParameter("false_northing", False_Northing) });
			return 0;
		}

		public static int Convert_Geodetic_To_Transverse_Mercator(double Latitude, double Longitude, ref double Easting, ref double Northing)
		{
			return (int)Projector.Forward(transform, Latitude, Longitude, ref Easting, ref Northing);
		}

		public static int Convert_Transverse_Mercator_To_Geodetic(double Easting, double Northing, ref double Latitude, ref double Longitude)
		{
			return (int)Projector.Inverse(transform, Easting, Northing, ref Latitude, ref Longitude);
		}
	}

	public class Lambert
	{
		static ICoordinateTransformation transform;

		public static long Set_Lambert_Parameters(double a, double b, double Origin_Latitude, double Central_Meridian,
			double Std_Parallel_1, double Std_Parallel_2, double False_Easting, double False_Northing)
		{
			transform = Projector.Create("Lambert_Conformal_Conic_2SP", a, b, new List<ProjectionParameter> {
				new ProjectionParameter("latitude_of_origin", Projector.Degrees(Origin_Latitude)),
				new ProjectionParameter("central_meridian", Projector.Degrees(Central_Meridian)),
				new ProjectionParameter("standard_parallel_1", Projector.Degrees(Std_Parallel_1)),
				new ProjectionParameter("standard_parallel_2", Projector.Degrees(Std_Parallel_2)),
				new ProjectionParameter("false_easting", False_Easting),
				new ProjectionParameter("false_northing", False_Northing) });
			return 0;
		}

		public static long Convert_Geodetic_To_Lambert(double Latitude, double Longitude, ref double Easting, ref double Northing)
		{
			return Projector.Forward(transform, Latitude, Longitude, ref Easting, ref Northing);
		}

		public static long Convert_Lambert_To_Geodetic(double Easting, double Northing, ref double Latitude, ref double Longitude)
		{
			return Projector.Inverse(transform, Easting, Northing, ref Latitude, ref Longitude);
		}
	}
}
