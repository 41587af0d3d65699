/*
 * Names a length unit and gives its size in meters; projections use it to convert map coordinates
 * to meters and back.
 */
using System;

namespace DORRELIO.WelveNia
{
	public struct TMUnits
	{
		public string Name;
		public double UnitFractionOfMeter;

		public TMUnits(string name, double fractionOfMeter) 
		{
			Name = name;
			UnitFractionOfMeter = fractionOfMeter;
		}

		public static TMUnits Meters
		{
			get { return new TMUnits("meters", 1.0); }
		}

		public static TMUnits Feet
		{
			get { return new TMUnits("USSurveyFeet", 0.3048006096);}
		}

		/// <summary>
		/// Matches by prefix, ignoring case, so "Meters" and "metres" both give meters. "feet" and
		/// "foot" give US survey feet, while international feet needs its full name. An
		/// unrecognized name throws.
		/// </summary>
		public static TMUnits FromName(string commonName)
		{
			commonName = commonName.ToLower();
			if (commonName.StartsWith("met"))
				return new TMUnits("meters", 1.0);
			if (commonName.StartsWith("feet") ||
				commonName.StartsWith("foot") ||
				commonName.StartsWith("ussurveyfeet") || 
				commonName.StartsWith("us survey feet") || 
				commonName.StartsWith("survey feet"))
				return new TMUnits("USSurveyFeet", 0.3048006096);
			if (commonName.StartsWith("internationalfeet") || 
				commonName.StartsWith("international feet"))
				return new TMUnits("InternationalFeet", 0.30480);
			if (commonName.StartsWith("mile") || commonName.StartsWith("ussurveymile") || commonName.StartsWith("us survey mile")) 
				// US Survey miles
				return new TMUnits("USSurveyMiles",Distance.SurveyMilesToMeters(1));
			if (commonName.StartsWith("feet") || commonName.StartsWith("ussurveyfeet"))
				// US Survey feet
				return new TMUnits("USSurveyFeet", 0.3048006096);
			throw new Exception("'" + commonName + "' is not a recognized units name");
		}
	}
}
