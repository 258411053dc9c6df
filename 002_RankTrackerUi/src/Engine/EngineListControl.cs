/*
 * Shows engines as a two-level checkable tree: root nodes are areas, and child nodes carry an
 * IEngine in their Tag. InitEngineList rebuilds the tree from an engine list and checks engines
 * whose ids appear in ConfigStore.WorkEngines. Checking an engine recomputes its area's tri-state.
 * Checking or unchecking an area pushes that state to its engines. The buttons and double-click
 * change engine checks and then recompute every area, and CheckedEngines reads the result back.
 * The config button edits the selected engine in a dialog and saves its config to the ConfigStore
 * held here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using RankTracker.Ui.Datas;
using System.Windows.Forms;
using X.CommLib.Office;

namespace RankTracker.Ui.Engine {
    public partial class EngineListControl : XtraUserControl {

        public EngineListControl() {
            this.InitializeComponent();
        }

        /// <summary>
        /// 当前选中的引擎
        /// </summary>
        public IEngine[] CheckedEngines {
            get {
                // Engine nodes are gathered at any depth, in tree order. Area nodes are excluded
                // because their Tag is not an IEngine.
                var selectedNodes = Array.FindAll(GetEngineNodes(), node =>
                    node.Checked
                );

                var engines = Array.ConvertAll(selectedNodes, node =>
                    node.Tag as IEngine
                );

                return Array.FindAll(engines, engine =>
                    engine != null
                );
            }
        }

        /// <summary>
        /// 当前配置信息
        /// </summary>
        public ConfigStore ConfigStore { get; set; }


        private void EngineListControlLoad(object sender, EventArgs e) {

        }

        /// <summary>
        /// 针对指定的引擎进行分组
        /// </summary>
        /// <param name="engines"></param>
        /// <returns></returns>
        private IDictionary<string, List<IEngine>> GroupEngines(IEnumerable<IEngine> engines) {
            // Buckets engines by Area. For example, areas A, B, A give A → [e1, e3] and B → [e2].
            // A blank area goes under a fixed placeholder key.
            var areaEngines = new Dictionary<string, List<IEngine>>();
            if (engines == null) {
                return areaEngines;
            }
            foreach (IEngine engine in engines) {
                string area = engine.Area;
                if (string.IsNullOrWhiteSpace(area)) {
                    area = "未知区域";
                }
                if (!areaEngines.ContainsKey(area)) {
                    areaEngines.Add(area, new List<IEngine>());
                }
                areaEngines[area].Add(engine);
            }
            return areaEngines;
        }

        /// <summary>
        /// 得到目前选择的节点
        /// </summary>
        /// <returns></returns>
        private TreeListNode GetSelectedNode() {
            // Returns the first non-null node in the selection, or null when nothing is selected.
            var treeListMultiSelection = this.engineTreeList.Selection;
            if (treeListMultiSelection.Count <= 0) {
                return null;
            }
            foreach (TreeListNode selectedNode in treeListMultiSelection) {
                if (selectedNode != null) {
                    return selectedNode;
                }
            }
            return null;
        }

        /// <summary>
        /// 得到当前选中的引擎
        /// </summary>
        /// <returns></returns>
        private IEngine GetSelectedEngine() {
            var selectedNode = GetSelectedNode();
            if (selectedNode != null) {
                return selectedNode.Tag as IEngine;
            }
            return null;
        }

        private void EngineTreeListFocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e) {
            // Area nodes have no engine in their Tag, so selecting one disables the config button.
            configSimpleButton.Enabled = GetSelectedEngine() != null;
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private void SelectAllSimpleButtonClick(object sender, EventArgs e) {
            var engineNodes = GetEngineNodes();
            Array.ForEach(engineNodes, node => {
                node.Checked = true;
            });
            // Setting Checked in code is followed by an explicit recompute, so area nodes reflect
            // the new engine states.
            UpdateAllAreaNodeCheckState();
        }

        /// <summary>
        /// 得到指定节点下的所有引擎节点
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private TreeListNode[] GetEngineNodes(TreeListNodes nodes = null) {
            // A null argument starts from the root nodes. The method recurses depth-first and
            // returns every node whose Tag is an IEngine.
            if (nodes == null) {
                nodes = this.engineTreeList.Nodes;
            }

            List<TreeListNode> engineNodes = new List<TreeListNode>();
            foreach (TreeListNode node in nodes) {
                if (IsEngineNode(node)) {
                    engineNodes.Add(node);
                }
                engineNodes.AddRange(GetEngineNodes(node.Nodes));
            }
            return engineNodes.ToArray();
        }

        /// <summary>
        /// 指示当前节点是否是一个引擎节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool IsEngineNode(TreeListNode node) {
            // A node counts as an engine node exactly when its Tag is an IEngine. InitEngineList
            // leaves area nodes without a Tag.
            if (node == null) {
                return false;
            }
            if (node.Tag is IEngine) {
                return true;
            }
            return false;
        }

        private void ReverseSimpleButtonClick(object sender, EventArgs e) {
            var engineNodes = GetEngineNodes();
            Array.ForEach(engineNodes, node => {
                node.Checked = !node.Checked;
            });
            UpdateAllAreaNodeCheckState();
        }

        /// <summary>
        /// 更新所有区域节点的状态
        /// </summary>
        private void UpdateAllAreaNodeCheckState() {
            var areaNodes = GetAllAreaNodes();
            Array.ForEach(areaNodes, UpdateAreaNodeCheckState);
        }

        /// <summary>
        /// 取得所有的区域节点
        /// </summary>
        /// <returns></returns>
        private TreeListNode[] GetAllAreaNodes() {
            // Only root-level nodes are treated as areas.
            return engineTreeList.Nodes.ToArray();
        }

        /// <summary>
        /// 选中一个引擎后
        /// </summary>
        private void EngineTreeListAfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e) {
            if (e.Node == null) {
                return;
            }
            // An engine-node change updates its parent area. An area-node change copies Checked or
            // Unchecked to its engines, and Indeterminate leaves them as they are.
            if (IsEngineNode(e.Node)) {
                // 更新父节点
                var parentNode = e.Node.ParentNode;
                UpdateAreaNodeCheckState(parentNode);
            } else {
                // 同步所有引擎状态
                var engineNodes = GetEngineNodes(e.Node.Nodes);
                switch (e.Node.CheckState) {
                    case CheckState.Unchecked: {
                            Array.ForEach(engineNodes, node => {
                                node.Checked = false;
                            });
                            break;
                        }
                    case CheckState.Checked: {
                            Array.ForEach(engineNodes, node => {
                                node.Checked = true;
                            });
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 更新区域节点的状态
        /// </summary>
        /// <param name="areaNode"></param>
        private void UpdateAreaNodeCheckState(TreeListNode areaNode) {
            // Tri-state rule: with 3 engines and 1 checked, the area becomes Indeterminate. With
            // no engines, TrueForAll is true, so the area becomes Checked.
            var engineNodes = GetEngineNodes(areaNode.Nodes);
            if (Array.TrueForAll(engineNodes, node => node.Checked)) {
                areaNode.CheckState = CheckState.Checked;
            } else if (Array.TrueForAll(engineNodes, node => !node.Checked)) {
                areaNode.CheckState = CheckState.Unchecked;
            } else {
                areaNode.CheckState = CheckState.Indeterminate;
            }
        }

        private void ExpandSimpleButtonClick(object sender, EventArgs e) {
            this.engineTreeList.ExpandAll();
        }

        private void ShrinkSimpleButtonClick(object sender, EventArgs e) {
            this.engineTreeList.CollapseAll();
        }

        private void EngineTreeListDoubleClick(object sender, EventArgs e) {
            var selectedNode = GetSelectedNode();
            // Double-clicking an area node does nothing. Double-clicking an engine toggles it.
            if (!IsEngineNode(selectedNode)) {
                return;
            }
            selectedNode.Checked = !selectedNode.Checked;
            UpdateAllAreaNodeCheckState();

        }

        private void ConfigSimpleButtonClick(object sender, EventArgs e) {
            var engine = GetSelectedEngine();
            if (engine == null) {
                return;
            }
            using EngineConfigForm engineConfigForm = new EngineConfigForm();
            engineConfigForm.Setup(engine);
            // Cancel leaves the stored config untouched.
            if (engineConfigForm.ShowDialog() != DialogResult.OK) {
                return;
            }
            var configStore = this.ConfigStore;
            if (configStore == null) {
                // Reached only after the dialog returns OK, so ConfigStore must be set, normally
                // by InitEngineList, before editing.
                throw new ArgumentException("未设置引擎参数存储器， 无法保存引擎参数");
            }

            // Saves whatever GetConfig returns after the dialog, under the engine's id.
            var engineConfig = engine.GetConfig();
            configStore.SaveEngineConfig(engine.EngineId, engineConfig);

        }

        /// <summary>
        /// 初始化引擎列表
        /// </summary>
        /// <param name="engines"></param>
        /// <param name="configStore"></param>
        public void InitEngineList(IEngine[] engines, ConfigStore configStore) {
            ConfigStore = configStore;
            HashSet<string> workEngines = GetCheckedEngineIds(configStore);
            var areaEngines = GroupEngines(engines);
            var treeList = this.engineTreeList;
            var images = imageList1.Images;
            // Clearing removes any existing nodes, including design-time ones. Clearing the images
            // restarts icon indices at 0.
            treeList.Nodes.Clear();
            images.Clear();
            foreach (var areaEngine in areaEngines) {
                // AppendNode with a null parent creates a root area node. The label goes into the
                // "name" field shown by the single column.
                TreeListNode areaNode = treeList.AppendNode(null, null);
                areaNode.SetValue("name", areaEngine.Key);
                foreach (var engine in areaEngine.Value) {
                    TreeListNode engineNode = treeList.AppendNode(null, areaNode);
                    var engineId = engine.EngineId;
                    engineNode.SetValue("name", engine.EngineName);
                    engineNode.Tag = engine;
                    engineNode.Checked = workEngines.Contains(engineId);
                    var icon = engine.SmallIcon;
                    if (icon != null) {
                        images.Add(icon);
                        // The index is the position just added. For example, the third icon added
                        // gets index 2, and each engine adds its own entry even when icons repeat.
                        engineNode.StateImageIndex = images.Count - 1;
                    }
                }
            }
            // Area states are computed only after every engine check is set. Areas that are
            // Checked or Indeterminate are then expanded.
            UpdateAllAreaNodeCheckState();
            var areaNodes = GetAllAreaNodes();
            foreach (TreeListNode areaNode in areaNodes) {
                if (areaNode.CheckState != CheckState.Unchecked) {
                    areaNode.ExpandAll();
                }
            }

            // This one area is expanded even when none of its engines is checked.
            var chinaNode = areaNodes.FirstOrDefault(node => (node.GetValue("name") as string).Same("中国", true));
            if (chinaNode != null) {
                chinaNode.ExpandAll();
            }
        }

        /// <summary>
        /// 得到当前被启用的引擎
        /// </summary>
        /// <returns></returns>
        private HashSet<string> GetCheckedEngineIds(ConfigStore configStore) {
            // Same lookup set as EngineFactory.LoadWorkEngines, so the tree's initial checks match
            // the engines loaded for work.
            string[] workEngines = configStore.WorkEngines;
            return new HashSet<string>(workEngines);
        }
    }
}
