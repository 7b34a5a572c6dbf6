/*
 * Reads the download base path, the update file name and an optional bot type from the command
 * line into static fields, then runs the updater form, which reads those fields when it loads.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace AutoUpdater
{
    static class Program
    {
        public static string DownloadPath = "";
        public static string Filename = "";
        public static string BotType = "LanravelChat";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // With fewer than two arguments the fields stay empty, and the form then reports
            // missing update info.
            if (args.Count() >= 2)
            {
                DownloadPath = args[0];
                Filename = args[1];
                if (args.Count() >= 3)
                {
                    // A third argument replaces the default bot type.
                    BotType = args[2];
                }


            }
            else
            {

            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmAutoUpdater());

        }

    }

}
