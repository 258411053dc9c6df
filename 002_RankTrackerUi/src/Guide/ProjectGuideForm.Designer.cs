#pragma warning disable 1591

namespace RankTracker.Ui.Guide
{
    partial class ProjectGuideForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraWizard.WizardControl wizardControl;

        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;

        private DevExpress.XtraWizard.WizardPage domainWizardPage;

        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage;
        private DevExpress.XtraWizard.WizardPage keywordWizardPage;
        private DevExpress.XtraWizard.WizardPage engineWizardPage;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private DevExpress.XtraEditors.StyleController styleController1;
        private DevExpress.XtraEditors.TextEdit domainTextEdit;
        private DevExpress.XtraEditors.SimpleButton clearSimpleButton;
        private DevExpress.XtraEditors.SimpleButton importSimpleButton;
        private DevExpress.XtraEditors.MemoEdit keywordListMemoEdit;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private Engine.EngineListControl engineListControl;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit recodeDomainCheckEdit;
        private DevExpress.XtraEditors.LabelControl keysoftLabelControl;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectGuideForm));
            wizardControl = new DevExpress.XtraWizard.WizardControl();
            welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            domainWizardPage = new DevExpress.XtraWizard.WizardPage();
            recodeDomainCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            domainTextEdit = new DevExpress.XtraEditors.TextEdit();
            completionWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
            keywordWizardPage = new DevExpress.XtraWizard.WizardPage();
            keysoftLabelControl = new DevExpress.XtraEditors.LabelControl();
            clearSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            importSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            keywordListMemoEdit = new DevExpress.XtraEditors.MemoEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            engineWizardPage = new DevExpress.XtraWizard.WizardPage();
            engineListControl = new RankTracker.Ui.Engine.EngineListControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            styleController1 = new DevExpress.XtraEditors.StyleController();
            components = new System.ComponentModel.Container();
            components.Add(defaultLookAndFeel1);
            components.Add(styleController1);
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(wizardControl)).BeginInit();
            wizardControl.SuspendLayout();
            domainWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(recodeDomainCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(domainTextEdit.Properties)).BeginInit();
            keywordWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(keywordListMemoEdit.Properties)).BeginInit();
            engineWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(styleController1)).BeginInit();
            SuspendLayout();
            // 
            // wizardControl
            // 
            wizardControl.Appearance.AeroWizardTitle.Options.UseFont = true;
            wizardControl.Appearance.ExteriorPage.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            wizardControl.Appearance.ExteriorPage.Options.UseFont = true;
            wizardControl.Appearance.Page.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            wizardControl.Appearance.Page.Options.UseFont = true;
            wizardControl.Appearance.PageTitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            wizardControl.Appearance.PageTitle.Options.UseFont = true;
            wizardControl.CancelText = "取消";
            wizardControl.Controls.Add(welcomeWizardPage1);
            wizardControl.Controls.Add(domainWizardPage);
            wizardControl.Controls.Add(completionWizardPage);
            wizardControl.Controls.Add(keywordWizardPage);
            wizardControl.Controls.Add(engineWizardPage);
            wizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            wizardControl.FinishText = "开始（&S）";
            wizardControl.HelpText = "帮助（&）";
            wizardControl.Location = new System.Drawing.Point(0, 0);
            wizardControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            wizardControl.MinimumSize = new System.Drawing.Size(100, 121);
            wizardControl.Name = "wizardControl";
            wizardControl.NextText = "下一步（&N）";
            wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] { welcomeWizardPage1, domainWizardPage, keywordWizardPage, engineWizardPage, completionWizardPage });
            wizardControl.PreviousText = "上一步（&B）";
            wizardControl.Size = new System.Drawing.Size(684, 512);
            wizardControl.Text = " ";
            wizardControl.FinishClick += WizardControlFinishClick;
            wizardControl.NextClick += WizardControlNextClick;
            wizardControl.CustomizeCommandButtons += WizardControlCustomizeCommandButtons;
            // 
            // welcomeWizardPage1
            // 
            welcomeWizardPage1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            welcomeWizardPage1.Name = "welcomeWizardPage1";
            welcomeWizardPage1.Size = new System.Drawing.Size(467, 379);
            welcomeWizardPage1.Visible = false;
            // 
            // domainWizardPage
            // 
            domainWizardPage.AllowBack = false;
            domainWizardPage.Controls.Add(recodeDomainCheckEdit);
            domainWizardPage.Controls.Add(labelControl4);
            domainWizardPage.Controls.Add(domainTextEdit);
            domainWizardPage.DescriptionText = " ";
            domainWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            domainWizardPage.Name = "domainWizardPage";
            domainWizardPage.PageValidating += DomainWizardPagePageValidating;
            domainWizardPage.Size = new System.Drawing.Size(652, 367);
            domainWizardPage.Text = " ";
            // 
            // recodeDomainCheckEdit
            // 
            recodeDomainCheckEdit.Location = new System.Drawing.Point(52, 97);
            recodeDomainCheckEdit.Name = "recodeDomainCheckEdit";
            recodeDomainCheckEdit.Properties.Caption = "记录子域名排名";
            recodeDomainCheckEdit.Size = new System.Drawing.Size(191, 19);
            recodeDomainCheckEdit.TabIndex = 11;
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(52, 39);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(132, 14);
            labelControl4.TabIndex = 4;
            labelControl4.Text = "请填写需要查询的域名：";
            // 
            // domainTextEdit
            // 
            domainTextEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            domainTextEdit.EditValue = "";
            domainTextEdit.Location = new System.Drawing.Point(52, 65);
            domainTextEdit.Name = "domainTextEdit";
            domainTextEdit.Size = new System.Drawing.Size(544, 20);
            domainTextEdit.TabIndex = 2;
            // 
            // completionWizardPage
            // 
            completionWizardPage.FinishText = "  设置参数准备完成，点击“完成”按钮进入排名搜索。\r\n  如果需要修改参数，点击上一步进行重新设置。\r\n  或者点击“取消”按钮退出程序。";
            completionWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            completionWizardPage.Name = "completionWizardPage";
            completionWizardPage.PageInit += CompletionWizardPagePageInit;
            completionWizardPage.ProceedText = " ";
            completionWizardPage.Size = new System.Drawing.Size(467, 379);
            completionWizardPage.Text = "查询参数准备完成";
            // 
            // keywordWizardPage
            // 
            keywordWizardPage.Controls.Add(keysoftLabelControl);
            keywordWizardPage.Controls.Add(clearSimpleButton);
            keywordWizardPage.Controls.Add(importSimpleButton);
            keywordWizardPage.Controls.Add(keywordListMemoEdit);
            keywordWizardPage.Controls.Add(labelControl2);
            keywordWizardPage.DescriptionText = " ";
            keywordWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            keywordWizardPage.Name = "keywordWizardPage";
            keywordWizardPage.PageValidating += KeywordWizardPagePageValidating;
            keywordWizardPage.Size = new System.Drawing.Size(652, 367);
            keywordWizardPage.Text = " ";
            // 
            // keysoftLabelControl
            // 
            keysoftLabelControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            keysoftLabelControl.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            keysoftLabelControl.Appearance.ForeColor = System.Drawing.Color.Blue;
            keysoftLabelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            keysoftLabelControl.Location = new System.Drawing.Point(557, 112);
            keysoftLabelControl.Name = "keysoftLabelControl";
            keysoftLabelControl.Size = new System.Drawing.Size(60, 14);
            keysoftLabelControl.TabIndex = 6;
            keysoftLabelControl.Text = "关键词软件";
            keysoftLabelControl.Click += KeysoftLabelControlClick;
            // 
            // clearSimpleButton
            // 
            clearSimpleButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            clearSimpleButton.Location = new System.Drawing.Point(551, 73);
            clearSimpleButton.Name = "clearSimpleButton";
            clearSimpleButton.Size = new System.Drawing.Size(75, 23);
            clearSimpleButton.TabIndex = 4;
            clearSimpleButton.Text = "清空";
            clearSimpleButton.Click += ClearSimpleButtonClick;
            // 
            // importSimpleButton
            // 
            importSimpleButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            importSimpleButton.Location = new System.Drawing.Point(551, 44);
            importSimpleButton.Name = "importSimpleButton";
            importSimpleButton.Size = new System.Drawing.Size(75, 23);
            importSimpleButton.TabIndex = 3;
            importSimpleButton.Text = "批量导入";
            importSimpleButton.Click += ImportSimpleButtonClick;
            // 
            // keywordListMemoEdit
            // 
            keywordListMemoEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            keywordListMemoEdit.Location = new System.Drawing.Point(46, 44);
            keywordListMemoEdit.Name = "keywordListMemoEdit";
            keywordListMemoEdit.Size = new System.Drawing.Size(499, 309);
            keywordListMemoEdit.TabIndex = 2;
            keywordListMemoEdit.UseOptimizedRendering = true;
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(46, 20);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(400, 14);
            labelControl2.TabIndex = 0;
            labelControl2.Text = "请输入需要查询的关键词，一行一个。 如果是批量导入，文本文件也是如此";
            // 
            // engineWizardPage
            // 
            engineWizardPage.Controls.Add(engineListControl);
            engineWizardPage.Controls.Add(labelControl3);
            engineWizardPage.DescriptionText = " ";
            engineWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            engineWizardPage.Name = "engineWizardPage";
            engineWizardPage.PageValidating += EngineWizardPagePageValidating;
            engineWizardPage.Size = new System.Drawing.Size(652, 367);
            engineWizardPage.Text = " ";
            // 
            // engineListControl
            // 
            engineListControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            engineListControl.ConfigStore = null;
            engineListControl.Location = new System.Drawing.Point(46, 44);
            engineListControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            engineListControl.Name = "engineListControl";
            engineListControl.Size = new System.Drawing.Size(588, 310);
            engineListControl.TabIndex = 3;
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(46, 20);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(240, 14);
            labelControl3.TabIndex = 2;
            labelControl3.Text = "选择搜索引擎，选中某个搜索引擎可以配置它";
            // 
            // styleController1
            // 
            styleController1.Appearance.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.Appearance.Options.UseFont = true;
            styleController1.AppearanceDisabled.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.AppearanceDisabled.Options.UseFont = true;
            styleController1.AppearanceDropDown.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.AppearanceDropDown.Options.UseFont = true;
            styleController1.AppearanceDropDownHeader.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.AppearanceDropDownHeader.Options.UseFont = true;
            styleController1.AppearanceFocused.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.AppearanceFocused.Options.UseFont = true;
            styleController1.AppearanceReadOnly.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            styleController1.AppearanceReadOnly.Options.UseFont = true;

            // 
            // openFileDialog
            // 
            openFileDialog.DefaultExt = "txt";
            openFileDialog.FileName = "关键词列表文件";
            openFileDialog.Filter = "列表文件（*.txt）|*.txt|所有文件（*.*）|*.*";
            openFileDialog.Title = "请选择关键词列表文件";
            // 
            // ProjectGuideForm
            // 
            Appearance.Options.UseFont = true;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(684, 512);
            Controls.Add(wizardControl);
            Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            ImeMode = System.Windows.Forms.ImeMode.Off;
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "ProjectGuideForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "任务创建向导";
            Load += ProjectGuideFormLoad;
            ((System.ComponentModel.ISupportInitialize)(wizardControl)).EndInit();
            wizardControl.ResumeLayout(false);
            domainWizardPage.ResumeLayout(false);
            domainWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(recodeDomainCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(domainTextEdit.Properties)).EndInit();
            keywordWizardPage.ResumeLayout(false);
            keywordWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(keywordListMemoEdit.Properties)).EndInit();
            engineWizardPage.ResumeLayout(false);
            engineWizardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(styleController1)).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}

#pragma warning restore 1591
