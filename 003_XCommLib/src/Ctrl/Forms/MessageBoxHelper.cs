using System;
using System.Text;
using System.Windows.Forms;

namespace X.CommLib.Ctrl.Forms
{
    /// <summary>
    /// 消息框帮助类
    /// </summary>
    public static class MessageBoxHelper
    {
        /// <summary>
        /// 自定义的消息框显示方法，为空时使用系统的 MessageBox
        /// </summary>
        public static Func<IWin32Window, string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> CustomerMessageBoxFunc;

        /// <summary>
        /// 显示消息框
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Copied to a local so that a concurrent change to the field cannot null it between
            // the check and the call.
            var func = CustomerMessageBoxFunc;
            if (func != null)
            {
                return func(owner, text, caption, buttons, icon);
            }
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        public static void ShowError(string text, string title, Exception error)
        {
            // Uses no owner window and leaves detail off.
            ShowError(null, text, title, error);
        }

        /// <summary>
        /// 显示错误信息，文本为空时显示标题；showDetail 为 true 时附加错误的详细内容
        /// </summary>
        public static void ShowError(IWin32Window owner, string text, string title, Exception error, bool showDetail = false)
        {
            // A null text falls back to the title. An empty string does not.
            var sb = new StringBuilder(text ?? title);
            if (error != null)
            {
                sb.AppendLine();
                sb.AppendLine();
                // Detail mode shows the full exception with its stack trace. Otherwise only
                // Message is shown.
                sb.Append(showDetail ? error.ToString() : error.Message);
            }
            Show(owner, sb.ToString(), title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
