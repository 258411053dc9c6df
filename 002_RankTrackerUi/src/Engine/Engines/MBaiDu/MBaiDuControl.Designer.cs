namespace RankTracker.Ui.Engine.Engines.MBaiDu
{
    partial class MBaiDuControl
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
            this.searchwapCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.decodeJumpUrlCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.searchwapCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // searchwapCheckEdit
            // 
            this.searchwapCheckEdit.Location = new System.Drawing.Point(27, 193);
            this.searchwapCheckEdit.Name = "searchwapCheckEdit";
            this.searchwapCheckEdit.Properties.Caption = "搜索 wap 页排名";
            this.searchwapCheckEdit.Size = new System.Drawing.Size(220, 19);
            this.searchwapCheckEdit.TabIndex = 23;
            // 
            // decodeJumpUrlCheckEdit
            // 
            this.decodeJumpUrlCheckEdit.Location = new System.Drawing.Point(27, 158);
            this.decodeJumpUrlCheckEdit.Name = "decodeJumpUrlCheckEdit";
            this.decodeJumpUrlCheckEdit.Properties.Caption = "解码跳转链接";
            this.decodeJumpUrlCheckEdit.Size = new System.Drawing.Size(220, 19);
            this.decodeJumpUrlCheckEdit.TabIndex = 22;
            // 
            // MBaiDuControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.searchwapCheckEdit);
            this.Controls.Add(this.decodeJumpUrlCheckEdit);
            this.Name = "MBaiDuControl";
            this.Controls.SetChildIndex(this.decodeJumpUrlCheckEdit, 0);
            this.Controls.SetChildIndex(this.searchwapCheckEdit, 0);
            ((System.ComponentModel.ISupportInitialize)(this.searchwapCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit searchwapCheckEdit;
        private DevExpress.XtraEditors.CheckEdit decodeJumpUrlCheckEdit;
    }
}
