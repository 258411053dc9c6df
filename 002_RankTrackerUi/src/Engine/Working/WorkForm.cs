/*
 * Hosts a WorkControl in a dialog that starts the search when it loads and closes itself when the
 * work completes. Callers set RankStore and SearchParam, directly or through AddSearchParam, then
 * show the form and read GetWorkReports after ShowDialog returns, as Test does. Closing is refused
 * while the worker is busy, and the control's log messages are reposted through the form's own
 * OnLogginEvent.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Utility;
using X.CommLib;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Logs;
using X.CommLib.Threader;

#endregion

namespace RankTracker.Ui.Engine.Working
{
    /// <summary>
    /// 工作控件
    /// </summary>
    public partial class WorkForm : XtraForm, IWorkLoggingInterface
    {
        static WorkForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public WorkForm()
        {
            InitializeComponent();
            mainWorkControl.OnCompletedEvent += MainWorkControlOnOnCompletedEvent;
        }

        /// <summary>
        /// 要搜索的关键词表
        /// </summary>
        public IDictionary<IEngine, string[]> SearchParam
        {
            get { return mainWorkControl.SearchParam; }
            set { mainWorkControl.SearchParam = value; }
        }

        /// <summary>
        /// 储存
        /// </summary>
        public RankStore RankStore
        {
            get { return mainWorkControl.RankStore; }
            set { mainWorkControl.RankStore = value; }
        }

        #region IWorkLoggingInterface Members

        public event LoggingEventHandler OnLogginEvent;

        #endregion

        /// <summary>
        /// Every engine maps to the same keywords array instance. An engine listed twice ends up as
        /// one key through the indexer, and an empty engine list gives an empty map.
        /// </summary>
        public static IDictionary<IEngine, string[]> CreateSearchParam(IEngine[] engines, string[] keywords)
        {
            var searchKeywords = new ConcurrentDictionary<IEngine, string[]>();
            foreach (IEngine item in engines)
            {
                searchKeywords[item] = keywords;
            }
            return searchKeywords;
        }

        public void AddSearchParam(IEngine[] engines, string[] keywords)
        {
            SearchParam = CreateSearchParam(engines, keywords);
        }

        /// <summary>
        /// 工作报告
        /// </summary>
        /// <returns></returns>
        public WorkReport[] GetWorkReports()
        {
            return mainWorkControl.GetWorkReports();
        }

        private void MainWorkControlOnOnCompletedEvent(object sender, EventArgs e)
        {
            // Close is sent through Invoke so it runs on the form's thread. The worker no longer
            // reports busy at this point, so WorkFormFormClosing lets the close through.
            this.Invoke(Close);
        }

        internal static void Test()
        {
            ConfigStore config = ConfigStore.TestCreateConfigStore();
            IEngine[] engines = EngineFactory.LoadWorkEngines(config);
            var store = RankStore.CreateRankStore(config.DataBasePath);
            string[] keywords = config.GetKeywrods();
            var workForm = new WorkForm
                {
                    RankStore = store
                };
            workForm.AddSearchParam(engines, keywords);
            workForm.ShowDialog();
            Array.ForEach(workForm.GetWorkReports(), Console.WriteLine);
        }

        private void WorkFormLoad(object sender, EventArgs e)
        {
            Utilities.UpdateFormTitle(this);
            this.TopWindow();
            // Starts the search only after the title is set and the window is brought to the
            // front, so work begins once the form is visible.
            mainWorkControl.Start();
        }

        private void StopSimpleButtonClick(object sender, EventArgs e)
        {
            mainWorkControl.Stop();
        }

        private void WorkFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks any close, including the title-bar button, while the worker runs. The user
            // must press the stop button and wait for the run to finish.
            e.Cancel = !mainWorkControl.CanClose;
        }

        /// <summary>
        /// Wired by the designer to the control's log event. Passes the same sender and arguments
        /// on to the form's subscribers.
        /// </summary>
        public void MainWorkControlOnLogginEvent(object sender, LoggingEventArgs e)
        {
            NormalLogginger.PostLoggingMessage(OnLogginEvent, sender, e);
        }
    }
}
