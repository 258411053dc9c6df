// Stand-in for Windows Notepad (Notepad.exe, started by the launcher of that name on the PATH):
// "Notepad.exe <file>" shows the file's text in a window for editing and writes it back to the
// file when the window closes.
using System;
using System.IO;
using System.Windows.Forms;

namespace Notepad
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var path = args.Length > 0 ? args[0] : null;
            var textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true };
            if (path != null && File.Exists(path))
            {
                textBox.Text = File.ReadAllText(path);
            }
            var form = new Form { Text = (path == null ? "无标题" : Path.GetFileName(path)) + " - 记事本", Width = 640, Height = 480 };
            form.Controls.Add(textBox);
            form.FormClosed += (sender, e) =>
            {
                if (path != null)
                {
                    File.WriteAllText(path, textBox.Text);
                }
            };
            Application.Run(form);
        }
    }
}
