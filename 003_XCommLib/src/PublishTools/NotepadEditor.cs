/*
 * Shows or edits text through external programs. ShowAuthSoftInfo opens two fixed web addresses
 * with their default handler, then writes the message to <title>.txt on the desktop, overwriting
 * any existing file, and opens it. Edit writes the message to a temp file, blocks until Notepad
 * exits and returns the file's saved contents, so unsaved edits are lost.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// 调用记事本编辑文件
    /// </summary>
    public class NotepadEditor
    {
        /// <summary>
        /// 写入360应用商店与360金山应用合作平台地址
        /// 更加友好的提示合作商（www.360.cn）
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public void ShowAuthSoftInfo(string title, string message)
        {
            string[] webs = new[] { @"http://open.soft.360.cn/", @"http://rz.ijinshan.com/" };
            Array.ForEach(webs, delegate(string s)
            {
                Process.Start(s);
            });
            string path = (Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.Desktop), string.Format(@"{0}.txt", title)));
            File.WriteAllText(path, message);
            Process.Start(path);
        }

        public string Edit(string message)
        {
            // Null becomes empty text. The temp file is deleted in finally even when Notepad
            // cannot be started.
            message = message ?? string.Empty;
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, message);
                using Process process = Process.Start(@"Notepad.exe", path);
                if (null == process)
                {
                    throw new NotSupportedException(@"无法控制记事本");
                }
                process.WaitForExit();
                return File.ReadAllText(path);
            }
            finally
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
    }
}
