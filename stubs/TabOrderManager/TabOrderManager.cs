// Stands in for SMcMaster.TabOrderManager (outside code): sets the tab order of a container's
// controls from their positions on screen.
using System.Linq;
using System.Windows.Forms;

namespace SMcMaster
{
    public class TabOrderManager
    {
        public enum TabScheme
        {
            AcrossFirst
        }

        private readonly Control container;

        public TabOrderManager(Control container)
        {
            this.container = container;
        }

        /// <summary>
        /// AcrossFirst: row by row from the top, left to right within a row; nested containers
        /// are ordered the same way.
        /// </summary>
        public void SetTabOrder(TabScheme scheme)
        {
            var controls = this.container.Controls.Cast<Control>()
                .OrderBy(control => control.Top).ThenBy(control => control.Left).ToArray();
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].TabIndex = i;
                new TabOrderManager(controls[i]).SetTabOrder(scheme);
            }
        }
    }
}
