using RankTracker.Ui.Datas;

namespace RankTracker.Ui.Main.RankList
{
    public partial class MyRankControl : SubControl
    {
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
            this.components = new System.ComponentModel.Container();
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.mainGridControl = new DevExpress.XtraGrid.GridControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.summaryRankDataTableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.rankDataSet = new RankTracker.Ui.RankDataSet();
            this.mainGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colKeyWord = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEngine1Rank = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEngine2Rank = new DevExpress.XtraGrid.Columns.GridColumn();
            this.detailGridControl = new DevExpress.XtraGrid.GridControl();
            this.detailcontextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.rankHistoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rankHistoryTableAdapter = new RankTracker.Ui.RankDataSetTableAdapters.rankHistoryTableAdapter();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.summaryRankDataTableBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rankDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rankHistoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            this.splitContainerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.splitContainerControl.Horizontal = false;
            this.splitContainerControl.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl.Name = "splitContainerControl";
            this.splitContainerControl.Panel1.Controls.Add(this.mainGridControl);
            this.splitContainerControl.Panel1.Text = "Panel1";
            this.splitContainerControl.Panel2.Controls.Add(this.detailGridControl);
            this.splitContainerControl.Panel2.Text = "Panel2";
            this.splitContainerControl.Size = new System.Drawing.Size(1055, 610);
            this.splitContainerControl.SplitterPosition = 150;
            this.splitContainerControl.TabIndex = 0;
            this.splitContainerControl.Text = "splitContainerControl1";
            // 
            // mainGridControl
            // 
            this.mainGridControl.ContextMenuStrip = this.contextMenuStrip1;
            this.mainGridControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.mainGridControl.DataSource = this.summaryRankDataTableBindingSource;
            this.mainGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainGridControl.Location = new System.Drawing.Point(0, 0);
            this.mainGridControl.MainView = this.mainGridView;
            this.mainGridControl.Name = "mainGridControl";
            this.mainGridControl.Size = new System.Drawing.Size(1055, 455);
            this.mainGridControl.TabIndex = 3;
            this.mainGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.mainGridView});
            this.mainGridControl.Click += new System.EventHandler(this.MainGridControlClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // summaryRankDataTableBindingSource
            // 
            this.summaryRankDataTableBindingSource.DataMember = "SummaryRank";
            this.summaryRankDataTableBindingSource.DataSource = this.rankDataSet;
            this.summaryRankDataTableBindingSource.CurrentChanged += new System.EventHandler(this.SummaryRankDataTableBindingSourceCurrentChanged);
            // 
            // rankDataSet
            // 
            this.rankDataSet.DataSetName = "RankDataSet";
            this.rankDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // mainGridView
            // 
            this.mainGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colKeyWord,
            this.colEngine1Rank,
            this.colEngine2Rank});
            this.mainGridView.GridControl = this.mainGridControl;
            this.mainGridView.Name = "mainGridView";
            this.mainGridView.OptionsBehavior.Editable = false;
            this.mainGridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.MainGridViewCustomColumnSort);
            // 
            // colKeyWord
            // 
            this.colKeyWord.FieldName = "KeyWord";
            this.colKeyWord.Name = "colKeyWord";
            this.colKeyWord.Visible = true;
            this.colKeyWord.VisibleIndex = 0;
            // 
            // colEngine1Rank
            // 
            this.colEngine1Rank.FieldName = "Engine1Rank";
            this.colEngine1Rank.Name = "colEngine1Rank";
            this.colEngine1Rank.Visible = true;
            this.colEngine1Rank.VisibleIndex = 1;
            // 
            // colEngine2Rank
            // 
            this.colEngine2Rank.FieldName = "Engine2Rank";
            this.colEngine2Rank.Name = "colEngine2Rank";
            this.colEngine2Rank.Visible = true;
            this.colEngine2Rank.VisibleIndex = 2;
            // 
            // detailGridControl
            // 
            this.detailGridControl.ContextMenuStrip = this.detailcontextMenuStrip2;
            this.detailGridControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.detailGridControl.DataSource = this.rankHistoryBindingSource;
            this.detailGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailGridControl.Location = new System.Drawing.Point(0, 0);
            this.detailGridControl.MainView = this.gridView1;
            this.detailGridControl.Name = "detailGridControl";
            this.detailGridControl.Size = new System.Drawing.Size(1055, 150);
            this.detailGridControl.TabIndex = 3;
            this.detailGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // detailcontextMenuStrip2
            // 
            this.detailcontextMenuStrip2.Name = "detailcontextMenuStrip2";
            this.detailcontextMenuStrip2.Size = new System.Drawing.Size(61, 4);
            // 
            // rankHistoryBindingSource
            // 
            this.rankHistoryBindingSource.DataMember = "rankHistory";
            this.rankHistoryBindingSource.DataSource = this.rankDataSet;
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn3,
            this.gridColumn2,
            this.gridColumn4,
            this.gridColumn7,
            this.gridColumn5,
            this.gridColumn6,
            this.gridColumn8});
            this.gridView1.GridControl = this.detailGridControl;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            // 
            // gridColumn1
            // 
            this.gridColumn1.FieldName = "engineId";
            this.gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "关键词";
            this.gridColumn3.FieldName = "keyword";
            this.gridColumn3.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 0;
            this.gridColumn3.Width = 120;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "引擎";
            this.gridColumn2.FieldName = "engineName";
            this.gridColumn2.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 120;
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "排名";
            this.gridColumn4.FieldName = "rankInfo";
            this.gridColumn4.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 2;
            this.gridColumn4.Width = 120;
            // 
            // gridColumn7
            // 
            this.gridColumn7.Caption = "URL";
            this.gridColumn7.FieldName = "url";
            this.gridColumn7.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn7.Name = "gridColumn7";
            this.gridColumn7.Visible = true;
            this.gridColumn7.VisibleIndex = 3;
            this.gridColumn7.Width = 200;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "域名";
            this.gridColumn5.FieldName = "host";
            this.gridColumn5.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 4;
            this.gridColumn5.Width = 220;
            // 
            // gridColumn6
            // 
            this.gridColumn6.Caption = "标题";
            this.gridColumn6.FieldName = "title";
            this.gridColumn6.Name = "gridColumn6";
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 5;
            this.gridColumn6.Width = 173;
            // 
            // gridColumn8
            // 
            this.gridColumn8.Caption = "查询日期";
            this.gridColumn8.DisplayFormat.FormatString = "d";
            this.gridColumn8.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.gridColumn8.FieldName = "date";
            this.gridColumn8.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
            this.gridColumn8.Name = "gridColumn8";
            this.gridColumn8.Visible = true;
            this.gridColumn8.VisibleIndex = 6;
            this.gridColumn8.Width = 80;
            // 
            // rankHistoryTableAdapter
            // 
            this.rankHistoryTableAdapter.ClearBeforeFill = true;
            // 
            // MyRankControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl);
            this.Name = "MyRankControl";
            this.Size = new System.Drawing.Size(1055, 610);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.summaryRankDataTableBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rankDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rankHistoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        protected DevExpress.XtraGrid.GridControl mainGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView mainGridView;
        protected DevExpress.XtraGrid.GridControl detailGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private System.Windows.Forms.BindingSource summaryRankDataTableBindingSource;
        private RankDataSet rankDataSet;
        private DevExpress.XtraGrid.Columns.GridColumn colKeyWord;
        private DevExpress.XtraGrid.Columns.GridColumn colEngine1Rank;
        private DevExpress.XtraGrid.Columns.GridColumn colEngine2Rank;
        private System.Windows.Forms.BindingSource rankHistoryBindingSource;
        private RankTracker.Ui.RankDataSetTableAdapters.rankHistoryTableAdapter rankHistoryTableAdapter;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ContextMenuStrip detailcontextMenuStrip2;
    }
}
