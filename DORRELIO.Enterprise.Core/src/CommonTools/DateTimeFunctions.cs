/*
 * Works out calendar values for a given date: month names, an ISO-style week number, and the first
 * and last day of the current or previous week, month, quarter and year. Each range method finds
 * its bounds by walking one day at a time backwards, then forwards, from the date until a property
 * changes. That property is the month number for months, the year for years, the quarter's month
 * span for quarters, and the GetWeekNumber result for weeks. The walk then steps back one day. The
 * Last variants first shift the date by seven days, one month, three months or one year and reuse
 * the same walk, and the parameterless overloads use DateTime.Today.
 */
using System;

namespace DORRELIO.Enterprise.Core.CommonTools
{
	/// <summary>
	/// Date/Time functions.
	/// </summary>
	public class DateTimeFunctions
	{
		#region Member Class : QuarterInformation
		/// <summary>
		/// Holds the first month, last month and number of one calendar quarter;
		/// GetQuarterInformation fills it, and the quarter range methods use BeginMonth and
		/// EndMonth as the bounds of their day-by-day walks.
		/// </summary>
		private class QuarterInformation
		{
			private int _beginMonth;
			private int _endMonth;
			private int _quarter;
			public int BeginMonth
			{
				get { return _beginMonth; }
				set { _beginMonth = value; }
			}
			public int EndMonth
			{
				get { return _endMonth; }
				set { _endMonth= value; }
			}
			public int Quarter
			{
				get { return _quarter; }
				set { _quarter = value; }
			}
			public QuarterInformation(){}
		}
		#endregion Member Class : QuarterInformation

		#region constants	
		/// <summary>
		/// Month and day numbers used to build 1 January and 31 December of a year inside
		/// GetWeekNumber.
		/// </summary>
		private const int m_january = 1;
		private const int m_december = 12;
		private const int m_lastDayOfDecember = 31;
		private const int m_firstDayOfJanuary = 1;
		/// <summary>
		/// Equal to (int)DayOfWeek.Thursday, so it can be compared with the weekday numbers in
		/// GetWeekNumber; it is also used there as the four-day threshold for whether the first
		/// partial week counts as week 1.
		/// </summary>
		private const int m_thursday = 4;
		#endregion constants	

		#region	constructors
		public DateTimeFunctions()
		{}
		#endregion constructors	

		#region private functions
		/// <summary>
		/// Provides the name or abbreviation (as specified) of the month of the date provided.
		/// </summary>
		/// <param name="dateToUse">Sent in date to perform the operation on.</param>
		/// <param name="abbreviation">Flag to determine if the function should return the name or abbreviation.</param>
		/// <returns>The name of the month of the date sent in.</returns>
		private static string GetMonthName(DateTime dateToUse, bool abbreviation)
		{
			int monthNumber = dateToUse.Month;										// get the month number from the date sent in
			string sMonth, sAbbrv;
			// Names are fixed English strings chosen by month number rather than taken from the
			// current culture, so the output is the same on every machine.
			switch (monthNumber)
			{
				case 1:
					sMonth = "January";	
					sAbbrv = "Jan";
					break;
				case 2:	
					sMonth = "February";	
					sAbbrv = "Feb";
					break;
				case 3:				
					sMonth = "March";		
					sAbbrv = "Mar";
					break;
				case 4:			
					sMonth = "April";		
					sAbbrv = "Apr";
					break;
				case 5:
					sMonth = "May";		
					sAbbrv = "May";
					break;
				case 6:
					sMonth = "June";		
					sAbbrv = "Jun";
					break;
				case 7:
					sMonth = "July";		
					sAbbrv = "Jul";
					break;
				case 8:
					sMonth = "August";	
					sAbbrv = "Aug";
					break;
				case 9:
					sMonth = "September";	
					sAbbrv = "Sep";
					break;
				case 10:
					sMonth = "October";	
					sAbbrv = "Oct";
					break;
				case 11:
					sMonth = "November";	
					sAbbrv = "Nov";
					break;
				case 12:
					sMonth = "December";	
					sAbbrv = "Dec";
					break;
				default:
					sMonth = "NA";
					sAbbrv = "NA";
					break;
			}

			if (abbreviation)
			{
				return sAbbrv;
			}
			return sMonth;
		}

		/// <summary>
		/// Gets the quarter month beginning/ending month numbers and quarter number of the provided date.
		/// </summary>
		/// <param name="dateToUse">Provided date used to perform the operation.</param>
		/// <returns>A QuarterInformation based on the provided date.</returns>
		private static QuarterInformation GetQuarterInformation(DateTime dateToUse)
		{
			QuarterInformation quarterInfo = new QuarterInformation();										// create a new QuarterInformation object

			// Maps the month to its three-month block: 1–3, 4–6, 7–9 or 10–12. For example, August
			// (8) gives BeginMonth 7, EndMonth 9 and Quarter 3.
			switch (dateToUse.Month)
			{
				case 1:
				case 2:
				case 3:
					quarterInfo.BeginMonth = 1;																// first month of quarter
					quarterInfo.EndMonth = 3;																// last month of quarter
					quarterInfo.Quarter = 1;																// quarter number
					break;
				case 4:
				case 5:
				case 6:
					quarterInfo.BeginMonth = 4;																// first month of quarter
					quarterInfo.EndMonth = 6;																// last month of quarter
					quarterInfo.Quarter = 2;																// quarter number
					break;
				case 7:
				case 8:
				case 9:
					quarterInfo.BeginMonth = 7;																// first month of quarter
					quarterInfo.EndMonth = 9;																// last month of quarter
					quarterInfo.Quarter = 3;																// quarter number
					break;
				case 10:
				case 11:
				case 12:
					quarterInfo.BeginMonth = 10;															// first month of quarter
					quarterInfo.EndMonth = DateTimeFunctions.m_december;									// last month of quarter
					quarterInfo.Quarter = 4;																// quarter number
					break;
			}

			return quarterInfo;
		}
		#endregion private functions

		#region public functions
		/// <summary>
		/// Gets the name of the month of the date provided.
		/// </summary>
		/// <param name="dateToUse">Sent in date to perform the operation on.</param>
		/// <returns>The name of the month of the date sent in.</returns>
		public static string GetMonthName(DateTime dateToUse)
		{
			return GetMonthName(dateToUse, false);
		}

		/// <summary>
		/// Gets the abbreviation of the month of the date provided.
		/// </summary>
		/// <param name="dateToUse">Sent in date to perform the operation on.</param>
		/// <returns>The abbreviation of the month of the date sent in.</returns>
		public static string GetMonthAbbreviation(DateTime dateToUse)
		{
			return GetMonthName(dateToUse, true);
		}

		/// <summary>
		/// Gets the week number of the provided date.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform operation on.</param>
		/// <returns>Week number of the date provided.</returns>
		public static int GetWeekNumber(DateTime dateToUse)
		{
			// Formula to calculate ISO 8601 weeks 
			// The calculated week corresponds with the week of the target day and not with the calculating day a week could belong to another month (January, December). 
			// The method calculates the week already passing of the target day or if the first week in the year has 4 or more days it belongs to this year, if not it belongs to the last one.
			// If DayOfTheWeek = 0 then DayOfTheWeek = 7 to get the correct weekday.
			int daysOfDates = dateToUse.DayOfYear;																// get how many days into the year dateToUse is
			int firstWeekDayNumber = (int)new DateTime(dateToUse.Year, m_january, m_firstDayOfJanuary).DayOfWeek;	// get the week day number of the first day of the dateToUse's year
			int lastWeekDayNumber = (int)new DateTime(dateToUse.Year, m_december, m_lastDayOfDecember).DayOfWeek;	// get the week day number of the last day of the dateToUse's year
			// After this change and the one below, Monday is 1 and Sunday is 7, which is the
			// numbering the week arithmetic relies on.
			if (firstWeekDayNumber == 0)
			{
				firstWeekDayNumber = 7;																			// adjust to make 0 => 7
			}
			if (lastWeekDayNumber == 0)
			{
				lastWeekDayNumber = 7;																			// adjust to make 0 => 7
			}
			// For example, a year starting on Thursday (4) gives 4 days, Thursday to Sunday, and a
			// year starting on Monday (1) gives 7.
			int daysInWeek = 8 - firstWeekDayNumber;															// calculate the number of days until the first week end
			// Kept local to each call so that concurrent calls cannot see each other's value.
			bool isItThursday = false;
			// A year that starts or ends on Thursday is the only case in which a computed week
			// above 52 is kept as week 53 further down.
			if (firstWeekDayNumber == m_thursday || lastWeekDayNumber == m_thursday)
			{
				isItThursday = true;
			}

			// Days before the first Monday give a negative fraction that Math.Ceiling turns into
			// 0. For example, day 366 with daysInWeek 5 gives ceiling(361 / 7) = 52.
			int weekOfYear = (int)Math.Ceiling((daysOfDates - daysInWeek)/7.0);									// calculate the week of the day
			int i = weekOfYear;												
			// If the opening partial week holds four or more days (1 January falls on Monday
			// through Thursday), it counts as week 1, so every later week moves up by one.
			if (daysInWeek >= m_thursday)
			{
				i++;																							// add the current week
			}
			// Outside Thursday years, those last days belong to week 1 of the next year. For
			// example, 31 Dec 2018, a Monday in a year that began on Monday, computes 52 + 1 = 53
			// and becomes 1.
			if (i > 52 && !isItThursday)
			{
				i = 1;
			}
			if (i == 0)																							// if i =0 than week of January 1 belongs to the last year
			{																									// call the function with the last day of the last year
				// For example, 1 Jan 2021 is a Friday, so daysInWeek is 3 and i stays 0. The call
				// for 31 Dec 2020, a Thursday, gives 52 + 1 = 53 and keeps it, so 1 January gets
				// week 53. The recursion is only one level deep because 31 December never yields
				// 0.
				i = GetWeekNumber(new DateTime(dateToUse.Year - 1, m_december, m_lastDayOfDecember));
			}
			return i;
		}

		/// <summary>
		/// Gets the year of the provided date.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>The year of the provided date.</returns>
		public static int GetYearNumber(DateTime dateToUse)
		{
			int iYear = 0;
			try {iYear = dateToUse.Year;}										// get the year from the provided date
			catch {iYear = 0;}
			return iYear;
		}

		/// <summary>
		/// Calculates the current quarter based on the number of months from the current month.
		///  It then calculates the start/end date based on the date this function is being called.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the current quarter.</returns>
		public static DateRange GetThisQuarter(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			// At the DateTime limits, for example a date in the first days of year 1, AddDays
			// steps out of range and throws ArgumentOutOfRangeException, which the catch passes
			// on; the same holds for every range method below.
			try 
			{
				// Any time of day on dateToUse is kept by AddDays, so Begin and End carry that
				// time; the parameterless overload passes Today, which gives midnight.
				DateTime tempDate = dateToUse;																// local date variable
				DateTimeFunctions.QuarterInformation quarterInfo = new DateTimeFunctions.QuarterInformation();	// local quarter information 
				bool bContinue = true;																		// local flag
				quarterInfo = GetQuarterInformation(tempDate);												// get the quarter information

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					// The month test also works for quarter 4: stepping back from 1 October
					// reaches September (9, below 10), and stepping forward from 31 December
					// reaches January (1, also below 10).
					if (tempDate.Month >= quarterInfo.BeginMonth && tempDate.Month <= quarterInfo.EndMonth) 
					{
						bContinue = true;																	// iterate again
					}
					else 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				// For example, 15 Feb 2024 lies in months 1–3, so the backward walk stops on 31
				// Dec 2023 and steps forward to 1 Jan 2024.
				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse;																		// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (tempDate.Month >= quarterInfo.BeginMonth && tempDate.Month <= quarterInfo.EndMonth) 
					{
						bContinue = true;																	// iterate again
					} 
					else 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				// In the same example, the forward walk reaches 1 Apr 2024 and steps back to 31
				// Mar 2024.
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}
		
		/// <summary>
		/// Calculates the current quarter based on the number of months from the current month.
		///  It then calculates the start/end date based on today's date.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the current quarter.</returns>
		public static DateRange GetThisQuarter()
		{
			return GetThisQuarter(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the last quarter based on the number of months from the current month.  It 
		/// then calculates the start/end date based on the provided date decremented by 3 months.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the last quarter.</returns>
		public static DateRange GetLastQuarter(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// Three months back always lands in the previous quarter, and AddMonths clamps the
				// day. For example, 31 May 2024 becomes 29 Feb 2024, giving 1 Jan–31 Mar 2024, and
				// 15 Jan 2024 becomes 15 Oct 2023, giving 1 Oct–31 Dec 2023.
				DateTime tempDate = dateToUse.AddMonths(-3);												// local date variable
				DateTimeFunctions.QuarterInformation quarterInfo = new DateTimeFunctions.QuarterInformation();	// local quarter information 
				bool bContinue = true;																		// local flag
				quarterInfo = GetQuarterInformation(tempDate);												// get the quarter information

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					if (tempDate.Month >= quarterInfo.BeginMonth && tempDate.Month <= quarterInfo.EndMonth) 
					{
						bContinue = true;																	// iterate again
					}
					else 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse.AddMonths(-3);															// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (tempDate.Month >= quarterInfo.BeginMonth && tempDate.Month <= quarterInfo.EndMonth) 
					{
						bContinue = true;																	// iterate again
					} 
					else 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the last quarter based on the number of months from the current month.  It 
		/// then calculates the start/end date based on today's date.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the last quarter.</returns>
		public static DateRange GetLastQuarter()
		{
			return GetLastQuarter(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the current week based on the date.  It then calculates the start/end 
		/// date based on the provided date.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the current week.</returns>
		public static DateRange GetThisWeek(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				DateTime tempDate = dateToUse;																// save term to use in counting back to start of the week
				DateTime weekDate = dateToUse;																// save the current date
				bool bContinue = true;																		// local flag
				int currentcweek = 0;
				int prevcweek = 0;
				// The week is the run of days that share this GetWeekNumber result, which is
				// Monday through Sunday because the week arithmetic numbers Monday as 1.
				currentcweek = GetWeekNumber(tempDate);
				while (bContinue)
				{
					weekDate = weekDate.AddDays(-1);														// subtract a day 
					// Each step recomputes GetWeekNumber, up to seven calls per direction. Week
					// numbers are compared without the year, which is enough because neighbouring
					// days only change number at a Monday.
					prevcweek = GetWeekNumber(weekDate);
					if (currentcweek == prevcweek) 
					{
						bContinue = true;																	// iterate again
					}
					else 
					{
						bContinue = false;
						weekDate = weekDate.AddDays(1);														// actually save the beginning date
					}   
				}

				// For example, from Wednesday 3 Jan 2024 the backward walk stops on Sunday 31 Dec
				// 2023 (week 52) and steps forward to Monday 1 Jan 2024. The forward walk stops on
				// 8 Jan (week 2) and gives 7 Jan. A week that crosses the year end spans both
				// years, for example 31 Dec 2018 to 6 Jan 2019.
				range.Begin = weekDate;																		// save the beginning date range

				// work on end date
				weekDate = dateToUse;																		// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					weekDate = weekDate.AddDays(1);															// add a day 
					prevcweek = GetWeekNumber(weekDate);
					if (currentcweek == prevcweek) 
					{
						bContinue = true;																	// iterate again
					} 
					else 
					{
						bContinue = false;
						weekDate = weekDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = weekDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the current week based on the date.  It then calculates the start/end 
		/// date based on today's date.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the current week.</returns>
		public static DateRange GetThisWeek()
		{
			return GetThisWeek(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the last week based on the number of weeks from the current date.  It then calculates the start/end 
		/// date based on the provided date decremented by 7 days.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the last week.</returns>
		public static DateRange GetLastWeek(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// Seven days back always falls in the previous Monday-to-Sunday week, whose bounds
				// are then found exactly as in GetThisWeek.
				DateTime tempDate = dateToUse.AddDays(-7);													// save term to use in counting back to start of the week
				DateTime weekDate = dateToUse.AddDays(-7);													// save the current date
				bool bContinue = true;																		// local flag
				int currentcweek = 0;
				int prevcweek = 0;
				currentcweek = GetWeekNumber(tempDate);
				while (bContinue)
				{
					weekDate = weekDate.AddDays(-1);														// subtract a day 
					prevcweek = GetWeekNumber(weekDate);
					if (currentcweek == prevcweek) 
					{
						bContinue = true;																	// iterate again
					}
					else 
					{
						bContinue = false;
						weekDate = weekDate.AddDays(1);														// actually save the beginning date
					}   
				}

				range.Begin = weekDate;																		// save the beginning date range

				// work on end date
				weekDate = dateToUse.AddDays(-7);															// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					weekDate = weekDate.AddDays(1);															// add a day 
					prevcweek = GetWeekNumber(weekDate);
					if (currentcweek == prevcweek) 
					{
						bContinue = true;																	// iterate again
					} 
					else 
					{
						bContinue = false;
						weekDate = weekDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = weekDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the last week based on the number of weeks from the current date.  It then calculates the start/end 
		/// date based on today's date decremented by 7 days. 
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the last week.</returns>
		public static DateRange GetLastWeek()
		{
			return GetLastWeek(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the current month based on the number of months from the current month.  It then calculates the start/end date based
		///  on the date this function is being called.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the current month.</returns>
		public static DateRange GetThisMonth(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// monthDate stays fixed as the reference while tempDate moves. Only the month
				// number is compared, which is enough because adjacent days in different years
				// also differ in month.
				DateTime monthDate = dateToUse;																// month initializer
				DateTime tempDate = dateToUse;																// previous month
				bool bContinue = true;																		// local flag

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					if (monthDate.Month != tempDate.Month) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				// For example, from 15 Mar 2024 the backward walk stops on 29 Feb and steps
				// forward to 1 Mar, and the forward walk stops on 1 Apr and gives 31 Mar.
				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse;																		// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (monthDate.Month != tempDate.Month) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}
		
		/// <summary>
		/// Calculates the current month based on the number of months from the current month.  It then calculates the start/end date based
		///  on today's date.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the current month.</returns>
		public static DateRange GetThisMonth()
		{
			return GetThisMonth(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the last month based on the number of months from the current month.  It then calculates the start/end date based
		///  on the provided date decremented by a month.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the last month.</returns>
		public static DateRange GetLastMonth(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// AddMonths clamps the day into the earlier month. For example, 31 Mar 2024
				// becomes 29 Feb 2024 and the range is 1–29 Feb 2024, and 15 Jan becomes 15 Dec of
				// the previous year.
				DateTime monthDate = dateToUse.AddMonths(-1);												// month initializer
				DateTime tempDate = dateToUse.AddMonths(-1);												// previous month
				bool bContinue = true;																		// local flag

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					if (monthDate.Month != tempDate.Month) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse.AddMonths(-1);															// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (monthDate.Month != tempDate.Month) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the last month based on the number of months from the current month.  It then calculates the start/end date based
		///  on the date this function is being called.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the last month.</returns>
		public static DateRange GetLastMonth()
		{
			return GetLastMonth(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the current year based on the number of years from the current year.  It then calculates 
		/// the start/end date based on the provided date.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the current year.</returns>
		public static DateRange GetThisYear(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// Walks up to 365 days in each direction, one AddDays per step. For example, 10
				// Jun 2024 gives 1 Jan 2024 to 31 Dec 2024.
				DateTime yearDate = dateToUse;																// year initializer
				DateTime tempDate = dateToUse;																// previous year
				bool bContinue = true;																		// local flag

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					if (yearDate.Year != tempDate.Year) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse;																		// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (yearDate.Year != tempDate.Year) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the current year based on the number of years from the current year.  It then calculates 
		/// the start/end date based on today's date.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the current year.</returns>
		public static DateRange GetThisYear()
		{
			return GetThisYear(System.DateTime.Today);
		}

		/// <summary>
		/// Calculates the last year based on the number of years from the current year.  It then calculates 
		/// the start/end date based on the provided date subtracted by a year.
		/// </summary>
		/// <param name="dateToUse">Provided date to perform the operation on.</param>
		/// <returns>A DateRange object containing the start/end date for the last year.</returns>
		public static DateRange GetLastYear(DateTime dateToUse)
		{
			// work on a start date
			DateRange range = new DateRange();																// new extension object
			try 
			{
				// AddYears turns 29 February into 28 February in a non-leap year. For example, 29
				// Feb 2024 becomes 28 Feb 2023, and the range is 1 Jan–31 Dec 2023.
				DateTime yearDate = dateToUse.AddYears(-1);													// year initializer
				DateTime tempDate = dateToUse.AddYears(-1);													// previous year
				bool bContinue = true;																		// local flag

				while (bContinue)
				{
					tempDate = tempDate.AddDays(-1);														// subtract a day 
					if (yearDate.Year != tempDate.Year) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(1);														// actually save the beginning date
					}   
				}

				range.Begin = tempDate;																		// save the beginning date range

				// work on end date
				tempDate = dateToUse.AddYears(-1);															// reset date
				bContinue = true;																			// reset to loop
				while (bContinue)
				{
					tempDate = tempDate.AddDays(1);															// add a day 
					if (yearDate.Year != tempDate.Year) 
					{
						bContinue = false;
						tempDate = tempDate.AddDays(-1);													// actually save the ending date
					}   
				}
				range.End = tempDate;																		// save the end of the range

			}
			catch (Exception e)
			{
				throw e;
			}
			return range;
		}

		/// <summary>
		/// Calculates the last year based on the number of years from the current year.  It then calculates 
		/// the start/end date based on today's date subtracted by a year.
		/// </summary>
		/// <returns>A DateRange object containing the start/end date for the last year.</returns>
		public static DateRange GetLastYear()
		{
			return GetLastYear(System.DateTime.Today);
		}

		#endregion public functions
	}

	/// <summary>
	/// Container to house a start and end date.
	/// </summary>
	public class DateRange
	{
		private DateTime _begin;
		private DateTime _end;

		/// <summary>
		/// Both ends start at DateTime.MinValue; the range methods above create a DateRange this
		/// way and set Begin and End afterwards.
		/// </summary>
		public DateRange() : this(System.DateTime.MinValue, System.DateTime.MinValue)
		{}

		public DateRange(DateTime begin, DateTime end)
		{
			_begin = System.DateTime.MinValue;
			_end = System.DateTime.MinValue;
			if (begin != System.DateTime.MinValue)
			{
				_begin = begin;
			}
			if (end != System.DateTime.MinValue)
			{
				_end = end;
			}
		}

		/// <summary>
		/// The setters accept any value, and nothing keeps Begin at or before End.
		/// </summary>
		public System.DateTime Begin
		{
			get {return _begin;}
			set {_begin = value;}
		}

		public System.DateTime End
		{
			get {return _end;}
			set {_end = value;}
		}
	}
}
