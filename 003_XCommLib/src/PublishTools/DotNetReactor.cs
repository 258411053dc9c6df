using System;
using System.Text.RegularExpressions;
using Miscellaneous = X.CommLib.Miscellaneous;
using Consoles = X.CommLib.Consoles;
using VSTools = X.CommLib.VisualStudioTools;
using System.IO;
using X.CommLib.IO;
using Microsoft.Win32;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// Runs the .NET Reactor console tool on a project file and treats output not ending in the
    /// success marker as a failure.
    /// </summary>
    public class DotNetReactor
    {
        public void BuildProject(string projectFilePath)
        {
            var directory = Path.GetDirectoryName(projectFilePath);
            if (String.IsNullOrEmpty(directory))
            {
                // A bare file name has no directory part, so the tool runs in the current
                // directory.
                directory = Directory.GetCurrentDirectory();
            }

            var appPath = GetAppPath();

            var args = new Miscellaneous.CommandLineArgParser("-", " ", true);
            args.AddArg("project", projectFilePath);
            var startInfo = Consoles.ConsoleCommand.CreateConsoleAppStartInfo(appPath, args.ArgString, directory);

            using var process = System.Diagnostics.Process.Start(startInfo);
            if (process == null)
            {
                throw new NotSupportedException("启动编译程序失败");
            }
            // Output is read to the end before waiting, so a large output cannot fill the pipe
            // buffer and block the tool.
            var message = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            // Success is judged by the final line of output, not by the exit code; the pattern is
            // anchored at the end of the trimmed text.
            var buildSuccessfully = Regex.IsMatch(message, "- Successfully Protected!$");
            if (!buildSuccessfully)
            {
                throw new ApplicationException("编译失败；" + message);
            }
        }


        string GetAppPath()
        {
            // The install path comes from the shell "open" command registered for .NETReactorproj
            // files.
            var registryKey = Registry.ClassesRoot.OpenSubKey(@"NETReactorproj\Shell\Load .NET Reactor Project File\Command");
            if (registryKey == null)
            {
                throw new ApplicationException("可能未安装 DotNetReactor");
            }

            try
            {
                var value = registryKey.GetValue(String.Empty);
                var valueText = value as string;

                if (String.IsNullOrEmpty(valueText))
                {
                    throw new NotSupportedException("无法找到 DotNetReactor 安装路径");
                }
                // The registered command line is split, and its executable path names the install
                // folder.
                var args = Miscellaneous.CommandLineArgParser.SplitArgs(valueText);

                var parser = new Miscellaneous.CommandLineArgParser(args, "/", " ", true);

                var appPath = parser.AppPath;

                var dictPath = Path.GetDirectoryName(appPath);
                if (String.IsNullOrEmpty(dictPath))
                {
                    throw new ApplicationException("获取 DotNetReactor 安装路径失败");
                }

                // The console build tool sits beside the GUI executable, which is why only its
                // folder is kept.
                appPath = Path.Combine(dictPath, "dotNET_Reactor.Console.exe");
                if (!File.Exists(appPath))
                {
                    throw new FileNotFoundException(" DotNetReactor 编译器不存在", appPath);
                }

                return appPath;
            }
            finally
            {
                // The key is closed on every path, including each throw above.
                registryKey.Close();
            }

        }
    }
}
