// Stand-in for DevExpress WinForms (DevExpress.XtraTreeList): a tree of nodes with values per column
// and three-state check boxes, on System.Windows.Forms.TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Tree whose nodes carry one value per column; the first column's value is the node's text.
    /// The check boxes are drawn as state images so that a node can show Indeterminate; the
    /// StateImageList images are drawn beside the text (TreeView.ImageList).
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        private const int CheckBoxSize = 16;
        private readonly ImageList checkImages = new ImageList { ImageSize = new Size(CheckBoxSize, CheckBoxSize), ColorDepth = ColorDepth.Depth32Bit };
        private int nextNodeId;

        public TreeList()
        {
            Nodes = new TreeListNodes(base.Nodes);
            OptionsView = new TreeListOptionsView(this);
            HideSelection = false;
            foreach (var state in new[] { ButtonState.Normal, ButtonState.Checked })
                checkImages.Images.Add(DrawCheckBox(g => ControlPaint.DrawCheckBox(g, 1, 1, CheckBoxSize - 3, CheckBoxSize - 3, state | ButtonState.Flat)));
            checkImages.Images.Add(DrawCheckBox(g =>
            {
                ControlPaint.DrawCheckBox(g, 1, 1, CheckBoxSize - 3, CheckBoxSize - 3, ButtonState.Flat);
                g.FillRectangle(SystemBrushes.ControlText, 4, 4, CheckBoxSize - 8, CheckBoxSize - 8);
            }));
        }

        private static Image DrawCheckBox(Action<Graphics> draw)
        {
            var bitmap = new Bitmap(CheckBoxSize, CheckBoxSize);
            using (var graphics = Graphics.FromImage(bitmap)) draw(graphics);
            return bitmap;
        }

        public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();

        public new TreeListNodes Nodes { get; }

        public Rectangle CustomizationFormBounds { get; set; }

        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();

        public TreeListOptionsView OptionsView { get; }

        /// <summary>Images a node shows by its StateImageIndex.</summary>
        public ImageList StateImageList
        {
            get { return ImageList; }
            set { ImageList = value; }
        }

        /// <summary>Nodes the user has selected (the focused node).</summary>
        public TreeListMultiSelection Selection => new TreeListMultiSelection(SelectedNode as TreeListNode);

        /// <summary>Occurs after the user changes a node's check state.</summary>
        public event NodeEventHandler AfterCheckNode;

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        internal void UpdateCheckBoxes()
        {
            StateImageList_Apply();
        }

        private void StateImageList_Apply()
        {
            base.StateImageList = OptionsView.ShowCheckBoxes ? checkImages : null;
        }

        internal TreeListColumn TextColumn => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault() ?? Columns.FirstOrDefault();

        internal TreeListColumn FindColumn(object column)
        {
            if (column is TreeListColumn treeListColumn) return treeListColumn;
            if (column is int index) return index >= 0 && index < Columns.Count ? Columns[index] : null;
            return Columns.FirstOrDefault(c => string.Equals(c.FieldName, column as string, StringComparison.OrdinalIgnoreCase));
        }

        public void BeginUnboundLoad()
        {
            BeginUpdate();
        }

        public void EndUnboundLoad()
        {
            EndUpdate();
        }

        /// <summary>Adds a node under the node with that Id (-1: at the root); nodeData holds a value per column.</summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            return AppendNode(nodeData, parentNodeId < 0 ? null : FindNode(Nodes, parentNodeId));
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            var node = new TreeListNode(this, nextNodeId++);
            if (nodeData is object[] values)
            {
                for (var i = 0; i < values.Length && i < Columns.Count; i++) node.SetValue(Columns[i], values[i]);
            }
            (parentNode == null ? base.Nodes : parentNode.BaseNodes).Add(node);
            return node;
        }

        private static TreeListNode FindNode(TreeListNodes nodes, int id)
        {
            foreach (TreeListNode node in nodes)
            {
                if (node.Id == id) return node;
                var found = FindNode(node.Nodes, id);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>A click on a node's check box switches it between checked and unchecked.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var node = GetNodeAt(e.Location) as TreeListNode;
            if (node == null || !OptionsView.ShowCheckBoxes || e.Button != MouseButtons.Left) return;
            var imageWidth = ImageList == null ? 0 : ImageList.ImageSize.Width + 3;
            var boxRight = node.Bounds.Left - imageWidth;
            if (e.X >= boxRight - CheckBoxSize - 6 && e.X < boxRight) ToggleCheck(node);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedNode is TreeListNode node && OptionsView.ShowCheckBoxes)
            {
                ToggleCheck(node);
                e.Handled = true;
            }
        }

        private void ToggleCheck(TreeListNode node)
        {
            node.CheckState = node.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(null, e.Node as TreeListNode));
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { StateImageList_Apply(); }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool PopulateServiceColumns { get; set; }
    }

    public class TreeListOptionsView
    {
        private readonly TreeList owner;
        private bool showCheckBoxes;

        internal TreeListOptionsView(TreeList owner)
        {
            this.owner = owner;
        }

        public bool ShowCheckBoxes
        {
            get { return showCheckBoxes; }
            set { showCheckBoxes = value; owner.UpdateCheckBoxes(); }
        }

        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
    }

    public class TreeListMultiSelection : ReadOnlyCollection<TreeListNode>
    {
        internal TreeListMultiSelection(TreeListNode node)
            : base(node == null ? new TreeListNode[0] : new[] { node })
        {
        }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
            : base(node)
        {
            OldNode = oldNode;
        }

        public TreeListNode OldNode { get; }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public int MinWidth { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>Node of a TreeList: a value per column, a three-state check and a state image.</summary>
    public class TreeListNode : TreeNode
    {
        private readonly TreeList treeList;
        private readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
        private CheckState checkState;

        internal TreeListNode(TreeList treeList, int id)
        {
            this.treeList = treeList;
            Id = id;
            Nodes = new TreeListNodes(base.Nodes);
            base.StateImageIndex = 0;
            base.ImageIndex = base.SelectedImageIndex = int.MaxValue;
        }

        public int Id { get; }

        internal TreeNodeCollection BaseNodes => base.Nodes;

        public new TreeListNodes Nodes { get; }

        public TreeListNode ParentNode => Parent as TreeListNode;

        public new bool Checked
        {
            get { return checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set { checkState = value; base.StateImageIndex = (int)value; }
        }

        /// <summary>Index of the node's image in the TreeList's StateImageList (-1: none).</summary>
        public new int StateImageIndex
        {
            get { return ImageIndex == int.MaxValue ? -1 : ImageIndex; }
            set { ImageIndex = SelectedImageIndex = value < 0 ? int.MaxValue : value; }
        }

        public object GetValue(object column)
        {
            var key = treeList.FindColumn(column);
            object value;
            return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        public void SetValue(object column, object value)
        {
            var key = treeList.FindColumn(column);
            if (key == null) return;
            values[key] = value;
            if (key == treeList.TextColumn) Text = Convert.ToString(value);
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly TreeNodeCollection nodes;

        internal TreeListNodes(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        public int Count => nodes.Count;

        public TreeListNode this[int index] => (TreeListNode)nodes[index];

        public void Clear()
        {
            nodes.Clear();
        }

        public TreeListNode[] ToArray()
        {
            return this.ToList().ToArray();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return nodes.Cast<TreeListNode>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
