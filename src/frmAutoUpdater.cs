/*
 * Downloads a zip update, extracts it, replaces matching files in the current directory, cleans
 * up, and restarts the bot when Close is pressed. The load handler creates the Data and Logs
 * folders and a randomly numbered download folder, then starts an asynchronous download.
 * ProgressChanged drives the progress bar, and Completed does the extraction, process shutdown,
 * file replacement and cleanup in one pass on the UI thread. The updatesfolder field is set in the
 * load handler and read again in Completed. AddProgress writes to the on-screen log, and DebugLog
 * writes errors to a size-rotated file under Data/Logs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net;

using System.IO;
using Ionic.Zip;
using System.Diagnostics;


namespace AutoUpdater
{
    public partial class frmAutoUpdater : Form
    {
        /// <summary>
        /// Set by the load handler to a folder such as updates\files52731; Completed finds the
        /// downloaded zip there and deletes the folder at the end.
        /// </summary>
        string updatesfolder;
        /// <summary>
        /// Set by the load handler to Data/Logs under the current directory; DebugLog builds its
        /// file paths from it.
        /// </summary>
        string LogsFolder = "";
        string dataFolder = "";

         public frmAutoUpdater()
        {
            InitializeComponent();

         }

        

        private void frmAutoUpdater_Load(object sender, EventArgs e)
        {

            // Both values come from command-line arguments; if either is empty, nothing is
            // downloaded and Close is enabled at once.
            if (Program.DownloadPath == "" || Program.Filename == "")
            {
                lblInfo.Text = "Failed to receive update info!";
                AddProgress("Failed to receive update info!");
                cmdClose.Enabled = true;
            }
            else
            {
                AddProgress("Initializing...");
                //create the data and logs folders if it doesnt exist

                dataFolder = Directory.GetCurrentDirectory() + "/Data";
                if (!(Directory.Exists(dataFolder)))
                    Directory.CreateDirectory(dataFolder);

                LogsFolder = dataFolder + "/Logs";
                if (!(Directory.Exists(LogsFolder)))
                    Directory.CreateDirectory(LogsFolder);


                // Points the notes browser at the notes page for the bot type passed on the
                // command line.
                webNotes.Navigate("http://www.updates.example/chat/botupdaterpage.php?type=" + Program.BotType);

                Random rng = new Random();
                // Next's upper bound is exclusive, so the number is 10000 to 999998; it gives each
                // run its own folder, e.g. updates\files52731.
                int randomNumber = rng.Next(10000, 999999);

                updatesfolder = Directory.GetCurrentDirectory() + "\\updates";

                if (!(Directory.Exists(updatesfolder)))
                    Directory.CreateDirectory(updatesfolder);

                updatesfolder = updatesfolder + "\\files" + randomNumber.ToString();

                if (!(Directory.Exists(updatesfolder)))
                    Directory.CreateDirectory(updatesfolder);

                lblInfo.Text = "Downloading update...";
                AddProgress("Downloading update file...");

                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                // The URL is a plain concatenation, so DownloadPath must end with a separator,
                // e.g. ".../bot/" + "update.zip". WebClient raises its completion and progress
                // events through the captured WinForms context, so the handlers can touch controls
                // directly.
                webClient.DownloadFileAsync(new Uri(Program.DownloadPath + Program.Filename), updatesfolder + "/" + Program.Filename);

            }
        }

        /// <summary>
        /// ProgressPercentage runs 0 to 100, matching the progress bar's default range, which the
        /// designer leaves unchanged.
        /// </summary>
        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            //Here you can get information about downloading progress and update your interface to let user to know
            //how many mb is downloaded and other details. here I only update progress bar percentage.
            progressBar.Value = e.ProgressPercentage;
        }

        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            // On error or cancellation, returns before any file is touched and only enables Close.
            if (e.Error != null || e.Cancelled)
            {
                lblInfo.Text = "Download failed!";
                AddProgress("Download failed.");
                DebugLog("[UPDATER-ERROR] Could not download update file. Error: " + e.Error);
                cmdClose.Enabled = true;
                return;
            }

            lblInfo.Text = "Download completed! Updating files...";
            AddProgress("Download complete.");

            // Lets the label repaint before the long synchronous extraction that follows.
            Application.DoEvents();

            ZipFile zip = new ZipFile(updatesfolder + "/" + Program.Filename);

            Random rng = new Random();
            int randomNumber = rng.Next(10000, 999999);

            string tempfolder = Directory.GetCurrentDirectory() + "\\temp";

            if (!(System.IO.Directory.Exists(tempfolder)))
                System.IO.Directory.CreateDirectory(tempfolder);

            // Extracts into a separate randomly numbered folder under temp, so the download folder
            // holds only the zip.
            tempfolder = tempfolder + "\\files" + randomNumber.ToString();

            if (!(System.IO.Directory.Exists(tempfolder)))
                System.IO.Directory.CreateDirectory(tempfolder);
			
			AddProgress("Extracting to temp folder...");
            zip.ExtractAll(tempfolder);


            // EnumerateFiles is lazy and lists only files directly in the extraction folder; the
            // list is read in the replacement loop below.
            var files = Directory.EnumerateFiles(tempfolder, "*.*");
                

            try
            {
                
                // BotType is used as a process name without ".exe"; each match is killed and
                // awaited so its files are unlocked before replacement. A failure on one process
                // is logged, and the loop moves on to the next.
                Process[] procs = Process.GetProcessesByName(Program.BotType);
                if (procs.Count() > 0)
                {
                    AddProgress(Program.BotType + " process appears to be running, attempting to close...");
                    //process exists
                    for (int i = 0; i < procs.Count(); i++)
                    {
                        try
                        {
                            procs[i].Kill();
                            procs[i].WaitForExit();
                        }
                        catch (Exception ex)
                        {
                            AddProgress("Could not end " + Program.BotType + " process.");
                            DebugLog("[UPDATER-ERROR] Failed to end " + Program.BotType + " process. Error: " + ex.ToString());

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddProgress("Could not end " + Program.BotType + " process.");
                DebugLog("[UPDATER-ERROR] Failed to end " + Program.BotType + " process. Error: " + ex.ToString());               
            }

                Application.DoEvents();

                foreach (var file in files)

                    {
                        // Strips the temp path and its separator, e.g.
                        // "...\temp\files52731\Bot.exe" becomes "Bot.exe".
                        string Filename = file.Substring(tempfolder.Length + 1);

                        AddProgress("Deleting old file: " + Filename);
                        try
                        {
                            // The old copy is deleted first because File.Move throws when the
                            // destination exists; File.Delete does not throw when the file is
                            // absent.
                            System.IO.File.Delete(System.IO.Directory.GetCurrentDirectory() + "\\" + Filename);
                        }
                        catch (Exception ex)
                        {
                            AddProgress("Delete failed.");
                            DebugLog("[UPDATER-ERROR] Could not delete file: " + Filename + " > error: " + ex.ToString());
                        }
                        Application.DoEvents();

                        AddProgress("Moving new file: " + Filename);
                        try
                        {
                            System.IO.File.Move(file, System.IO.Path.Combine(Directory.GetCurrentDirectory(), Filename));

                        }
                        catch (Exception ex)
                        {
                            AddProgress("Move failed.");
                            DebugLog("[UPDATER-ERROR] Could not copy updated file: " + Filename + " > error: " + ex.ToString());
                        }
                    }


                AddProgress("File update process complete.");

                    // Releases the archive's handle on the zip so the cleanup below can delete it.
                    zip.Dispose();
                    zip = null;

                    lblInfo.Text = "Cleaning up...";

                    Application.DoEvents();

                    AddProgress("Confirming no remaining temp files.");
                    //need to delete files in temp folder
                    files = Directory.EnumerateFiles(updatesfolder, "*.*");

                    foreach (var file in files)
                        {
                        // The name is used only in messages when a delete fails.
                        string Filename = file.Substring(updatesfolder.Length + 1);
                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            AddProgress("Failed to delete file: " + Filename);
                            DebugLog("[UPDATER-ERROR] Could not delete file during final cleanup: " + Filename + " > error: " + ex.ToString());
                        }
                    }

                    try
                    {
                        AddProgress("Deleting temp folder...");
                        // Non-recursive Directory.Delete needs empty folders, so the temp folder
                        // goes only if every file was moved out; if the first delete throws, the
                        // second is skipped and the error is only logged.
                        Directory.Delete(updatesfolder);
                        Directory.Delete(tempfolder);
                    }
                    catch (Exception ex)
                    {
                        AddProgress("Failed to delete temp folder.");
                        DebugLog("[UPDATER-ERROR] Could not delete updates folder during final cleanup. Error: " + ex.ToString());
                    }




            AddProgress("Update process complete.");

                lblInfo.Text = "Finished.";
                Application.DoEvents();

                // Close becomes available only here or after a failure; it relaunches the bot and
                // exits.
                cmdClose.Enabled = true;

        }

        public void DebugLog(string text)
        {
            //add to log
            try
            {
                // Numbered backups start at update_log(2).txt.
                int logNumber = 2;
                string FilePath = LogsFolder + "/update_log.txt";
                string renameFile;


                if (!(File.Exists(FilePath)))
                {
                    File.WriteAllText(FilePath, "");
                }
                else
                {
                    FileInfo thisFile = new FileInfo(FilePath);
                    // At 1,000,000 bytes or more the current log is discarded and restarted empty.
                    if (thisFile.Length >= 1000000)
                    {
                        {
                            thisFile.Delete();
                            File.WriteAllText(FilePath, "");
                        }
                    }
                    else if (thisFile.Length >= 500000)
                    {
                        // From 500,000 bytes the log is renamed to the first unused number, e.g.
                        // with (2) and (3) present it becomes update_log(4).txt.
                        while (File.Exists(renameFile = LogsFolder + "/update_log(" + logNumber + ").txt"))
                        {
                            logNumber++;
                        }

                        thisFile.MoveTo(renameFile);
                        File.WriteAllText(FilePath, "");

                    }


                }

                // Any I/O error in writing or rotating is swallowed, so logging never interrupts
                // the update.
                using (StreamWriter w = File.AppendText(FilePath))
                {
                    Log(text, w);
                }
            }
            catch { }

            //clear backlog if needed

            try
            {
                string[] files = Directory.GetFiles(LogsFolder);
                int fileCount = files.Length;

                // With more than 10 files in the folder, numbered logs from (11) up to the file
                // count are removed, e.g. 13 files removes (11) to (13) where present.
                if (fileCount > 10)
                {
                    for (int i = 11; i <= fileCount; i++)
                    {
                        if (System.IO.File.Exists(LogsFolder + "/update_log(" + i + ").txt"))
                            System.IO.File.Delete(LogsFolder + "/update_log(" + i + ").txt");

                    }
                }
            }
            catch { }


        }


        /// <summary>
        /// Each entry is a blank line, a header with local time and date, the indented message and
        /// a dashed separator.
        /// </summary>
        public static void Log(string logMessage, TextWriter w)
        {
            w.Write("\r\nLog Entry : ");
            w.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(),
                DateTime.Now.ToLongDateString());
            w.WriteLine("  :{0}", logMessage);
            w.WriteLine("-------------------------------");
        }


        private void cmdClose_Click(object sender, EventArgs e)
        {
            AddProgress("Attempting to run LanravelBot.exe");
            try
            {
                // Starts BotType plus ".exe" from the current directory, where the new files were
                // moved.
                Process.Start(Environment.CurrentDirectory+"\\"+Program.BotType+".exe");
            }
                catch (Exception ex)
            {
                AddProgress("Could not start LanravelBot.");
                DebugLog("[UPDATER-ERROR] Could not start LanravelBot. Error: " + ex.ToString());            
            }
            AddProgress("Quitting...");
            // Ends the whole process with the current exit code whether or not the launch worked.
            Environment.Exit(Environment.ExitCode);

        }

        public void AddProgress(string text)
        {
            // An empty selection at the end makes the white colour apply only to the appended
            // text. After scrolling, DoEvents lets the box repaint while the calling code keeps
            // the UI thread busy.
            txtProgress.SelectionStart = txtProgress.TextLength;
            txtProgress.SelectionLength = 0;
            txtProgress.SelectionColor = Color.White;
            txtProgress.AppendText(text);
            txtProgress.SelectionColor = txtProgress.ForeColor;
            txtProgress.SelectionStart = txtProgress.TextLength;
            txtProgress.ScrollToCaret();
            txtProgress.AppendText(Environment.NewLine);
            Application.DoEvents();
        }



    }
}
