using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DORRELIO.Enterprise.Sync;
using DORRELIO.Stubs.SyncServer;
using Microsoft.CSharp;
using Xunit;
using ApplicationUpdate = DORRELIO.Enterprise.Sync.ApplicationUpdate;
using SyncFile = SyncUpdate.SyncService.SyncFile;

namespace DORRELIO.Tests
{
	/// <summary>
	/// Update Application against the stand-in sync server, started here on a free port: 012's
	/// QueryForUpdates, SyncUpdate's chunked download of compressed files, its version rule and its
	/// failure path, and the SyncUpdateTransaction that commits the downloads or rolls them back.
	/// </summary>
	public class SyncUpdateTests : IDisposable
	{
		const string UserName = "1234567890";
		const string Password = "abcdefghijklmnop";
		readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly string _served;
		readonly string _app;
		readonly string _url;
		readonly SyncServer _server;

		public SyncUpdateTests()
		{
			_served = Path.Combine(_root, "served");
			_app = Path.Combine(_root, "app");
			Directory.CreateDirectory(_served);
			Directory.CreateDirectory(_app);
			TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
			oFree.Start();
			int iPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
			oFree.Stop();
			_server = new SyncServer(iPort, _served, UserName, Password, new string[] { "*.dat" }, Path.Combine(_root, "sync.log"));
			_server.Start();
			_url = "http://127.0.0.1:" + iPort + "/syncservice/syncservice.asmx";
		}

		public void Dispose()
		{
			_server.Stop();
			Directory.Delete(_root, true);
		}

		static byte[] Data(int length, int seed)
		{
			byte[] abData = new byte[length];
			new Random(seed).NextBytes(abData);
			return abData;
		}

		/// <summary>
		/// Writes a file and gives it a write time the given seconds after a fixed moment.
		/// </summary>
		static void WriteFile(string path, byte[] data, int seconds)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
			File.SetLastWriteTimeUtc(path, new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc).AddSeconds(seconds));
		}

		/// <summary>
		/// Writes an assembly with the given file version, compiled here.
		/// </summary>
		static void WriteAssembly(string path, string version, int seconds)
		{
			CompilerParameters oParameters = new CompilerParameters();
			oParameters.OutputAssembly = path;
			Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(oParameters, "[assembly: System.Reflection.AssemblyFileVersion(\"" + version + "\")]").Errors.HasErrors);
			WriteFile(path, File.ReadAllBytes(path), seconds);
		}

		ApplicationUpdate.Update NewUpdate(string password)
		{
			ApplicationUpdate.Update oUpdate = new ApplicationUpdate.Update();
			oUpdate.OutputFolder = _app + Path.DirectorySeparatorChar;
			oUpdate.UserName = UserName;
			oUpdate.Password = password;
			oUpdate.SyncURL = _url;
			oUpdate.TimeToSleep = 0;
			return oUpdate;
		}

		[Fact]
		public void QueryForUpdatesCountsOnlyTheChangedFile()
		{
			WriteFile(Path.Combine(_served, "same.txt"), Data(100, 1), 0);
			WriteFile(Path.Combine(_app, "same.txt"), Data(100, 1), 12);
			WriteFile(Path.Combine(_served, "changed.txt"), Data(5000, 2), 605);
			WriteFile(Path.Combine(_app, "changed.txt"), Data(5000, 3), 0);

			ApplicationUpdate.Update.UpdateQueryResults oResults = NewUpdate(Password).QueryForUpdates();

			Assert.Equal(2, oResults.FilesInGroup);
			Assert.Equal(1, oResults.UpdatedFiles);
			Assert.Equal(2 * 4096, oResults.UpdateSize);
		}

		[Fact]
		public void QueryForUpdatesWithAWrongPasswordFailsAtLogin()
		{
			WriteFile(Path.Combine(_served, "changed.txt"), Data(100, 2), 605);

			ApplicationUpdate.Exceptions.UpdateQueryException oError = Assert.Throws<ApplicationUpdate.Exceptions.UpdateQueryException>(delegate
			{
				NewUpdate("wrongwrongwrong!").QueryForUpdates();
			});
			Assert.IsType<ApplicationUpdate.Exceptions.SyncLoginException>(oError.InnerException);
		}

		static object Call(object owner, string method, params object[] args)
		{
			try
			{
				return owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		SplashScreen NewSplash()
		{
			SplashScreen oSplash = new SplashScreen(UserName, Password, "SampleCADScreen.exe", null, new SplashScreen.CustomMessages(), false, 0, 0, _url, false, null, null, null);
			typeof(SplashScreen).GetField("m_localDirectory", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, _app);
			return oSplash;
		}

		/// <summary>
		/// SyncUpdate's first steps in the order its update thread takes them: log in, list, pick
		/// what changed.
		/// </summary>
		static SyncUpdateTransaction CreateTransaction(SplashScreen splash)
		{
			Call(splash, "LoginToSync");
			SyncUpdate.SyncService.SyncService oSync = FormDriver.Field<SyncUpdate.SyncService.SyncService>(splash, "m_sync");
			SyncFile[] aoFiles = oSync.GetBinaryFileList();
			return (SyncUpdateTransaction)Call(splash, "CreateTransaction", aoFiles, Call(splash, "GetSyncFileIDs", new object[] { aoFiles }));
		}

		/// <summary>
		/// Then download what changed in checked chunks, each compressed file unzipped from its
		/// own stream, and commit.
		/// </summary>
		[Fact]
		public void SyncUpdateDownloadsCompressedFilesInChunksAndCommitsThem()
		{
			byte[] abLarge = Data(10000, 4);
			WriteFile(Path.Combine(_served, "maps", "county.dat"), abLarge, 0);
			WriteFile(Path.Combine(_served, "readme.txt"), Data(300, 5), 605);
			WriteFile(Path.Combine(_app, "readme.txt"), Data(300, 6), 0);
			WriteFile(Path.Combine(_served, "streets.dat"), Data(6000, 7), 0);

			using (SplashScreen oSplash = NewSplash())
			{
				SyncUpdateTransaction oTransaction = CreateTransaction(oSplash);
				Assert.Equal(3, oTransaction.FileList.Count);
				Assert.True(((SyncFileEx)oTransaction.FileList[0]).File.IsCompressed);
				Assert.True(((SyncFileEx)oTransaction.FileList[0]).File.Sequences > 1);
				Assert.True(((SyncFileEx)oTransaction.FileList[2]).File.IsCompressed);

				Call(oSplash, "ExecuteTransaction", oTransaction);
				oTransaction.Commit();
			}

			Assert.Equal(abLarge, File.ReadAllBytes(Path.Combine(_app, "maps", "county.dat")));
			Assert.Equal(Data(300, 5), File.ReadAllBytes(Path.Combine(_app, "readme.txt")));
			Assert.Equal(File.GetLastWriteTimeUtc(Path.Combine(_served, "readme.txt")), File.GetLastWriteTimeUtc(Path.Combine(_app, "readme.txt")));
			Assert.Equal(Data(6000, 7), File.ReadAllBytes(Path.Combine(_app, "streets.dat")));
		}

		/// <summary>
		/// Versions compare whole, major part first: a local 2.0.0.0 is newer than a served
		/// 1.5.0.0 (whatever the write times say), a local 1.5.0.0 older than a served 2.0.0.0.
		/// 012's query and SyncUpdate both take only the second.
		/// </summary>
		[Fact]
		public void OnlyAServedAssemblyOfAHigherVersionIsAnUpdate()
		{
			WriteAssembly(Path.Combine(_served, "Older.dll"), "1.5.0.0", 605);
			WriteAssembly(Path.Combine(_app, "Older.dll"), "2.0.0.0", 0);
			WriteAssembly(Path.Combine(_served, "Newer.dll"), "2.0.0.0", 0);
			WriteAssembly(Path.Combine(_app, "Newer.dll"), "1.5.0.0", 0);

			Assert.Equal(1, NewUpdate(Password).QueryForUpdates().UpdatedFiles);
			using (SplashScreen oSplash = NewSplash())
			{
				SyncUpdateTransaction oTransaction = CreateTransaction(oSplash);
				Assert.Equal(1, oTransaction.FileList.Count);
				Assert.EndsWith("Newer.dll", ((SyncFileEx)oTransaction.FileList[0]).TargetPath);
			}
		}

		/// <summary>
		/// SyncUpdate.exe itself, in an app folder as Update Application leaves it, started with a
		/// wrong password: it gives up on the login, logs the failure to the server, tells it the
		/// run failed and leaves the app folder as it was. With no server listening, and an app that
		/// can't be started, it ends the same way, with nothing escaping its update thread.
		/// </summary>
		[Fact]
		public void SyncUpdateWithAWrongPasswordLogsTheFailureAndChangesNothing()
		{
			WriteFile(Path.Combine(_served, "changed.txt"), Data(100, 2), 605);
			WriteFile(Path.Combine(_app, "changed.txt"), Data(100, 3), 0);
			foreach (string szFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string szName = Path.GetFileName(szFile);
				if (szName.StartsWith("SyncUpdate.exe") || szName.StartsWith("System.") || (szName == "ICSharpCode.SharpZipLib.dll"))
				{
					File.Copy(szFile, Path.Combine(_app, szName));
				}
			}
			TextWriter oConsole = Console.Out;
			StringWriter oServerOutput = new StringWriter();
			Console.SetOut(oServerOutput);
			try
			{
				RunSyncUpdate("wrongwrongwrong!", _url);
			}
			finally
			{
				Console.SetOut(oConsole);
			}

			Assert.Contains("Error during SyncUpdate.", File.ReadAllText(Path.Combine(_root, "sync.log")));
			Assert.Contains("disconnect: successful false", oServerOutput.ToString());
			Assert.Equal(Data(100, 3), File.ReadAllBytes(Path.Combine(_app, "changed.txt")));

			_server.Stop();
			RunSyncUpdate(Password, _url, "NoSuchApp.exe");
			Assert.Equal(Data(100, 3), File.ReadAllBytes(Path.Combine(_app, "changed.txt")));
		}

		void RunSyncUpdate(string password, string url, string app = "/bin/true")
		{
			ProcessStartInfo oStart = new ProcessStartInfo(Path.Combine(_app, "SyncUpdate.exe"), "/user|" + UserName + " /pass|" + password + " /app|" + app + " /stealth|false /url|" + url);
			oStart.UseShellExecute = false;
			oStart.RedirectStandardError = true;
			using (Process oRun = Process.Start(oStart))
			{
				System.Threading.Tasks.Task<string> oErrors = oRun.StandardError.ReadToEndAsync();
				if (!oRun.WaitForExit(60000))
				{
					oRun.Kill();
					Assert.Fail("SyncUpdate did not end.");
				}
				Assert.DoesNotContain("Unhandled Exception", oErrors.Result);
				Assert.Equal(0, oRun.ExitCode);
			}
		}

		static SyncUpdateTransaction NewTransaction(params string[] targets)
		{
			SyncUpdateTransaction oTransaction = new SyncUpdateTransaction();
			for (int i = 0; i < targets.Length; i++)
			{
				SyncFile oFile = new SyncFile();
				oFile.ModifyDate = new DateTime(2024, 5, 1, 12, 0, 0);
				oTransaction.Add(oFile, targets[i]);
				File.WriteAllText(((SyncFileEx)oTransaction.FileList[i]).NewTempPath, "new " + i);
			}
			return oTransaction;
		}

		[Fact]
		public void TransactionCommitReplacesAndAddsFilesAndRollbackRestoresThem()
		{
			string szOld = Path.Combine(_app, "a.txt");
			string szNew = Path.Combine(_app, "sub", "b.txt");
			File.WriteAllText(szOld, "old");
			SyncUpdateTransaction oTransaction = NewTransaction(szOld, szNew);

			oTransaction.Commit();
			Assert.Equal("new 0", File.ReadAllText(szOld));
			Assert.Equal("new 1", File.ReadAllText(szNew));
			Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0), File.GetLastWriteTimeUtc(szNew));

			oTransaction.Rollback();
			Assert.Equal("old", File.ReadAllText(szOld));
			Assert.False(File.Exists(szNew));
		}

		[Fact]
		public void TransactionRollbackAfterAFailedCommitRestoresTheFilesAlreadyReplaced()
		{
			string szOld = Path.Combine(_app, "a.txt");
			File.WriteAllText(szOld, "old");
			// A file where the second target's folder should be makes the commit fail half way.
			File.WriteAllText(Path.Combine(_app, "sub"), "in the way");
			SyncUpdateTransaction oTransaction = NewTransaction(szOld, Path.Combine(_app, "sub", "b.txt"));

			Assert.ThrowsAny<IOException>(delegate { oTransaction.Commit(); });
			Assert.Equal("new 0", File.ReadAllText(szOld));

			oTransaction.Rollback();
			Assert.Equal("old", File.ReadAllText(szOld));
			string[] aszLeft = Directory.GetFileSystemEntries(_app);
			Array.Sort(aszLeft, StringComparer.Ordinal);
			Assert.Equal(new string[] { szOld, Path.Combine(_app, "sub") }, aszLeft);
		}
	}
}
