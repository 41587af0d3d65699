/*
 * Wraps a SOAP client for the update service and drives two jobs: counting which server files
 * differ from the local copies, and unpacking and starting a bundled updater program.
 * QueryForUpdates and InsertLogEntry each log in first; LoginToSync builds a fresh client, proxy
 * and token in m_sync. They then call the service in a retry loop governed by TimesToTry and
 * TimeToSleep. BuildQuery maps each server file to a path under OutputFolder and compares versions
 * or, failing that, write times. PerformUpdate needs no login: it writes embedded resources into
 * OutputFolder and passes every setting to the updater on its command line.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using DORRELIO.Enterprise.Sync.ApplicationUpdate.Exceptions;
using DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService;

namespace DORRELIO.Enterprise.Sync.ApplicationUpdate
{
    /// <summary>
    /// The class containg all calls and methods to extract resources, gather information
    /// for updates, process updates, and execute installed applications.
    /// </summary>
    public class Update
    {
        #region Structs
        /// <summary>
        /// Labels the updater shows for each phase. BuildCustomMessage turns every non-empty field
        /// into one key and text pair, and leaves out null or empty fields.
        /// </summary>
        public struct CustomMessages
        {
            public string Connect;
            public string Configure;
            public string Download;
            public string Commit;
            public string Rollback;
            public string Failure;
            public string Launch;
        }

        /// <summary>
        /// Result of QueryForUpdates; all three values are zero when the server lists no files.
        /// </summary>
        public struct UpdateQueryResults
        {
            /// <summary>
            /// Counts every file the server listed, including those already current.
            /// </summary>
            public int FilesInGroup;
            /// <summary>
            /// Counts the files that are missing locally or fail the version or date check.
            /// </summary>
            public int UpdatedFiles;
            /// <summary>
            /// This is an estimate rather than a measured size: 4096 bytes for each server sequence
            /// of each changed file.
            /// </summary>
            public long UpdateSize;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// File name that the updater program is written to and started from, inside OutputFolder.
        /// </summary>
        private string m_syncUpdateApplicationName = "";
        /// <summary>
        /// BuildQuery joins this directly to server paths, while PerformUpdate and ExtractFile add
        /// a backslash between them.
        /// </summary>
        private string m_outputFolder = "";
        /// <summary>
        /// The UserName and Password setters accept only lengths 10 and 16, so any replacement must
        /// keep those lengths.
        /// </summary>
        private string m_userName = "1111111111";
        private string m_password = "aaaabbbbccccdddd";
        private string m_applicationToRun = "";
        /// <summary>
        /// LoginToSync assigns this endpoint to each new client, and PerformUpdate passes it to the
        /// updater with spaces turned into vertical tabs.
        /// </summary>
        private string m_syncURL = "https://sync.example/SyncService/SyncService.asmx";
        private string m_pathToImage = "";
        /// <summary>
        /// FormLeft and FormTop reach the updater as "/location|left,top".
        /// </summary>
        private int m_formTop = 0;
        private int m_formLeft = 0;
        private bool m_useOpacity = true;
        /// <summary>
        /// Sets the attempts per service call. With zero or less the retry loops never run, so no
        /// call is made and no error is raised.
        /// </summary>
        private int m_timesToTry = 5;
        /// <summary>
        /// Milliseconds to wait between failed attempts. No wait follows the last attempt, which
        /// rethrows instead.
        /// </summary>
        private int m_timeToSleep = 250;
        /// <summary>
        /// LoginToSync replaces this client each time. GetFileVersions uses it as it stands, so it
        /// must follow a login.
        /// </summary>
        private DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService.SyncService m_sync;
        /// <summary>
        /// When ProxyUsername is non-empty, LoginToSync builds a proxy from these three values, and
        /// PerformUpdate forwards them as "/proxy|user,password,address"; ProxyAddress must then
        /// parse as a URI.
        /// </summary>
        private string m_proxyUsername = "";
        private string m_proxyPassword = "";
        private string m_proxyAddress = "";
        /// <summary>
        /// Sent to the updater as "/stealth|true" or "/stealth|false".
        /// </summary>
        private bool m_stealth = false;
        private System.Net.NetworkCredential m_credential;
        private System.Net.WebProxy m_proxy;
        #endregion

        #region Public Members
        /// <summary>
        /// PerformUpdate reads this public field, so its members must be set before that call.
        /// </summary>
        public CustomMessages TextToDisplay;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public Update()
        {
            return;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Strips one or more varibles from the string.  Anything after the >
        /// will be retained.
        /// </summary>
        /// <param name="pStrFullPath"> The full string you wish to have stripped.</param>
        /// <returns> The stripped string.</returns>
        private string DropSyncVariableFromFullPath(string pStrFullPath)
        {
            // Keeps the text after the last ">", so "A>B>bin\app.exe" gives "bin\app.exe". With no
            // ">", LastIndexOf returns -1 and the whole string is kept.
            return pStrFullPath.Substring(pStrFullPath.LastIndexOf(">") + 1);
        }

        /// <summary>
        /// Compares the files on the Sync against the files on the local machine and
        /// counts the files that have to be updated.
        /// </summary>
        /// <returns>The number of files in the group, the files to update and the update size.</returns>
        private UpdateQueryResults BuildQuery(SyncFile[] filesToSync)
        {
            // The catch only rethrows, so errors reach QueryForUpdates, which wraps them.
            try
            {
                int intUpdateFileCount = 0;
                long lngUpdateFileSize = 0;
                int intFilesInGroup = 0;
                // A null or empty list yields all-zero results without a second service call.
                if (filesToSync != null && filesToSync.Length > 0)
                {
                    //Get SyncFile ID's
                    int[] intSyncFileIDs  = GetSyncFileIDs(filesToSync);

                    //Have to make a second call to the Sync to return the FileVersion object.
                    if (filesToSync != null && filesToSync.Length > 0 && intSyncFileIDs != null && intSyncFileIDs.Length > 0)
                    {
                        intFilesInGroup = filesToSync.Length;
                        // This array is read by the same index as filesToSync, so the service must
                        // return one entry per requested ID in the same order.
                        SyncFileVersion[] fileVersions = this.GetFileVersions(intSyncFileIDs); 
                        for (int x = 0; x < filesToSync.Length; x++)
                        {
                            SyncFile file = filesToSync[x];
                            // No separator is added here, so the stripped server path must start
                            // with a backslash unless OutputFolder ends with one.
                            string fullPath = this.OutputFolder + this.DropSyncVariableFromFullPath(file.FullPath);
                            FileInfo pCurrentFile = new FileInfo(fullPath);
                            // A missing local file always counts as an update.
                            bool updateFile = !pCurrentFile.Exists;
                            if (pCurrentFile.Exists)
                            {
                                //Check the file version agains what the local file is at.
                                FileVersionInfo pTempFileVersion = FileVersionInfo.GetVersionInfo(fullPath);
                                SyncFileVersion syncFileVersion = fileVersions[x];

                                // Versions decide only when both sides carry a non-zero version.
                                // Files without version data fall through to the date check.
                                if ((pTempFileVersion.FileMajorPart > 0 || pTempFileVersion.FileMinorPart > 0 || pTempFileVersion.FileBuildPart > 0 || pTempFileVersion.FilePrivatePart > 0) 
                                        &&
                                    (syncFileVersion.Major > 0 || syncFileVersion.Minor > 0 || syncFileVersion.Build > 0 || syncFileVersion.Revision > 0)
                                   )
                                {
                                    updateFile = new Version(pTempFileVersion.FileMajorPart, pTempFileVersion.FileMinorPart, pTempFileVersion.FileBuildPart, pTempFileVersion.FilePrivatePart)
                                                    < new Version(syncFileVersion.Major, syncFileVersion.Minor, syncFileVersion.Build, syncFileVersion.Revision);
                                }
                                else
                                {
                                    // Local UTC write time minus the server ModifyDate. A gap
                                    // under 30 seconds either way counts as the same file: 12
                                    // seconds apart keeps it, 45 seconds apart updates it.
                                    TimeSpan time = pCurrentFile.LastWriteTimeUtc.Subtract(file.ModifyDate);
                                    if (   time.TotalSeconds < 30 
                                        && time.TotalSeconds > -30)
                                    {
                                        updateFile = false;
                                    }
                                    else
                                    {
                                        updateFile = true;
                                    }
                                }
                            }
                            if (updateFile)
                            {
                                intUpdateFileCount = intUpdateFileCount + 1;
                                // A file with 3 sequences adds 3 * 4096 = 12288 bytes to the
                                // estimate.
                                lngUpdateFileSize = lngUpdateFileSize + (file.Sequences * 4096);
                            }
                        }
                    }
                }

                // Every field is assigned before use, as a local struct requires.
                UpdateQueryResults pRetVal;
                pRetVal.FilesInGroup = intFilesInGroup;
                pRetVal.UpdatedFiles = intUpdateFileCount;
                pRetVal.UpdateSize = lngUpdateFileSize;
                return pRetVal;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the SyncFile ID's for the passed SyncFiles.
        /// </summary>
        /// <param name="filesToSync">SyncFile Collection to retrieve ID's for.</param>
        /// <returns>Array of integers containing the ID's</returns>
        private int[] GetSyncFileIDs(SyncFile[] filesToSync)
        {
            // Copies each FileID in list order, so the ID array lines up index for index with
            // filesToSync. Any failure, such as a null list, becomes GetSyncFileIDException.
            try
            {
                int[] syncFileIDs = new int[filesToSync.Length];
                int intPosistion = 0;
                foreach (SyncFile file in filesToSync)
                {
                    syncFileIDs[intPosistion] = file.FileID;
                    intPosistion += 1;
                }
                return syncFileIDs;
            }
            catch (System.Exception err)
            {
                throw new GetSyncFileIDException(err);
            }
        }

        /// <summary>
        /// Calls the GetBinaryFileVersions method on the Sync.  This required as GetBinaryFile
        /// doesn't return the Version Object to the caller.
        /// </summary>
        /// <param name="fileIDs">int[] of SyncFile ID's to retrieve object for.</param>
        /// <returns>The resulting object from the sync.</returns>
        private SyncFileVersion[] GetFileVersions(int[] fileIDs)
        {
            // Retries the same request up to m_timesToTry times, sleeping between attempts. The
            // last failure is rethrown unchanged, and if the loop never runs the result is null.
            bool success = false;
            SyncFileVersion[] values = null;
            for (int i = 0; !success && i < this.m_timesToTry; i++)
            {
                try
                {
                    success = false;
                    values = this.m_sync.GetBinaryFileVersions(fileIDs);
                    success = true;
                }
                catch
                {
                    if (i >= this.m_timesToTry - 1)
                    {
                        throw;
                    }
                    Thread.Sleep(this.m_timeToSleep);
                }
            }
            return values;
        }

        /// <summary>
        /// Creates the Sync Object and logs in to retrieve an Authentication Token.
        /// </summary>
        private void LoginToSync()
        {
            try
            {
                // This assignment sets the certificate check for every HTTPS request in the
                // application domain, not only for this client.
                System.Net.ServicePointManager.CertificatePolicy = new DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncUpdateCertPolicy();
                
                // A new client per login discards any earlier token. Both proxy fields are reset
                // so that a login without proxy settings sets no proxy.
                this.m_sync = new DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService.SyncService();
                this.m_proxy = null;
                this.m_credential = null;

                if (m_proxyUsername != null && m_proxyUsername != System.String.Empty)
                {
                    m_credential = new System.Net.NetworkCredential();
                    m_credential.UserName = m_proxyUsername;
                    m_credential.Password = m_proxyPassword;
                    m_proxy = new System.Net.WebProxy();
                    // Throws if ProxyAddress is empty or not a URI, and the error surfaces as
                    // SyncLoginException.
                    m_proxy.Address = new System.Uri(m_proxyAddress);
                    m_proxy.Credentials = m_credential;
                }

                if (this.m_proxy != null)
                {
                    this.m_sync.Proxy = this.m_proxy;
                }
                this.m_sync.Url = this.m_syncURL;
                DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService.AuthenticationToken newToken = new DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncService.AuthenticationToken();
                bool success = false;
                // Login returns only the inner token. The outer token is attached to the client
                // after the loop, and every later call on m_sync carries it.
                for (int i = 0; !success && i < this.m_timesToTry; i++)
                {
                    try
                    {
                        success = false;
                        newToken.InnerToken = this.m_sync.Login(this.UserName, this.Password);
                        success = true;
                    }
                    catch
                    {
                        if (i >= this.m_timesToTry - 1)
                        {
                            throw;
                        }
                        Thread.Sleep(this.m_timeToSleep);
                    }
                }
                this.m_sync.AuthenticationTokenValue = newToken;
            }
            catch (System.Exception err)
            {
                // Every failure, including certificate, URI and service errors, leaves as this one
                // type.
                throw new SyncLoginException(err);
            }
        }

        /// <summary>
        /// Build the string of custom messages to pass in to update.
        /// </summary>
        /// <param name="messages">CustomMessage struct value withintrenos of "labelname":"messagetext"</param>
        private string BuildCustomMessage(CustomMessages messages)
        {
            // Each pair is the key, a vertical tab, then the text with spaces turned into
            // underscores, and pairs are joined by "|". Connect "Please wait" plus Launch "Go"
            // gives "connect", tab, "Please_wait|launch", tab, "Go". The result fills one
            // space-separated command-line argument, which is why it holds no spaces.
            string retVal = "";
            try
            {
                retVal = "";
                if (this.TextToDisplay.Connect != null && this.TextToDisplay.Connect != "")
                {
                    retVal = retVal + "connect" + "\v" + this.TextToDisplay.Connect.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Configure != null && this.TextToDisplay.Configure != "")
                {
                    retVal = retVal + "configure" + "\v" + this.TextToDisplay.Configure.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Download != null && this.TextToDisplay.Download != "")
                {
                    retVal = retVal + "download" + "\v" + this.TextToDisplay.Download.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Commit != null && this.TextToDisplay.Commit != "")
                {
                    retVal = retVal + "commit" + "\v" + this.TextToDisplay.Commit.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Rollback != null && this.TextToDisplay.Rollback != "")
                {
                    retVal = retVal + "rollback" + "\v" + this.TextToDisplay.Rollback.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Failure != null && this.TextToDisplay.Failure != "")
                {
                    retVal = retVal + "failure" + "\v" + this.TextToDisplay.Failure.Replace(" ", "_") + "|";
                }
                if (this.TextToDisplay.Launch != null && this.TextToDisplay.Launch != "")
                {
                    retVal = retVal + "launch" + "\v" + this.TextToDisplay.Launch.Replace(" ", "_") + "|";
                }
                // Drops the trailing separator; an all-empty struct yields an empty string.
                if (retVal.EndsWith("|"))
                {
                    retVal = retVal.Substring(0, retVal.Length - 1);
                }
                return retVal;
            }
            catch
            {
                // On failure, the pairs built so far are returned instead of an error.
                return retVal;
            }
        }

        /// <summary>
        /// Extracts the resource file and writes it to the destination directory.
        /// </summary>
        /// <param name="fileName">Name to give the resource file when written to the directory.</param>
        /// <param name="nameSpace">Resource to extract.</param>
        /// <param name="outputDirectory">Where to write the extracted file to</param>
        private void ExtractFile(string fileName, string nameSpace, string outputDirectory)
        {
            const int BYTES_TO_READ = 1024;
            Stream ioStream = null;
            FileStream outStream = null;
            try
            {
                // "NotSet" is rejected as a placeholder directory. That exception passes the catch
                // below unwrapped, while all other errors become UpdateFileExtractionException
                // carrying the three arguments.
                if (outputDirectory == "NotSet")
                {
                    throw new OutputDirectoryInvalidException("\n\nDefault value of 'NotSet' still exists!");
                }

                if (!Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }
                int bytesRead;
                byte[] buffer;

                string writeFile = outputDirectory + "\\" + fileName;

                // An existing file is deleted first, so the copy starts from an empty file; a
                // locked file makes this step fail.
                if (File.Exists(writeFile))
                {
                    File.Delete(writeFile);
                }

                // Takes the full manifest name, for example the default namespace plus the file
                // name; ResourceNames lists the valid ones. An unknown name gives a null stream,
                // and the read below then fails.
                ioStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(nameSpace);
                outStream = new FileStream(writeFile, FileMode.Create, FileAccess.Write, FileShare.None);

                bytesRead = 0;
                buffer = new byte[BYTES_TO_READ];
                // The loop repeats while a read fills the whole 1024-byte buffer. A shorter read,
                // including zero, is written and ends the copy.
                do
                {
                    bytesRead = ioStream.Read(buffer, 0, buffer.Length);
                    outStream.Write(buffer, 0, bytesRead);
                } while (bytesRead == buffer.Length);

                //Check to ensure the file was written corrently.
                if (!File.Exists(writeFile))
                {
                    //The file failed to write.
                    throw new System.ApplicationException();
                }
            }
            catch (OutputDirectoryInvalidException err)
            {
                throw err;
            }
            catch (System.Exception err)
            {
                UpdateFileExtractionException customError = new UpdateFileExtractionException(err);
                customError.FileName = fileName;
                customError.NameSpace = nameSpace;
                customError.OutputDirectory = outputDirectory;
                throw customError;
            }
            finally
            {
                // Both streams are closed even on failure, so the target file is released before
                // the exception leaves.
                if (outStream != null )
                {
                    outStream.Close();
                }
                if ( ioStream != null)
                {
                    ioStream.Close();
                }
            }
            return;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Performes a query against a giving Sync to retreater a list
        /// of app's based off on the user names login credentials.
        /// </summary>
        /// <returns>The number of files in the group, the files that are out of sync and the update size.</returns>
        public UpdateQueryResults QueryForUpdates()
        {
            // Logs in, then fetches the file list with the same retry pattern. Every failure,
            // login included, arrives as UpdateQueryException with the original error inside.
            try
            {
                UpdateQueryResults results = new UpdateQueryResults();
                
                this.LoginToSync();

                SyncFile[] files = null;

                bool success = false;
                for (int i = 0; !success && i < this.m_timesToTry; i++)
                {
                    try
                    {
                        success = false;
                        files = this.m_sync.GetBinaryFileList();
                        success = true;
                    }
                    catch
                    {
                        if (i >= this.m_timesToTry - 1)
                        {
                            throw;
                        }
                        Thread.Sleep(this.m_timeToSleep);
                    }
                }
                // A null list, as when TimesToTry is zero, gives an all-zero result.
                results = this.BuildQuery(files);

                return results;
            }
            catch (System.Exception err)
            {
                throw new UpdateQueryException(err);
            }
        }

        /// <summary>
        /// Extracts the update application and its libraries from the resources and
        /// starts the update application.
        /// </summary>
        public void PerformUpdate()
        {
            // No login happens here. Errors pass through unwrapped, apart from those that
            // ExtractFile wraps itself.
            FileInfo fInfo;
            try
            {
                // Extract the update application and the utilities into the same directory.
                fInfo = new FileInfo(this.OutputFolder + "\\" + this.SyncUpdateName);
                    // The updater is written on every call and replaces any earlier copy. The
                    // helper libraries below are extracted only when absent, so an existing copy
                    // is kept.
                    this.ExtractFile(this.SyncUpdateName, "DORRELIO.Enterprise.Sync.ApplicationUpdate.SyncUpdate.exe", this.OutputFolder);

                fInfo = new FileInfo(this.OutputFolder + "\\" + "DORRELIO.Enterprise.CommonTools.Logging" + ".dll");
                if (!fInfo.Exists)
                {
                    this.ExtractFile("DORRELIO.Enterprise.CommonTools.Logging" + ".dll", "DORRELIO.Enterprise.Sync.ApplicationUpdate.DORRELIO.Enterprise.CommonTools.Logging" + ".dll", this.OutputFolder);
                }

                fInfo = new FileInfo(this.OutputFolder + "\\" + "DORRELIO.Enterprise.CommonTools.General" + ".dll");
                if (!fInfo.Exists)
                {
                    this.ExtractFile("DORRELIO.Enterprise.CommonTools.General" + ".dll", "DORRELIO.Enterprise.Sync.ApplicationUpdate.DORRELIO.Enterprise.CommonTools.General" + ".dll", this.OutputFolder);
                }

                fInfo = new FileInfo(this.OutputFolder + "\\" + "ICSharpCode.SharpZipLib" + ".dll");
                if (!fInfo.Exists)
                {
                    this.ExtractFile("ICSharpCode.SharpZipLib" + ".dll", "DORRELIO.Enterprise.Sync.ApplicationUpdate.ICSharpCode.SharpZipLib" + ".dll", this.OutputFolder);
                }

                // The process starts only if the updater file now exists; otherwise the method
                // returns without error.
                fInfo = new FileInfo(this.OutputFolder + "\\" + this.SyncUpdateName);
                if (fInfo.Exists)
                {
                    // Call the update backend to complete the updating process.
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = this.OutputFolder + "\\" + this.SyncUpdateName;
                    // Arguments are space-separated "/name|value" pairs, so values must hold no
                    // spaces. The image path and URL get spaces turned into vertical tabs, and
                    // messages into underscores. The three arguments that may hold vertical tabs are
                    // quoted, as Mono's launcher splits arguments at vertical tabs too. UserName,
                    // Password and ApplicationToRun go in as they are. FormLeft 100 and FormTop 50
                    // give "/location|100,50".
                    startInfo.Arguments = "/user" + "|" + this.UserName + " /pass" + "|" + this.Password + " /app" + "|" + this.ApplicationToRun + " \"/splashimage" + "|" + this.PathToImage.Replace(" ", "\v") + "\" \"/statustext" + "|" + this.BuildCustomMessage(this.TextToDisplay) + "\" /useopacity" + "|" + this.UseOpacity.ToString() + " /location" + "|" + this.FormLeft.ToString() + "," + this.FormTop.ToString();
                    if (m_proxyUsername != null && m_proxyUsername != System.String.Empty)
                    {
                        startInfo.Arguments = startInfo.Arguments + " /proxy" + "|" + m_proxyUsername + "," + m_proxyPassword + "," + m_proxyAddress;
                    }
                    if (m_stealth)
                    {
                        startInfo.Arguments = startInfo.Arguments + " /stealth" + "|true";
                    }
                    else
                    {
                        startInfo.Arguments = startInfo.Arguments + " /stealth" + "|false";
                    }

                    startInfo.Arguments = startInfo.Arguments + " \"/url" + "|" + this.m_syncURL.Replace(" ", "\v") + "\"";

                    // Shell execution starts the updater as a separate process, and this method
                    // does not wait for it.
                    startInfo.UseShellExecute = true;
                    Process.Start(startInfo);
                }
            }
            finally
            {
                fInfo = null;
            }
            return;
        }

        /// <summary>
        /// Inserts a log entry on the sync (error logging mostly).
        /// </summary>
        /// <param name="param1">Indentifier for the exe updating the log.</param>
        /// <param name="param2">Giving message to place in the log.</param>
        public void InsertLogEntry(int param1, string param2)
        {
            // Logs in anew on every call, then retries Log like the other service calls; any
            // failure becomes LogEntryException.
            try
            {
                this.LoginToSync();
                bool success = false;
                for (int i = 0; !success && i < this.m_timesToTry; i++)
                {
                    try
                    {
                        success = false;
                        this.m_sync.Log(param1, param2);
                        success = true;
                    }
                    catch
                    {
                        if (i >= this.m_timesToTry - 1)
                        {
                            throw;
                        }
                        Thread.Sleep(this.m_timeToSleep);
                    }
                }
            }
            catch (System.Exception err)
            {
                throw new LogEntryException(err);
            }
        }

		/// <summary>
		/// Proxy settings are only stored here. LoginToSync and PerformUpdate read them, so changes
		/// apply from their next call.
		/// </summary>
		public string ProxyUsername
		{
			get { return this.m_proxyUsername; }
			set
			{
				this.m_proxyUsername = value;
			}
		}

		public string ProxyPassword
		{
			get { return this.m_proxyPassword; }
			set
			{
				this.m_proxyPassword = value;
			}
		}

		public string ProxyAddress
		{
			get { return this.m_proxyAddress; }
			set
			{
				this.m_proxyAddress = value;
			}
		}

		public bool Stealth
		{
			get { return this.m_stealth; }
			set
			{
				this.m_stealth = value;
			}
		}

		public string SyncURL
		{
			get { return this.m_syncURL; }
			set
			{
				this.m_syncURL = value;
			}
		}

		/// <summary>
		/// Passed to Thread.Sleep, where -1 waits forever and any other negative value throws.
		/// </summary>
		public int TimeToSleep
		{
			get { return this.m_timeToSleep; }
			set
			{
				this.m_timeToSleep = value;
			}
		}

		/// <summary>
		/// Zero or less skips the service calls entirely.
		/// </summary>
		public int TimesToTry
		{
			get { return this.m_timesToTry; }
			set
			{
				this.m_timesToTry = value;
			}
		}

        /// <summary>
        /// Relative path to the Update applicaiton needed for the set. (required)
        /// </summary>
        public string SyncUpdateName
        {
            get{ return this.m_syncUpdateApplicationName; }
            set 
            {
                this.m_syncUpdateApplicationName = value;
            }
        }

        /// <summary>
        /// Where to write the extracted files to the local file system.
        /// </summary>
        public string OutputFolder
        {
            get{ return this.m_outputFolder; } 
            set{this.m_outputFolder = value;}
        }

        /// <summary>
        /// User name configured on the Sync used to selected the applicaitons
        /// available to update for.
        /// </summary>
        public string UserName
        {
            get{return this.m_userName;}
            // Accepts only a length of exactly 10, and null is ignored. A rejected value leaves
            // the field unchanged. The UserNameInvalidException, whose UserName holds the kept
            // value, is rethrown inside an ApplicationException.
            set 
            {
                try
                {
                    if (value != null && (value.Length < 10 || value.Length > 10))
                    {
                        UserNameInvalidException customError = new UserNameInvalidException();
                        customError.UserName = this.m_userName;
                        throw customError;
                    }
                    else if (value != null)
                    {
                        m_userName = value;
                    }
                }
                catch (System.Exception err)
                {
                    throw new System.ApplicationException(err.Message + "Testing", err);
                }
            }
        }

        /// <summary>
        /// Password to authenticate to the Sync.
        /// </summary>
        public string Password
        {
            get{return this.m_password;}
            set
            {
                // Accepts only a length of exactly 16, and null is ignored. Unlike UserName, this
                // setter throws the PasswordInvalidException directly, with the value still stored
                // in its Password.
                if (value != null && (value.Length < 16 || value.Length > 16))
                {
                    PasswordInvalidException customError = new PasswordInvalidException();
                    customError.Password = this.m_password;
                    throw customError;
                }
                else if (value != null)
                {
                    m_password = value;
                }
            }
        }

        /// <summary>
        /// The application that is downloaded that ought to be run after the
        /// update.  Option for a convienance method only.
        /// </summary>
        public string ApplicationToRun
        {
            get{return this.m_applicationToRun;}
            set{this.m_applicationToRun = value;}
        }

        /// <summary>
        /// Path to a image file to display on the Update progress in case the update
        /// takes a few mintues.  Path has to be a valid path on the local file system
        /// and must be accessible by the user executing the update.  Be aware local file
        /// access is different than network file access.
        /// </summary>
        public string PathToImage
        {
            get{return this.m_pathToImage;}
            // Null is ignored. A path is stored only if the file exists and loads as a Bitmap;
            // otherwise ImageFilePathInvalidException is thrown carrying the previous path.
            set 
            {
                try
                {
                    // Perform some error checking on the image used.
                    if (value != null)
                    {
                        // Check to ensure the file exists.
                        if (File.Exists(value))
                        {
                            // This validates the file as a valid image.
                            Image image = new Bitmap(value);
                            m_pathToImage = value;
                        }
                        else
                        {
                            throw new System.ApplicationException();
                        }
                    }
                }
                catch ( System.Exception err )
                {
                    ImageFilePathInvalidException customError = new ImageFilePathInvalidException(err);
                    customError.FilePath = this.m_pathToImage;
                    throw customError;
                }
            }
        }

        /// <summary>
        /// Sets the top location of the update form.
        /// </summary>
        public int FormTop
        {
            get
            {
                return this.m_formTop;
            }
            set
            {
                this.m_formTop = value;
            }
        }

        /// <summary>
        /// Sets the left location of the update form.
        /// </summary>
        public int FormLeft
        {
            get
            {
                return this.m_formLeft;
            }
            set
            {
                this.m_formLeft = value;
            }
        }

        /// <summary>
        /// Sets whether the update form is shown with opacity.  Optional,
        /// currently defaulted to show opactiy.
        /// </summary>
        public bool UseOpacity  
        {
            get { return this.m_useOpacity; }
            set { this.m_useOpacity = value; }
        }

        /// <summary>
        /// Lists the manifest names that ExtractFile can read, which helps in checking the names
        /// PerformUpdate passes.
        /// </summary>
        public string[] ResourceNames
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetManifestResourceNames();
            }
        }
        #endregion
    }
}
