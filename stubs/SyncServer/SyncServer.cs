/*
 * Stand-in for the sync web service (.asmx) that SyncUpdate (010) and the application update
 * library (012) call, which can't be had: a SOAP 1.1 server on 127.0.0.1 serving the files of one
 * folder to one account. It answers the operations those two clients call, in either client's XML
 * namespace: Login checks the account and issues a token; every other call but Log and Disconnect
 * (which SyncUpdate also sends after a failed login) needs that token in the AuthenticationToken
 * header. GetBinaryFileList lists the folder's files (FullPath
 * "APPDIR>\relative\path", ModifyDate the file's UTC write time); GetBinaryFileVersions gives each
 * assembly's file version (0.0.0.0 for other files); BeginFileDownload answers ReadLock and the
 * number of 4096-byte chunks; FileDownloadWithChk sends one chunk and the sum of its bytes mod 256;
 * EndFileDownload releases the lock; Log appends what it is sent to the log file; Disconnect ends
 * the token. A file whose name matches a --compress pattern is served as a zip archive holding it.
 *
 *   mono SyncServer.exe --port 8731 --folder DIR --user USERNAME --password PASSWORD
 *                       [--compress PATTERN]... [--log FILE]
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace DORRELIO.Stubs.SyncServer
{
	public class SyncServer
	{
		private const int CHUNKSIZE = 4096;
		private const string SOAPNS = "http://schemas.xmlsoap.org/soap/envelope/";
		/// <summary>
		/// The namespaces of 012's proxy and of 010's proxy.
		/// </summary>
		private static readonly string[] ServiceNamespaces = { "http://sync2.vendor.example/SyncService", "http://sync2.syncvendor.example/SyncService" };
		private const string SYNCVARIABLE = "APPDIR>";

		private HttpListener _listener;
		private string _folder;
		private string _userName;
		private string _password;
		private List<Regex> _compress = new List<Regex>();
		private string _logFile;
		private Dictionary<string, string> _tokens = new Dictionary<string, string>();
		/// <summary>
		/// The bytes served for each file, by full path, write time and compression.
		/// </summary>
		private Dictionary<string, byte[]> _served = new Dictionary<string, byte[]>();

		public SyncServer(int port, string folder, string userName, string password, string[] compressPatterns, string logFile)
		{
			_folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			_userName = userName;
			_password = password;
			_logFile = logFile;
			foreach (string szPattern in compressPatterns)
			{
				_compress.Add(new Regex("^" + Regex.Escape(szPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
			}
			_listener = new HttpListener();
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			_listener.Start();
			Thread oThread = new Thread(Serve);
			oThread.IsBackground = true;
			oThread.Start();
		}

		public void Stop()
		{
			_listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext oContext;
				try
				{
					oContext = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(oContext);
			}
		}

		#region SOAP
		private void Answer(HttpListenerContext context)
		{
			string szNamespace = ServiceNamespaces[0];
			byte[] abResponse;
			try
			{
				XmlDocument oRequest = new XmlDocument();
				oRequest.Load(context.Request.InputStream);
				XmlNamespaceManager oNames = new XmlNamespaceManager(oRequest.NameTable);
				oNames.AddNamespace("soap", SOAPNS);
				XmlElement oBody = (XmlElement)oRequest.SelectSingleNode("/soap:Envelope/soap:Body/*", oNames);
				if ((oBody == null) || (Array.IndexOf(ServiceNamespaces, oBody.NamespaceURI) < 0))
				{
					throw new SoapFault("soap:Client", "Not a request to the sync service.");
				}
				szNamespace = oBody.NamespaceURI;
				oNames.AddNamespace("s", szNamespace);
				XmlNode oToken = oRequest.SelectSingleNode("/soap:Envelope/soap:Header/s:AuthenticationToken/s:InnerToken", oNames);

				MemoryStream oStream = new MemoryStream();
				XmlWriter oWriter = XmlWriter.Create(oStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
				oWriter.WriteStartElement("soap", "Envelope", SOAPNS);
				oWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				oWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				oWriter.WriteStartElement("Body", SOAPNS);
				oWriter.WriteStartElement(oBody.LocalName + "Response", szNamespace);
				if ((oBody.LocalName != "Login") && (oBody.LocalName != "Log") && (oBody.LocalName != "Disconnect"))
				{
					if ((oToken == null) || !_tokens.ContainsKey(oToken.InnerText))
					{
						throw new SoapFault("soap:Client", "Not logged in: the AuthenticationToken header holds no valid token.");
					}
				}
				Perform(oBody, oToken == null ? null : oToken.InnerText, oWriter);
				oWriter.WriteEndDocument();
				oWriter.Flush();
				abResponse = oStream.ToArray();
				context.Response.StatusCode = 200;
			}
			catch (Exception ex)
			{
				SoapFault oFault = ex as SoapFault;
				abResponse = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SOAPNS + "\"><soap:Body><soap:Fault><faultcode>"
					+ (oFault != null ? oFault.Code : "soap:Server") + "</faultcode><faultstring>" + System.Security.SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>");
				context.Response.StatusCode = 500;
				Console.WriteLine("fault: " + ex.Message);
			}
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = abResponse.Length;
			context.Response.OutputStream.Write(abResponse, 0, abResponse.Length);
			context.Response.Close();
		}

		/// <summary>
		/// Carries out one operation and writes the inside of its response element.
		/// </summary>
		private void Perform(XmlElement request, string token, XmlWriter writer)
		{
			string szNamespace = request.NamespaceURI;
			switch (request.LocalName)
			{
				case "Login":
					if ((Child(request, "registrationKey") != _userName) || (Child(request, "licenseKey") != _password))
					{
						throw new SoapFault("soap:Client", "Login failed: unknown account or wrong password.");
					}
					string szToken = Guid.NewGuid().ToString("N");
					_tokens[szToken] = _userName;
					writer.WriteElementString("LoginResult", szNamespace, szToken);
					Console.WriteLine("login: " + _userName);
					break;
				case "Disconnect":
					if (token != null)
					{
						_tokens.Remove(token);
					}
					Console.WriteLine("disconnect: successful " + Child(request, "bSyncSuccessful"));
					break;
				case "Log":
					string szLine = DateTime.UtcNow.ToString("u") + "\t" + _userName + "\t" + Child(request, "iParam1") + "\t" + Child(request, "sParam2");
					File.AppendAllText(_logFile, szLine + Environment.NewLine);
					Console.WriteLine("log: " + szLine);
					break;
				case "GetBinaryFileList":
					writer.WriteStartElement("GetBinaryFileListResult", szNamespace);
					string[] aszFiles = ListFiles();
					for (int i = 0; i < aszFiles.Length; i++)
					{
						WriteSyncFile(writer, "SyncFile", szNamespace, i + 1, aszFiles[i], "NoLocks");
					}
					writer.WriteEndElement();
					break;
				case "GetBinaryFileVersions":
					string[] aszListed = ListFiles();
					writer.WriteStartElement("GetBinaryFileVersionsResult", szNamespace);
					foreach (XmlNode oID in request.SelectNodes("*[local-name()='aiFileIDs']/*"))
					{
						int iID = XmlConvert.ToInt32(oID.InnerText);
						if ((iID < 1) || (iID > aszListed.Length))
						{
							throw new SoapFault("soap:Client", "No file with the ID " + iID + ".");
						}
						WriteVersion(writer, szNamespace, aszListed[iID - 1]);
					}
					writer.WriteEndElement();
					break;
				case "BeginFileDownload":
				case "EndFileDownload":
					XmlElement oFile = ChildElement(request, "file");
					writer.WriteStartElement(request.LocalName + "Result", szNamespace);
					WriteSyncFile(writer, null, szNamespace, XmlConvert.ToInt32(Child(oFile, "FileID")), FindFile(oFile), request.LocalName == "BeginFileDownload" ? "ReadLock" : "NoLocks");
					writer.WriteEndElement();
					break;
				case "FileDownloadWithChk":
					byte[] abServed = Served(FindFile(ChildElement(request, "file")));
					int iSequence = XmlConvert.ToInt32(Child(request, "sequence"));
					if ((iSequence < 0) || ((long)iSequence * CHUNKSIZE >= abServed.Length))
					{
						throw new SoapFault("soap:Client", "No chunk " + iSequence + " in this file.");
					}
					byte[] abChunk = new byte[Math.Min(CHUNKSIZE, abServed.Length - iSequence * CHUNKSIZE)];
					Array.Copy(abServed, iSequence * CHUNKSIZE, abChunk, 0, abChunk.Length);
					byte bSum = 0;
					foreach (byte b in abChunk)
					{
						bSum += b;
					}
					writer.WriteElementString("FileDownloadWithChkResult", szNamespace, Convert.ToBase64String(abChunk));
					writer.WriteElementString("chk", szNamespace, XmlConvert.ToString(bSum));
					break;
				default:
					throw new SoapFault("soap:Client", "Operation " + request.LocalName + " is not served here.");
			}
		}

		private static string Child(XmlElement parent, string name)
		{
			XmlElement oChild = ChildElement(parent, name);
			return oChild == null ? null : oChild.InnerText;
		}

		private static XmlElement ChildElement(XmlElement parent, string name)
		{
			foreach (XmlNode oNode in parent.ChildNodes)
			{
				if ((oNode is XmlElement) && (oNode.LocalName == name))
				{
					return (XmlElement)oNode;
				}
			}
			return null;
		}

		private void WriteSyncFile(XmlWriter writer, string element, string ns, int fileID, string path, string status)
		{
			string szRelative = path.Substring(_folder.Length).Replace(Path.DirectorySeparatorChar, '\\');
			FileInfo oInfo = new FileInfo(path);
			byte[] abServed = Served(path);
			if (element != null)
			{
				writer.WriteStartElement(element, ns);
			}
			writer.WriteElementString("FileID", ns, XmlConvert.ToString(fileID));
			writer.WriteElementString("GroupID", ns, "1");
			writer.WriteElementString("FullPath", ns, SYNCVARIABLE + "\\" + szRelative);
			writer.WriteElementString("FileName", ns, oInfo.Name);
			writer.WriteElementString("LocalPath", ns, "\\" + Path.GetDirectoryName(szRelative.Replace('\\', Path.DirectorySeparatorChar)).Replace(Path.DirectorySeparatorChar, '\\'));
			writer.WriteElementString("GroupName", ns, "Default");
			writer.WriteElementString("Size", ns, XmlConvert.ToString(oInfo.Length));
			writer.WriteElementString("Sequences", ns, XmlConvert.ToString((abServed.Length + CHUNKSIZE - 1) / CHUNKSIZE));
			// Written without a zone, so that a client reads back the UTC time as it stands.
			writer.WriteElementString("ModifyDate", ns, XmlConvert.ToString(DateTime.SpecifyKind(oInfo.LastWriteTimeUtc, DateTimeKind.Unspecified), XmlDateTimeSerializationMode.Unspecified));
			writer.WriteElementString("IsCompressed", ns, IsCompressed(path) ? "true" : "false");
			writer.WriteElementString("IsOwner", ns, "false");
			writer.WriteElementString("Status", ns, status);
			writer.WriteElementString("PathMayRequireGroupName", ns, "false");
			if (element != null)
			{
				writer.WriteEndElement();
			}
		}

		private void WriteVersion(XmlWriter writer, string ns, string path)
		{
			int[] aiVersion = new int[4];
			try
			{
				FileVersionInfo oVersion = FileVersionInfo.GetVersionInfo(path);
				aiVersion = new int[] { oVersion.FileMajorPart, oVersion.FileMinorPart, oVersion.FileBuildPart, oVersion.FilePrivatePart };
			}
			catch (Exception)
			{
				// Not an assembly: 0.0.0.0.
			}
			writer.WriteStartElement("SyncFileVersion", ns);
			writer.WriteElementString("Major", ns, XmlConvert.ToString(aiVersion[0]));
			writer.WriteElementString("Minor", ns, XmlConvert.ToString(aiVersion[1]));
			writer.WriteElementString("Build", ns, XmlConvert.ToString(aiVersion[2]));
			writer.WriteElementString("Revision", ns, XmlConvert.ToString(aiVersion[3]));
			writer.WriteEndElement();
		}
		#endregion

		#region Files
		/// <summary>
		/// The folder's files, in ordinal order of their paths; a file's FileID is its place here
		/// counting from 1.
		/// </summary>
		private string[] ListFiles()
		{
			string[] aszFiles = Directory.GetFiles(_folder, "*", SearchOption.AllDirectories);
			Array.Sort(aszFiles, StringComparer.Ordinal);
			return aszFiles;
		}

		/// <summary>
		/// The served file that a request's SyncFile names by its FullPath.
		/// </summary>
		private string FindFile(XmlElement file)
		{
			string szFullPath = (file == null) ? null : Child(file, "FullPath");
			if ((szFullPath == null) || !szFullPath.StartsWith(SYNCVARIABLE))
			{
				throw new SoapFault("soap:Client", "The request names no served file.");
			}
			string szPath = Path.GetFullPath(_folder + szFullPath.Substring(SYNCVARIABLE.Length).TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar));
			if (!szPath.StartsWith(_folder) || !File.Exists(szPath))
			{
				throw new SoapFault("soap:Client", "No served file " + szFullPath + ".");
			}
			return szPath;
		}

		private bool IsCompressed(string path)
		{
			foreach (Regex oPattern in _compress)
			{
				if (oPattern.IsMatch(Path.GetFileName(path)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The bytes sent for a file: the file itself, or a zip archive holding it when it is served
		/// compressed.
		/// </summary>
		private byte[] Served(string path)
		{
			string szKey = path + "|" + File.GetLastWriteTimeUtc(path).Ticks + "|" + new FileInfo(path).Length;
			byte[] abServed;
			if (!_served.TryGetValue(szKey, out abServed))
			{
				abServed = File.ReadAllBytes(path);
				if (IsCompressed(path))
				{
					MemoryStream oZip = new MemoryStream();
					using (ZipArchive oArchive = new ZipArchive(oZip, ZipArchiveMode.Create, true))
					{
						using (Stream oEntry = oArchive.CreateEntry(Path.GetFileName(path)).Open())
						{
							oEntry.Write(abServed, 0, abServed.Length);
						}
					}
					abServed = oZip.ToArray();
				}
				_served[szKey] = abServed;
			}
			return abServed;
		}
		#endregion

		private class SoapFault : Exception
		{
			public readonly string Code;

			public SoapFault(string code, string message) : base(message)
			{
				Code = code;
			}
		}

		static int Main(string[] args)
		{
			int iPort = 0;
			string szFolder = null, szUser = null, szPassword = null, szLog = "SyncServer.log";
			List<string> oCompress = new List<string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": iPort = int.Parse(args[i + 1]); break;
					case "--folder": szFolder = args[i + 1]; break;
					case "--user": szUser = args[i + 1]; break;
					case "--password": szPassword = args[i + 1]; break;
					case "--compress": oCompress.Add(args[i + 1]); break;
					case "--log": szLog = args[i + 1]; break;
				}
			}
			if ((iPort == 0) || (szFolder == null) || (szUser == null) || (szPassword == null) || !Directory.Exists(szFolder))
			{
				Console.Error.WriteLine("usage: mono SyncServer.exe --port PORT --folder DIR --user USERNAME --password PASSWORD [--compress PATTERN]... [--log FILE]");
				return 1;
			}
			SyncServer oServer = new SyncServer(iPort, szFolder, szUser, szPassword, oCompress.ToArray(), Path.GetFullPath(szLog));
			oServer.Start();
			Console.WriteLine("Serving " + oServer._folder + " at http://127.0.0.1:" + iPort + "/syncservice/syncservice.asmx");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
