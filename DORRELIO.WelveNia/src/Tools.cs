/*
 * Static helpers for degree/radian conversion, lenient number parsing like C atof and atoi,
 * appending to a session log, and splitting delimited text with quote handling. The parsers return
 * 0 instead of throwing; FromSRS reads the number in an EPSG code with atoi.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
namespace DORRELIO.WelveNia
{
	public class Tools
	{
		public static double deg2rad (double degrees) 
		{
			return (Math.PI * degrees) / 180d;
		}

		public static double rad2deg (double radians) 
		{
			return (180 * radians) / Math.PI;
		}

		/// <summary>
		/// Trims leading spaces and cuts the text at the first character that is not a digit, sign
		/// or dot, so "12.5ft" gives 12.5. Text that still fails to parse, such as "" or "1.2.3",
		/// gives 0.
		/// </summary>
		public static double atof(String str) 
		{
			string StringD = str.TrimStart(" ".ToCharArray());
			// trim got anything beyond a number
			try 
			{
				for (int i = 0; i < StringD.Length; i++) 
				{
					if ((StringD[i] != '+') && (StringD[i] != '-') && (StringD[i] != '.')) 
					{
						if ((StringD[i] < '0') || (StringD[i] > '9')) 
						{
							StringD = StringD.Substring(0, i);
							break;
						}
					}
				}
				return Convert.ToDouble(StringD, System.Globalization.CultureInfo.InvariantCulture);   
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Cuts at the first non-digit, non-sign character after the leading spaces, so "  42abc"
		/// gives 42. An empty result, or one that fails to parse such as "4-2", gives 0.
		/// </summary>
		public static int atoi(string str)
		{
			try 
			{	
				int start = 0;
				for (;start < str.Length;start++) 
					if (str[start] != ' ')
						break;

				for (int iX = start; iX < str.Length; iX++)
				{
					if ((str[iX] != '+') && (str[iX] != '-')) 
					{
						if ((str[iX] < '0') || (str[iX] > '9')) 
						{
							str = str.Substring(0, iX);
							break;
						}
					}
				}
				if (str.Length < 1)
					return 0;
				return Convert.ToInt32(str);
			} 
			catch 
			{
				return 0;
			}
		}

		/// <summary>
		/// Opens the file, appends one timestamped line and closes it on each call; the relative
		/// name resolves against the current directory.
		/// </summary>
		public static void log(string message)
		{
			StreamWriter sw = new StreamWriter("tm5SessionLog.txt", true );
			sw.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + 
				" " + message);
			sw.Flush();
			sw.Close();
		}

		public static string[] parseCsv(string csvText)
		{
			return parseCsv( csvText, ',', false );
		}
		public static string[] parseCsv( string csvText, char delimitter )
		{
			return parseCsv( csvText, delimitter, false );
		}
		/// <summary>
		/// Splits on delimiters outside double quotes. A doubled quote inside quotes becomes one
		/// quote, and text before an opening quote is dropped, so a,"b,""c""",d gives a, b,"c" and
		/// d. With firstDelimitterOnly it returns only the first field and the raw, unparsed rest.
		/// Null or empty input gives one empty field.
		/// </summary>
		public static string[] parseCsv( string csvText, char delimitter, bool firstDelimitterOnly )
		{
			string tmpStrInput = csvText;
			bool bInsideQuotes = false; //whether or not we are inside a quoted string
			string tmpStrResult = "";
			ArrayList v = new ArrayList();
			if(tmpStrInput == null) { tmpStrInput = ""; }
			tmpStrResult = "";
			for( int i=0; i < tmpStrInput.Length; i++)
			{
				if (tmpStrInput[i] == delimitter && !bInsideQuotes) 
				{
					//comma. Add and wait for next token
					if (firstDelimitterOnly)
					{
						string[] result = new string[2];
						result[0] = tmpStrResult;
						result[1] = tmpStrInput.Substring(i+1);
						return result;
					}
					v.Add( tmpStrResult );
					tmpStrResult = "";
					continue;
				} 
				else if (tmpStrInput[i] == '"' ) 
				{
					if( bInsideQuotes && (tmpStrInput.Length >= (i+2)) && tmpStrInput[i+1] == '"')
					{
						//Found a double quote inside quotes. Append it.
						tmpStrResult += "\"";
						i++;
					}
					else if( bInsideQuotes )
					{
						//found the ending quote. exit loop
						bInsideQuotes = false;
						//we don't append the quote
						continue;
					}
					else if( bInsideQuotes == false )
					{
						//found the starting quote. Discard anything before it 
						bInsideQuotes = true;
						tmpStrResult = "";
					}
				} 
				else 
				{
					//all good chars, append it.
					tmpStrResult += tmpStrInput[i].ToString();
				}
			}
			v.Add( tmpStrResult );
			string[] returnStrs = new string[v.Count];
			v.CopyTo( returnStrs );
			return returnStrs;
		}
	}

	public enum DeviceTypes
	{
		Screen = 1,
		Printer = 2
	}

	public enum EntTypes 
	{
		None = 0,
			Polyline,
			Area,
			Label,
			Symbol,
			Image,
			Link,
			Deleted
	}

	public enum FillStyles
	{
		Auto = 0,		//calculate at runtime
		NoFill,
		Solid,
		Hatch,
		Translucent
	}

	public enum LineStyles
	{
		Solid = 0,
		Dashed,
		Dotted,
		DashDot,
		DashDotDot,
		Hatch,
		Arrows,
		Span
	}
}
