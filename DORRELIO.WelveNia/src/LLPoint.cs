/*
 * Latitude and longitude stored in degrees, with radians converted on each read and write;
 * FromRadians(Math.PI/2, 0) yields lat 90, lon 0.
 */
using System;
using System.Windows.Forms;

namespace DORRELIO.WelveNia
{
	public struct LLPoint
	{
		public double lat;
		public double lon;

		public LLPoint(double latitude, double longitude)
		{
			lat = latitude;
			lon = longitude;
		}
		public static LLPoint FromRadians(double latRadians, double lonRadians)
		{
			return new LLPoint(latRadians*180/Math.PI, lonRadians*180/Math.PI);
		}


		public double radiansLat
		{
			get { return lat*Math.PI/180;}
			set { lat = value*180/Math.PI;}
		}
		public double radiansLon
		{
			get { return lon*Math.PI/180; }
			set { lon = value*180/Math.PI;}
		}
	}
}
