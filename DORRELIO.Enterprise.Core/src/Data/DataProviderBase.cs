/*
 * Gives data providers a common shape for reading and writing typed values against a source or
 * destination plus an entity such as a stream or filename. A subclass implements four abstract
 * primitives: GetValue and GetBinaryData to read, and InsertValue and InsertBinaryData to write.
 * Each typed Get method calls GetValue once and passes the raw object to the matching
 * DataUtilities RemoveDBNull method for the typed result. Each typed Insert method passes its
 * argument, boxed as object, to InsertValue, so all scalar traffic runs through those two
 * primitives. A subclass may still override any single typed method to treat that type specially.
 */
using System;

namespace DORRELIO.Enterprise.Core.Data
{
	/// <summary>
	/// Abstract, with a protected constructor and only protected members, so these methods can only
	/// be called from inside a derived provider.
	/// </summary>
	public abstract class DataProviderBase
	{
		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected DataProviderBase() {}
		#endregion


		#region Abstract Methods
		/// <summary>
		/// Extract an object from the source.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>The extracted data.</returns>
		/// <remarks>If the object requested has a value of null a DBNull will be returned.</remarks>
		protected abstract object GetValue(object source, object entity);

		/// <summary>
		/// Extract a byte array from the source.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>A byte array of the extracted data.</returns>
		protected abstract byte[] GetBinaryData(object source, object entity);
		
		/// <summary>
		/// Insert data into a stream, queue, or file.
		/// </summary>
		/// <param name="data">Data to persist to destination.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected abstract void InsertValue(object data, object destination, object entity);

		/// <summary>
		/// Insert data into a stream, queue, or file.
		/// </summary>
		/// <param name="data">Data to persist to destination.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected abstract void InsertBinaryData(byte[] data, object destination, object entity);
		#endregion


		#region Virtual Methods
		/// <summary>
		/// Extract the string value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>String extracted from stream.</returns>
		protected virtual string GetString(object source, object entity)
		{
			// The DBNull that GetValue gives for a null value is not checked here; it goes
			// straight to DataUtilities with everything else.
			return DataUtilities.RemoveDBNullFromString(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the character value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Character extracted from stream.</returns>
		protected virtual char GetCharacter(object source, object entity)
		{
			// Same path as GetString, but the result is a single char produced by
			// RemoveDBNullFromCharacter.
			return DataUtilities.RemoveDBNullFromCharacter(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the DateTime value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>DateTime extracted from stream.</returns>
		protected virtual DateTime GetDateTime(object source, object entity)
		{
			// Whatever GetValue returns, including DBNull, is passed on unchanged, and the
			// DateTime result comes from DataUtilities.
			return DataUtilities.RemoveDBNullFromDateTime(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Decimal value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Decimal extracted from stream.</returns>
		protected virtual decimal GetDecimal(object source, object entity)
		{
			// Returns decimal, which holds base-ten fractions exactly, unlike the float and double
			// readers below.
			return DataUtilities.RemoveDBNullFromDecimal(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Single value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Single extracted from stream.</returns>
		protected virtual float GetSingleFloat(object source, object entity)
		{
			// Returns float (System.Single), the 32-bit floating type.
			return DataUtilities.RemoveDBNullFromSingleFloat(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Float value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Float extracted from stream.</returns>
		protected virtual double GetDoubleFloat(object source, object entity)
		{
			// Returns double, the 64-bit floating type, through RemoveDBNullFromDoubleFloat.
			return DataUtilities.RemoveDBNullFromDoubleFloat(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the byte value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Byte extracted from stream.</returns>
		protected virtual byte GetByte(object source, object entity)
		{
			// The result is a byte in the range 0 to 255; the conversion from the raw object
			// happens in DataUtilities.
			return DataUtilities.RemoveDBNullFromByte(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Signed Byte value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Signed Byte value extracted from stream.</returns>
		protected virtual sbyte GetSignedByte(object source, object entity)
		{
			// The result is an sbyte in the range -128 to 127, produced by
			// RemoveDBNullFromSignedByte.
			return DataUtilities.RemoveDBNullFromSignedByte(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Short Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Short Integer value extracted from stream.</returns>
		protected virtual short GetShortInteger(object source, object entity)
		{
			// The result is a short in the range -32768 to 32767.
			return DataUtilities.RemoveDBNullFromShortInteger(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Unsigned Short Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Unsigned Short Integer value extracted from stream.</returns>
		protected virtual ushort GetUnsignedShortInteger(object source, object entity)
		{
			// The result is a ushort in the range 0 to 65535.
			return DataUtilities.RemoveDBNullFromUnsignedShortInteger(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Integer extracted from stream.</returns>
		protected virtual int GetInteger(object source, object entity)
		{
			// The result is a 32-bit int, produced by RemoveDBNullFromInteger.
			return DataUtilities.RemoveDBNullFromInteger(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Unsigned Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Unsigned Integer extracted from stream.</returns>
		protected virtual uint GetUnsignedInteger(object source, object entity)
		{
			// The result is a 32-bit uint and cannot be negative.
			return DataUtilities.RemoveDBNullFromUnsignedInteger(GetValue(source, entity));
		}
		
		/// <summary>
		/// Extract the Long Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Long Integer extracted from stream.</returns>
		protected virtual long GetLongInteger(object source, object entity)
		{
			// The result is a 64-bit long, produced by RemoveDBNullFromLongInteger.
			return DataUtilities.RemoveDBNullFromLongInteger(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Unsigned Long Integer value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Unsigned Long Integer extracted from stream.</returns>
		protected virtual ulong GetUnsignedLongInteger(object source, object entity)
		{
			// The result is a 64-bit ulong and cannot be negative.
			return DataUtilities.RemoveDBNullFromUnsignedLongInteger(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Guid value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Guid extracted from stream.</returns>
		protected virtual Guid GetGuid(object source, object entity)
		{
			// A subclass's GetValue must return something RemoveDBNullFromGuid can turn into a
			// Guid, because no other path reads Guids.
			return DataUtilities.RemoveDBNullFromGuid(GetValue(source, entity));
		}

		/// <summary>
		/// Extract the Boolean value from a stream, queu or file as appropriate.
		/// </summary>
		/// <param name="source">Source data from which to extract.</param>
		/// <param name="entity">A stream or filename.</param>
		/// <returns>Boolean extracted from stream.</returns>
		protected virtual bool GetBoolean(object source, object entity)
		{
			// The Boolean result comes from RemoveDBNullFromBoolean, applied to the raw object
			// GetValue returned.
			return DataUtilities.RemoveDBNullFromBoolean(GetValue(source, entity));
		}

		/// <summary>
		/// Insert a String into the destination.
		/// </summary>
		/// <param name="data">String to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertString(string data, object destination, object entity)
		{
			// A string is passed as a reference without boxing, and nothing checks for null, so a
			// null string reaches InsertValue as null.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Character into the destination.
		/// </summary>
		/// <param name="data">Character to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertCharacter(char data, object destination, object entity)
		{
			// The char is boxed, so InsertValue receives a System.Char and must tell it apart from
			// a one-character string.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a DateTime into the destination.
		/// </summary>
		/// <param name="data">DateTime to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertDateTime(DateTime data, object destination, object entity)
		{
			// A DateTime.MinValue is sent as is, since nothing on the write path swaps it for
			// DBNull.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Decimal into the destination.
		/// </summary>
		/// <param name="data">Decimal to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertDecimal(decimal data, object destination, object entity)
		{
			// Boxed as System.Decimal, so InsertValue can keep its exact base-ten value.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Single into the destination.
		/// </summary>
		/// <param name="data">Single to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertSingleFloat(float data, object destination, object entity)
		{
			// Boxed as System.Single, so InsertValue must not assume a double.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Double into the destination.
		/// </summary>
		/// <param name="data">Double to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertDoubleFloat(double data, object destination, object entity)
		{
			// Boxed as System.Double before reaching InsertValue.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Byte into the destination.
		/// </summary>
		/// <param name="data">Byte to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertByte(byte data, object destination, object entity)
		{
			// A single byte goes through InsertValue, not InsertBinaryData, which takes only byte
			// arrays.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Signed Byte into the destination.
		/// </summary>
		/// <param name="data">Signed Byte to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertSignedByte(sbyte data, object destination, object entity)
		{
			// Boxed as System.SByte, so negative values keep their sign.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Short Integer into the destination.
		/// </summary>
		/// <param name="data">Short Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertShortInteger(short data, object destination, object entity)
		{
			// Boxed as System.Int16 before reaching InsertValue.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert an Unsigned Short Integer into the destination.
		/// </summary>
		/// <param name="data">Unsigned Short Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertUnsignedShortInteger(ushort data, object destination, object entity)
		{
			// Boxed as System.UInt16 before reaching InsertValue.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert an Integer into the destination.
		/// </summary>
		/// <param name="data">Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertInteger(int data, object destination, object entity)
		{
			// Boxed as System.Int32 before reaching InsertValue.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert an Unsigned Integer into the destination.
		/// </summary>
		/// <param name="data">Unsigned Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertUnsignedInteger(uint data, object destination, object entity)
		{
			// Boxed as System.UInt32, whose upper half does not fit a signed int.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Long Integer into the destination.
		/// </summary>
		/// <param name="data">Long Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertLongInteger(long data, object destination, object entity)
		{
			// Boxed as System.Int64 before reaching InsertValue.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert an Unsigned Long Integer into the destination.
		/// </summary>
		/// <param name="data">Unsigned Long Integer to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertUnsignedLongInteger(ulong data, object destination, object entity)
		{
			// Boxed as System.UInt64, whose upper half does not fit a signed long.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Guid into the destination.
		/// </summary>
		/// <param name="data">Guid to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertGuid(Guid data, object destination, object entity)
		{
			// The Guid is boxed, and InsertValue decides how it is stored at the destination.
			InsertValue(data, destination, entity);
		}

		/// <summary>
		/// Insert a Boolean into the destination.
		/// </summary>
		/// <param name="data">Boolean to insert into connection.</param>
		/// <param name="destination">Data to persist the data to.</param>
		/// <param name="entity">A stream or filename.</param>
		protected virtual void InsertBoolean(bool data, object destination, object entity)
		{
			// Boxed as System.Boolean; InsertValue decides how true and false are stored at the
			// destination.
			InsertValue(data, destination, entity);
		}
		#endregion
	}
}
