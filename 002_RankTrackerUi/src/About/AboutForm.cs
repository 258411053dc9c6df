using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Ui.Utility;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Miscellaneous;
using X.CommLib.Net;

namespace RankTracker.Ui.About
{
    public class AboutForm : XtraForm
    {
        private IContainer components;
        private SimpleButton okSimpleButton;
        private SimpleButton visitCommunitySimpleButton;
        private LabelControl copyrightLabelControl;
        private LabelControl titleLabelControl;
        private LabelControl versionLabelControl;
        private PictureBox pictureBox1;

        /// <summary>
        /// Runs once, before the first AboutForm is constructed, so the default font is already in
        /// place when InitializeComponent creates the controls.
        /// </summary>
        static AboutForm()
        {
            Utilities.SetExpressControlDefaultFont();
        }

        public AboutForm()
        {
            InitializeComponent();
          
         
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so the labels it overwrites already exist when it
        /// runs.
        /// </summary>
        private void AboutFormLoad(object sender, EventArgs e)
        {
            var productBuildInfo = new ProductAppInfo();


            titleLabelControl.Text = Utilities.BuildAppTitle();
            versionLabelControl.Text = string.Format("{0}", productBuildInfo.FileVersion);
            copyrightLabelControl.Text = productBuildInfo.AssemblyCopyright;

            Utilities.UpdateFormTitle(this);
     
            
            this.TopWindow();
            this.SetFormMoveWithControl();

        }

        private void VisitCommunitySimpleButtonClick(object sender, EventArgs e)
        {
            const string url = "http://www.community.example/";

            Utilities.OpenUrl(this, url, "示例社区链接");

        }

        /// <summary>
        /// Disposes the designer container only for managed disposal, and only when one was
        /// assigned; the base then disposes the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AboutForm));
            this.okSimpleButton = new SimpleButton();
            this.visitCommunitySimpleButton = new SimpleButton();
            this.copyrightLabelControl = new LabelControl();
            this.titleLabelControl = new LabelControl();
            this.versionLabelControl = new LabelControl();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // okSimpleButton
            // 
            this.okSimpleButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okSimpleButton.DialogResult = DialogResult.Cancel;
            this.okSimpleButton.Location = new Point(359, 201);
            this.okSimpleButton.Margin = new Padding(3, 4, 3, 4);
            this.okSimpleButton.Name = "okSimpleButton";
            this.okSimpleButton.Size = new Size(116, 28);
            this.okSimpleButton.TabIndex = 2;
            this.okSimpleButton.Text = "确定";
            // 
            // visitCommunitySimpleButton
            // 
            this.visitCommunitySimpleButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.visitCommunitySimpleButton.Location = new Point(356, 165);
            this.visitCommunitySimpleButton.Margin = new Padding(3, 4, 3, 4);
            this.visitCommunitySimpleButton.Name = "visitCommunitySimpleButton";
            this.visitCommunitySimpleButton.Size = new Size(116, 28);
            this.visitCommunitySimpleButton.TabIndex = 3;
            this.visitCommunitySimpleButton.Text = "访问示例社区";
            this.visitCommunitySimpleButton.Click += new EventHandler(this.VisitCommunitySimpleButtonClick);
            // 
            // copyrightLabelControl
            // 
            this.copyrightLabelControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.copyrightLabelControl.Appearance.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.copyrightLabelControl.Location = new Point(17, 215);
            this.copyrightLabelControl.Margin = new Padding(3, 4, 3, 4);
            this.copyrightLabelControl.Name = "copyrightLabelControl";
            this.copyrightLabelControl.Size = new Size(78, 17);
            this.copyrightLabelControl.TabIndex = 5;
            this.copyrightLabelControl.Text = "labelControl1";
            // 
            // titleLabelControl
            // 
            this.titleLabelControl.Appearance.Font = new Font("微软雅黑", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabelControl.Location = new Point(198, 13);
            this.titleLabelControl.Margin = new Padding(3, 4, 3, 4);
            this.titleLabelControl.Name = "titleLabelControl";
            this.titleLabelControl.Size = new Size(104, 17);
            this.titleLabelControl.TabIndex = 6;
            this.titleLabelControl.Text = "titleLabelControl";
            // 
            // versionLabelControl
            // 
            this.versionLabelControl.Appearance.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.versionLabelControl.Location = new Point(198, 35);
            this.versionLabelControl.Margin = new Padding(3, 4, 3, 4);
            this.versionLabelControl.Name = "versionLabelControl";
            this.versionLabelControl.Size = new Size(116, 17);
            this.versionLabelControl.TabIndex = 7;
            this.versionLabelControl.Text = "versionLabelControl";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::RankTracker.Ui.Properties.Resources.soldaliaerweima;
            this.pictureBox1.Location = new Point(17, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(172, 172);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // AboutForm
            // 
            this.AcceptButton = this.okSimpleButton;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.okSimpleButton;
            this.ClientSize = new Size(487, 242);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.versionLabelControl);
            this.Controls.Add(this.titleLabelControl);
            this.Controls.Add(this.copyrightLabelControl);
            this.Controls.Add(this.visitCommunitySimpleButton);
            this.Controls.Add(this.okSimpleButton);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "关于";
            this.Load += new EventHandler(this.AboutFormLoad);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
