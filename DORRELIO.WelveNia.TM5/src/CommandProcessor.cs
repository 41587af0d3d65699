/*
 * Runs text commands for the viewer: run starts a program or opens a web address, runwait does the
 * same and blocks until the program exits, and popup shows a message box. Do first replaces %...%
 * folder and value variables. It then matches the command word case-insensitively against a
 * lowercased copy and passes on the original text, so arguments keep their case. Unknown commands
 * return false, and failures while starting a program are reported in a message box rather than
 * thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace DORRELIO.WelveNia.TM5
{
    /// <summary>
    /// Utility class to process commands destined for the TM5 window. These
    /// are executed when the user enters a command in the 'search textbox' with a leading '.' (period) or when a macro is executed that
    /// includes a TM5 command preceded by an exclamation point '!'
    /// 
    /// The following commands are supported:
    /// 
    /// ".Run app-full-path  args  ;   //launches an external process and passes optional args.
    /// !Run \"app-full-path\" args";  //Launches an external process from a macro
    /// 
    /// Special macro commands:
    /// 
    /// ".Run WindowsMediaPlayer10b.exe c:\winnt\winstart.wav ;  //plays a sound
    /// !Run tpsw10b myvideo.asf                                 //Plays a video
    /// .runwait iexplore.exe page-address                       //halts the TM5 system until the HTML page is loaded.
    /// !popup "This is a test"                                  //Displays a popup windows with the text passed to it.
    /// </summary>
    public class CommandProcessor
    {
        /// <summary>
        /// Gives applyPathVariables access to the map's folder and file name.
        /// </summary>
        private TM5Viewer m_viewer;
        
        /// <summary>
        /// Internal method to create a CommandProcessor. Use the TM5Viewer constructor to get an instance of this class.
        /// </summary>
        /// <param name="viewer"></param>
        internal CommandProcessor(TM5Viewer viewer)
        {
            m_viewer = viewer;
        }

        /// <summary>
        /// Execute a command.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool Do(string command)
        {
            // Null or empty input returns false before any substitution.
            if (command == null || command.Length < 1)
            {
                return false;
            }

            applyPathVariables(ref command);
            // The lowercased copy is used only for matching; the substrings passed on come from
            // command, so variables and arguments keep their case.
            string cmd = command.ToLower();

            // The command word must start at index 0, so text beginning with '.', '!' or a space
            // matches no case and returns false.
            switch (cmd[0])
            {
                case 'r':
                    // "run " and "runwait " cannot clash because their fourth characters differ;
                    // "run notepad.exe a.txt" passes "notepad.exe a.txt" after skipping 4
                    // characters, while "runwait " skips 8.
                    if (cmd.StartsWith("run "))
                    {
                        run(command.Substring(4), false);
                        return true;
                    }
                    else if (cmd.StartsWith("runwait "))
                    {
                        run(command.Substring(8), true);
                        return true;
                    }
                    break;
                case 'p':
                    if (cmd.StartsWith("popup "))
                    {
                        // The message is everything after "popup ", in its original case.
                        MessageBox.Show(command.Substring(6));
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Replaces path directives in a command.  Path directives specify well-known folders on the user's system.
        /// </summary>
        /// <param name="cmd">A string possibly containing path directives.</param>
        private void applyPathVariables(ref string cmd)
        {
            // The whole step is skipped when there is no '%', and the replacements are
            // case-sensitive, so %tmdir% is left as it is.
            if (cmd.IndexOf('%') >= 0)
            {
                cmd = cmd.Replace("%TMDir%", Path.GetDirectoryName(Application.ExecutablePath));
                // With no map loaded, %MapDir% and %Map% stay in the text unchanged.
                if (m_viewer.Map != null)
                {
                    cmd = cmd.Replace("%MapDir%", m_viewer.Map.MapDirectory);
                    cmd = cmd.Replace("%Map%", m_viewer.Map.FileName);
                }
                string val;
                if (cmd.IndexOf("%Date%") >= 0)
                {
                    // The date and time are read only when their token is present, using the
                    // current culture's short date and short time formats.
                    val = DateTime.Now.ToString("d");
                    cmd = cmd.Replace("%Date%", val);
                }
                if (cmd.IndexOf("%Time%") >= 0)
                {
                    val = DateTime.Now.ToString("t");
                    cmd = cmd.Replace("%Time%", val);
                }
                if (cmd.IndexOf("%User%") >= 0)
                {
                    val = System.Environment.UserName;
                    cmd = cmd.Replace("%User%", val);
                }
            }
        }

        /// <summary>
        /// Run an external process async or wait until it has completed execution
        /// </summary>
        /// <param name="param"></param>
        /// <param name="waitForCompletion"></param>
        private void run(string param, bool waitForCompletion)
        {
            // p stays null when no branch starts a process.
            Process p = null;
            try
            {
                // Sets the working directory of the whole application to the executable's folder,
                // so relative program paths resolve there.
                Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                // Tools.parseCsv is called with a space separator; a result with no parts or more
                // than two returns without running or reporting anything.
                string[] parms = Tools.parseCsv(param, ' ', true);
                if (parms == null || parms.Length < 1 || parms.Length > 2)
                {
                    return;
                }
                if (parms.Length == 1)
                {
                    if (parms[0].StartsWith("www.") || parms[0].StartsWith("http"))
                    {
                        p = Process.Start("IExplore.exe", parms[0]);
                    }
                }
                if (parms.Length == 1 && p == null)
                {
                    p = Process.Start(parms[0]);
                }
                else if (parms.Length == 2)
                {
                    p = Process.Start(parms[0], parms[1]);
                }
                // Blocks the calling thread until the started process ends.
                if (waitForCompletion && p != null)
                {
                    p.WaitForExit();
                }
            }
            catch (Exception e)
            {
                // Any exception is shown together with the original parameter text instead of
                // being rethrown.
                MessageBox.Show("Error running external process: \r\n \"" + param + "\"\r\n" + e.Message);
            }
        }
    }
}
