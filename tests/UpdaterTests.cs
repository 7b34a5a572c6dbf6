/*
 * Tests the updater form end to end. Most tests make a fresh temp install folder, and RunUpdate
 * serves an in-memory zip to a single loopback HTTP request, points Program's static download
 * settings at it, shows the form and pumps messages through WaitFor until Close is enabled. The
 * tests then check the form's labels, the folder's files and the log under Data/Logs. RunUpdate
 * changes the process's current directory and Program's shared statics, so the assembly attribute
 * makes the tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoUpdater.Tests
{
    public class UpdaterTests
    {
        static string NewInstallFolder()
        {
            // The "N" format gives 32 hex digits, so each call gets its own folder.
            string dir = Path.Combine(Path.GetTempPath(), "au-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Polls for up to 30 seconds, pumping Windows Forms messages so the form's handlers on
        /// this thread can run. It returns a final check, so a timeout yields false.
        /// </summary>
        static bool WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        // Serves a zip holding the given files (or, given none, a 404) on 127.0.0.1, runs the updater's form in dir until it ends.
        static frmAutoUpdater RunUpdate(string dir, params string[] nameAndText)
        {
            var zipBytes = new MemoryStream();
            using (var zip = new Ionic.Zip.ZipFile())
            {
                // Arguments come in pairs, name then contents. An odd count throws at i + 1.
                for (int i = 0; i < nameAndText.Length; i += 2)
                    zip.AddEntry(nameAndText[i], nameAndText[i + 1]);
                zip.Save(zipBytes);
            }

            // Port 0 lets the OS pick a free port. The listener is stopped so HttpListener can
            // bind that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            // Only one BeginGetContext is issued, so exactly one request is answered. Called with
            // no files, the server replies 404 so the download fails.
            http.BeginGetContext(r =>
            {
                var ctx = http.EndGetContext(r);
                if (nameAndText.Length == 0)
                    ctx.Response.StatusCode = 404;
                else
                    ctx.Response.OutputStream.Write(zipBytes.ToArray(), 0, (int)zipBytes.Length);
                ctx.Response.Close();
            }, null);

            // The updater's folders checked by the tests (updates, Data/Logs) are found relative
            // to this directory.
            Directory.SetCurrentDirectory(dir);
            Program.DownloadPath = url;
            Program.Filename = "update.zip";
            var form = new frmAutoUpdater();
            form.Show();
            // The progress text is the failure message, so a timeout shows how far the update got.
            Assert.True(WaitFor(() => form.Controls["cmdClose"].Enabled), form.Controls["txtProgress"].Text);
            http.Close();
            return form;
        }

        [Fact]
        public void WithoutUpdateInfoSaysSoAndEnablesClose()
        {
            // An empty download path makes the form fail right after Show, so there is no need to
            // wait.
            Program.DownloadPath = "";
            using (var form = new frmAutoUpdater())
            {
                form.Show();
                Assert.Equal("Failed to receive update info!", form.Controls["lblInfo"].Text);
                Assert.True(form.Controls["cmdClose"].Enabled);
            }
        }

        [Fact]
        public void UpdateReplacesOldFilesAddsNewOnesAndCleansUp()
        {
            string dir = NewInstallFolder();
            File.WriteAllText(Path.Combine(dir, "bot.dll"), "old");
            string bot = Path.Combine(dir, Program.BotType);
            // A copy of sleep, named as the bot and run for 60 seconds, stands in for a running
            // bot that the update must end.
            File.Copy("/bin/sleep", bot);
            var running = Process.Start(bot, "60");

            using (var form = RunUpdate(dir, "bot.dll", "new", "extra.txt", "added"))
            {
                Assert.Equal("Finished.", form.Controls["lblInfo"].Text);
                Assert.True(running.WaitForExit(5000));
                Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "bot.dll")));
                Assert.Equal("added", File.ReadAllText(Path.Combine(dir, "extra.txt")));
                // The updates folder must still exist but be empty afterwards.
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dir, "updates")));
            }
        }

        [Fact]
        public void FailedDownloadLeavesFilesAndSaysSo()
        {
            string dir = NewInstallFolder();
            File.WriteAllText(Path.Combine(dir, "bot.dll"), "old");

            using (var form = RunUpdate(dir))
            {
                Assert.Equal("Download failed!", form.Controls["lblInfo"].Text);
                Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "bot.dll")));
                Assert.Contains("Could not download update file", File.ReadAllText(Path.Combine(dir, "Data", "Logs", "update_log.txt")));
            }
        }

        [Fact]
        public void DebugLogWritesEntriesAndRollsLargeLogsOver()
        {
            string dir = NewInstallFolder();
            string logs = Path.Combine(dir, "Data", "Logs");
            string log = Path.Combine(logs, "update_log.txt");
            using (var form = RunUpdate(dir, "a.txt", "a"))
            {
                form.DebugLog("first entry");
                Assert.Contains("first entry", File.ReadAllText(log));

                // With (2) already taken, the oversized log must roll over to (3), the next free
                // number, and leave (2) untouched.
                File.WriteAllText(log, new string('x', 500000));
                File.WriteAllText(Path.Combine(logs, "update_log(2).txt"), "kept");
                form.DebugLog("second entry");
                Assert.Equal(500000, new FileInfo(Path.Combine(logs, "update_log(3).txt")).Length);
                Assert.Equal("kept", File.ReadAllText(Path.Combine(logs, "update_log(2).txt")));
                Assert.DoesNotContain("x", File.ReadAllText(log));
                Assert.Contains("second entry", File.ReadAllText(log));

                // Now (2) and (3) both exist. The oversized log is still cleared, but no
                // update_log(4).txt may appear.
                File.WriteAllText(log, new string('x', 1000000));
                form.DebugLog("third entry");
                Assert.False(File.Exists(Path.Combine(logs, "update_log(4).txt")));
                Assert.DoesNotContain("x", File.ReadAllText(log));
                Assert.Contains("third entry", File.ReadAllText(log));
            }
        }

        [Fact]
        public void CloseStartsTheBotAndQuits()
        {
            Application.DoEvents(); // takes the other tests' closed windows off the display
            string dir = NewInstallFolder();
            string here = AppDomain.CurrentDomain.BaseDirectory;
            // Bot.exe writes its working directory to bot_ran.txt, which the last assertion reads.
            File.Copy(Path.Combine(here, "Bot.exe"), Path.Combine(dir, Program.BotType + ".exe"));

            // A separate mono process gives the updater its own message loop and lets the test see
            // it exit.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(here, "AutoUpdater.exe") + "\"")
            { WorkingDirectory = dir, UseShellExecute = false };
            // MONO_IOMAP=all makes Mono ignore differences in case and slash direction in paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var updater = Process.Start(start))
            {
                // Clicks the middle of Close, which the designer puts at 533,512 of a 626x534 client area.
                var click = Process.Start("bash", "-c \"eval $(xdotool search --sync --onlyvisible --name 'Auto-Updater$' getwindowgeometry --shell); " +
                    "sleep 1; xdotool mousemove --window $WINDOW $((WIDTH*533/626)) $((HEIGHT*512/534)) click 1\"");
                click.WaitForExit(30000);
                Assert.True(updater.WaitForExit(30000));
            }
            string ran = Path.Combine(dir, "bot_ran.txt");
            Assert.True(WaitFor(() => File.Exists(ran)));
            // A match shows the bot was started with the install folder as its working directory.
            Assert.Equal(dir, File.ReadAllText(ran).Trim());
        }
    }
}
