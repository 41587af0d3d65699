/*
 * Turns column values read through ADO.NET into plain .NET values, replacing DBNull with a fixed
 * default for each target type. Each method compares its argument with DBNull.Value by reference.
 * Otherwise it hands the value to the matching Convert method, or to a direct cast for Guid, so
 * any conversion error from those calls reaches the caller unchanged. A null reference is not
 * DBNull.Value, so it is passed on to the conversion rather than replaced by the default.
 */
using System;

namespace DORRELIO.Enterprise.Core.Data
{
	/// <summary>
	/// A handy set of functions for interacting with the data returned from ADO.NET-compliant data providers.
	/// </summary>
	public class DataUtilities
	{
		/// <summary>
		/// Returned for DBNull by RemoveDBNullFromCharacter. It is char value zero, so a stored
		/// zero character and a database null look the same to callers.
		/// </summary>
		private const char NULL_CHARACTER = '\0';
		/// <summary>
		/// Returned for DBNull by RemoveDBNullFromDateTime. It is static readonly because a
		/// DateTime cannot be const, and it is private, so outside callers cannot compare against
		/// it by name.
		/// </summary>
		private static readonly DateTime EMPTY_DATE = new DateTime(1583,1,1);

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a true Null string.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>string</c> if not DBNull,
		/// <c>string.Empty</c> otherwise.
		/// </returns>
		public static string RemoveDBNullFromString(object data)
		{
			// DBNull.Value is a single shared instance, so this reference comparison catches every
			// database null.
			if( data == DBNull.Value )
			{
				// An empty string for DBNull means a stored empty string and a null column read
				// the same.
				return string.Empty;
			}

			// Values that are not strings are formatted by Convert.ToString; for example, an int
			// 42 becomes "42".
			return Convert.ToString(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a true Null character.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>char</c> if not DBNull,
		/// <c>null</c> character otherwise.
		/// </returns>
		public static char RemoveDBNullFromCharacter(object data)
		{
			if( data == DBNull.Value )
			{
				return NULL_CHARACTER;
			}

			// Convert.ToChar takes a one-character string or an integer code. Longer strings or
			// out-of-range numbers throw.
			return Convert.ToChar(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a datetime object that's easier to handle when dealing with
		/// date periods.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>DateTime</c> if not DBNull,
		/// <c>DataUtilities.EMPTY_Date</c> otherwise.
		/// </returns>
		public static DateTime RemoveDBNullFromDateTime(object data)
		{
			if( data == DBNull.Value )
			{
				return EMPTY_DATE;
			}

			// A string value is parsed as a date with the current culture's formats. Text that
			// does not parse throws FormatException.
			return Convert.ToDateTime(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true decimal value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>decimal</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static decimal RemoveDBNullFromDecimal(object data)
		{
			if( data == DBNull.Value )
			{
				// Zero for DBNull makes a null column and a stored 0 indistinguishable. The same
				// holds for every numeric method below.
				return 0;
			}

			return Convert.ToDecimal(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true single floating point value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>single</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static float RemoveDBNullFromSingleFloat(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// Converting from double or decimal can lose precision; for example, decimal 0.1
			// becomes the nearest float.
			return Convert.ToSingle(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true double floating point value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>double</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static double RemoveDBNullFromDoubleFloat(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			return Convert.ToDouble(data);
		}


		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true byte value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>byte</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static byte RemoveDBNullFromByte(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// Values outside 0 to 255 throw OverflowException, for example an int 300. Fractions
			// are rounded half to even, so 2.5 becomes 2.
			return Convert.ToByte(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true signed byte value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>sbyte</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static sbyte RemoveDBNullFromSignedByte(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// The range is -128 to 127, so a byte value of 200 throws OverflowException.
			return Convert.ToSByte(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true short integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>short</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static short RemoveDBNullFromShortInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// The range is -32768 to 32767, and wider values throw OverflowException.
			return Convert.ToInt16(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true unsigned short integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>ushort</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static ushort RemoveDBNullFromUnsignedShortInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// Negative values throw OverflowException; for example, -1.
			return Convert.ToUInt16(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>int</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static int RemoveDBNullFromInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// An Int64 above 2147483647 throws OverflowException rather than wrapping around.
			return Convert.ToInt32(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true unsigned integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>uint</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static uint RemoveDBNullFromUnsignedInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// Negative numbers throw OverflowException.
			return Convert.ToUInt32(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true long integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>long</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static long RemoveDBNullFromLongInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// A decimal such as 3.5 is rounded half to even, giving 4.
			return Convert.ToInt64(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true unsigned long integer value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>ulong</c> if not DBNull, <c>0</c> otherwise.
		/// </returns>
		public static ulong RemoveDBNullFromUnsignedLongInteger(object data)
		{
			if( data == DBNull.Value )
			{
				return 0;
			}

			// Negative values throw OverflowException.
			return Convert.ToUInt64(data);
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true GUID structure.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>Guid</c> if not DBNull, <c>Guid.Empty</c> otherwise.
		/// </returns>
		public static Guid RemoveDBNullFromGuid(object data)
		{
			if( data == DBNull.Value )
			{
				return Guid.Empty;
			}

			// This is a direct unbox, not a Convert call. The value must already be a boxed Guid,
			// so a GUID held as a string or byte array throws InvalidCastException.
			return (Guid)data;
		}

		/// <summary>
		/// Converts dealing with DBNulls in ADO.Net to a zero value or to a true boolean value.
		/// </summary>
		/// <param name="data">The root object to check for a DBNull object.</param>
		/// <returns>
		/// The value of <paramref name="data"/> converted to <c>bool</c> if not DBNull, <c>false</c> otherwise.
		/// </returns>
		public static bool RemoveDBNullFromBoolean(object data)
		{
			if( data == DBNull.Value )
			{
				return false;
			}

			// Strings must read "True" or "False", in any case. Numbers convert as true when
			// non-zero, so 1 gives true and 0 gives false.
			return Convert.ToBoolean(data);
		}
	}
}
