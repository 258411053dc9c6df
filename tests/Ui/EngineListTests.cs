using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using RankTracker.Ui.Engine;
using Xunit;

namespace Tests.Ui
{
    public class EngineListTests
    {
        static TreeListNode AreaNode(EngineListControl control, string area)
        {
            // The tree is a private field reached by reflection, so renaming engineTreeList breaks
            // these tests.
            var tree = (TreeList)typeof(EngineListControl).GetField("engineTreeList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
            return tree.Nodes.Cast<TreeListNode>().Single(node => (string)node.GetValue("name") == area);
        }

        static void Click(EngineListControl control, string handler)
        {
            // The button handlers are private and are called directly, with the control as sender
            // and empty event args.
            typeof(EngineListControl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { control, EventArgs.Empty });
        }

        [Fact]
        public void CheckStatesFollowSavedEnginesSelectAllAndReverse()
        {
            using (var s = new UiTestStores())
            {
                var engines = EngineFactory.LoadEngines(s.Config);
                // Only the first engine is saved as working, which drives the check states
                // asserted below.
                s.Config.WorkEngines = new[] { engines[0].EngineId };
                var control = new EngineListControl();

                control.InitEngineList(engines, s.Config);

                Assert.Equal(new[] { engines[0] }, control.CheckedEngines);
                // Only some of this area's engines are checked, so the area shows Indeterminate.
                Assert.Equal(CheckState.Indeterminate, AreaNode(control, "中国").CheckState);
                Assert.Equal(CheckState.Unchecked, AreaNode(control, "美国").CheckState);
                Click(control, "SelectAllSimpleButtonClick");
                Assert.Equal(engines.Length, control.CheckedEngines.Length);
                Assert.Equal(CheckState.Checked, AreaNode(control, "美国").CheckState);
                Click(control, "ReverseSimpleButtonClick");
                // Reversing after select-all leaves nothing checked, and the areas follow.
                Assert.Empty(control.CheckedEngines);
                Assert.Equal(CheckState.Unchecked, AreaNode(control, "中国").CheckState);
            }
        }
    }
}
