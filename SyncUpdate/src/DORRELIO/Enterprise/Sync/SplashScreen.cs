/*
 * Runs a splash form that brings the files beside the executable up to date from a SOAP sync
 * service and then starts a chosen application. Main parses pipe-separated arguments, lets only
 * one instance through a named mutex and runs the form. The form's Load handler starts a worker
 * thread. That thread logs in and lists the server's files, then builds a transaction of files
 * that are missing, older by version or off by timestamp. It downloads them in checksum-checked
 * chunks and commits or rolls back. Whatever the outcome, the worker then launches the
 * application, disconnects with a success flag and exits, routing control updates through
 * OnFormThread.
 */
namespace DORRELIO.Enterprise.Sync
{
  using System;
  using System.IO;
  using System.Windows.Forms;
  using System.Drawing;
  using System.Threading;
  using System.Net;
  using System.Diagnostics;
  using System.Collections;
  using System.Runtime.InteropServices;
  using System.Xml.Serialization;

  using ICSharpCode.SharpZipLib.Zip;

  using SyncUpdate.SyncService;

  using DORRELIO.Enterprise.Sync.Exceptions;
  using DORRELIO.Enterprise.Sync.ApplicationUpdate;

  /// <summary>
  /// The form instance holds all run state: the settings from the constructor, the service proxy,
  /// and the success flag read at disconnect.
  /// </summary>
  public class SplashScreen : System.Windows.Forms.Form
  {
    /// <summary>
    /// Status texts, one per phase; SyncUpdateThread shows Connect, Configure, Download, Commit or
    /// Rollback, Failure and Launch as each phase is reached. A null or empty field leaves the
    /// form's copy null.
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
    /// Attempts per service call: a failed attempt sleeps SLEEPTIME ms and retries, and the fifth
    /// failure rethrows, so one call waits at most 4 x 250 = 1000 ms between tries.
    /// </summary>
    private const int TIMESTOTRY = 5;
    private const int SLEEPTIME = 250;

    // variables used for p/invokes
    // ShowWindowAsync commands
    private const int windowPositionNormal = 1;
    private const int windowPositionRestore = 9;

    private System.Windows.Forms.PictureBox picLogoWIN;

    // Variables
    private System.Drawing.Image m_splashImage;
    private string m_userName;
    private string m_password;
    private string m_appToRun;
    private string m_pathToImage;
    /// <summary>
    /// Holds the texts with underscores already turned into spaces by the constructor.
    /// </summary>
    private CustomMessages m_textToDisplay;
    private int m_formTop;
    private int m_formLeft;
    private string m_syncURL;
    private bool m_stealth;
    private bool m_useOpacity;
    /// <summary>
    /// Both stay true unless the constructor accepted an existing image file or a non-zero
    /// position; BuildForm reads them.
    /// </summary>
    private bool m_useDefaultImage;
    private bool m_useDefaultPosition;

    /// <summary>
    /// Static, so every instance shares it; set from the executable's folder in the constructor and
    /// used as the root for downloaded files and for the launched application.
    /// </summary>
    private static string m_localDirectory;
    /// <summary>
    /// Starts true and is cleared only by the worker's failure path; EndApplication passes it to
    /// Disconnect.
    /// </summary>
    private bool m_syncSuccessful;

    private Thread updateThread;
    private System.Windows.Forms.Label lblInformationMessageWIN;
    private System.Windows.Forms.NotifyIcon trayIcon;
    private string m_proxyUserName;
    private string m_proxyPassword;
    private System.ComponentModel.IContainer components = null;
    private SmoothProgressBar.SmoothProgressBar prgUpdateProgress;
    /// <summary>
    /// Web service proxy: created and authenticated in LoginToSync, used for every later call, and
    /// set to null after a successful Disconnect.
    /// </summary>
    private SyncService m_sync = null;


    #region System Imports
    /// <summary>
    /// Win32 window functions, used in Main on an existing window titled Sync Update.
    /// </summary>
    [DllImport("User32",EntryPoint="FindWindow",
         CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
      private static extern IntPtr FindWindow(string className, string windowName);
    [DllImport("User32",EntryPoint="SendMessage",SetLastError=false,
         CallingConvention=System.Runtime.InteropServices.CallingConvention.Winapi,
         CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
      private static extern IntPtr SendMessage(IntPtr hWnd,uint Msg,
         IntPtr wParam,IntPtr lParam);
    [DllImport("User32",EntryPoint="SetForegroundWindow",
         CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
      private static extern bool SetForegroundWindow(IntPtr hWnd);
    [DllImport("User32",EntryPoint="SetWindowPlacement")]
      private static extern bool SetWindowPlacement(IntPtr hWnd,
         [In] ref WINDOWPLACEMENT lpwndpl);
    [DllImport("User32",EntryPoint="GetWindowPlacement")]
    private static extern bool GetWindowPlacement(IntPtr hWnd,
         [In] ref WINDOWPLACEMENT lpwndpl);



    [StructLayout(LayoutKind.Sequential)]
      private struct POINTAPI
    {
      public int x;
      public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
      private struct RECT
    {
      public int left;
      public int top;
      public int right;
      public int bottom;
    }

    /// <summary>
    /// Matches the Win32 WINDOWPLACEMENT layout field for field; length must hold its marshalled
    /// size before GetWindowPlacement is called.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
      private struct WINDOWPLACEMENT
    {
      public int length;
      public int flags;
      public int showCmd;
      public POINTAPI ptMinPosition;
      public POINTAPI ptMaxPosition;
      public RECT rcNormalPosition;
    }

    #endregion

    /// <summary>
    /// Shortcut with the default image, centered position, full opacity, the default URL, no
    /// stealth and no proxy.
    /// </summary>
    public SplashScreen(string user, string pass, string app, CustomMessages messages)
      : this(user, pass, app, null, messages, false, 0, 0, string.Empty, false, string.Empty, string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Validates and stores the settings, then builds the form; the sync itself starts later in
    /// Load. A failure is shown in a message box and rethrown wrapped in SyncClientException. This
    /// includes a missing user, password or application. Main then reports it again, and
    /// Application.Run never starts.
    /// </summary>
    public SplashScreen(string user, string pass, string app, string pathToImage, CustomMessages textToDisplay, bool useOpacity, int leftPosition, int topPosition, string syncURL, bool stealth, string proxyUsername, string proxyPassword, string proxyAddress)
    {
      try
      {

        // Proxy credentials go into the process-wide default proxy before any request; an empty
        // user name leaves that proxy untouched and m_proxyUserName null, which IsProxyException
        // relies on.
        if ((proxyUsername != null) && (proxyUsername != string.Empty))
        {
          m_proxyUserName = proxyUsername;
          m_proxyPassword = proxyPassword;
          InitiateProxy();
        }

        m_syncSuccessful = true;
        // GetDirectoryName gives the folder without a trailing separator, for example C:\App, so
        // server paths appended in CreateTransaction must start with one.
        m_localDirectory = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

        this.StartApplication();

        m_useDefaultImage = true;
        if ((syncURL == null) || (syncURL == string.Empty))
        {
          m_syncURL = "https://updates.example/SyncService/SyncService.asmx";
        }
        else
        {
          m_syncURL = syncURL;
        }

        // A path to a file that does not exist is ignored and the built-in logo stays; only an
        // exception while probing the path aborts construction.
        if ((pathToImage != null) && (pathToImage != ""))
        {
          try
          {
            System.IO.FileInfo fiTemp = new System.IO.FileInfo(pathToImage);
            if ((fiTemp != null) && (fiTemp.Exists))
            {
              m_pathToImage = pathToImage;
              m_useDefaultImage = false;
            }
          }
          catch (System.Exception e)
          {
            SyncCustomImageException exception = new SyncCustomImageException(e);
            exception.FilePath = pathToImage;
            throw exception;
          }
        }

        // Each text keeps its null default unless given, and underscores become spaces, so
        // Please_wait shows as Please wait.
        if ((textToDisplay.Connect != null) && (textToDisplay.Connect != ""))
        {
          m_textToDisplay.Connect = textToDisplay.Connect.Replace("_", " ");
        }

        if ((textToDisplay.Configure != null) && (textToDisplay.Configure != ""))
        {
          m_textToDisplay.Configure = textToDisplay.Configure.Replace("_", " ");
        }

        if ((textToDisplay.Download != null) && (textToDisplay.Download != ""))
        {
          m_textToDisplay.Download = textToDisplay.Download.Replace("_", " ");
        }

        if ((textToDisplay.Commit != null) && (textToDisplay.Commit != ""))
        {
          m_textToDisplay.Commit = textToDisplay.Commit.Replace("_", " ");
        }

        if ((textToDisplay.Rollback != null) && (textToDisplay.Rollback != ""))
        {
          m_textToDisplay.Rollback = textToDisplay.Rollback.Replace("_", " ");
        }

        if ((textToDisplay.Failure != null) && (textToDisplay.Failure != ""))
        {
          m_textToDisplay.Failure = textToDisplay.Failure.Replace("_", " ");
        }

        if ((textToDisplay.Launch != null) && (textToDisplay.Launch != ""))
        {
          m_textToDisplay.Launch = textToDisplay.Launch.Replace("_", " ");
        }

        m_useDefaultPosition = true;

        // 0,0 counts as no position, so the form is centered and can't be placed exactly at the
        // screen origin; 100,0 sets Left 100 and Top 0.
        if ((leftPosition != 0) || (topPosition != 0))
        {
          m_formLeft = leftPosition;
          m_formTop = topPosition;
          m_useDefaultPosition = false;
        }

        m_useOpacity = useOpacity;
        m_stealth = stealth;

        // User, password and application are all required; the application is resolved against the
        // executable's folder, so app.exe becomes C:\App\app.exe.
        if ((user != null) && (user != "") &&
            (pass != null) && (pass != "") &&
            (app != null) && (app != ""))
        {
          m_userName = user;
          m_password = pass;
          m_appToRun = System.IO.Path.Combine(m_localDirectory, app);

          // InitializeComponent must come before BuildForm, which uses picLogoWIN and trayIcon.
          InitializeComponent();
          this.BuildForm();
        }
        else
        {
          throw new RequiredInformationException();
        }

      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message, "ERROR");
        throw new SyncClientException(e);
      }
    }

#region Windows Form Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The form starts fully transparent and out of the taskbar, and BuildForm
    /// raises Opacity unless in stealth mode. Mouse down and up on the logo, the label and the form
    /// itself are wired to the opacity toggles.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashScreen));
      this.lblInformationMessageWIN = new System.Windows.Forms.Label();
      this.picLogoWIN = new System.Windows.Forms.PictureBox();
      this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
      this.prgUpdateProgress = new SmoothProgressBar.SmoothProgressBar();
      this.SuspendLayout();
      // 
      // lblInformationMessageWIN
      // 
      this.lblInformationMessageWIN.Location = new System.Drawing.Point(12, 90);
      this.lblInformationMessageWIN.Name = "lblInformationMessageWIN";
      this.lblInformationMessageWIN.Size = new System.Drawing.Size(326, 18);
      this.lblInformationMessageWIN.TabIndex = 4;
      this.lblInformationMessageWIN.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblInformationMessageWIN_MouseUp);
      this.lblInformationMessageWIN.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblInformationMessageWIN_MouseDown);
      // 
      // picLogoWIN
      // 
      this.picLogoWIN.Image = ((System.Drawing.Image)(resources.GetObject("picLogoWIN.Image")));
      this.picLogoWIN.Location = new System.Drawing.Point(0, 0);
      this.picLogoWIN.Name = "picLogoWIN";
      this.picLogoWIN.Size = new System.Drawing.Size(350, 88);
      this.picLogoWIN.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.picLogoWIN.TabIndex = 6;
      this.picLogoWIN.TabStop = false;
      this.picLogoWIN.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picLogoWIN_MouseUp);
      this.picLogoWIN.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picLogoWIN_MouseDown);
      // 
      // trayIcon
      // 
      this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
      this.trayIcon.Text = "Updating Application...(0%)";
      // 
      // prgUpdateProgress
      // 
      this.prgUpdateProgress.Location = new System.Drawing.Point(10, 112);
      this.prgUpdateProgress.Maximum = 100;
      this.prgUpdateProgress.Minimum = 0;
      this.prgUpdateProgress.Name = "prgUpdateProgress";
      this.prgUpdateProgress.ProgressBarColor = System.Drawing.Color.LightSteelBlue;
      this.prgUpdateProgress.Size = new System.Drawing.Size(328, 18);
      this.prgUpdateProgress.Step = 1;
      this.prgUpdateProgress.TabIndex = 7;
      this.prgUpdateProgress.Value = 0;
      // 
      // SplashScreen
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(350, 136);
      this.ControlBox = false;
      this.Controls.Add(this.prgUpdateProgress);
      this.Controls.Add(this.picLogoWIN);
      this.Controls.Add(this.lblInformationMessageWIN);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SplashScreen";
      this.Opacity = 0;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Sync Update";
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SplashScreen_MouseDown);
      this.Load += new System.EventHandler(this.SplashScreen_Load);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SplashScreen_MouseUp);
      this.Closed += new System.EventHandler(this.SplashScreen_Closed);
      this.ResumeLayout(false);

    }
#endregion

    /// <summary>
    /// Reapplies the proxy credentials given on the command line.
    /// </summary>
    private void InitiateProxy()
    {
      InitiateProxy(m_proxyUserName, m_proxyPassword);
    }

    /// <summary>
    /// Sets credentials on the process-wide default proxy, turning a null user name or password
    /// into an empty string; used at startup and after the proxy dialog in LoginToSync.
    /// </summary>
    private void InitiateProxy(string userName, string password)
    {
      NetworkCredential netCred = new NetworkCredential();

      if (userName == null)
      {
        netCred.UserName = string.Empty;
      }
      else
      {
        netCred.UserName = userName;
      }

      if (password == null)
      {
        netCred.Password = string.Empty;
      }
      else
      {
        netCred.Password = password;
      }

      GlobalProxySelection.Select.Credentials = netCred;
    }

    /// <summary>
    /// Treats an exception as a proxy authentication demand only when no proxy user name came from
    /// the command line. The lowercased message plus inner exception text must also contain 407,
    /// authentication and proxy. Any error while inspecting it yields false.
    /// </summary>
    private bool IsProxyException(Exception ex)
    {
      string strMessage;
      bool blnProxy = false;
      try
      {
        strMessage = string.Empty;
        // A null InnerException adds nothing to the concatenation; otherwise the inner exception's
        // ToString text is searched too.
        strMessage = ex.Message + ex.InnerException;
        strMessage = strMessage.ToLower();

        if ((m_proxyUserName == null) && (strMessage.IndexOf("407") >= 0) && (strMessage.IndexOf("authentication") >= 0) && (strMessage.IndexOf("proxy") >= 0))
        {
          blnProxy = true;
        }
      }
      catch
      {
        blnProxy = false;
      }

      return blnProxy;
    }

    private void StartApplication()
    {
    }

    /// <summary>
    /// In stealth mode the form stays at the designer's zero opacity and only the tray icon shows.
    /// Otherwise it is centered or moved to the given spot and gets the accepted custom image, if
    /// any. It then becomes 40 percent or fully opaque.
    /// </summary>
    private void BuildForm()
    {
      if (!m_stealth)
      {
        this.Opacity = 0;

        this.CenterToScreen();

        // Setting Top and Left after CenterToScreen overrides the centering.
        if (!UseDefaultPosition)
        {
          this.Top = FormTop;
          this.Left = FormLeft;
        }

        if (!UseDefaultImage)
        {
          System.Drawing.Bitmap splashImage = new System.Drawing.Bitmap(PathToImage);
          m_splashImage = splashImage;
          picLogoWIN.Image = m_splashImage;
        }

        if (m_useOpacity)
        {
          this.Opacity = .4;
        }
        else
        {
          this.Opacity = 1;
        }
      }
      else
      {
        this.trayIcon.Visible = true;
      }
    }

    /// <summary>
    /// Tells the server the run ended, passing whether the sync succeeded, with up to five tries;
    /// Application.Exit runs in every case and ends Application.Run in Main.
    /// </summary>
    private void EndApplication()
    {
      try
      {
        bool blnSuccess = false;
        for (int i = 0; !blnSuccess && (i < TIMESTOTRY); i++)
        {
          try
          {
            blnSuccess = false;
            m_sync.Disconnect(m_syncSuccessful);
            blnSuccess = true;
          }
          catch
          {
            if (i >= TIMESTOTRY - 1)
            {
              throw;
            }

            System.Threading.Thread.Sleep(SLEEPTIME);
          }
        }

        // Cleared only after Disconnect has succeeded.
        m_sync = null;
      }
      catch
      {
        // The server can't be reached: the run ends without disconnecting.
      }
      finally
      {
        System.Windows.Forms.Application.Exit();
      }
    }

    /// <summary>
    /// Does nothing in stealth mode, where the label isn't shown; otherwise the change runs on the
    /// UI thread.
    /// </summary>
    private void ChangeStatusText(string textToDisplay)
    {
      if (!m_stealth)
      {
        OnFormThread(delegate { lblInformationMessageWIN.Text = textToDisplay; });
      }
    }

    /// <summary>
    /// The update thread changes the form's controls through this, so the change runs on the
    /// thread that made them.
    /// </summary>
    private void OnFormThread(MethodInvoker change)
    {
      // Invoke blocks the worker until the UI thread has run the change, so label and progress
      // updates land in the order they were made.
      if (this.InvokeRequired)
      {
        this.Invoke(change);
      }
      else
      {
        change();
      }
    }

    /// <summary>
    /// Sums all bytes with byte wraparound, so the result is the total modulo 256: {200, 100} gives
    /// 300 - 256 = 44, and an empty array gives 0. It is compared with the signature byte the
    /// server sends with each chunk.
    /// </summary>
    private byte CheckSum(byte[] data)
    {
      byte checksum = 0;

      foreach (byte b in data)
      {
        checksum += b;
      }

      return checksum;
    }

    /// <summary>
    /// Copies each FileID in list order; CreateTransaction depends on that order, since it pairs
    /// versions[i] with filesToSync[i]. Any failure is wrapped in GetSyncFileIDException.
    /// </summary>
    private int[] GetSyncFileIDs(SyncFile[] filesToSync)
    {
      try
      {
        int[] ids = new int[filesToSync.Length];

        int i = 0;
        foreach (SyncFile file in filesToSync)
        {
          ids[i] = file.FileID;
          i++;
        }

        return ids;
      }
      catch (Exception e)
      {
        throw new GetSyncFileIDException(e);
      }
    }

    /// <summary>
    /// Keeps what follows the last '&gt;' of a server path, so X&gt;\lib\a.dll becomes \lib\a.dll;
    /// a path without '&gt;' is returned whole, as LastIndexOf gives -1.
    /// </summary>
    private string DropSyncVariableFromFullPath(string fullPath)
    {
      return fullPath.Substring(fullPath.LastIndexOf(">") + 1);
    }

    /// <summary>
    /// Resolves both paths and requires the candidate to start with the application folder plus a
    /// separator, ignoring case. The added separator keeps C:\App2\a.dll from matching C:\App.
    /// C:\App\..\b.dll resolves to C:\b.dll and fails.
    /// </summary>
    private bool IsInsideLocalDirectory(string path)
    {
      string baseDirectory = Path.GetFullPath(LocalDirectory);
      if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        baseDirectory += Path.DirectorySeparatorChar;
      }

      return Path.GetFullPath(path).StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Fetches server versions for all files, then keeps each file that is missing locally or
    /// counts as changed, paired with its local path. Any failure becomes
    /// CreateSyncTransactionException and stops the run before any download. This includes a path
    /// outside the application folder.
    /// </summary>
    private SyncUpdateTransaction CreateTransaction(SyncFile[] filesToSync, int[] filesToSyncIDs)
    {
      try
      {
        bool blnSuccess = false;
        SyncFileVersion[] versions = null;
        for (int i = 0; !blnSuccess && (i < TIMESTOTRY); i++)
        {
          try
          {
            blnSuccess = false;
            versions = m_sync.GetBinaryFileVersions(filesToSyncIDs);
            blnSuccess = true;
          }
          catch
          {
            if (i >= TIMESTOTRY - 1)
            {
              throw;
            }

            System.Threading.Thread.Sleep(SLEEPTIME);
          }
        }

        SyncUpdateTransaction transaction = new SyncUpdateTransaction();

        for (int i = 0; i < filesToSync.Length; i++)
        {
          SyncFile currentFile = filesToSync[i];
          // Server paths are appended to the application folder, e.g. C:\App plus \lib\a.dll gives
          // C:\App\lib\a.dll.
          string path = LocalDirectory + DropSyncVariableFromFullPath(currentFile.FullPath);
          if (!IsInsideLocalDirectory(path))
          {
            throw new IOException("File path lies outside the application directory: " + currentFile.FullPath);
          }
          FileInfo info = new FileInfo(path);

          bool createNew = !info.Exists;

          if (!createNew)
          {
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(path);
            SyncFileVersion verInfo = versions[i];
            bool versionCompared = false;

            if ((version.FileMajorPart > 0) || (version.FileMinorPart > 0) || (version.FileBuildPart > 0) || (version.FilePrivatePart > 0))
            {
              if ((verInfo.Major > 0) || (verInfo.Minor > 0) || (verInfo.Build > 0) || (verInfo.Revision > 0))
              {
                createNew = (new Version(version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart) < new Version(verInfo.Major, verInfo.Minor, verInfo.Build, verInfo.Revision));
                versionCompared = true;
              }
            }

            // Otherwise the file is taken when its UTC write time differs from the server's
            // ModifyDate by 30 seconds or more either way: 45 s apart updates, 10 s apart doesn't.
            if (!versionCompared)
            {
              TimeSpan timeComparison = info.LastWriteTimeUtc.Subtract(currentFile.ModifyDate);

              //File time differences can be off by seconds when changing OS - not an exact science either.
              if ((timeComparison.TotalSeconds < 30) && (timeComparison.TotalSeconds > -30))
              {
                createNew = false;
              }
              else
              {
                createNew = true;
              }
            }
          }

          if (createNew)
          {
            transaction.Add(currentFile, path);
          }
        }

        return transaction;
      }
      catch (Exception e)
      {
        throw new CreateSyncTransactionException(e);
      }
    }

    /// <summary>
    /// Adds up Sequences, the chunk count of each file; files of 3 and 5 chunks give 8, which
    /// becomes the progress bar's maximum.
    /// </summary>
    private int GetTotalBlocksToTransfer(SyncUpdateTransaction transaction)
    {
      try
      {
        int intTotalBlocks = 0;

        foreach (object o in transaction.FileList)
        {
          SyncFileEx file = (SyncFileEx)o;
          intTotalBlocks += file.File.Sequences;
        }

        return intTotalBlocks;
      }
      catch (Exception e)
      {
        throw new GetTotalBlocksToTransferException(e);
      }
    }

    /// <summary>
    /// Installs SyncUpdateCertPolicy as the process-wide certificate policy, points the proxy at
    /// the chosen URL and logs in. The returned token is kept on the proxy for every later call.
    /// All failures end as SyncLoginException.
    /// </summary>
    private void LoginToSync()
    {
      try
      {
        System.Net.ServicePointManager.CertificatePolicy = new SyncUpdateCertPolicy();
        m_sync = new SyncService();
        m_sync.Url = m_syncURL;

        AuthenticationToken authToken = new AuthenticationToken();

        bool blnSuccess = false;
        for (int i = 0; !blnSuccess && (i < 5); i++)
        {
          try
          {
            blnSuccess = false;
            authToken.InnerToken = m_sync.Login(UserName, Password);
            blnSuccess = true;
          }
          catch (Exception e)
          {
            // On a proxy 407, asks for proxy credentials and applies them if both are filled in,
            // then the loop retries. The dialog doesn't set m_proxyUserName, so a later 407 can
            // prompt again.
            if (IsProxyException(e))
            {
              wfProxyCredentials cred = new wfProxyCredentials();

              Point lctn = new Point();
              lctn.X = this.Left + 50;
              lctn.Y = this.Top + 50;
              cred.Location = lctn;

              cred.ShowDialog(this);

              if ((cred.UserName != null) && (cred.UserName != string.Empty) && (cred.Password != null) && (cred.Password != string.Empty))
              {
                InitiateProxy(cred.UserName, cred.Password);
              }
            }

            // The fifth failure rethrows, and the outer catch keeps it as the inner exception.
            if (i >= TIMESTOTRY - 1)
            {
              throw;
            }
            
            System.Threading.Thread.Sleep(SLEEPTIME);
          }
        }
        m_sync.AuthenticationTokenValue = authToken;
      }
      catch (Exception e)
      {
        throw new SyncLoginException(e);
      }
    }

    /// <summary>
    /// Downloads every file in the transaction to its temp path. Each file's download is begun and
    /// must report a read lock. Its chunks are fetched with a checksum check and written out, and
    /// then the download is ended. Compressed files are gathered in memory and unzipped to the temp
    /// path at the end; others stream straight to it. Any error propagates and leaves the remaining
    /// files undone.
    /// </summary>
    private void ExecuteTransaction(SyncUpdateTransaction pendingTransaction)
    {
      try
      {
        int intCounter = 0;
        Stream myStream = null;
        MemoryStream myMemoryStream = null;
        BinaryWriter myWriter = null;

        try
        {
          double dblProgress = 0.0;
          int blockCount = 0;

          blockCount = GetTotalBlocksToTransfer(pendingTransaction);

          foreach (object o in pendingTransaction.FileList)
          {
            SyncFileEx eachFile = (SyncFileEx)o;

            SyncFile fileToDownload = null;
            bool blnSuccess = false;
            for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
            {
              try
              {
                blnSuccess = false;
                // BeginFileDownload returns the server's view of the file; its Status must be
                // ReadLock before chunks are read.
                fileToDownload = m_sync.BeginFileDownload(eachFile.File);
                blnSuccess = true;
              }
              catch
              {
                if (tryCount >= TIMESTOTRY - 1)
                {
                  throw;
                }
                System.Threading.Thread.Sleep(SLEEPTIME);
              }
            }
            
            int seq = fileToDownload.Sequences;

            if (fileToDownload.Status != SyncFileStatus.ReadLock)
            {
              UnableToAcquireReadLockException excp = new UnableToAcquireReadLockException();
              excp.FileName = fileToDownload.FileName;
              throw excp;
            }

            // A compressed file's chunks together form a zip archive, so they are buffered in
            // memory until all have arrived.
            if (fileToDownload.IsCompressed)
            {
              myMemoryStream = new MemoryStream();
              myWriter = new BinaryWriter(myMemoryStream);
            }
            else
            {
              myStream = File.OpenWrite(eachFile.NewTempPath);
            }

            byte[] bytes = null;
            for (int i = 0; i < fileToDownload.Sequences; i++)
            {
              blnSuccess = false;
              for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
              {
                try
                {
                  byte sigByte;
                  blnSuccess = false;
                  // A checksum mismatch throws inside the try, so a bad chunk is fetched again
                  // like a failed call, up to five times.
                  bytes = m_sync.FileDownloadWithChk(fileToDownload, i, out sigByte);

                  if (CheckSum(bytes) != sigByte)
                  {
                    IncorrectCheckSumException checkSumException = new IncorrectCheckSumException();
                    checkSumException.FileName = fileToDownload.FileName;
                    throw checkSumException;
                  }

                  if (bytes == null)
                  {
                    NullChunkDownloadedException nullChunkEception = new NullChunkDownloadedException();
                    nullChunkEception.FileName = fileToDownload.FileName;
                    nullChunkEception.SequenceNumber = i;
                    throw nullChunkEception;
                  }
                  blnSuccess = true;
                }
                catch
                {
                  if (tryCount >= TIMESTOTRY - 1)
                  {
                    throw;
                  }
                  System.Threading.Thread.Sleep(SLEEPTIME);
                }
              }

              if (bytes != null)
              {
                if (fileToDownload.IsCompressed)
                {
                  myWriter.Write(bytes, 0, bytes.Length);
                }
                else
                {
                  myStream.Write(bytes, 0, bytes.Length);
                }
              }

              // intCounter counts chunks across all files, so the bar, whose maximum is the total
              // chunk count, fills at the very end; in stealth the tray text shows the same ratio,
              // e.g. 2 of 8 chunks as 25 percent.
              intCounter = intCounter + 1;
              if (!m_stealth)
              {
                OnFormThread(delegate { prgUpdateProgress.Value = intCounter; });
              }
              else
              {
                dblProgress = (double)intCounter / (double)blockCount;
                trayIcon.Text = "Updating Application...(" + dblProgress.ToString("P") + ")";
              }
            }

            if (fileToDownload.IsCompressed)
            {
              // WriteZipFile rewinds the buffer itself; closing the writer afterwards also closes
              // the memory stream.
              WriteZipFile(myMemoryStream, eachFile.NewTempPath);
              myWriter.Close();
            }
            else
            {
              myStream.Close();
            }

            // EndFileDownload is called only once the file's data is fully written.
            blnSuccess = false;
            for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
            {
              try
              {
                blnSuccess = false;
                fileToDownload = m_sync.EndFileDownload(fileToDownload);
                blnSuccess = true;
              }
              catch
              {
                if (tryCount >= TIMESTOTRY - 1)
                {
                  throw;
                }

                System.Threading.Thread.Sleep(SLEEPTIME);
              }
            }
          }
        }
        finally
        {
          // Streams are closed here as well, so a failure partway through a file doesn't leave its
          // temp file open.
          if (myStream != null)
          {
            myStream.Close();
          }

          if (myWriter != null)
          {
            myWriter.Close();
          }
        }
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Shows the Launch text, pauses half a second and starts the application's full path; a
    /// failure is wrapped with that path attached.
    /// </summary>
    private void LauncApplication()
    {
      try
      {
        ChangeStatusText(TextToDisplay.Launch);
        System.Threading.Thread.Sleep(500);

        string encryptedAppPath = AppToRun;

        Process.Start(encryptedAppPath);
      }
      catch (Exception e)
      {
        ErrorLaunchingApplicationException excep = new ErrorLaunchingApplicationException(e);
        excep.ApplicationPath = AppToRun;
        throw excep;
      }
    }

    /// <summary>
    /// Worker thread body, with phases in a fixed order: log in, list files, build the transaction,
    /// download, commit. A failure anywhere marks the run unsuccessful and shows the Failure text.
    /// If logged in, it also logs the error to the server. The finally block then launches the
    /// application either way and ends the run.
    /// </summary>
    private void SyncUpdateThread()
    {
      try
      {
        try
        {
          ChangeStatusText(TextToDisplay.Connect);
          // Each half-second pause keeps a status text on screen before the next phase replaces
          // it.
          System.Threading.Thread.Sleep(500);
          LoginToSync();
          System.Threading.Thread.Sleep(500);
          ChangeStatusText(TextToDisplay.Configure);
          System.Threading.Thread.Sleep(500);

          bool blnSuccess = false;
          SyncFile[] filesToSync = null;

          blnSuccess = false;
          for (int i = 0; !blnSuccess && (i < TIMESTOTRY); i++)
          {
            try
            {
              blnSuccess = false;
              filesToSync = m_sync.GetBinaryFileList();
              blnSuccess = true;
            }
            catch
            {
              if (i >= TIMESTOTRY - 1)
              {
                throw;
              }

              System.Threading.Thread.Sleep(SLEEPTIME);
            }
          }

          // An empty server list skips straight to the launch with nothing changed.
          if ((filesToSync != null) && (filesToSync.Length > 0))
          {
            int[] ids = this.GetSyncFileIDs(filesToSync);

            if ((filesToSync != null) && (filesToSync.Length > 0) && (ids != null) && (ids.Length > 0))
            {
              SyncUpdateTransaction pendingTransaction = new SyncUpdateTransaction();
              pendingTransaction = this.CreateTransaction(filesToSync, ids);

              int totalBytes = 0;
              // If no file needs updating the transaction is empty, totalBytes stays 0, and
              // neither download nor commit runs.
              if ((pendingTransaction != null) && (pendingTransaction.FileList.Count > 0))
              {
                totalBytes = GetTotalBlocksToTransfer(pendingTransaction);

                if (!m_stealth)
                {
                  OnFormThread(delegate { prgUpdateProgress.Maximum = totalBytes; });
                }

                ChangeStatusText(TextToDisplay.Download);
                System.Threading.Thread.Sleep(500);
                this.ExecuteTransaction(pendingTransaction);
              }

              // totalBytes holds the chunk count, so a commit happens only when the chosen files
              // hold at least one chunk; a transaction whose files all report zero sequences is
              // neither committed nor rolled back.
              if (totalBytes > 0)
              {
                if (!m_stealth)
                {
                  OnFormThread(delegate
                  {
                    prgUpdateProgress.Value = 0;
                    prgUpdateProgress.Maximum = 0;
                  });
                }

                try
                {
                  ChangeStatusText(TextToDisplay.Commit);
                  System.Threading.Thread.Sleep(500);
                  // A failed commit rolls the transaction back and is rethrown, so the outer
                  // handler marks the run failed.
                  pendingTransaction.Commit();
                }
                catch (Exception e)
                {
                  ChangeStatusText(TextToDisplay.Rollback);
                  System.Threading.Thread.Sleep(500);
                  pendingTransaction.Rollback();
                  throw new UnableToCommitTransactionException(e);
                }
              }
            }
          }

          System.Threading.Thread.Sleep(500);
        }
        catch (Exception e)
        {
          // Only this path clears the flag that Disconnect later receives.
          m_syncSuccessful = false;
          ChangeStatusText(TextToDisplay.Failure);
          System.Threading.Thread.Sleep(500);

          try
          {
            if (m_sync != null)
            {
              // Sends code -1000 with the error message; skipped when login never created the
              // proxy.
              m_sync.Log(-1000, "Error during SyncUpdate.  Error = " + e.Message);
            }
          }
          catch
          {
            // The server can't be reached: the failure is not logged there.
          }
        }
      }
      finally
      {
        try
        {
          // The application starts even after a failed update, with whatever files are in place.
          LauncApplication();
        }
        catch
        {
          // The application can't be started: the run still ends and disconnects.
        }
        // EndApplication disconnects and calls Application.Exit, which closes the form and lets
        // Main return.
        EndApplication();
      }
    }

    /// <summary>
    /// Rewinds the buffered archive and opens its first entry. It copies that entry in 4 KB reads
    /// to fileName, truncating any existing file. Only the first entry is written; returns true or
    /// rethrows.
    /// </summary>
    private bool WriteZipFile(MemoryStream memoryStream, string fileName)
    {
      FileStream outStream = null;
      ZipInputStream zipStream = null;

      int size = 1;
      byte[] data = new byte[1024 * 4];

      string filePath = "";

      try
      {
        memoryStream.Position = 0;
        zipStream = new ZipInputStream(memoryStream);
        zipStream.GetNextEntry();

        filePath = fileName;

        outStream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
        while (size > 0)
        {
          size = zipStream.Read(data, 0, data.Length);
          if (size > 0)
          {
            outStream.Write(data, 0, size);
          }
        }
        outStream.Close();

        return true;
      }
      catch (Exception e)
      {
        throw e;
      }
      finally
      {
        try
        {
          zipStream.Close();
          outStream.Close();
        }
        catch (Exception e)
        {
          throw e;
        }
      }
    }

    private MemoryStream ExtractSyncFileToMemoryStream(SyncFileEx syncFile)
    {
      MemoryStream myMemoryStream = null;
      BinaryWriter myWriter = null;

      try
      {
        int intCounter = 0;
        myMemoryStream = new MemoryStream();

        byte[] bytes = null;
        byte sigByte;

        bool blnSuccess = false;
        SyncFile file = null;
        for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
        {
          try
          {
            blnSuccess = false;
            file = m_sync.BeginFileDownload(syncFile.File);
            blnSuccess = true;
          }
          catch
          {
            if (tryCount >= TIMESTOTRY - 1)
            {
              throw;
            }

            System.Threading.Thread.Sleep(SLEEPTIME);
          }
        }

        if (file.Status != SyncFileStatus.ReadLock)
        {
          UnableToAcquireReadLockException excp = new UnableToAcquireReadLockException();
          excp.FileName = file.FileName;
          throw excp;
        }

        myWriter = new BinaryWriter(myMemoryStream);

        for (int j = 0; j < file.Sequences; j++)
        {
          blnSuccess = false;
          for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
          {
            try
            {
              blnSuccess = false;
              bytes = m_sync.FileDownloadWithChk(file, j, out sigByte);

              if (CheckSum(bytes) != sigByte)
              {
                IncorrectCheckSumException checkSumException = new IncorrectCheckSumException();
                checkSumException.FileName = file.FileName;
                throw checkSumException;
              }

              if (bytes == null)
              {
                NullChunkDownloadedException nullChunkEception = new NullChunkDownloadedException();
                nullChunkEception.FileName = file.FileName;
                nullChunkEception.SequenceNumber = j;
                throw nullChunkEception;
              }

              blnSuccess = true;
            }
            catch
            {
              if (tryCount >= TIMESTOTRY - 1)
              {
                throw;
              }
              System.Threading.Thread.Sleep(SLEEPTIME);
            }
          }

          if (bytes != null)
          {
            myWriter.Write(bytes, 0, bytes.Length);
          }

          intCounter++;
          if (!m_stealth)
          {
            prgUpdateProgress.Value = intCounter;
          }
        }

        blnSuccess = false;
        for (int tryCount = 0; !blnSuccess && (tryCount < TIMESTOTRY); tryCount++)
        {
          try
          {
            blnSuccess = false;
            file = m_sync.EndFileDownload(file);
            blnSuccess = true;
          }
          catch
          {
            if (tryCount >= TIMESTOTRY - 1)
            {
              throw;
            }

            System.Threading.Thread.Sleep(SLEEPTIME);
          }
        }

        myWriter.Close();
        blnSuccess = false;
        return myMemoryStream;
      }
      catch (Exception e)
      {
        throw e;
      }
    }

    #region Main
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] incomingArguments)
    {
      // Stays false only if arguments came and none was unrecognized; otherwise the help text is
      // shown instead of running the form.
      bool blnEmptyArguments = true;

      string strUserName = "";
      string strPassword = "";
      string strAppToRun = "";
      string strPathToImage = "";
      CustomMessages user_text;
      bool blnUseOpacity = false;
      int intLeft = 0;
      int intTop = 0;
      string strSyncURL = "";
      // Stealth defaults to true, so without /stealth|false the form stays hidden and only the
      // tray icon shows.
      bool stealth = true;
      string strProxyUserName = "";
      string strProxyPassword = "";
      string strProxyAddress = "";

      try
      {
        user_text = new CustomMessages();
        bool createdNew;
        // Named mutex owned on creation; if one with this name already exists, createdNew is false
        // and this launch returns without syncing. GC.KeepAlive at the end keeps it alive until
        // Application.Run returns.
        Mutex myMutex = new Mutex(true, "SyncUpdate", out createdNew);

        if (!createdNew)
        {
          if (!stealth)
          {
            // Find the target window.
            IntPtr hWnd = FindWindow("WindowsForms10.Window.8.app3", "Sync Update");
            if (hWnd != IntPtr.Zero)
            {
              // Create the WINDOWPLACEMENT instance.
              WINDOWPLACEMENT pl = new WINDOWPLACEMENT();
              // Save its structure length.
              pl.length = Marshal.SizeOf(pl);
              // Initialize the minimize- and maximize position structures.
              POINTAPI pointAPI = new POINTAPI();
              pointAPI.x = 0;
              pointAPI.y = 0;
              RECT rect = new RECT();
              rect.bottom = 0;
              rect.left = 0;
              rect.right = 0;
              rect.top = 0;
              // Get the current WINDOWPLACEMENT info from our window.
              GetWindowPlacement(hWnd, ref pl);
              // Test whether we have to restore the window from minimized state.
              if (pl.showCmd != windowPositionNormal)
              {
                // Set the showCmd to SW_RESTORE.
                pl.showCmd = windowPositionRestore;
                // Write back the changed data.
                SetWindowPlacement(hWnd, ref pl);
              }

              // Finally the window has to be activated.
              SetForegroundWindow(hWnd);
            }
          }

          return;
        }

        if (incomingArguments.Length > 0)
        {
          blnEmptyArguments = false;

          foreach (string c in incomingArguments)
          {
            // Each argument splits on '|': the first part is the name, compared
            // case-insensitively, and the second the value; a name with no '|' gets a null value.
            string[] args = c.Split('|');

            string strArgument = args[0];
            string strValue = (args.Length > 1) ? args[1] : null;

            switch (strArgument.ToLower())
            {
              case "/user":
                strUserName = strValue;
                break;
              case "/pass":
                strPassword = strValue;
                break;
              case "/app":
                strAppToRun = strValue;
                break;
              case "/splashimage":
                // Each character 11 in the value becomes a space.
                strPathToImage = strValue.Replace((char)11, ' ');
                break;
              case "/url":
                strSyncURL = strValue.Replace((char)11, ' ');
                break;
              // Fills every status text with a default, then overrides any given as further '|'
              // parts. Each part has the form name, character 11, text. So launch, character 11,
              // Starting_app sets Launch to Starting app. Unknown names and parts that don't split
              // in two are ignored.
              case "/statustext":
                user_text.Commit = "Attempting to Commit changes...";
                user_text.Configure = "Creating File List...";
                user_text.Connect = "Connecting to UDX Server, please wait...";
                user_text.Download = "Downloading modified files...";
                user_text.Failure = "Update failure.  Check the SyncUpdate.log or the Sync SQL Log for details.";
                user_text.Launch = "Attempting to launch updated application...";
                user_text.Rollback = "Performing Rollback (error was encountered)...";

                if (strValue != null && strValue != "")
                {
                  char[] delimiter = { (char)11 };
                  if (args.Length > 0)
                  {
                    for (int j = 1; j <= args.GetUpperBound(0); j++)
                    {
                      delimiter[0] = (char)11;
                      string[] statusText = args[j].Split(delimiter);
                      if (statusText.Length == 2)
                      {
                        switch (statusText[0].ToLower())
                        {
                          case "connect":
                            user_text.Connect = statusText[1].Replace("_", " ");
                            break;
                          case "configure":
                            user_text.Configure = statusText[1].Replace("_", " ");
                            break;
                          case "download":
                            user_text.Download = statusText[1].Replace("_", " ");
                            break;
                          case "commit":
                            user_text.Commit = statusText[1].Replace("_", " ");
                            break;
                          case "rollback":
                            user_text.Rollback = statusText[1].Replace("_", " ");
                            break;
                          case "failure":
                            user_text.Failure = statusText[1].Replace("_", " ");
                            break;
                          case "launch":
                            user_text.Launch = statusText[1].Replace("_", " ");
                            break;
                        }
                      }
                    }
                  }
                }
                break;
              case "/useopacity":
                // Convert.ToBoolean accepts true or false in any case. A missing value gives
                // false, and other text throws, which Main's catch reports.
                if (Convert.ToBoolean(strValue))
                {
                  blnUseOpacity = true;
                }
                break;
              case "/location":
                if (strValue != null && strValue != "")
                {
                  char[] delimiter = { ',' };
                  string[] coordinates = strValue.Split(delimiter);

                  if (coordinates.Length == 2)
                  {
                    // Non-numeric coordinates throw FormatException into Main's catch; a value
                    // without exactly one comma is ignored.
                    intLeft = Convert.ToInt32(coordinates[0]);
                    intTop = Convert.ToInt32(coordinates[1]);
                  }
                }
                break;
              case "/stealth":
                // A bare /stealth has a null value, which converts to false and shows the form.
                stealth = Convert.ToBoolean(strValue);
                break;
              case "/proxy":
                // Expects user name, password and address separated by commas, in that order.
                if ((strValue != null) && (strValue != "") && (strValue.Length > 0))
                {
                  char[] delim = { ',' };
                  string[] strValues = strValue.Split(delim);
                  strProxyUserName = strValues[0];
                  strProxyPassword = strValues[1];
                  strProxyAddress = strValues[2];
                }
                break;
              case "/?":
              case "/help":
              default:
                // Any unrecognized argument, even after valid ones, switches to the help text.
                blnEmptyArguments = true;
                break;
            }
          }
        }

        if (!blnEmptyArguments)
        {
          // Application.Run blocks until EndApplication calls Application.Exit.
          System.Windows.Forms.Application.Run(new SplashScreen(strUserName, strPassword, strAppToRun, strPathToImage, user_text, blnUseOpacity, intLeft, intTop, strSyncURL, stealth, strProxyUserName, strProxyPassword, strProxyAddress));
        }
        else
        {
          MessageBox.Show("sync.exe [/?] [/help] [/argumentName|argumentValue\n\nArguments other than ones in the format above will be ignored.\n\n/? or /help Displays a help message.  If this argument is specified first, this overrides\nALL other arguments.\n\n/user|username, /pass|password, /app|app.exe (username, password, and app to run) are\nall required. The application will default to showing the usage rules if any of those\nare omitted.\n\nThere are 5 arguments that are optional:\n\n/splashimage|pathToImage\nThis argument is used if you want to replace the default GarroRia background image.\nThis must be enclosed in double quotes if spaces exist in the path.\n\n/statustext|textToDisplay\nThis argument is used if you want to replace default status text.\n\n/useopacity|true\nThis argument is used if you want the form to be translucent unless you click it.\n\n/location|leftValue,topValue\nThis argument is used if you want to place the form manually, otherwise the form\nwill be centered to the screen.\n\n/url|pathToSyncServer\nThis argument is used if you want to connect to a server other that the default DORRELIO\nserver.  The default is http://updates.example/syncservice/syncservice.asmx\n\n/stealth\nThis argument is used if you want to have the main form hidden during update.\n\n/proxy|username,password,address\nThis argument is used to call a proxy object to perform the web requests.\n", "Sync Update Help");
        }

        GC.KeepAlive(myMutex);
      }
      catch (Exception e)
      {
        System.Windows.Forms.MessageBox.Show(e.Message, "Error intiating application");
      }
    }
    #endregion

    private string UserName
    {
      get
      {
        return m_userName;
      }
      set
      {
        m_userName = value;
      }
    }

    private string Password
    {
      get
      {
        return m_password;
      }
      set
      {
        m_password = value;
      }
    }

    private string AppToRun
    {
      get
      {
        return m_appToRun;
      }
      set
      {
        m_appToRun = value;
      }
    }

    private string PathToImage
    {
      get
      {
        return m_pathToImage;
      }
      set
      {
        m_pathToImage = value;
      }
    }

    private CustomMessages TextToDisplay
    {
      get
      {
        return m_textToDisplay;
      }
      set
      {
        m_textToDisplay = value;
      }
    }

    private int FormTop
    {
      get
      {
        return m_formTop;
      }
      set
      {
        m_formTop = value;
      }
    }

    private int FormLeft
    {
      get
      {
        return m_formLeft;
      }
      set
      {
        m_formLeft = value;
      }
    }

    private bool UseOpacity
    {
      get
      {
        return m_useOpacity;
      }
      set
      {
        m_useOpacity = value;
      }
    }

    private bool UseDefaultImage
    {
      get
      {
        return m_useDefaultImage;
      }
      set
      {
        m_useDefaultImage = value;
      }
    }

    private bool UseDefaultPosition
    {
      get
      {
        return m_useDefaultPosition;
      }
      set
      {
        m_useDefaultPosition = value;
      }
    }

    /// <summary>
    /// Wraps the static m_localDirectory, so the value is shared by every instance.
    /// </summary>
    private string LocalDirectory
    {
      get
      {
        return m_localDirectory;
      }
      set
      {
        m_localDirectory = value;
      }
    }

    private bool Stealth
    {
      get
      {
        return m_stealth;
      }
      set
      {
        m_stealth = value;
      }
    }

    private void prgUpdateProgress_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = 1.0;
      }
    }

    private void prgUpdateProgress_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = .4;
      }
    }

    /// <summary>
    /// When UseOpacity is set, pressing on the label, logo or form makes it fully opaque, and
    /// releasing returns it to 40 percent.
    /// </summary>
    private void lblInformationMessageWIN_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = 1.0;
      }
    }

    private void lblInformationMessageWIN_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = .4;
      }
    }

    private void picLogoWIN_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = 1.0;
      }
    }

    private void picLogoWIN_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = .4;
      }
    }

    private void SplashScreen_Load(object sender, System.EventArgs e)
    {
      // Fits the form to its controls once they are scaled to the font (Mono's is larger and Mono
      // loses the designer's ClientSize); on Windows this is the designer's 350 x 136.
      this.ClientSize = new System.Drawing.Size(picLogoWIN.Right, prgUpdateProgress.Bottom + 6);
      // The worker runs on a foreground thread, so the process stays alive until it ends. Outside
      // stealth, the form is invalidated and messages are pumped first, so it paints before the
      // worker starts.
      try
      {
        if (!m_stealth)
        {
          this.Invalidate();
          System.Windows.Forms.Application.DoEvents();
          ThreadStart updateMethod = new ThreadStart(this.SyncUpdateThread);
          updateThread = new Thread(updateMethod);
          updateThread.Name = "Sync Update Thread";
          updateThread.Start();
          System.Windows.Forms.Application.DoEvents();
        }
        else
        {
          ThreadStart updateMethod = new ThreadStart(this.SyncUpdateThread);
          updateThread = new Thread(updateMethod);
          updateThread.Name = "Sync Update Thread";
          updateThread.Start();
        }
      }
      catch (Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(exc.Message, "Error");
        System.Windows.Forms.MessageBox.Show(exc.StackTrace, "Stack");
      }
    }

    private void SplashScreen_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = 1.0;
      }
    }

    private void SplashScreen_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (UseOpacity)
      {
        this.Opacity = .4;
      }
    }

    /// <summary>
    /// Closing the form, including through Application.Exit, runs EndApplication again.
    /// </summary>
    private void SplashScreen_Closed(object sender, System.EventArgs e)
    {
      this.EndApplication();
    }
  }
}
