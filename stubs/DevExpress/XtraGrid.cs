// Stand-in for DevExpress WinForms (DevExpress.XtraGrid): GridControl shows the rows of its data
// source through a GridView's columns, on a System.Windows.Forms.DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Custom }

    /// <summary>
    /// Grid bound to a list (a BindingSource, or an IListSource such as RealTimeSource). Rows follow
    /// the list's changes and the BindingSource's current row; a header click sorts by that column.
    /// </summary>
    public class GridControl : DataGridView, ISupportInitialize
    {
        /// <summary>Row handle that points at no row.</summary>
        public const int InvalidRowHandle = int.MinValue;

        private object dataSource;
        private BaseView mainView;
        private IList list;
        private PropertyDescriptorCollection properties;
        private int[] order;
        private GridColumn sortColumn;
        private ColumnSortOrder sortOrder;
        private bool initializing;
        private bool syncing;

        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            // The grid stays read-only whatever OptionsBehavior.Editable or a column's
            // OptionsColumn.ReadOnly says; in DevExpress cells can be edited while Editable is
            // true.
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersVisible = false;
            BackgroundColor = SystemColors.Window;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        public new object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null) value.GridControl = this;
                RebuildColumns();
            }
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

        private GridView View => mainView as GridView;

        private BindingSource BindingSource => dataSource as BindingSource;

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            Bind();
        }

        private void Bind()
        {
            if (initializing) return;
            if (list is IBindingList oldList) oldList.ListChanged -= ListChanged;
            if (BindingSource != null) BindingSource.PositionChanged -= PositionChanged;
            list = dataSource is IListSource source ? source.GetList() : dataSource as IList;
            if (list is IBindingList newList) newList.ListChanged += ListChanged;
            if (BindingSource != null) BindingSource.PositionChanged += PositionChanged;
            RebuildColumns();
        }

        /// <summary>Makes the grid's columns from the view's visible columns, in VisibleIndex order.</summary>
        internal void RebuildColumns()
        {
            if (initializing) return;
            syncing = true;
            Rows.Clear();
            Columns.Clear();
            syncing = false;
            var view = View;
            if (view == null) return;
            var visible = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToList();
            if (!visible.Contains(sortColumn)) sortColumn = null;
            foreach (var column in visible)
            {
                var gridColumn = column.ColumnEdit is RepositoryItemProgressBar
                    ? new DataGridViewColumn(new ProgressBarCell())
                    : new DataGridViewTextBoxColumn();
                gridColumn.Name = column.Name ?? column.FieldName;
                gridColumn.HeaderText = string.IsNullOrEmpty(column.Caption) ? column.FieldName : column.Caption;
                gridColumn.Tag = column;
                gridColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                gridColumn.MinimumWidth = 20;
                gridColumn.FillWeight = Math.Max(1, column.Width);
                gridColumn.Width = column.Width;
                if (column.OptionsColumn.FixedWidth) gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                // Only Left freezes a column; a Right column scrolls with the rest here, where
                // DevExpress pins it to the right edge.
                gridColumn.Frozen = column.Fixed == FixedStyle.Left;
                Columns.Add(gridColumn);
                if (column == sortColumn) gridColumn.HeaderCell.SortGlyphDirection = SortGlyph;
            }
            Reload();
        }

        /// <summary>Fills every row again from the list, keeping the sort.</summary>
        private void Reload()
        {
            if (initializing) return;
            syncing = true;
            try
            {
                properties = list is ITypedList typed ? typed.GetItemProperties(null)
                    : list != null ? ListBindingHelper.GetListItemProperties(list) : null;
                var count = list == null || Columns.Count == 0 ? 0 : list.Count;
                order = sortColumn == null ? null : SortedOrder(count);
                if (Rows.Count > count)
                {
                    Rows.Clear();
                }
                if (Rows.Count < count) Rows.Add(count - Rows.Count);
                for (var row = 0; row < count; row++) FillRow(row);
            }
            finally
            {
                syncing = false;
            }
            PositionChanged(this, EventArgs.Empty);
        }

        private int ListIndex(int row) => order == null ? row : order[row];

        private void FillRow(int row)
        {
            var cells = Rows[row].Cells;
            for (var i = 0; i < Columns.Count; i++)
                cells[i].Value = GetValue(ListIndex(row), (GridColumn)Columns[i].Tag);
        }

        private object GetValue(int listIndex, GridColumn column)
        {
            var property = properties?.Find(column.FieldName, true);
            if (property == null || listIndex < 0 || listIndex >= list.Count) return null;
            return property.GetValue(list[listIndex]);
        }

        private void ListChanged(object sender, ListChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ListChanged(sender, e)));
                return;
            }
            if (order == null && Columns.Count > 0 && list != null && e.NewIndex >= 0)
            {
                syncing = true;
                try
                {
                    switch (e.ListChangedType)
                    {
                        case ListChangedType.ItemChanged when e.NewIndex < Rows.Count:
                            FillRow(e.NewIndex);
                            return;
                        case ListChangedType.ItemAdded when e.NewIndex <= Rows.Count && Rows.Count + 1 == list.Count:
                            Rows.Insert(e.NewIndex, 1);
                            FillRow(e.NewIndex);
                            return;
                        case ListChangedType.ItemDeleted when e.NewIndex < Rows.Count && Rows.Count - 1 == list.Count:
                            Rows.RemoveAt(e.NewIndex);
                            return;
                    }
                }
                finally
                {
                    syncing = false;
                }
            }
            Reload();
        }

        /// <summary>Moves the focused row to the BindingSource's current row.</summary>
        private void PositionChanged(object sender, EventArgs e)
        {
            var bindingSource = BindingSource;
            if (syncing || bindingSource == null || bindingSource.Position < 0) return;
            var row = order == null ? bindingSource.Position : Array.IndexOf(order, bindingSource.Position);
            if (row >= 0 && row < Rows.Count && (CurrentCell == null || CurrentCell.RowIndex != row)) FocusRow(row);
        }

        /// <summary>Keeps the focused row (or none) when the grid joins a form, where Windows Forms moves to the first cell.</summary>
        protected override void OnBindingContextChanged(EventArgs e)
        {
            var focused = FocusedRow;
            syncing = true;
            try
            {
                base.OnBindingContextChanged(e);
            }
            finally
            {
                syncing = false;
            }
            if (FocusedRow != focused) FocusedRow = focused;
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            var bindingSource = BindingSource;
            if (syncing || bindingSource == null || CurrentCell == null) return;
            syncing = true;
            try
            {
                bindingSource.Position = ListIndex(CurrentCell.RowIndex);
            }
            finally
            {
                syncing = false;
            }
        }

        internal int FocusedRow
        {
            get { return CurrentCell == null ? InvalidRowHandle : CurrentCell.RowIndex; }
            set
            {
                if (value >= 0 && value < Rows.Count)
                {
                    FocusRow(value);
                    return;
                }
                syncing = true;
                try
                {
                    CurrentCell = null;
                    ClearSelection();
                }
                finally
                {
                    syncing = false;
                }
            }
        }

        private void FocusRow(int row)
        {
            var column = Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
            if (column == null) return;
            CurrentCell = Rows[row].Cells[column.Index];
            Rows[row].Selected = true;
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
            var column = (GridColumn)Columns[e.ColumnIndex].Tag;
            sortOrder = column == sortColumn && sortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            sortColumn = column;
            foreach (DataGridViewColumn gridColumn in Columns)
                gridColumn.HeaderCell.SortGlyphDirection = gridColumn.Index == e.ColumnIndex ? SortGlyph : SortOrder.None;
            var focused = CurrentCell == null ? -1 : ListIndex(CurrentCell.RowIndex);
            Reload();
            if (focused >= 0) FocusRow(Array.IndexOf(order, focused));
            else FocusedRow = InvalidRowHandle;
        }

        private SortOrder SortGlyph => sortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.Ascending;

        /// <summary>Row order for the sort column; a Custom column asks the view's CustomColumnSort.</summary>
        private int[] SortedOrder(int count)
        {
            var view = View;
            var column = sortColumn;
            var values = Enumerable.Range(0, count).Select(i => GetValue(i, column)).ToArray();
            var rows = Enumerable.Range(0, count).ToArray();
            Comparison<int> compare = (a, b) =>
            {
                int result;
                var args = column.SortMode == ColumnSortMode.Custom && view != null
                    ? view.RaiseCustomColumnSort(column, values[a], values[b], sortOrder) : null;
                if (args != null && args.Handled) result = args.Result;
                else result = CompareValues(values[a], values[b]);
                if (sortOrder == ColumnSortOrder.Descending) result = -result;
                return result != 0 ? result : a.CompareTo(b);
            };
            Array.Sort(rows, compare);
            return rows;
        }

        private static int CompareValues(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a.GetType() == b.GetType() && a is IComparable comparable) return comparable.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        /// <summary>Text of a cell: the column's format, the progress bar's text, then CustomColumnDisplayText.</summary>
        private string DisplayText(GridColumn column, object value)
        {
            var text = column.ColumnEdit is RepositoryItemProgressBar progressBar
                ? progressBar.GetDisplayText(value) : column.DisplayFormat.Format(value);
            return View == null ? text : View.RaiseCustomColumnDisplayText(column, value, text);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= Rows.Count) return;
            e.Value = DisplayText((GridColumn)Columns[e.ColumnIndex].Tag, e.Value);
            e.FormattingApplied = true;
        }

        internal bool HitRowCell(Point point)
        {
            return HitTest(point.X, point.Y).Type == DataGridViewHitTestType.Cell;
        }

        /// <summary>Copies the selected rows (the focused row if none) as tab-separated text with a caption line.</summary>
        internal void CopyRows()
        {
            var rows = SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToList();
            if (rows.Count == 0 && CurrentCell != null) rows.Add(CurrentCell.RowIndex);
            if (rows.Count == 0) return;
            var columns = Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var text = new StringBuilder();
            text.AppendLine(string.Join("\t", columns.Select(c => c.HeaderText)));
            foreach (var row in rows)
                text.AppendLine(string.Join("\t", columns.Select(c => DisplayText((GridColumn)c.Tag, Rows[row].Cells[c.Index].Value))));
            Clipboard.SetText(text.ToString());
        }

        /// <summary>Cell that draws its percentage value as a bar with the display text on it.</summary>
        private class ProgressBarCell : DataGridViewTextBoxCell
        {
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
                DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                    advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
                var percent = value == null || value is DBNull ? 0 : Math.Max(0, Math.Min(100, Convert.ToDouble(value)));
                var bar = Rectangle.Inflate(cellBounds, -3, -3);
                bar.Height -= 1;
                graphics.FillRectangle(Brushes.WhiteSmoke, bar);
                graphics.FillRectangle(Brushes.YellowGreen, bar.X, bar.Y, (int)(bar.Width * percent / 100), bar.Height);
                graphics.DrawRectangle(SystemPens.ControlDark, bar);
                TextRenderer.DrawText(graphics, Convert.ToString(formattedValue), cellStyle.Font, bar, Color.Black,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }

    /// <summary>Container of a grid that can be split into two views; the stand-in shows one.</summary>
    public class GridSplitContainer : Panel, ISupportInitialize
    {
        public GridSplitContainer()
        {
            Panel1 = new Panel { Dock = DockStyle.Fill };
            Controls.Add(Panel1);
        }

        public GridControl Grid { get; set; }

        public Panel Panel1 { get; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left, Right }

    public class GridColumn
    {
        private string fieldName = string.Empty;
        private string caption = string.Empty;
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;
        private RepositoryItem columnEdit;
        private FixedStyle fixedStyle;

        internal GridView View { get; set; }

        public string Name { get; set; }

        public string FieldName { get { return fieldName; } set { fieldName = value ?? string.Empty; Changed(); } }

        public string Caption { get { return caption; } set { caption = value ?? string.Empty; Changed(); } }

        public bool Visible { get { return visible; } set { visible = value; Changed(); } }

        public int VisibleIndex
        {
            get { return visible ? visibleIndex : -1; }
            set { visibleIndex = value; visible = value >= 0; Changed(); }
        }

        public int Width { get { return width; } set { width = value; Changed(); } }

        public FixedStyle Fixed { get { return fixedStyle; } set { fixedStyle = value; Changed(); } }

        public ColumnSortMode SortMode { get; set; }

        public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(); } }

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        private void Changed()
        {
            View?.ColumnsChanged();
        }
    }

    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool FixedWidth { get; set; }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (var column in columns) Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = view;
            view.ColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view.ColumnsChanged();
        }

        protected override void SetItem(int index, GridColumn item)
        {
            base.SetItem(index, item);
            item.View = view;
            view.ColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (var column in this) column.View = null;
            base.ClearItems();
            view.ColumnsChanged();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A view of a GridControl's data.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        public abstract BaseHitInfo CalcHitInfo(Point point);

        /// <summary>Copies the selected rows to the clipboard.</summary>
        public void CopyToClipboard()
        {
            GridControl?.CopyRows();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { GridControl?.RebuildColumns(); }
    }

    public class BaseHitInfo
    {
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public GridColumn Column { get; internal set; }
        public object Value1 { get; internal set; }
        public object Value2 { get; internal set; }
        public ColumnSortOrder SortOrder { get; internal set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; internal set; }
        public object Value { get; internal set; }
        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Table view: its columns decide what the GridControl shows.</summary>
    public class GridView : BaseView
    {
        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();
        public OptionsCustomization OptionsCustomization { get; } = new OptionsCustomization();
        public OptionsFilter OptionsFilter { get; } = new OptionsFilter();
        public OptionsHint OptionsHint { get; } = new OptionsHint();
        public OptionsMenu OptionsMenu { get; } = new OptionsMenu();
        public OptionsView OptionsView { get; } = new OptionsView();

        public event CustomColumnSortEventHandler CustomColumnSort;

        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        /// <summary>Row with the focus (GridControl.InvalidRowHandle when none).</summary>
        public int FocusedRowHandle
        {
            get { return GridControl == null ? GridControl.InvalidRowHandle : GridControl.FocusedRow; }
            set { if (GridControl != null) GridControl.FocusedRow = value; }
        }

        public override BaseHitInfo CalcHitInfo(Point point)
        {
            return new GridHitInfo { InRowCell = GridControl != null && GridControl.HitRowCell(point) };
        }

        internal void ColumnsChanged()
        {
            GridControl?.RebuildColumns();
        }

        internal CustomColumnSortEventArgs RaiseCustomColumnSort(GridColumn column, object value1, object value2, ColumnSortOrder sortOrder)
        {
            var args = new CustomColumnSortEventArgs { Column = column, Value1 = value1, Value2 = value2, SortOrder = sortOrder };
            CustomColumnSort?.Invoke(this, args);
            return args;
        }

        internal string RaiseCustomColumnDisplayText(GridColumn column, object value, string text)
        {
            if (CustomColumnDisplayText == null) return text;
            var args = new CustomColumnDisplayTextEventArgs { Column = column, Value = value, DisplayText = text };
            CustomColumnDisplayText(this, args);
            return args.DisplayText;
        }
    }

    public class OptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    /// <summary>
    /// The stub has no column filters, filter editor, incremental search or column menu, so these
    /// settings change nothing; DevExpress offers each while it is true.
    /// </summary>
    public class OptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
    }

    public class OptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowFilterIncrementalSearch { get; set; } = true;
    }

    public class OptionsHint
    {
        public bool ShowCellHints { get; set; } = true;
    }

    public class OptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class OptionsView
    {
        /// <summary>
        /// No group panel is ever drawn here; DevExpress shows one above the column headers while
        /// this is true.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo : BaseHitInfo
    {
        public bool InRowCell { get; internal set; }
    }
}
