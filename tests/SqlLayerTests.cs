/*
 * Checks TMSQLLayer against a SqlServer object that serves a SQLite file. Each test gets a new
 * temporary folder with a three-row point table, a server on a free loopback port, and a layer
 * opened over that connection with an EPSG:26971 projection. Rows are written straight into the
 * SQLite file through Execute, which lets tests show that the layer sees rows added after it was
 * opened. Dispose closes the layer before stopping the server and deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DORRELIO.Stubs.SqlServer;
using DORRELIO.WelveNia;
using DORRELIO.WelveNia.TM4;
using Mono.Data.Sqlite;
using Xunit;

namespace DORRELIO.Tests
{
	/// <summary>
	/// TMSQLLayer reading a point table through the SQL Server stand-in (stubs/SqlServer) over a SQLite file.
	/// </summary>
	public class SqlLayerTests : IDisposable
	{
		/// <summary>
		/// The table name contains a space, so every SQL string here wraps it in brackets.
		/// </summary>
		const string Table = "Dynamic Points";
		readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly string _database;
		readonly string _connection;
		readonly SqlServer _server;
		readonly TMSQLLayer _layer;

		public SqlLayerTests()
		{
			Directory.CreateDirectory(_folder);
			_database = Path.Combine(_folder, "points.db");
			SqliteConnection.CreateFile(_database);
			Execute("CREATE TABLE [" + Table + "] (FtrID INTEGER, Label TEXT, Latitude REAL, Longitude REAL, Description TEXT, Icon TEXT, Color TEXT)");
			Insert(1, "Engine 5", 41.8800, -87.6300);
			Insert(2, "Medic 1", 41.8845, -87.6270);
			Insert(3, "Engine 13", 41.8790, -87.6360);
			// Binding to port 0 lets the system choose a free port. The listener is stopped at
			// once so the server can bind that port.
			TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
			oFree.Start();
			int iPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
			oFree.Stop();
			_server = new SqlServer(iPort, _database);
			_server.Start();
			// The port follows the host after a comma, the SQL Server connection-string form.
			_connection = "Server=127.0.0.1," + iPort + ";User ID=cad;Password=cad";
			_layer = new TMSQLLayer(_connection, Table, _folder, TMProjection.FromSRS("EPSG:26971"));
		}

		public void Dispose()
		{
			_layer.Close();
			_server.Stop();
			Directory.Delete(_folder, true);
		}

		void Execute(string sql, params object[] values)
		{
			using (SqliteConnection oDb = new SqliteConnection("Data Source=" + _database + ";Version=3"))
			{
				oDb.Open();
				SqliteCommand oCommand = new SqliteCommand(sql, oDb);
				for (int i = 0; i < values.Length; i++)
					oCommand.Parameters.AddWithValue("@p" + i, values[i]);
				oCommand.ExecuteNonQuery();
			}
		}

		void Insert(int ftrID, string label, double latitude, double longitude)
		{
			// Fills all seven columns: the description is the label plus " station", and the icon
			// and colour are the same for every row.
			Execute("INSERT INTO [" + Table + "] VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", ftrID, label, latitude, longitude, label + " station", "fire.bmp", "Red");
		}

		/// <summary>
		/// Collects each feature's Label field in the set's own order.
		/// </summary>
		static List<string> Labels(TMFtrSet ftrs)
		{
			List<string> oLabels = new List<string>();
			foreach (TMFtr oFtr in ftrs)
				oLabels.Add((string)oFtr["Label"]);
			return oLabels;
		}

		[Fact]
		public void SqlLayerReadsFeaturesFromTheTable()
		{
			Assert.Equal(new[] { "Engine 5", "Medic 1", "Engine 13" }, Labels(_layer.SelectAllFtrs()));
			TMFtr oFtr = _layer.GetFtr(2);
			// Fields read by index follow the table's column order, and FtrID 2 selects the Medic
			// 1 row.
			Assert.Equal(new object[] { 2, "Medic 1", 41.8845, -87.627, "Medic 1 station", "fire.bmp", "Red" },
				new object[] { oFtr[0], oFtr[1], oFtr[2], oFtr[3], oFtr[4], oFtr[5], oFtr[6] });
			// Inserted after the layer was opened, so a count of 4 shows SelectAllFtrs reads the
			// table again.
			Insert(4, "Police 1", 41.8740, -87.6280);
			Assert.Equal(4, _layer.SelectAllFtrs().Count);
		}

		[Fact]
		public void SqlLayerSelectsByRectangle()
		{
			TMProjection oProjection = _layer.Projection;
			// The rectangle spans longitudes -87.6310 to -87.6260, so it takes Engine 5 (-87.6300)
			// and Medic 1 (-87.6270) but not Engine 13 (-87.6360).
			MRect oRect = new MRect();
			oRect.Include(oProjection.LatLonToMap(new LLPoint(41.8785, -87.6310)));
			oRect.Include(oProjection.LatLonToMap(new LLPoint(41.8850, -87.6260)));
			List<long> oNumbers = new List<long>();
			foreach (TMEnt oEnt in _layer.SelectEnts(oRect))
				oNumbers.Add(oEnt.EntNum);
			Assert.Equal(new long[] { 1, 2 }, oNumbers);
			// The geometry is an object array whose first item is the point in map coordinates. It
			// must match the projected latitude and longitude to six decimals.
			MPoint oPoint = (MPoint)((object[])_layer.GetEntity(2).Geometry)[0];
			MPoint oExpected = oProjection.LatLonToMap(new LLPoint(41.8845, -87.6270));
			Assert.Equal(oExpected.x, oPoint.x, 6);
			Assert.Equal(oExpected.y, oPoint.y, 6);

			// Drawn on a clickable view, each point in view is one the viewer can identify; a row
			// without a position is skipped.
			Execute("INSERT INTO [" + Table + "] (FtrID, Label) VALUES (@p0, @p1)", 9, "No position");
			// A 400 by 300 screen showing the rectangle inflated by 1.2. With OSOn set and the
			// layer clickable, drawing lets GetNearestOSEnt find Medic 1 within 5 pixels of its
			// screen point.
			TMView oView = new TMView(oProjection, new System.Drawing.Rectangle(0, 0, 400, 300), oRect.Inflate(1.2));
			oView.OSOn = true;
			TMLayerAttributes oAtts = new TMLayerAttributes(System.Drawing.Color.Red);
			oAtts.clickable = true;
			using (System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(400, 300))
			using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
				_layer.Draw(oGraphics, oView, oAtts);
			TMEnt oNearest = oView.GetNearestOSEnt(oView.MapToScreen(oExpected), 5);
			Assert.Equal("Medic 1", _layer.GetParent(oNearest)["Label"]);
			// Selecting skips it too.
			oNumbers.Clear();
			foreach (TMEnt oEnt in _layer.SelectEnts(oRect))
				oNumbers.Add(oEnt.EntNum);
			Assert.Equal(new long[] { 1, 2 }, oNumbers);
		}

		[Fact]
		public void SqlLayerIndexFindsByLabel()
		{
			TMFtrSet oIndex = _layer.SelectAllFtrs();
			// The sort compares text, so "Engine 13" precedes "Engine 5" because '1' comes before
			// '5'. Find then matches "med" to Medic 1 at index 2 despite the case, and gives -1
			// when nothing matches.
			oIndex.SortBy("Label");
			Assert.Equal(new[] { "Engine 13", "Engine 5", "Medic 1" }, Labels(oIndex));
			Assert.Equal(2, oIndex.Find("med"));
			Assert.Equal(-1, oIndex.Find("Police"));
		}
	}
}
