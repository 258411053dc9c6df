namespace RankTracker.Ui.Engine.Engines.BaiDu
{
    partial class BaiDuControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.decodeJumpUrlCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.Pre50PageCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Pre50PageCheckEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // decodeJumpUrlCheckEdit
            // 
            this.decodeJumpUrlCheckEdit.Location = new System.Drawing.Point(27, 193);
            this.decodeJumpUrlCheckEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.decodeJumpUrlCheckEdit.Name = "decodeJumpUrlCheckEdit";
            this.decodeJumpUrlCheckEdit.Properties.Caption = "解码跳转链接";
            this.decodeJumpUrlCheckEdit.Size = new System.Drawing.Size(220, 21);
            this.decodeJumpUrlCheckEdit.TabIndex = 20;
            // 
            // Pre50PageCheckEdit
            // 
            this.Pre50PageCheckEdit.Location = new System.Drawing.Point(27, 235);
            this.Pre50PageCheckEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Pre50PageCheckEdit.Name = "Pre50PageCheckEdit";
            this.Pre50PageCheckEdit.Properties.Caption = "以50项一页进行翻页";
            this.Pre50PageCheckEdit.Size = new System.Drawing.Size(220, 21);
            this.Pre50PageCheckEdit.TabIndex = 21;
            // 
            // BaiDuControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Pre50PageCheckEdit);
            this.Controls.Add(this.decodeJumpUrlCheckEdit);
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.Name = "BaiDuControl";
            this.Controls.SetChildIndex(this.decodeJumpUrlCheckEdit, 0);
            this.Controls.SetChildIndex(this.Pre50PageCheckEdit, 0);
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Pre50PageCheckEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit decodeJumpUrlCheckEdit;
        private DevExpress.XtraEditors.CheckEdit Pre50PageCheckEdit;

    }
}
