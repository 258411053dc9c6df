using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;
using RankTracker.Ui.About;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Engine;
using RankTracker.Ui.Engine.Report;
using RankTracker.Ui.Engine.Working;
using RankTracker.Ui.Guide;
using RankTracker.Ui.Log;
using RankTracker.Ui.Main.RankList;
using RankTracker.Ui.Utility;
using X.CommLib.Ctrl.Forms;

namespace RankTracker.Ui.Main
{
    /// <summary>
    /// 主窗口：显示排名列表，并开启任务向导、搜索和关于窗口
    /// </summary>
    public class MainForm : XtraForm
    {
        private ToolStrip mainToolStrip;
        private ToolStripButton newTaskToolStripButton;
        private ToolStripButton continueToolStripButton;
        private ToolStripButton aboutToolStripButton;
        private MyRankControl rankControl;

        static MainForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 配置参数存储对象
        /// </summary>
        public ConfigStore ConfigStore { get; set; }

        /// <summary>
        /// 排名数据存储对象
        /// </summary>
        public RankStore RankStore { get; set; }

        /// <summary>
        /// The wizard is opened from Shown rather than here, so the main window is already on
        /// screen as its owner.
        /// </summary>
        private void MainFormLoad(object sender, EventArgs e)
        {
            Utilities.UpdateFormTitle(this);
            this.LoadRankList();
        }

        private void MainFormShown(object sender, EventArgs e)
        {
            // 首次启动还没有排名数据时，直接开启任务向导
            if (!this.RankStore.HasData())
            {
                this.NewTask();
            }
        }

        /// <summary>
        /// 重新载入排名列表
        /// </summary>
        private void LoadRankList()
        {
            // The new control is added and brought to front before the old one is removed and
            // disposed, so the form is never left without a list.
            var oldControl = this.rankControl;
            this.rankControl = new MyRankControl
                {
                    RankStore = this.RankStore,
                    ConfigSotre = this.ConfigStore,
                    Dock = DockStyle.Fill,
                };
            this.rankControl.OnLogginEvent += LogCenter.Default.AddLog;
            this.Controls.Add(this.rankControl);
            this.rankControl.BringToFront();
            if (oldControl != null)
            {
                this.Controls.Remove(oldControl);
                oldControl.Dispose();
            }
        }

        /// <summary>
        /// 新建任务：向导设置完成后清空排名历史，搜索所有关键词
        /// </summary>
        private void NewTask()
        {
            using (var guideForm = new ProjectGuideForm { ConfigStore = this.ConfigStore })
            {
                guideForm.OnLogginEvent += LogCenter.Default.AddLog;
                // Cancelling the wizard returns here, leaving the rank history untouched.
                if (guideForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            // History is cleared only after the wizard returns OK and before any engine runs, so a
            // new task starts from empty ranks.
            this.RankStore.Clear();
            // Engines and keywords are read after the wizard closes, so they reflect what it
            // stored.
            var engines = EngineFactory.LoadWorkEngines(this.ConfigStore);
            var keywords = this.ConfigStore.GetKeywrods();
            this.RunWork(WorkForm.CreateSearchParam(engines, keywords));
        }

        /// <summary>
        /// 继续搜索：每个引擎只搜索它还没有完成的关键词
        /// </summary>
        private void ContinueSearch()
        {
            var keywords = this.ConfigStore.GetKeywrods();
            var searchParam = new Dictionary<IEngine, string[]>();
            foreach (var engine in EngineFactory.LoadWorkEngines(this.ConfigStore))
            {
                var unfinished = this.RankStore.GetUnfinishedKeywords(engine.EngineId, keywords);
                // Engines with no unfinished keywords are left out and are not run at all.
                if (unfinished.Length > 0)
                {
                    searchParam[engine] = unfinished;
                }
            }
            // Nothing is left for any engine, so the work form is not opened.
            if (searchParam.Count == 0)
            {
                MessageBoxHelper.Show(this, "所有关键词都已经搜索完成", "继续搜索", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            this.RunWork(searchParam);
        }

        private void RunWork(IDictionary<IEngine, string[]> searchParam)
        {
            WorkReport[] reports;
            using (var workForm = new WorkForm { RankStore = this.RankStore, SearchParam = searchParam })
            {
                workForm.OnLogginEvent += LogCenter.Default.AddLog;
                // Blocks until the work form closes; reports are read only afterwards.
                workForm.ShowDialog(this);
                try
                {
                    reports = workForm.GetWorkReports();
                }
                catch (Exception ex)
                {
                    // If reading reports fails, the error is logged and shown, the list is still
                    // reloaded from the store, and no report form opens.
                    LogCenter.Default.AddLog(this, "搜索排名发生错误", ex);
                    MessageBoxHelper.ShowError(this, null, "搜索排名发生错误", ex);
                    this.LoadRankList();
                    return;
                }
            }
            // Reports are shown after the work form is disposed, and the list reloads only after
            // the report form closes.
            using (var reportForm = new WorkReportForm { WorkReports = reports })
            {
                reportForm.ShowDialog(this);
            }
            this.LoadRankList();
        }

        private void NewTaskToolStripButtonClick(object sender, EventArgs e)
        {
            this.NewTask();
        }

        private void ContinueToolStripButtonClick(object sender, EventArgs e)
        {
            this.ContinueSearch();
        }

        private void AboutToolStripButtonClick(object sender, EventArgs e)
        {
            using (var aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog(this);
            }
        }

        private void InitializeComponent()
        {
            this.mainToolStrip = new ToolStrip();
            this.newTaskToolStripButton = new ToolStripButton();
            this.continueToolStripButton = new ToolStripButton();
            this.aboutToolStripButton = new ToolStripButton();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
            this.newTaskToolStripButton,
            this.continueToolStripButton,
            this.aboutToolStripButton});
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Dock = DockStyle.Top;
            // 
            // newTaskToolStripButton
            // 
            this.newTaskToolStripButton.Name = "newTaskToolStripButton";
            this.newTaskToolStripButton.Text = "新建任务";
            this.newTaskToolStripButton.Click += new EventHandler(this.NewTaskToolStripButtonClick);
            // 
            // continueToolStripButton
            // 
            this.continueToolStripButton.Name = "continueToolStripButton";
            this.continueToolStripButton.Text = "继续搜索";
            this.continueToolStripButton.Click += new EventHandler(this.ContinueToolStripButtonClick);
            // 
            // aboutToolStripButton
            // 
            this.aboutToolStripButton.Name = "aboutToolStripButton";
            this.aboutToolStripButton.Text = "关于";
            this.aboutToolStripButton.Click += new EventHandler(this.AboutToolStripButtonClick);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1055, 640);
            this.Controls.Add(this.mainToolStrip);
            this.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "排名列表";
            this.Load += new EventHandler(this.MainFormLoad);
            this.Shown += new EventHandler(this.MainFormShown);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
