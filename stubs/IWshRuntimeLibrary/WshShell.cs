// Stand-in for the Windows Script Host Object Model (IWshRuntimeLibrary): WshShellClass makes
// shortcuts, whose properties Save writes to the shortcut file as "Name=Value" lines and a later
// CreateShortcut of that path reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string Arguments { get; set; }
        string Description { get; set; }
        string Hotkey { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public class WshShellClass
    {
        /// <summary>
        /// Any path is accepted in this stub, whereas the Windows Script Host throws unless the
        /// name ends in .lnk or .url.
        /// </summary>
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(Path.GetFullPath(PathLink));
        }
    }

    public class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
            WindowStyle = 1;
            if (!File.Exists(fullName))
            {
                return;
            }
            var values = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(fullName, Encoding.UTF8))
            {
                var at = line.IndexOf('=');
                if (at > 0)
                {
                    values[line.Substring(0, at)] = line.Substring(at + 1);
                }
            }
            string value;
            Arguments = values.TryGetValue("Arguments", out value) ? value : string.Empty;
            Description = values.TryGetValue("Description", out value) ? value : string.Empty;
            Hotkey = values.TryGetValue("Hotkey", out value) ? value : string.Empty;
            IconLocation = values.TryGetValue("IconLocation", out value) ? value : string.Empty;
            TargetPath = values.TryGetValue("TargetPath", out value) ? value : string.Empty;
            WorkingDirectory = values.TryGetValue("WorkingDirectory", out value) ? value : string.Empty;
            int style;
            if (values.TryGetValue("WindowStyle", out value) && int.TryParse(value, out style))
            {
                WindowStyle = style;
            }
        }

        public string FullName { get; }
        public string Arguments { get; set; }
        public string Description { get; set; }
        public string Hotkey { get; set; }
        public string IconLocation { get; set; }
        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            File.WriteAllLines(FullName, new[]
            {
                "Arguments=" + Arguments,
                "Description=" + Description,
                "Hotkey=" + Hotkey,
                "IconLocation=" + IconLocation,
                "TargetPath=" + TargetPath,
                "WindowStyle=" + WindowStyle,
                "WorkingDirectory=" + WorkingDirectory,
            }, Encoding.UTF8);
        }
    }

    public interface FileSystemObject
    {
        void CopyFile(string Source, string Destination, bool OverWriteFiles = true);
    }

    public class FileSystemObjectClass : FileSystemObject
    {
        /// <summary>
        /// Wildcards in Source are not expanded in this stub, unlike the Scripting runtime's
        /// CopyFile.
        /// </summary>
        public void CopyFile(string Source, string Destination, bool OverWriteFiles = true)
        {
            File.Copy(Source, Destination, OverWriteFiles);
        }
    }
}
