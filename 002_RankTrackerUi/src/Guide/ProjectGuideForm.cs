/*
 * Runs a wizard whose pages go domain, keywords, engines, completion, and saves the result into
 * the ConfigStore it was given. ConfigStore must be set before the form is shown, because the Load
 * handler fills every page from it. A failure during Load is logged and closes the form. Each page
 * is validated only when moving forward, and the completion page rebuilds its summary from the
 * live controls. Finish writes the domain, subdomain flag, keywords and checked engine ids back
 * into that same store. Test shows the expected chain: this guide, then WorkForm, then
 * WorkReportForm.
 */
using RankTracker.Core.Engine;
using RankTracker.Ui.Datas;
using RankTracker.Ui.Engine;
using RankTracker.Ui.Utility;
using X.CommLib.Logs;
using X.CommLib.Threader;
using SMcMaster;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using System.Linq;
using X.CommLib.Ctrl.Forms;

namespace RankTracker.Ui.Guide
{
    /// <summary>
    /// 项目设置向导
    /// </summary>
    public partial class ProjectGuideForm : DevExpress.XtraEditors.XtraForm, IWorkLoggingInterface
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created, so this call comes
        /// before any InitializeComponent builds the DevExpress controls.
        /// </summary>
        static ProjectGuideForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        /// <summary>
        /// 自动生成的设计器代码窗口
        /// </summary>
        public ProjectGuideForm()
        {
            InitializeComponent();

        }

        #region 属性和事件

        /// <summary>
        /// 进度日志输出
        /// </summary>
        public event LoggingEventHandler OnLogginEvent;

        /// <summary>
        /// 配置参数存储对象
        /// </summary>
        public ConfigStore ConfigStore { get; set; }
        

        #endregion 属性和事件

        /// <summary>
        /// 发送日志消息
        /// </summary>
        /// <param name="message">需要发送的日志消息</param>
        /// <param name="exception">异常错误</param>
        public void SendLog(string message, Exception exception = null)
        {
            // Passes the event delegate and this form as sender, so every handler in the form logs
            // through one path.
            NormalLogginger.PostLoggingMessage(OnLogginEvent, this, message, exception);
        }

        /// <summary>
        /// 测试方法
        /// </summary>
        internal static void Test()
        {
            // 测试关键词设置
            ConfigStore configStore = ConfigStore.TestCreateConfigStore();

            // ConfigStore is assigned in the initializer, before ShowDialog, because Load reads it
            // straight away.
            var guideForm = new ProjectGuideForm(){ConfigStore = configStore
            };
            var result = guideForm.ShowDialog();
            Console.WriteLine("向导结束："+result );
            // Only an OK result goes on to the search run; any other result ends the test here.
            if (result != DialogResult.OK) return;
            // Keywords and engines are read back from the store that WizardControlFinishClick just
            // filled.
            var keywords = configStore.GetKeywrods();
            var engines = EngineFactory.LoadWorkEngines(configStore);

            var rankStore = RankStore.CreateRankStore(configStore.DataBasePath);
            rankStore.Clear();

            var workForm = new Ui.Engine.Working.WorkForm(){RankStore = rankStore};
            workForm.Size = guideForm.Size;//把宽度往起来扩展一下
            workForm.AddSearchParam(engines, keywords);
            workForm.ShowDialog();

            // ShowDialog blocks, so the reports are collected only after the work form has closed.
            var reports = workForm.GetWorkReports();
            var reportForm = new Ui.Engine.Report.WorkReportForm() { WorkReports = reports };
            reportForm.Size = guideForm.Size;//把宽度往起来扩展一下
            reportForm.ShowDialog();
        }

        //追加关键词内容
        private string[] AppendKeywords(string[] lines, params string[] listFiles)
        {
            // Button import and drag-drop import both call this and assign its result back to the
            // memo, so both follow the same rule.
            return FilImporter.AppendLines(lines, listFiles);
        }

        private void ClearSimpleButtonClick(object sender, EventArgs e)
        {
            this.keywordListMemoEdit.Text = string.Empty;
        }

        /// <summary>
        /// Runs every time the completion page is entered, so edits made after going back show up.
        /// For example, example.com with the checkbox ticked reads 查询域名：example.com （包括子域名）.
        /// </summary>
        private void CompletionWizardPagePageInit(object sender, EventArgs e)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine();
            sb.Append($"查询域名：{this.domainTextEdit.Text} ");
            if (this.recodeDomainCheckEdit.Checked)
            {
                sb.Append("（包括子域名）");
            }
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine($"查询关键词： {this.CountkeywordLength(this.keywordListMemoEdit.Lines)}个");
            sb.AppendLine();
            sb.AppendLine("选中查询引擎：");
            foreach (var engine in this.engineListControl.CheckedEngines)
            {
                sb.AppendLine();
                sb.AppendLine($"    {engine.EngineName}：{engine.Config.Description}");
            }

            this.completionWizardPage.FinishText = sb.ToString();
        }

        /// <summary>
        /// 统计关键词数量
        /// </summary>
        private int CountkeywordLength(string[] keywords)
        {
            // Blank and whitespace-only lines are not counted. For example, the lines "seo", "", "
            // ", "rank" give 2.
            return
                keywords
                .Where((keyword) => !string.IsNullOrWhiteSpace(keyword))
                .Count();
        }

        private void DomainWizardPagePageValidating(object sender,WizardPageValidatingEventArgs e)
        {
            // Moving backward skips validation, so the user can leave a page that has invalid
            // input.
            if (e.Direction == Direction.Backward) return;

            var domain = this.domainTextEdit.Text;
            //如果是链接则提取主机名
            if (!string.IsNullOrWhiteSpace(domain) && Uri.IsWellFormedUriString(domain, UriKind.Absolute))
            {
                var uri = new Uri(domain);
                domain = uri.Host;
                this.domainTextEdit.Text = domain;
            }

            if (string.IsNullOrWhiteSpace(domain))
            {
                // Setting Valid to false keeps the wizard on this page and shows ErrorText with
                // the error icon.
                e.ErrorIconType = MessageBoxIcon.Error;
                e.ErrorText = "请设置有效的域名";
                e.Valid = false;
            }
        }

        private void EngineWizardPagePageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction == Direction.Backward) return;

            // At least one engine must be checked before the user can move forward.
            if(this.engineListControl.CheckedEngines.Length == 0)
            {
                e.ErrorIconType = MessageBoxIcon.Error;
                e.ErrorText = "请选择搜索引擎";
                e.Valid = false;
            }
        }

        /// <summary>
        /// The signature matches the callback that EnableDragFile expects. The sender and drag
        /// arguments are not used.
        /// </summary>
        private void ImportKeywordListFile(object o, string[] files, DragEventArgs dragEventArgs)
        {
            var textView = this.keywordListMemoEdit;
            var lines = this.AppendKeywords(textView.Lines, files);
            textView.Lines = lines;
        }

        private void ImportSimpleButtonClick(object sender, EventArgs e)
        {
            // A cancelled dialog returns an empty array, which still goes to AppendKeywords.
            var keywordFiles = this.SelectKeywordListFile();
            //追加关键词内容
            {
                var textView = this.keywordListMemoEdit;
                var lines = this.AppendKeywords(textView.Lines, keywordFiles);
                textView.Lines = lines;
            }
        }

        /// <summary>
        /// Called only from Load. Any exception here, including a null ConfigStore, is caught there
        /// and closes the form. LoadEngines supplies the full list shown for checking, while Test
        /// uses LoadWorkEngines for the selected ones.
        /// </summary>
        private void InitControl()
        {
            var configStore = this.ConfigStore;
            this.domainTextEdit.Text = configStore.Domain;
            this.recodeDomainCheckEdit.Checked = configStore.IncludeSubDomain;

            this.keywordListMemoEdit.Lines = configStore.GetKeywrods();

            var engines = EngineFactory.LoadEngines(configStore);//加载所有有效的引擎配置组件
            this.engineListControl.InitEngineList(engines, configStore);
        }

        private void KeysoftLabelControlClick(object sender, EventArgs e)
        {
            Utilities.OpenUrl(this, "http://www.keyword-tool.example/software/", "关键词软件");
        }
        
        private void KeywordWizardPagePageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction == Direction.Backward) return;

            // Lines are trimmed before the length test, so a memo holding only spaces counts as
            // empty. This is the same rule CountkeywordLength uses.
            var lines = Array.ConvertAll(this.keywordListMemoEdit.Lines, (line) => line.Trim());
            var validLines = Array.FindAll(lines, (line) => line.Length > 0);
            if(validLines.Length == 0)
            {
                e.ErrorIconType = MessageBoxIcon.Error;
                e.ErrorText = "请设置有效的搜索关键词";
                e.Valid = false;
            }
        }

        private void ProjectGuideFormLoad(object sender, EventArgs e)
        {
            try
            {
                //窗口标题
                Utilities.UpdateFormTitle(this);

                //设置关键词拖放文件的时候进行导入
                this.keywordListMemoEdit.EnableDragFile(this.ImportKeywordListFile);

                // Tab order is rebuilt across rows first, from the control layout set in the
                // designer.
                var tabOrderManager = new TabOrderManager(this);
                tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

                // InitControl runs after drag-drop and tab order are set up. If it throws, the
                // steps after it are skipped and the catch closes the form.
                this.InitControl();
                this.TopWindow();
                this.SetNextButtonIsDefault();
            }
            catch (Exception ex)
            {
                this.SendLog("初始化窗口发生错误", ex);
                var title = $"初始化窗口发生错误";
                var text = $"{title}，窗口将被关闭";
                MessageBoxHelper.ShowError(this, text, title, ex, true);
                this.Close();
            }
        }

        private string[] SelectKeywordListFile()
        {
            var dialog = this.openFileDialog;
            // The Desktop is used only while InitialDirectory is blank.
            if (string.IsNullOrWhiteSpace(dialog.InitialDirectory))
            {
                dialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            var dr = dialog.ShowDialog(this);
            if(dr != DialogResult.OK)
            {
                return new string[0];
            }
            return dialog.FileNames;
        }

        private void SetNextButtonIsDefault()
        {
            // WizardControl has no public access to its Next button, so its private btnNext field
            // is read by reflection. If the field is missing, or it is not a BaseButton, the
            // method quietly does nothing.
            var fld = typeof(WizardControl).GetField("btnNext", BindingFlags.NonPublic | BindingFlags.Instance);
            if (fld == null)
            {
                return;
            }
            var btnNext = fld.GetValue(this.wizardControl) as DevExpress.XtraEditors.BaseButton;
            if (btnNext != null)
            {
                // Focus on Next lets keyboard users go through the wizard without moving focus by
                // hand.
                btnNext.Focus();
            }
        }

        private void WizardControlCustomizeCommandButtons(object sender, CustomizeCommandButtonsEventArgs e)
        {
            // The Previous button is hidden on the domain page and shown on every other page.
            e.PrevButton.Visible = !(e.Page == this.domainWizardPage);
        }

        private void WizardControlFinishClick(object sender,CancelEventArgs e)
        {
            try
            {
                var configStore = this.ConfigStore;
                configStore.Domain = this.domainTextEdit.Text;
                configStore.IncludeSubDomain = this.recodeDomainCheckEdit.Checked;
                // The store's keywords are cleared before the memo lines are added, so saved lists
                // from earlier runs are replaced, not merged.
                configStore.ClearKeywords();
                configStore.AddKeywords(this.keywordListMemoEdit.Lines);

                // Only engine ids are stored; the engine objects themselves are not kept.
                var engines = Array.ConvertAll(this.engineListControl.CheckedEngines, (engine) => engine.EngineId);
                configStore.WorkEngines = engines;

                this.SendLog("设置任务成功");
            }
            catch (Exception ex)
            {
                this.SendLog("设置任务失败", ex);
                MessageBoxHelper.ShowError(this, null, "设置任务失败", ex, true);
                // Cancel keeps the wizard open after a failed save, so the user can retry or
                // cancel.
                e.Cancel = true;
            }
        }
        
        //tag：向导下一个按钮的代码
        private void WizardControlNextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // The wizard changes page on Next, so focus is put back on the Next button after each
            // step.
            SetNextButtonIsDefault();
        }
    }
}
