using System;
using X.CommLib.IO;
using System.IO;
using X.CommLib.Office;
using X.CommLib.VisualStudioTools;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// Helpers that repoint .lnk shortcuts aimed at cscs.exe so they go through the CSSCRIPT_DIR
    /// environment variable.
    /// </summary>
    public static class CsScriptHelper
    {
        public static void UpdateCurrentSlutionShortcut()
        {
            var solDir = SolutionFileHelper.GetCurrentSolutionDirectory();
            UpdateShortcutFromDirectory(solDir);
        }

        public static void UpdateShortcutFromDirectory(string directory)
        {
            var envCsHome = "CSSCRIPT_DIR";
            var csHome = Environment.GetEnvironmentVariable(envCsHome);
            // The variable must be set here even though only its name goes into the path, so a
            // shortcut is never repointed to a folder that cannot resolve.
            if (string.IsNullOrWhiteSpace(csHome))
            {
                throw new ArgumentException($"未找到定义:{envCsHome}");
            }
            // The %CSSCRIPT_DIR% form is kept unexpanded, so the shortcut still works after the
            // script engine moves.
            var targetPath =  Path.Combine($"%{envCsHome}%", "cscs.exe");

            // Subfolders are searched too; every shortcut whose target file name is cscs.exe,
            // compared without case, is overwritten.
            var files = Directory.GetFiles(directory, "*.lnk", SearchOption.AllDirectories);
            foreach (var filePath in files)
            {
                var shortcut = Shortcut.LoadFromFile(filePath);
                var tPath = shortcut.TargetPath;
                // A shortcut with no target gives an empty name and is skipped.
                var fileName = tPath == null ? string.Empty : Path.GetFileName(tPath);
                if (fileName.Same("cscs.exe", true))
                {
                    Console.WriteLine(filePath);
                    Console.WriteLine($"  {shortcut.TargetPath} => {targetPath}");
                    shortcut.TargetPath = targetPath;
                    shortcut.Save();
                }
            }
        }
        internal static void Test()
        {
            UpdateShortcutFromDirectory(@"E:\Apps\X.Codes\BaiDu");
        }
    }
}
