/*
 * Sets up and returns the main window. It routes MessageBoxHelper dialogs to XtraMessageBox and
 * gives LogHelper a fatal-error handler. It then opens the config store from the settings' data
 * file and the rank store at the database path that config names, and hands both to MainForm. The
 * handler shows the error details, then exits the process.
 */
using System;
using System.Windows.Forms;

using X.CommLib.Ctrl.Forms;
using X.CommLib.Logs;

using RankTracker.Ui.Datas;
using RankTracker.Ui.Main;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using System.Linq.Expressions;

namespace RankTracker.Ui
{
    /// <summary>
    /// 程序配置
    /// </summary>
    public static class XApplication
    {
        /// <summary>
        /// 开启程序的主窗口
        /// </summary>
        public static Form StartMainForm()
        {
            MessageBoxHelper.CustomerMessageBoxFunc = XtraMessageBox.Show;
            LogHelper.ProcessUnknowError(ProcessUnknowError);


            var config_store = ConfigStore.CreateConfigStore(Core.AppSettings.Settings.DataFilePath);
            // The rank store needs the config store's database path, so these two calls must stay
            // in this order.
            var rank_store = RankStore.CreateRankStore(config_store.DataBasePath);

            return new MainForm ( )
            {
                ConfigStore = config_store,
                RankStore = rank_store,
            };
        }

        private static void ProcessUnknowError(string title, object sender, string msg, Exception error)
        {
            System.Text.StringBuilder detailText = new System.Text.StringBuilder();
            detailText.AppendLine ( "程序因为发生不可控制的错误将会被关闭" );
            detailText.AppendLine ( "以下为错误的详细信息：" );
            detailText.AppendLine ();
            detailText.AppendLine( msg );

            MessageBoxHelper.ShowError ( detailText.ToString(), title, error );

            Environment.Exit( 12 );
        }
    }
}
