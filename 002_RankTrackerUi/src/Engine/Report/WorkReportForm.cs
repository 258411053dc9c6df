using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Ui.Engine.Working;
using RankTracker.Ui.Utility;
using X.CommLib.Ctrl.Forms;

namespace RankTracker.Ui.Engine.Report
{
    /// <summary>
    /// 显示每个引擎的工作报告
    /// </summary>
    public class WorkReportForm : XtraForm
    {
        private TextBox reportTextBox;
        private SimpleButton okSimpleButton;

        static WorkReportForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public WorkReportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工作报告
        /// </summary>
        public WorkReport[] WorkReports { get; set; }

        private void WorkReportFormLoad(object sender, EventArgs e)
        {
            Utilities.UpdateFormTitle(this);
            // A null WorkReports shows an empty box instead of failing.
            var reports = this.WorkReports ?? new WorkReport[0];
            this.reportTextBox.Text = string.Join(Environment.NewLine, reports.Select(report => report.ToString()));
            // Puts the caret at the start so the text does not appear selected and the box shows
            // its first line.
            this.reportTextBox.Select(0, 0);
            this.TopWindow();
        }

        private void InitializeComponent()
        {
            this.reportTextBox = new TextBox();
            this.okSimpleButton = new SimpleButton();
            this.SuspendLayout();
            // 
            // reportTextBox
            // 
            this.reportTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.reportTextBox.Location = new System.Drawing.Point(12, 12);
            this.reportTextBox.Multiline = true;
            this.reportTextBox.Name = "reportTextBox";
            this.reportTextBox.ReadOnly = true;
            this.reportTextBox.ScrollBars = ScrollBars.Vertical;
            this.reportTextBox.Size = new System.Drawing.Size(660, 443);
            this.reportTextBox.TabIndex = 1;
            // 
            // okSimpleButton
            // 
            this.okSimpleButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okSimpleButton.DialogResult = DialogResult.OK;
            this.okSimpleButton.Location = new System.Drawing.Point(597, 470);
            this.okSimpleButton.Name = "okSimpleButton";
            this.okSimpleButton.Size = new System.Drawing.Size(75, 28);
            this.okSimpleButton.TabIndex = 0;
            this.okSimpleButton.Text = "确定";
            // 
            // WorkReportForm
            // 
            this.AcceptButton = this.okSimpleButton;
            this.CancelButton = this.okSimpleButton;
            this.ClientSize = new System.Drawing.Size(684, 512);
            this.Controls.Add(this.reportTextBox);
            this.Controls.Add(this.okSimpleButton);
            this.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkReportForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "工作报告";
            this.Load += new EventHandler(this.WorkReportFormLoad);
            this.ResumeLayout(false);
        }
    }
}
