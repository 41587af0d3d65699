/*
 * Stand-in for Microsoft SQL Server, which can't be had here, for the point layer that TMSQLLayer
 * (002) reads through System.Data.SqlClient: a small TDS server on 127.0.0.1 that hands every
 * statement it is sent to SQLite (Mono.Data.Sqlite) over one database file and sends back what
 * SQLite answers. It speaks the part of TDS 7.4 that Mono's SqlClient uses for those reads:
 * PRELOGIN, answered without encryption; LOGIN7, which lets in any user and password and is
 * answered with ENVCHANGEs (database, collation, packet size), LOGINACK and DONE; SQL batches; and
 * the RPC request that a command with parameters is sent as (sp_executesql, with nvarchar
 * parameters of up to 4000 characters, bound by name). Result columns go back as int (INTN 4) for
 * SQLite integers, float (FLTN 8) for reals and nvarchar (up to 4000 characters) for the rest, each
 * result set as COLMETADATA, ROWs and DONE (DONEINPROC, RETURNSTATUS and DONEPROC for an RPC). A
 * SQLite error, or anything else it does not handle, goes back as an ERROR token of class 16, so
 * the client throws SqlException.
 * No T-SQL is translated: what TMSQLLayer sends ([table] names, ORDER BY, LIKE with a parameter)
 * reads the same in SQLite. Unlike SQL Server's default collation, SQLite orders text by case
 * unless its column is declared COLLATE NOCASE (as points.sql does), and its LIKE knows no [ ]
 * character sets.
 *
 *   mono SqlServer.exe --port 14330 --database points.db
 *
 * Connection string: Server=127.0.0.1,14330;User ID=any;Password=any (Server=127.0.0.1 alone for
 * port 1433). Ctrl+C ends it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace DORRELIO.Stubs.SqlServer
{
	public class SqlServer
	{
		// Packet types.
		private const byte SQLBATCH = 0x01, RPC = 0x03, REPLY = 0x04, LOGIN7 = 0x10, PRELOGIN = 0x12;
		// Tokens.
		private const byte COLMETADATA = 0x81, ROW = 0xD1, ERROR = 0xAA, LOGINACK = 0xAD, ENVCHANGE = 0xE3, RETURNSTATUS = 0x79;
		private const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
		// Data types.
		private const byte INTN = 0x26, FLTN = 0x6D, NVARCHAR = 0xE7;
		// DONE status bits.
		private const ushort DONE_FINAL = 0x00, DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10;
		private const ushort SELECT = 0xC1;
		private const ushort EXECUTESQL = 10;
		/// <summary>
		/// SQL_Latin1_General_CP1_CI_AS, sent with the login and with every nvarchar column.
		/// </summary>
		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private TcpListener _listener;
		private string _database;
		private List<TcpClient> _clients = new List<TcpClient>();

		public SqlServer(int port, string database)
		{
			_database = Path.GetFullPath(database);
			_listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			_listener.Start();
			Thread oThread = new Thread(Accept);
			oThread.IsBackground = true;
			oThread.Start();
		}

		public void Stop()
		{
			_listener.Stop();
			lock (_clients)
			{
				foreach (TcpClient oClient in _clients)
					oClient.Close();
			}
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient oClient;
				try
				{
					oClient = _listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (_clients)
					_clients.Add(oClient);
				Thread oThread = new Thread(delegate () { Serve(oClient); });
				oThread.IsBackground = true;
				oThread.Start();
			}
		}

		/// <summary>
		/// Answers one client's messages in turn, on its own SQLite connection, until it goes.
		/// </summary>
		private void Serve(TcpClient client)
		{
			SqliteConnection oDb = null;
			int iPacketSize = 4096;
			try
			{
				NetworkStream oStream = client.GetStream();
				byte bType;
				byte[] abMessage;
				while ((abMessage = Receive(oStream, out bType)) != null)
				{
					MemoryStream oReply = new MemoryStream();
					BinaryWriter oOut = new BinaryWriter(oReply);
					int iNextSize = iPacketSize;
					switch (bType)
					{
						case PRELOGIN: PreLogin(oOut); break;
						case LOGIN7: oDb = Login(abMessage, oOut, ref iNextSize); break;
						case SQLBATCH: Execute(oDb, Batch(abMessage), null, oOut); break;
						case RPC:
							List<SqliteParameter> oParameters = new List<SqliteParameter>();
							string szSql;
							try
							{
								szSql = ExecuteSql(abMessage, oParameters);
							}
							catch (Exception ex)
							{
								Error(oOut, 50000, ex.Message);
								Done(oOut, DONEPROC, DONE_ERROR, 0, 0);
								break;
							}
							Execute(oDb, szSql, oParameters, oOut);
							break;
						default:
							Error(oOut, 50000, "TDS packet type 0x" + bType.ToString("X2") + " is not handled by this stand-in");
							Done(oOut, DONE, DONE_ERROR, 0, 0);
							break;
					}
					Send(oStream, oReply.ToArray(), iPacketSize);
					iPacketSize = iNextSize;
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				if (oDb != null)
					oDb.Dispose();
				client.Close();
				lock (_clients)
					_clients.Remove(client);
			}
		}

		#region Packets
		/// <summary>
		/// One message, joined from its packets; null when the client has gone.
		/// </summary>
		private byte[] Receive(Stream stream, out byte type)
		{
			MemoryStream oMessage = new MemoryStream();
			byte[] abHeader = new byte[8];
			while (true)
			{
				type = 0;
				if (!ReadFully(stream, abHeader))
					return null;
				type = abHeader[0];
				byte[] abBody = new byte[((abHeader[2] << 8) | abHeader[3]) - 8];
				if (!ReadFully(stream, abBody))
					return null;
				oMessage.Write(abBody, 0, abBody.Length);
				if ((abHeader[1] & 0x01) != 0)
					return oMessage.ToArray();
			}
		}

		private static bool ReadFully(Stream stream, byte[] buffer)
		{
			int iRead = 0;
			while (iRead < buffer.Length)
			{
				int n = stream.Read(buffer, iRead, buffer.Length - iRead);
				if (n <= 0)
					return false;
				iRead += n;
			}
			return true;
		}

		/// <summary>
		/// Sends a reply in packets of the size agreed at login; the last one has the end-of-message bit.
		/// </summary>
		private void Send(Stream stream, byte[] message, int packetSize)
		{
			int iOffset = 0;
			byte bPacket = 1;
			do
			{
				int iLength = Math.Min(packetSize - 8, message.Length - iOffset);
				bool bLast = iOffset + iLength == message.Length;
				byte[] abHeader = { REPLY, (byte)(bLast ? 1 : 0), (byte)((iLength + 8) >> 8), (byte)(iLength + 8), 0, 0x33, bPacket++, 0 };
				byte[] abBody = new byte[iLength];
				Array.Copy(message, iOffset, abBody, 0, iLength);
				stream.Write(abHeader, 0, 8);
				stream.Write(abBody, 0, iLength);
				iOffset += iLength;
			}
			while (iOffset < message.Length);
			stream.Flush();
		}
		#endregion

		#region Messages
		/// <summary>
		/// Server version 14.0.4000, no encryption, no MARS.
		/// </summary>
		private static void PreLogin(BinaryWriter output)
		{
			// Option token, offset and length (big-endian), then 0xFF, then the options' data.
			byte[] abOptions = { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF };
			output.Write(abOptions);
			output.Write(new byte[] { 14, 0, 0x0F, 0xA0, 0, 0 });	// VERSION
			output.Write((byte)2);									// ENCRYPTION: not supported
			output.Write((byte)0);									// INSTOPT: instance matches
			output.Write((byte)0);									// MARS off
		}

		/// <summary>
		/// Lets in any user; opens the database for the client (an ERROR token if it can't be opened).
		/// </summary>
		private SqliteConnection Login(byte[] message, BinaryWriter output, ref int packetSize)
		{
			int iAsked = BitConverter.ToInt32(message, 8);
			string szDatabase = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), 2 * BitConverter.ToUInt16(message, 70));
			if (szDatabase.Length == 0)
				szDatabase = Path.GetFileNameWithoutExtension(_database);
			SqliteConnection oDb = new SqliteConnection("Data Source=" + _database + ";Version=3;FailIfMissing=True;Default Timeout=5");
			try
			{
				oDb.Open();
			}
			catch (Exception ex)
			{
				oDb.Dispose();
				Error(output, 4060, "Cannot open database \"" + _database + "\": " + ex.Message);
				Done(output, DONE, DONE_ERROR, 0, 0);
				return null;
			}
			packetSize = Math.Max(512, Math.Min(32767, iAsked));
			EnvChange(output, 1, BVarchar(szDatabase), BVarchar("master"));
			byte[] abCollation = new byte[6];
			abCollation[0] = 5;
			Collation.CopyTo(abCollation, 1);
			EnvChange(output, 7, abCollation, new byte[1]);
			EnvChange(output, 4, BVarchar(packetSize.ToString()), BVarchar("4096"));
			byte[] abName = BVarchar("SQLite stand-in");
			output.Write(LOGINACK);
			output.Write((ushort)(1 + 4 + abName.Length + 4));
			output.Write((byte)1);									// interface: T-SQL
			output.Write(new byte[] { 0x74, 0, 0, 4 });				// TDS 7.4
			output.Write(abName);
			output.Write(new byte[] { 14, 0, 0x0F, 0xA0 });			// program version
			Done(output, DONE, DONE_FINAL, 0, 0);
			return oDb;
		}

		/// <summary>
		/// The text of a SQL batch, after its ALL_HEADERS.
		/// </summary>
		private static string Batch(byte[] message)
		{
			int iHeaders = BitConverter.ToInt32(message, 0);
			return Encoding.Unicode.GetString(message, iHeaders, message.Length - iHeaders);
		}

		/// <summary>
		/// The statement of an sp_executesql RPC; its named parameters are added to parameters.
		/// </summary>
		private static string ExecuteSql(byte[] message, List<SqliteParameter> parameters)
		{
			BinaryReader oIn = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
			oIn.ReadBytes(BitConverter.ToInt32(message, 0));		// ALL_HEADERS
			ushort wNameLength = oIn.ReadUInt16();
			if ((wNameLength != 0xFFFF) || (oIn.ReadUInt16() != EXECUTESQL))
				throw new NotSupportedException("Only sp_executesql is handled by this stand-in");
			oIn.ReadUInt16();										// option flags
			string szSql = null;
			for (int i = 0; oIn.BaseStream.Position < message.Length; i++)
			{
				string szName = new string(oIn.ReadChars(oIn.ReadByte()));
				oIn.ReadByte();										// status flags
				object oValue = Value(oIn);
				if (i == 0)
					szSql = (string)oValue;
				else if (i > 1)										// 1 declares the parameters
					parameters.Add(new SqliteParameter(szName, oValue));
			}
			return szSql;
		}

		/// <summary>
		/// One parameter's TYPE_INFO and value: SqlClient sends strings as nvarchar.
		/// </summary>
		private static object Value(BinaryReader input)
		{
			byte bType = input.ReadByte();
			if (bType != NVARCHAR)
				throw new NotSupportedException("Parameter type 0x" + bType.ToString("X2") + " is not handled by this stand-in");
			if (input.ReadUInt16() == 0xFFFF)
				throw new NotSupportedException("nvarchar(max) parameters are not handled by this stand-in");
			input.ReadBytes(5);										// collation
			ushort wLength = input.ReadUInt16();
			return (wLength == 0xFFFF) ? (object)DBNull.Value : Encoding.Unicode.GetString(input.ReadBytes(wLength));
		}

		/// <summary>
		/// Runs sql in SQLite and writes each result set, then the final DONE (for an RPC: DONEINPROCs,
		/// RETURNSTATUS and DONEPROC). An error replaces whatever was written with an ERROR token.
		/// </summary>
		private static void Execute(SqliteConnection db, string sql, List<SqliteParameter> parameters, BinaryWriter output)
		{
			bool bRpc = parameters != null;
			byte bDone = bRpc ? DONEINPROC : DONE;
			MemoryStream oResults = new MemoryStream();
			BinaryWriter oOut = new BinaryWriter(oResults);
			int iLastDone = -1;
			try
			{
				if (db == null)
					throw new InvalidOperationException("Not logged in");
				using (SqliteCommand oCommand = new SqliteCommand(sql, db))
				{
					if (bRpc)
						oCommand.Parameters.AddRange(parameters.ToArray());
					using (SqliteDataReader oReader = oCommand.ExecuteReader())
					{
						do
						{
							if (oReader.FieldCount == 0)
								continue;
							List<object[]> oRows = new List<object[]>();
							while (oReader.Read())
							{
								object[] aoRow = new object[oReader.FieldCount];
								oReader.GetValues(aoRow);
								for (int i = 0; i < aoRow.Length; i++)
									if (aoRow[i] is float)
										aoRow[i] = oReader.GetDouble(i);		// Mono.Data.Sqlite gives REAL columns as float
								oRows.Add(aoRow);
							}
							ResultSet(oReader, oRows, oOut);
							iLastDone = (int)oResults.Position;
							Done(oOut, bDone, DONE_MORE | DONE_COUNT, SELECT, oRows.Count);
						}
						while (oReader.NextResult());
						if (iLastDone < 0)
						{
							iLastDone = (int)oResults.Position;
							Done(oOut, bDone, DONE_MORE | DONE_COUNT, 0, Math.Max(0, oReader.RecordsAffected));
						}
						if (!bRpc)
						{
							oResults.Position = iLastDone + 1;
							oOut.Write((ushort)DONE_COUNT);					// the last DONE ends the reply
						}
					}
				}
			}
			catch (Exception ex)
			{
				oResults.SetLength(0);
				oOut = new BinaryWriter(oResults);
				Error(oOut, 50000, ex.Message);
				Done(oOut, bRpc ? DONEPROC : DONE, DONE_ERROR, 0, 0);
				output.Write(oResults.ToArray());
				return;
			}
			output.Write(oResults.ToArray());
			if (bRpc)
			{
				output.Write(RETURNSTATUS);
				output.Write(0);
				Done(output, DONEPROC, DONE_FINAL, 0, 0);
			}
		}

		/// <summary>
		/// COLMETADATA and ROWs: integer columns as int, real ones as float, others as nvarchar.
		/// </summary>
		private static void ResultSet(SqliteDataReader reader, List<object[]> rows, BinaryWriter output)
		{
			int nColumns = reader.FieldCount;
			byte[] abTypes = new byte[nColumns];
			output.Write(COLMETADATA);
			output.Write((ushort)nColumns);
			for (int i = 0; i < nColumns; i++)
			{
				Type oType = reader.GetFieldType(i);
				// A column without a declared type (an expression) takes the type of its first value.
				if ((oType == typeof(object)) || (oType == null))
				{
					oType = typeof(string);
					foreach (object[] aoRow in rows)
						if (!(aoRow[i] is DBNull))
						{
							oType = aoRow[i].GetType();
							break;
						}
				}
				TypeCode eCode = Type.GetTypeCode(oType);
				abTypes[i] = ((eCode >= TypeCode.Boolean) && (eCode <= TypeCode.UInt64)) ? INTN : ((eCode >= TypeCode.Single) && (eCode <= TypeCode.Decimal)) ? FLTN : NVARCHAR;
				output.Write(0);											// user type
				output.Write((ushort)1);									// nullable
				output.Write(abTypes[i]);
				if (abTypes[i] == NVARCHAR)
				{
					output.Write((ushort)8000);
					output.Write(Collation);
				}
				else
					output.Write((byte)((abTypes[i] == INTN) ? 4 : 8));
				output.Write(BVarchar(reader.GetName(i)));
			}
			foreach (object[] aoRow in rows)
			{
				output.Write(ROW);
				for (int i = 0; i < nColumns; i++)
				{
					object oValue = aoRow[i];
					bool bNull = oValue is DBNull;
					switch (abTypes[i])
					{
						case INTN:
							output.Write((byte)(bNull ? 0 : 4));
							if (!bNull)
								output.Write(Convert.ToInt32(oValue));
							break;
						case FLTN:
							output.Write((byte)(bNull ? 0 : 8));
							if (!bNull)
								output.Write(Convert.ToDouble(oValue));
							break;
						default:
							if (bNull)
							{
								output.Write((ushort)0xFFFF);
								break;
							}
							byte[] abText = Encoding.Unicode.GetBytes(Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture));
							if (abText.Length > 8000)
								throw new NotSupportedException("Text longer than 4000 characters is not handled by this stand-in");
							output.Write((ushort)abText.Length);
							output.Write(abText);
							break;
					}
				}
			}
		}
		#endregion

		#region Tokens
		private static byte[] BVarchar(string text)
		{
			if (text.Length > 255)
				text = text.Substring(0, 255);
			byte[] abText = new byte[1 + 2 * text.Length];
			abText[0] = (byte)text.Length;
			Encoding.Unicode.GetBytes(text, 0, text.Length, abText, 1);
			return abText;
		}

		private static void EnvChange(BinaryWriter output, byte type, byte[] newValue, byte[] oldValue)
		{
			output.Write(ENVCHANGE);
			output.Write((ushort)(1 + newValue.Length + oldValue.Length));
			output.Write(type);
			output.Write(newValue);
			output.Write(oldValue);
		}

		private static void Done(BinaryWriter output, byte token, ushort status, ushort command, long rows)
		{
			output.Write(token);
			output.Write(status);
			output.Write(command);
			output.Write(rows);
		}

		/// <summary>
		/// An ERROR token of class 16 (user error) from server 127.0.0.1.
		/// </summary>
		private static void Error(BinaryWriter output, int number, string message)
		{
			if (message.Length > 4000)
				message = message.Substring(0, 4000);
			byte[] abMessage = Encoding.Unicode.GetBytes(message);
			byte[] abServer = BVarchar("127.0.0.1");
			output.Write(ERROR);
			output.Write((ushort)(4 + 1 + 1 + 2 + abMessage.Length + abServer.Length + 1 + 4));
			output.Write(number);
			output.Write((byte)1);											// state
			output.Write((byte)16);											// class
			output.Write((ushort)message.Length);
			output.Write(abMessage);
			output.Write(abServer);
			output.Write((byte)0);											// procedure name
			output.Write(1);												// line
		}
		#endregion

		static int Main(string[] args)
		{
			int iPort = 0;
			string szDatabase = null;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--port": iPort = int.Parse(args[++i]); break;
					case "--database": szDatabase = args[++i]; break;
				}
			}
			if ((iPort == 0) || (szDatabase == null) || !File.Exists(szDatabase))
			{
				Console.Error.WriteLine("usage: mono SqlServer.exe --port PORT --database FILE.db");
				return 1;
			}
			SqlServer oServer = new SqlServer(iPort, szDatabase);
			oServer.Start();
			Console.CancelKeyPress += delegate { oServer.Stop(); };
			Console.WriteLine("Serving " + oServer._database + " at 127.0.0.1," + iPort);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
