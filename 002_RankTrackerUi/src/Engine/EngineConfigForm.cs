using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;
using RankTracker.Ui.Utility;

namespace RankTracker.Ui.Engine
{
    /// <summary>
    /// 引擎设置窗口：显示引擎的设置控件，确定时把设置写回引擎的配置
    /// </summary>
    public class EngineConfigForm : XtraForm
    {
        private Panel configPanel;
        private SimpleButton okSimpleButton;
        private SimpleButton cancelSimpleButton;
        private IEngine engine;
        private IConfigControl configControl;

        static EngineConfigForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public EngineConfigForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示指定引擎的设置
        /// </summary>
        public void Setup(IEngine engine)
        {
            this.engine = engine;
            this.configControl = engine.CreateControl();
            // A control with no logo of its own shows the engine's icon instead.
            if (this.configControl.Logo == null)
            {
                this.configControl.Logo = engine.Icon;
            }
            this.configControl.SetConfig(engine.Config);
            // The cast requires every IConfigControl to be a Control; any other implementation
            // throws here.
            var control = (Control)this.configControl;
            control.Dock = DockStyle.Fill;
            this.configPanel.Controls.Add(control);
            this.Text = string.Format("{0} 设置", engine.EngineName);
        }

        private void OkSimpleButtonClick(object sender, EventArgs e)
        {
            // Writes straight into the engine's config object; Cancel closes without calling
            // UpdateConfig, so the config is left unchanged.
            this.configControl.UpdateConfig(this.engine.Config);
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.configPanel = new Panel();
            this.okSimpleButton = new SimpleButton();
            this.cancelSimpleButton = new SimpleButton();
            this.SuspendLayout();
            // 
            // configPanel
            // 
            this.configPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.configPanel.Location = new System.Drawing.Point(0, 0);
            this.configPanel.Name = "configPanel";
            this.configPanel.Size = new System.Drawing.Size(344, 300);
            // 
            // okSimpleButton
            // 
            this.okSimpleButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okSimpleButton.Location = new System.Drawing.Point(176, 310);
            this.okSimpleButton.Name = "okSimpleButton";
            this.okSimpleButton.Size = new System.Drawing.Size(75, 28);
            this.okSimpleButton.TabIndex = 1;
            this.okSimpleButton.Text = "确定";
            this.okSimpleButton.Click += new EventHandler(this.OkSimpleButtonClick);
            // 
            // cancelSimpleButton
            // 
            this.cancelSimpleButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelSimpleButton.DialogResult = DialogResult.Cancel;
            this.cancelSimpleButton.Location = new System.Drawing.Point(257, 310);
            this.cancelSimpleButton.Name = "cancelSimpleButton";
            this.cancelSimpleButton.Size = new System.Drawing.Size(75, 28);
            this.cancelSimpleButton.TabIndex = 2;
            this.cancelSimpleButton.Text = "取消";
            // 
            // EngineConfigForm
            // 
            this.AcceptButton = this.okSimpleButton;
            this.CancelButton = this.cancelSimpleButton;
            this.ClientSize = new System.Drawing.Size(344, 350);
            this.Controls.Add(this.configPanel);
            this.Controls.Add(this.okSimpleButton);
            this.Controls.Add(this.cancelSimpleButton);
            this.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EngineConfigForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "引擎设置";
            this.ResumeLayout(false);
        }
    }
}
