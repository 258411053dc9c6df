using System;
using System.Drawing;
using System.Windows.Forms;

namespace X.CommLib.Ctrl.Forms
{
    /// <summary>
    /// 窗口和控件的扩展方法
    /// </summary>
    public static class FormExtensions
    {
        /// <summary>
        /// 把窗口带到最前面并激活
        /// </summary>
        public static void TopWindow(this Form form)
        {
            // TopMost is switched on and then restored, so the form jumps above other windows
            // without staying on top.
            var topMost = form.TopMost;
            form.TopMost = true;
            form.BringToFront();
            form.Activate();
            form.TopMost = topMost;
        }

        /// <summary>
        /// 按住窗口或其中的控件（按钮除外）可以拖动窗口
        /// </summary>
        public static void SetFormMoveWithControl(this Form form)
        {
            AttachMove(form, form);
        }

        private static void AttachMove(Form form, Control control)
        {
            // start holds the press point in the control's own coordinates. Moving the form by the
            // offset keeps the cursor over the same spot.
            var start = Point.Empty;
            control.MouseDown += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left) start = e.Location;
            };
            control.MouseMove += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left) form.Location += new Size(e.X - start.X, e.Y - start.Y);
            };
            foreach (Control child in control.Controls)
            {
                // Buttons and everything inside them are skipped so that clicks on them still
                // work.
                if (!(child is IButtonControl)) AttachMove(form, child);
            }
        }

        /// <summary>
        /// 允许把文件拖放到控件上，拖放的文件交给 dropFiles 处理
        /// </summary>
        public static void EnableDragFile(this Control control, Action<object, string[], DragEventArgs> dropFiles)
        {
            control.AllowDrop = true;
            control.DragEnter += (sender, e) =>
            {
                // Only file drops show the copy cursor. Any other data is refused.
                e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            };
            control.DragDrop += (sender, e) =>
            {
                var files = e.Data.GetData(DataFormats.FileDrop) as string[];
                // dropFiles is never called for a drop that carries no files.
                if (files != null && files.Length > 0) dropFiles(sender, files, e);
            };
        }
    }
}
