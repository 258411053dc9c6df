using System.Windows.Forms;

namespace X.CommLib.Ctrl.Forms
{
    /// <summary>
    /// 用来测试控件的窗口
    /// </summary>
    public class TestForm : Form
    {
        /// <summary>
        /// 把要测试的控件填满窗口
        /// </summary>
        public void AttachTestPanel(Control panel)
        {
            // Fill docking keeps the tested control sized with the form.
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
        }
    }
}
