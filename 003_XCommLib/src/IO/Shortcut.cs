/*
 * Reads and writes Windows shortcut (.lnk) files through the Windows Script Host COM shortcut
 * object. Load copies the properties of an existing shortcut into this class's settable
 * properties. Save creates the target folder, writes those properties into a shortcut object for
 * the given path and saves it. A Load followed by Save() therefore rewrites the same file, because
 * Load also fills FullName.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Security.Permissions;
using IWshRuntimeLibrary;
using X.CommLib.Miscellaneous;

namespace X.CommLib.IO
{
    public class Shortcut
    {
        public Shortcut()
        {
            // Normal is set so that an unset style still saves as the value 1.
            WindowStyle = WindowStyles.Normal;
        }

        public string Arguments { get; set; }
        public string Description { get; set; }
        public string FullName { get; set; }
        public string Hotkey { get; set; }
        public string IconLocation { get; set; }
        public string TargetPath { get; set; }
        public WindowStyles WindowStyle { get; set; }
        public string WorkingDirectory { get; set; }

        public static Shortcut LoadFromFile(string filePath)
        {
            var shortcut = new Shortcut();
            shortcut.Load(filePath);
            
            return shortcut;
        }

        public void Load(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("文件不存在", filePath);
            }

            var shell = new WshShellClass();

            // CreateShortcut on an existing path returns an object filled from that file; the
            // check above makes a missing file fail before COM is reached.
            var shortCut = shell.CreateShortcut(filePath) as IWshShortcut;
            if (shortCut == null)
            {
                throw new ApplicationException("创建快捷方式对象时失败");
            }

            FullName = shortCut.FullName;
            Arguments = shortCut.Arguments;
            Description = shortCut.Description;
            Hotkey = shortCut.Hotkey;
            IconLocation = shortCut.IconLocation;
            TargetPath = shortCut.TargetPath;
            // The integer is cast without checks, so a style outside the three enum members is
            // kept as its raw number.
            WindowStyle = (WindowStyles) shortCut.WindowStyle;
            WorkingDirectory = shortCut.WorkingDirectory;
        }

        public void Save()
        {
            Save(FullName);
        }

        public void Save(string fullName)
        {
            string directoryName = Path.GetDirectoryName(fullName);
            // The folder is created only when the path has a folder part; CreateDirectory does
            // nothing when the folder already exists.
            if (!string.IsNullOrWhiteSpace(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            var shell = new WshShellClass();

            var shortCut = shell.CreateShortcut(fullName) as IWshShortcut;
            if (shortCut == null)
            {
                throw new ApplicationException("创建快捷方式对象时失败");
            }

            // Null properties are written as empty strings.
            shortCut.Arguments = Arguments ?? string.Empty;
            shortCut.Description = Description ?? string.Empty;
            shortCut.Hotkey = Hotkey ?? string.Empty;
            shortCut.IconLocation = IconLocation ?? string.Empty;
            shortCut.TargetPath = TargetPath ?? string.Empty;
            shortCut.WindowStyle = (int) WindowStyle;
            shortCut.WorkingDirectory = WorkingDirectory ?? string.Empty;
            shortCut.Save();
        }

        public override string ToString()
        {
            string s = ObjectDetailOutput.ToString(this);
            Contract.Ensures(s != null);
            return s;
        }

        /// <summary>
        /// Prints every shortcut found in one fixed folder.
        /// </summary>
        internal static void Test()
        {
            string fileDir = @"E:\Apps\X.Codes\BaiDu\LinkSubmitTool\Doc";
            string[] lnkFiles = Directory.GetFiles(fileDir, "*.lnk");
            foreach (var lnkFile in lnkFiles)
            {
                Shortcut shortcut = LoadFromFile(lnkFile);
                Console.WriteLine(shortcut);
                Console.WriteLine();
            }
        }

        /// <summary>
        /// These values are the integers stored in and read from the shortcut's WindowStyle.
        /// </summary>
        public enum WindowStyles
        {
            Normal = 1,
            Maximized = 2,
            Minimized = 7
        }
    }
}
