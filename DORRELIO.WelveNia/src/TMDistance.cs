/*
 * Holds a distance as meters only and converts every other unit on each get and set. Miles come
 * from the matching foot unit times 5280, so setting any unit overwrites the single stored value.
 */
namespace DORRELIO.WelveNia
{
	
	public class TMDistance
	{
		public enum Units
		{
			Meters,
			USSurveyFeet,
			InternationalFeet,
			InternationalMiles,
			USSurveyMiles
		}
		private double m_meters;
		public TMDistance()
		{
			this.m_meters=0;
		}
		public TMDistance(double meters)
		{
			this.m_meters = meters;
		}
		/// <summary>
		/// Overload resolution sends an int argument here, so new TMDistance(5) means 5 US survey
		/// feet while new TMDistance(5.0) means 5 meters.
		/// </summary>
		public TMDistance(int feet)
		{
			this.USSurveyFeet = feet;
		}
		public TMDistance(Units units, double value)
		{
			switch(units)
			{
				case Units.Meters:
					this.Meters = value;
					break;

				case Units.USSurveyFeet:
					this.USSurveyFeet = value;
					break;

				case Units.InternationalFeet:
					this.InternationalFeet = value;
					break;

				case Units.InternationalMiles:
					this.InternationalMiles = value;
					break;
				case Units.USSurveyMiles:
					this.USSurveyMiles = value;
					break;

				// An unlisted unit leaves the distance at zero.
				default:
					break;
			}
		}

		public double Meters
		{
			get
			{
				return this.m_meters;
			}
			set
			{
				this.m_meters = value;
			}
		}

		public double USSurveyFeet
		{
			get
			{
				return this.m_meters/0.3048006096;
			}
			set
			{
				this.m_meters = value * 0.3048006096;
			}
		}
		public double InternationalFeet
		{
			get
			{
				return this.m_meters/0.3048;
			}
			set
			{
				this.m_meters = value * 0.3048;
			}
		}

		

		public double InternationalMiles
		{
			get
			{
				return this.InternationalFeet/5280d;
			}
			set
			{
				this.InternationalFeet = value * 5280d;
			}
		}


		public double USSurveyMiles
		{
			get
			{
				return this.USSurveyFeet/5280d;
			}
			set
			{
				this.USSurveyFeet = value * 5280d;
			}
		}
	}
}
