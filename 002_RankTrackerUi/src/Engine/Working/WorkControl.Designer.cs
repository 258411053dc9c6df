namespace RankTracker.Ui.Engine.Working
{
    partial class WorkControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.mainGridControl = new DevExpress.XtraGrid.GridControl();
            this.mainRealTimeSource = new DevExpress.Data.RealTimeSource();
            this.workStatusBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.defaultGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colEngineName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.keywordCountColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPercent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colRemainTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMessage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.gridSplitContainer1 = new DevExpress.XtraGrid.GridSplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.workStatusBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSplitContainer1)).BeginInit();
            this.gridSplitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(30, 34);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(69, 17);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "数据查询中...";
            // 
            // mainGridControl
            // 
            this.mainGridControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.mainGridControl.DataSource = this.mainRealTimeSource;
            this.mainGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainGridControl.Location = new System.Drawing.Point(0, 0);
            this.mainGridControl.MainView = this.defaultGridView;
            this.mainGridControl.Name = "mainGridControl";
            this.mainGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgressBar1});
            this.mainGridControl.Size = new System.Drawing.Size(505, 415);
            this.mainGridControl.TabIndex = 1;
            this.mainGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.defaultGridView});
            // 
            // mainRealTimeSource
            // 
            this.mainRealTimeSource.DataSource = this.workStatusBindingSource;
            this.mainRealTimeSource.DisplayableProperties = "RemainTime;StateMessage;EngineId;EngineName;Percent;Message";
            this.mainRealTimeSource.UseWeakEventHandler = true;
            // 
            // workStatusBindingSource
            // 
            this.workStatusBindingSource.DataSource = typeof(RankTracker.Ui.Engine.Working.WorkControl.WorkStateItem);
            // 
            // defaultGridView
            // 
            this.defaultGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEngineName,
            this.keywordCountColumn,
            this.colPercent,
            this.colRemainTime,
            this.colMessage});
            this.defaultGridView.GridControl = this.mainGridControl;
            this.defaultGridView.Name = "defaultGridView";
            this.defaultGridView.OptionsBehavior.Editable = false;
            this.defaultGridView.OptionsCustomization.AllowFilter = false;
            this.defaultGridView.OptionsFilter.AllowFilterEditor = false;
            this.defaultGridView.OptionsFilter.AllowFilterIncrementalSearch = false;
            this.defaultGridView.OptionsHint.ShowCellHints = false;
            this.defaultGridView.OptionsMenu.EnableColumnMenu = false;
            this.defaultGridView.OptionsView.ShowGroupPanel = false;
            this.defaultGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.DefaultGridViewCustomColumnDisplayText);
            // 
            // colEngineName
            // 
            this.colEngineName.Caption = "工作引擎";
            this.colEngineName.FieldName = "EngineName";
            this.colEngineName.Name = "colEngineName";
            this.colEngineName.OptionsColumn.ReadOnly = true;
            this.colEngineName.Visible = true;
            this.colEngineName.VisibleIndex = 0;
            this.colEngineName.Width = 51;
            // 
            // keywordCountColumn
            // 
            this.keywordCountColumn.Caption = "总数";
            this.keywordCountColumn.FieldName = "StateMessage";
            this.keywordCountColumn.Name = "keywordCountColumn";
            this.keywordCountColumn.OptionsColumn.FixedWidth = true;
            this.keywordCountColumn.Visible = true;
            this.keywordCountColumn.VisibleIndex = 1;
            // 
            // colPercent
            // 
            this.colPercent.Caption = "进度";
            this.colPercent.ColumnEdit = this.repositoryItemProgressBar1;
            this.colPercent.FieldName = "Percent";
            this.colPercent.Name = "colPercent";
            this.colPercent.OptionsColumn.FixedWidth = true;
            this.colPercent.OptionsColumn.ReadOnly = true;
            this.colPercent.Visible = true;
            this.colPercent.VisibleIndex = 2;
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            this.repositoryItemProgressBar1.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.RepositoryItemProgressBarCustomDisplayText);
            // 
            // colRemainTime
            // 
            this.colRemainTime.Caption = "剩余时间";
            this.colRemainTime.FieldName = "RemainTime";
            this.colRemainTime.Name = "colRemainTime";
            this.colRemainTime.Visible = true;
            this.colRemainTime.VisibleIndex = 3;
            this.colRemainTime.Width = 80;
            // 
            // colMessage
            // 
            this.colMessage.Caption = "工作日志";
            this.colMessage.FieldName = "Message";
            this.colMessage.Name = "colMessage";
            this.colMessage.OptionsColumn.ReadOnly = true;
            this.colMessage.Visible = true;
            this.colMessage.VisibleIndex = 4;
            this.colMessage.Width = 206;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerDoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerRunWorkerCompleted);
            // 
            // gridSplitContainer1
            // 
            this.gridSplitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridSplitContainer1.Grid = this.mainGridControl;
            this.gridSplitContainer1.Location = new System.Drawing.Point(42, 65);
            this.gridSplitContainer1.Name = "gridSplitContainer1";
            this.gridSplitContainer1.Panel1.Controls.Add(this.mainGridControl);
            this.gridSplitContainer1.Size = new System.Drawing.Size(505, 415);
            this.gridSplitContainer1.TabIndex = 1;
            // 
            // WorkControl
            // 
            this.Appearance.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridSplitContainer1);
            this.Controls.Add(this.labelControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "WorkControl";
            this.Size = new System.Drawing.Size(582, 514);
            this.Load += new System.EventHandler(this.WorkControlLoad);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.workStatusBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSplitContainer1)).EndInit();
            this.gridSplitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.GridControl mainGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView defaultGridView;
        private DevExpress.Data.RealTimeSource mainRealTimeSource;
        private System.Windows.Forms.BindingSource workStatusBindingSource;
        private DevExpress.XtraGrid.Columns.GridColumn colEngineName;
        private DevExpress.XtraGrid.Columns.GridColumn colPercent;
        private DevExpress.XtraGrid.Columns.GridColumn colMessage;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private DevExpress.XtraGrid.GridSplitContainer gridSplitContainer1;
        private DevExpress.XtraGrid.Columns.GridColumn keywordCountColumn;
        private DevExpress.XtraGrid.Columns.GridColumn colRemainTime;
    }
}
