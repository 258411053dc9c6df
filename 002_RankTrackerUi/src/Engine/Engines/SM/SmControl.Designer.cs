namespace RankTracker.Ui.Engine.Engines.SM
{
    partial class SmControl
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
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // decodeJumpUrlCheckEdit
            // 
            this.decodeJumpUrlCheckEdit.Location = new System.Drawing.Point(27, 158);
            this.decodeJumpUrlCheckEdit.Name = "decodeJumpUrlCheckEdit";
            this.decodeJumpUrlCheckEdit.Properties.Caption = "解码跳转链接";
            this.decodeJumpUrlCheckEdit.Size = new System.Drawing.Size(220, 19);
            this.decodeJumpUrlCheckEdit.TabIndex = 24;
            // 
            // SmControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.decodeJumpUrlCheckEdit);
            this.Name = "SmControl";
            this.Controls.SetChildIndex(this.decodeJumpUrlCheckEdit, 0);
            ((System.ComponentModel.ISupportInitialize)(this.decodeJumpUrlCheckEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit decodeJumpUrlCheckEdit;
    }
}
