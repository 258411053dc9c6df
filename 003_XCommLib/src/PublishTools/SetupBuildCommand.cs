using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using X.CommLib.Consoles;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// 编译安装程序命令
    /// </summary>
    public class SetupBuildCommand : ConsoleCommand
    {
        public override string MenuName => "安装程序编译器";
        /// <summary>
        /// 安装
        /// </summary>
        public string[] SetupFilePaths { get; set; }

        public string AdvProject { get; set; }

        public string VerApp { get; set; }

        public string AppSourceDirectory { get; set; }

        /// <summary>
        /// 是否复制带程序的副本
        /// </summary>
        public bool CopyFileWithVersion { get; set; }


        /// <summary>
        /// 是否复制到桌面上的程序发布目录
        /// </summary>
        public bool CopyFileToDesktop { get; set; }


        /// <summary>
        /// 编译之后
        /// </summary>
        public Action<string[]> BuildedFunc { get; set; }


        /// <summary>
        /// 复制安装程序到桌面上的程序发布目录
        /// </summary>
        public static void CopyToDesktop(string appName, params string[] setupFiles)
        {
            // Only the base name is used as a prefix, so "App.exe" becomes "App"; an empty name
            // leaves a leading space in the copied file name.
            if (!string.IsNullOrWhiteSpace(appName))
            {
                appName = Path.GetFileNameWithoutExtension(appName);
            }
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var publishDirectory = Path.Combine(desktopPath, "程序发布");
            Directory.CreateDirectory(publishDirectory);
            foreach (var setupFile in setupFiles)
            {
                var fileName = Path.GetFileNameWithoutExtension(setupFile);
                var extName = Path.GetExtension(setupFile);
                // Trial packages get a " - Free" suffix so they do not overwrite the full package
                // of the same name on the desktop.
                var freeText = AdvInsProjectBuilder.SetupPackageIsTrialModel(setupFile) ? " - Free" : string.Empty;
                var nFileName = $"{appName} {fileName}{freeText}{extName}";
                var nFilePath = Path.Combine(publishDirectory, nFileName);
                // Copies overwrite any file of the same name from an earlier run.
                File.Copy(setupFile, nFilePath, true);
            }
        }

        public static string[] PublishSetup(string advProject = null, string verApp = null, string appSourceDirectory = null, Action<string[]> buildedFunc = null)
        {
            // The console uses the system code page for output, matching the Chinese messages this
            // tool prints.
            Console.OutputEncoding = Encoding.Default;
            Console.InputEncoding = Encoding.UTF8;

            var cmd = new SetupBuildCommand()
            {
                AdvProject = advProject,
                AppSourceDirectory = appSourceDirectory,
                VerApp = verApp,
                BuildedFunc = buildedFunc,
                CopyFileWithVersion = true,
                CopyFileToDesktop = true,
            };
            RunCommand(cmd);
            return cmd.SetupFilePaths;
        }

        internal void Test()
        {
            Directory.SetCurrentDirectory(@"E:\Apps\X.Codes\AdwordRelated\AdwordRelated\Docs");
            var setupFiles = PublishSetup(verApp: $"{"AdwordRelated"}.exe", appSourceDirectory: "AdwordRelated");
        }

        protected override void RunCommand()
        {
            // The property is reset first, so a failed run leaves an empty array instead of old
            // paths.
            SetupFilePaths = new string[0];
            var builder = new AdvInsProjectBuilder();
            builder.OnLogginEvent += (sender, args) =>
            {
                WriteMessageLine(args);
            };

            var setupFiles = builder.PublishSetup(AdvProject, VerApp, AppSourceDirectory);
            if (setupFiles == null || setupFiles.Length == 0)
            {
                throw new InvalidOperationException("没有找到输出的安装程序文件");
            }
            if (CopyFileWithVersion)
            {
                WriteMessageLine("复制带版本号副本");
                // After this the array holds each original file plus its versioned copy, so later
                // steps and BuildedFunc see both.
                setupFiles = UpdateSetupFilesWithVersion(setupFiles);
            }

            if (CopyFileToDesktop)
            {
                WriteMessageLine("复制到桌面");
                CopyToDesktop(VerApp, setupFiles);
            }

            BuildedFunc?.Invoke(setupFiles);

            SetupFilePaths = setupFiles;

            WriteLines(2);
            WaiteAnyKey("处理完成, 按任意键打开输出目录");
            // This runs only after a key press, and it opens each distinct folder once.
            StartDirectory(setupFiles);
        }

        private void StartDirectory(string[] setupFiles)
        {
            // The set ignores case because Windows paths differ only in casing, which would
            // otherwise open the same folder twice.
            var directories = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var setupFile in setupFiles)
            {
                var directory = Path.GetDirectoryName(setupFile);
                if (!string.IsNullOrWhiteSpace(directory))
                {
                    directories.Add(directory);
                }
            }
            Array.ForEach(directories.ToArray(), (directory) =>
            {
                System.Diagnostics.Process.Start(directory);
            });
        }

        private string[] UpdateSetupFilesWithVersion(string[] setupFiles)
        {
            setupFiles = setupFiles ?? new string[0];
            // The capacity is twice the input count because each file adds itself and its
            // versioned copy.
            var list = new List<string>(setupFiles.Length * 2);

            foreach (var setupFile in setupFiles)
            {
                var version = Miscellaneous.ProductAppInfo.GetFileVersion(setupFile);
                var directory = Path.GetDirectoryName(setupFile);
                var fileName = Path.GetFileNameWithoutExtension(setupFile);
                var extName = Path.GetExtension(setupFile);

                var nFileName = $"{fileName} - {version}{extName}";
                var nFilePath = directory == null ? nFileName : Path.Combine(directory, nFileName);
                PostLoggingMessage($"{fileName} => {nFileName}");
                File.Copy(setupFile, nFilePath, true);
                list.Add(setupFile);
                list.Add(nFilePath);
            }
            return list.ToArray();
        }
    }
}
