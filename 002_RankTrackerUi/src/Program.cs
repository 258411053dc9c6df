using System;
using System.Windows.Forms;
using RankTracker.Core;
using X.CommLib.Logs;

namespace RankTracker.Ui
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Logging starts before the main form is built, so failures during startup are already
            // written to the log directory.
            LogHelper.StartLogSystem(AppSettings.Settings.LogDirecotry, "RankTracker", typeof(Program));

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(XApplication.StartMainForm());
        }
    }
}
