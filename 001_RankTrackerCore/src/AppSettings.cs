/*
 * Holds one shared instance, created by the static constructor, whose properties compute the
 * program's file locations on each read. The working directory comes from AppPathBase.RunPath, and
 * the data, log and debug folders and the database file sit under the user's roaming
 * application-data folder.
 */
using System;
using System.IO;
using X.CommLib;

namespace RankTracker.Core
{
    public class AppSettings
    {
        static AppSettings()
        {
            Settings = new AppSettings();
        }

        private AppSettings() { }

        public static AppSettings Settings { get; private set; }

        public string WorkingDirectory
        {
            get { return AppPathBase.RunPath; }
        }

        public string DataDirectory
        {
            // Resolved through Environment.SpecialFolder.ApplicationData, so each Windows account
            // gets its own folder.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"SoldaLia\RankTracker"); }
        }

        public string LogDirecotry
        {
            get { return Path.Combine(this.DataDirectory, "Log"); }
        }

        public string DebugDirectory
        {
            get { return Path.Combine(this.DataDirectory, "Debug"); }
        }

        public string DataFilePath
        {
            get { return Path.Combine(this.DataDirectory, "Data3.db3"); }
        }

        /// <summary>
        /// Unlike the other paths, the history file lives under WorkingDirectory, not under
        /// DataDirectory.
        /// </summary>
        public string HistoryFilePath { get { return Path.Combine(this.WorkingDirectory, "History.txt"); } }
    }
}
