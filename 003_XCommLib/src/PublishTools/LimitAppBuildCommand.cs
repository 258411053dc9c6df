using System;
using System.IO;
using X.CommLib.Consoles;
using X.CommLib.IO;
using X.CommLib.VisualStudioTools;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// 发布应用程序，并对应用程序进行进行混动及同步
    /// </summary>
    [Obsolete("为了与以前兼容，因为以前发布的类名，拼写错了，请使用PublishCommand")]
    public class PbulishCommand : PublishCommand
    {

    }

    /// <summary>
    /// 发布应用程序，并对应用程序进行进行混动及同步
    /// </summary>
    public class PublishCommand : ConsoleCommand
    {
        /// <summary>
        /// This shows as, for example, "App发布工具" for the publish name "App".
        /// </summary>
        public override string MenuName
        {
            get { return String.Format("{0}发布工具", this.PublishName); }
        }

        public string PublishName { get; set; }

        public string AppName { get; set; }

        public string BuildProjectFile { get; set; }

        public string BuildPlatform { get; set; }

        public string ObscureProjectFile { get; set; }

        public string SyncProjectFile { get; set; }

        public string PublishDirectory { get; set; }



        public event EventHandler<EventArgs> OnFileBuildedEvent;
        public event EventHandler<EventArgs> OnFileObsuredEvent;
        public event EventHandler<EventArgs> OnFilePublishedEvent;
        public event EventHandler<EventArgs> OnFileZipedEvent;


        /// <summary>
        /// 发布程序
        /// </summary>
        /// <param name="publishName">发布名称</param>
        /// <param name="platform">编译平台</param>
        /// <param name="dotreactorFileName">DotReactor 编译混淆工程文件名，如果该文件位于当前目录的，可直接使用文件名，否则需要文件完整的路径名</param>
        /// <param name="fileSyncFileName">FileSync 同步工程文件名，如果该文件位于当前目录的，可直接使用文件名，否则需要文件完整的路径名</param>
        /// <param name="appName">应用程序名，若指定此值，则发布的主程序为此应用程序名</param>
        public static void PublishApp(string publishName, string platform = "anyCPU",
            string dotreactorFileName = "混淆.nrproj",
            string fileSyncFileName = "同步.ffs_gui", string appName = null)
        {
            try
            {
                Console.OutputEncoding = System.Text.Encoding.Default;
                var currentDirectory = Directory.GetCurrentDirectory();
                var parentDirectory = Path.Combine(currentDirectory, "..");
                var projectFileName = $"{publishName}.csproj";
                var projectFilePath = GetFullFilePath(projectFileName, parentDirectory);
                // A project whose constants already hold TRIAL is refused, so a full release
                // cannot be built as a trial.
                var hasTrialConstant = ProjectFileUpdater.ContainsDefineConstant(projectFilePath, "TRIAL");
                if (hasTrialConstant)
                {
                    throw new InvalidOperationException("编译宏中加入了试用宏");
                }
                PublishAppCore(publishName, projectFilePath, platform, dotreactorFileName, fileSyncFileName, appName);
            }
            catch (Exception exp)
            {
                ShowErrorMessage(exp.Message, exp);
            }
        }

        public static void PublishAppCore(string publishName, string projectFileName, string platform, string dotreactorFileName,
    string fileSyncFileName, string appName)
        {
            Console.OutputEncoding = System.Text.Encoding.Default;

            // When no app name is given it defaults to "<publishName>.exe", the file that supplies
            // the zip's version.
            appName = String.IsNullOrWhiteSpace(appName) ? $"{publishName}.exe" : appName;

            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            var currentDirectory = Directory.GetCurrentDirectory();
            var parentDirectory = Path.Combine(currentDirectory, "..");
            // Project paths resolve against the parent folder, while the Reactor and sync files
            // resolve against the current folder.
            var projectFilePath = GetFullFilePath(projectFileName, parentDirectory);
            var obscureProjectFile = GetFullFilePath(dotreactorFileName, currentDirectory);
            var syncProjectFile = GetFullFilePath(fileSyncFileName, currentDirectory);
            // The publish folder lives on the desktop and is deleted and recreated on every run.
            var publishDirectory = GetFullFilePath(publishName, desktopPath);

            var obClass = new PublishCommand()
            {
                PublishName = publishName,
                AppName = appName,
                BuildProjectFile = projectFilePath,
                BuildPlatform = platform,
                ObscureProjectFile = obscureProjectFile,
                SyncProjectFile = syncProjectFile,
                PublishDirectory = publishDirectory,
            };

            RunCommand(obClass);
        }

        private static string GetFullFilePath(string fileName, string baseDirectory)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                return string.Empty;
            }
            if (!Path.IsPathRooted(fileName))
            {
                return Path.Combine(baseDirectory, fileName);
            }
            return fileName;
        }



        /// <summary>
        /// 发布程序
        /// </summary>
        /// <param name="publishName">发布名称</param>
        /// <param name="platform">编译平台</param>
        /// <param name="dotreactorFileName">DotReactor 编译混淆工程文件名，如果该文件位于当前目录的，可直接使用文件名，否则需要文件完整的路径名</param>
        /// <param name="fileSyncFileName">FileSync 同步工程文件名，如果该文件位于当前目录的，可直接使用文件名，否则需要文件完整的路径名</param>
        /// <param name="appName">应用程序名，若指定此值，则发布的主程序为此应用程序名</param>
        public static void PublishTrialApp(string publishName, string platform = "anyCPU",
            string dotreactorFileName = "混淆.nrproj",
            string fileSyncFileName = "同步.ffs_gui", string appName = null)
        {
            try
            {
                Console.OutputEncoding = System.Text.Encoding.Default;
                var currentDirectory = Directory.GetCurrentDirectory();
                var parentDirectory = Path.Combine(currentDirectory, "..");
                var csprojName = $"{publishName}.csproj";
                var csprojPath = GetFullFilePath(csprojName, parentDirectory);

                var trialCsprojName = $"{publishName}Trial.csproj";
                var trialCsprojPath = GetFullFilePath(trialCsprojName, parentDirectory);

                // The trial project is a copy beside the original and is overwritten each time, so
                // the real project file never gets the TRIAL constant.
                File.Copy(csprojPath, trialCsprojPath, true);

                ProjectFileUpdater.AddDefineConstants(trialCsprojPath, new string[] { "TRIAL" });

                PublishAppCore(publishName, trialCsprojPath, platform, dotreactorFileName, fileSyncFileName, appName);
            }
            catch (Exception exp)
            {
                ShowErrorMessage(exp.Message, exp);
            }
        }

        protected override void RunCommand()
        {
            var desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            WriteMessageLine("清空发布目录");
            // The folder is cleared before building, so nothing from the last release reaches the
            // zip.
            CleanPublishDirctory(this.PublishDirectory);

            WriteMessageLine("编译程序");
            BuildProject(this.BuildProjectFile, this.BuildPlatform);
            this.SendEvent(OnFileBuildedEvent);

            if (!String.IsNullOrWhiteSpace(this.ObscureProjectFile))
            {
                WriteMessageLine("混淆程序");
                ObscureProject(this.ObscureProjectFile);
                this.SendEvent(OnFileObsuredEvent);
            }

            if (!String.IsNullOrWhiteSpace(this.SyncProjectFile))
            {
                WriteMessageLine("同步程序");
                SyncProject(this.SyncProjectFile);
                this.SendEvent(OnFilePublishedEvent);
            }

            WriteMessageLine("格式化文件");
            // Rewriting History.txt line by line rewrites it in File.WriteAllLines' encoding and
            // line endings, keeping the text.
            CleanFiles(this.PublishDirectory);

            WriteMessageLine("打包程序");
            // Archives go into the desktop folder "程序发布", the same folder SetupBuildCommand copies
            // installers into.
            ZipProject(this.PublishDirectory, this.AppName, this.PublishName, Path.Combine(desktopDirectory, "程序发布"));

            SendEvent(OnFileZipedEvent);

            WriteLines(2);
            WaiteAnyKey("发布完成，按任意键打开输出目录");
            System.Diagnostics.Process.Start(desktopDirectory);
        }

        private void CleanFiles(string publishDirectory)
        {
            var historyFile = Path.Combine(publishDirectory, "History.txt");
            if (File.Exists(historyFile))
            {
                var lines = File.ReadAllLines(historyFile);
                // The file is read fully before it is rewritten, so overwriting it in place is
                // fine.
                File.WriteAllLines(historyFile, lines);
            }
        }

        private void CleanPublishDirctory(string directory)
        {
            if (String.IsNullOrEmpty(directory))
            {
                throw new ApplicationException("发布目录未定义");
            }

            if (Directory.Exists(directory))
            {
                // The folder is deleted and then recreated, so it exists empty afterwards.
                DirectoryDeleter.Delete(directory);
            }
            Directory.CreateDirectory(directory);
        }

        private void BuildProject(string projectFile, string buildPlatform = "x86")
        {
            //编译工程文件
            MsBuilder.BuildProject(projectFile, buildPlatform, "Release");
        }

        private void ObscureProject(string projectFile)
        {
            if (String.IsNullOrEmpty(projectFile))
            {
                //不需要编译
                return;
            }

            var reactor = new DotNetReactor();
            reactor.BuildProject(projectFile);
        }

        private void SyncProject(string projectFile)
        {
            var fileSync = new FreeFileSyncRuner();
            fileSync.SyncGuiConfig(projectFile, null);
        }

        private void ZipProject(string publishDirectory, string appName, string publishName, string zipDirectory)
        {
            var ziper = new PublishFileZiper();
            ziper.Zip(appName, publishDirectory, publishName, zipDirectory);
        }

        void SendEvent(EventHandler<EventArgs> eventHandler)
        {
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }
    }
}
