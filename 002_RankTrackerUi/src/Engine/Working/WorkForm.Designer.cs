namespace RankTracker.Ui.Engine.Working
{
    partial class WorkForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkForm));
            this.stopSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.mainWorkControl = new RankTracker.Ui.Engine.Working.WorkControl();
            this.SuspendLayout();
            // 
            // stopSimpleButton
            // 
            this.stopSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.stopSimpleButton.Location = new System.Drawing.Point(580, 464);
            this.stopSimpleButton.Name = "stopSimpleButton";
            this.stopSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.stopSimpleButton.TabIndex = 0;
            this.stopSimpleButton.Text = "停止搜索";
            this.stopSimpleButton.Click += new System.EventHandler(this.StopSimpleButtonClick);
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.LineVisible = true;
            this.labelControl1.Location = new System.Drawing.Point(12, 443);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(660, 11);
            this.labelControl1.TabIndex = 1;
            // 
            // mainWorkControl
            // 
            this.mainWorkControl.Appearance.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainWorkControl.Appearance.Options.UseFont = true;
            this.mainWorkControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainWorkControl.LastException = null;
            this.mainWorkControl.Location = new System.Drawing.Point(0, 0);
            this.mainWorkControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mainWorkControl.Name = "mainWorkControl";
            this.mainWorkControl.RankStore = null;
            this.mainWorkControl.Size = new System.Drawing.Size(684, 473);
            this.mainWorkControl.TabIndex = 0;
            this.mainWorkControl.WorkReports = null;
            this.mainWorkControl.OnLogginEvent += new X.CommLib.Threader.LoggingEventHandler(this.MainWorkControlOnLogginEvent);
            // 
            // WorkForm
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 512);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.stopSimpleButton);
            this.Controls.Add(this.mainWorkControl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "WorkForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "工作平台";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WorkFormFormClosing);
            this.Load += new System.EventHandler(this.WorkFormLoad);
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton stopSimpleButton;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private WorkControl mainWorkControl;
    }
}
