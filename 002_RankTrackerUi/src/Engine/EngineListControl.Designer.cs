namespace RankTracker.Ui.Engine {
    partial class EngineListControl {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.engineTreeList = new DevExpress.XtraTreeList.TreeList();
            this.nameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.configSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.selectAllSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.reverseSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.expandSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.shrinkSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.engineTreeList)).BeginInit();
            this.SuspendLayout();
            // 
            // engineTreeList
            // 
            this.engineTreeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.engineTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.nameColumn});
            this.engineTreeList.CustomizationFormBounds = new System.Drawing.Rectangle(1500, 572, 216, 217);
            this.engineTreeList.Location = new System.Drawing.Point(0, 0);
            this.engineTreeList.Name = "engineTreeList";
            this.engineTreeList.BeginUnboundLoad();
            this.engineTreeList.AppendNode(new object[] {
            "中国"}, -1);
            this.engineTreeList.AppendNode(new object[] {
            "google"}, 0);
            this.engineTreeList.AppendNode(new object[] {
            "美国"}, -1);
            this.engineTreeList.AppendNode(new object[] {
            "好搜"}, -1);
            this.engineTreeList.AppendNode(new object[] {
            "百度"}, -1);
            this.engineTreeList.EndUnboundLoad();
            this.engineTreeList.OptionsBehavior.Editable = false;
            this.engineTreeList.OptionsBehavior.PopulateServiceColumns = true;
            this.engineTreeList.OptionsView.ShowCheckBoxes = true;
            this.engineTreeList.OptionsView.ShowColumns = false;
            this.engineTreeList.OptionsView.ShowHorzLines = false;
            this.engineTreeList.OptionsView.ShowIndicator = false;
            this.engineTreeList.OptionsView.ShowVertLines = false;
            this.engineTreeList.Size = new System.Drawing.Size(298, 281);
            this.engineTreeList.StateImageList = this.imageList1;
            this.engineTreeList.TabIndex = 0;
            this.engineTreeList.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.EngineTreeListAfterCheckNode);
            this.engineTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.EngineTreeListFocusedNodeChanged);
            this.engineTreeList.DoubleClick += new System.EventHandler(this.EngineTreeListDoubleClick);
            // 
            // nameColumn
            // 
            this.nameColumn.Caption = "名称";
            this.nameColumn.FieldName = "name";
            this.nameColumn.MinWidth = 85;
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.Visible = true;
            this.nameColumn.VisibleIndex = 0;
            this.nameColumn.Width = 85;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // configSimpleButton
            // 
            this.configSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.configSimpleButton.Enabled = false;
            this.configSimpleButton.Location = new System.Drawing.Point(304, 117);
            this.configSimpleButton.Name = "configSimpleButton";
            this.configSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.configSimpleButton.TabIndex = 1;
            this.configSimpleButton.Text = "配置...";
            this.configSimpleButton.Click += new System.EventHandler(this.ConfigSimpleButtonClick);
            // 
            // selectAllSimpleButton
            // 
            this.selectAllSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.selectAllSimpleButton.Location = new System.Drawing.Point(304, 1);
            this.selectAllSimpleButton.Name = "selectAllSimpleButton";
            this.selectAllSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.selectAllSimpleButton.TabIndex = 2;
            this.selectAllSimpleButton.Text = "全选";
            this.selectAllSimpleButton.Click += new System.EventHandler(this.SelectAllSimpleButtonClick);
            // 
            // reverseSimpleButton
            // 
            this.reverseSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.reverseSimpleButton.Location = new System.Drawing.Point(304, 30);
            this.reverseSimpleButton.Name = "reverseSimpleButton";
            this.reverseSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.reverseSimpleButton.TabIndex = 3;
            this.reverseSimpleButton.Text = "反选";
            this.reverseSimpleButton.Click += new System.EventHandler(this.ReverseSimpleButtonClick);
            // 
            // expandSimpleButton
            // 
            this.expandSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.expandSimpleButton.Location = new System.Drawing.Point(304, 59);
            this.expandSimpleButton.Name = "expandSimpleButton";
            this.expandSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.expandSimpleButton.TabIndex = 4;
            this.expandSimpleButton.Text = "全部展开";
            this.expandSimpleButton.Click += new System.EventHandler(this.ExpandSimpleButtonClick);
            // 
            // shrinkSimpleButton
            // 
            this.shrinkSimpleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.shrinkSimpleButton.Location = new System.Drawing.Point(304, 88);
            this.shrinkSimpleButton.Name = "shrinkSimpleButton";
            this.shrinkSimpleButton.Size = new System.Drawing.Size(75, 23);
            this.shrinkSimpleButton.TabIndex = 5;
            this.shrinkSimpleButton.Text = "全部收起";
            this.shrinkSimpleButton.Click += new System.EventHandler(this.ShrinkSimpleButtonClick);
            // 
            // EngineListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.shrinkSimpleButton);
            this.Controls.Add(this.expandSimpleButton);
            this.Controls.Add(this.reverseSimpleButton);
            this.Controls.Add(this.selectAllSimpleButton);
            this.Controls.Add(this.configSimpleButton);
            this.Controls.Add(this.engineTreeList);
            this.Name = "EngineListControl";
            this.Size = new System.Drawing.Size(382, 281);
            this.Load += new System.EventHandler(this.EngineListControlLoad);
            ((System.ComponentModel.ISupportInitialize)(this.engineTreeList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList engineTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn nameColumn;
        private DevExpress.XtraEditors.SimpleButton configSimpleButton;
        private DevExpress.XtraEditors.SimpleButton selectAllSimpleButton;
        private DevExpress.XtraEditors.SimpleButton reverseSimpleButton;
        private DevExpress.XtraEditors.SimpleButton expandSimpleButton;
        private DevExpress.XtraEditors.SimpleButton shrinkSimpleButton;
        private System.Windows.Forms.ImageList imageList1;
    }
}
