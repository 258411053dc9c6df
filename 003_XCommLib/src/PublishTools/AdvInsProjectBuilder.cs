/*
 * Builds installer packages from an installer project file (.aip) through AdvInstBuilder, logging
 * each step via the inherited PostLoggingMessage. PublishSetup resolves the project path and
 * optionally syncs application files into an Apps folder beside the project. It then reads the
 * version and trial flag from the executable there, and builds either the normal package or a
 * trial one. The trial route copies the project to a -Trial.aip file and rewrites that copy's
 * name, GUIDs, internal name and folders before building it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using X.CommLib.Logs;
using X.CommLib.AdvInstTools;
using X.CommLib.Miscellaneous;
using X.CommLib.IO;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// 基于高级项目安装创建工具
    /// </summary>
    public class AdvInsProjectBuilder : NormalLogginger
    {
        /// <summary>
        /// 测试发布环境
        /// </summary>
        public static void TestPublishSetup()
        {
            var builder = new AdvInsProjectBuilder();
            builder.OnLogginEvent += delegate(object sender, Threader.LoggingEventArgs args)
            {
                System.Diagnostics.Trace.WriteLine(args);
            };
            builder.PublishSetup(@"e:\Apps\Codes\StatusDetector\StatusDetector\Doc\Install\Install.aip",
                "HttpStatusDetector.exe", "HttpStatusDetector");
        }

        public void Build(string configPath, bool increaseVersion = true)
        {
            var builder = new AdvInstBuilder(configPath);
            if (increaseVersion)
            {
                builder.IncreaseVersion();
            }
            // The version passed on is read from this builder after the optional increment.
            // BuildSetupPackage opens the project again and assigns that version before
            // rebuilding.
            BuildSetupPackage(configPath, Path.GetDirectoryName(configPath), builder.Version);
        }
        /// <summary>
        /// 发布安装包
        /// </summary>
        /// <param name="advProject">
        /// 安装配置文件路径：可为空
        /// 默认为当前运行目录下<code>Install\Install.aip</code>
        /// </param>
        /// <param name="verApp">
        /// 应用程序的全路径：如果为空，取值于安装文件的编译输入项
        /// </param>
        /// <param name="appSourceDirectory">
        /// 应用程序的发布目录：自动同步更新目录，如果源目录(appSourceDirectory)无效，将使用当前软件包中应用的目录
        /// </param>
        public string[] PublishSetup(string advProject = null, string verApp = null, string appSourceDirectory = null)
        {
            string baseDir;
            // A blank advProject falls back to Install\Install.aip under the current directory,
            // and a relative one is joined to the current directory. The resulting file must
            // exist, and its folder becomes baseDir.
            advProject = GetAdvInstProjectFilePath(advProject, out baseDir);

            //应用程序所在目录
            string appDirecotry = Path.Combine(baseDir, "Apps");

            //如果指定了软件原地址，则可以尝试自动同步新发布的文件
            TryCopyAppsFromSource(appSourceDirectory, appDirecotry);

            // verApp is resolved inside the Apps folder. A blank verApp resolves to no path, and
            // GetAppVersion then throws InvalidOperationException.
            Version ver = GetAppVersion(verApp, appDirecotry);
            // The trial flag comes from the executable's ProductAppInfo, not from the project
            // file, so the application build decides which package is produced.
            bool trialModel = AppIsTrialModel(verApp, appDirecotry);

            return trialModel ?
                BuildTrialSetupPackage(advProject, baseDir, ver) :
                BuildSetupPackage(advProject, baseDir, ver);
        }

        private string[] BuildTrialSetupPackage(string advProject, string baseDir, Version appVersion)
        {
            //文件的基础名字
            string baseName = Path.GetFileNameWithoutExtension(advProject);
            //文件所在的目录
            string workDir = Path.GetDirectoryName(advProject);

            //试用版的新文件名
            string trialFileName = string.Format("{0}-Trial.aip", baseName);
            //试用版的新文件全路径
            string trialPath = workDir == null ? trialFileName : Path.Combine(workDir, trialFileName);

            //复制正版文件副本，作为试用版生成工程的输入模板
            File.Copy(advProject, trialPath, true);

            // Opens the copy, which is overwritten if it already exists, so every trial edit below
            // goes to the copy and advProject itself is not opened for editing.
            var builder = new AdvInstBuilder(trialPath);
            PostLoggingMessage(@"修改安装包产品包");
            builder.ProductName = string.Format("{0} 免费版", builder.ProductName);

            PostLoggingMessage(@"更新免费版安装项目的 guid 值");
            //产品Guid
            builder.UpgradeCode = GetTrialGuid(builder.UpgradeCode);

            //试用版Guid
            IDictionary<string, string> codes = builder.GetProductCodes();
            // ToList takes a snapshot of the code pairs before SetProductCode runs, and each code
            // is replaced by its GetTrialGuid variant.
            codes.ToList().ForEach(code =>
            {
                builder.SetProductCode(code.Key, GetTrialGuid(code.Value));
            });

            PostLoggingMessage(@"设置为免费模式");
            // Puts a TRIAL token into the package's internal name. SetupPackageIsTrialModel
            // detects trial packages by this space-separated token.
            builder.SetBuildPackageExeInternalNameMetadata(@"[|AI_OUTPUT_EXE_NAME] - TRIAL");


            PostLoggingMessage(@"修改程序安装目录");
            IDictionary<string, string> appFolders = builder.GetApplicationFolder();
            appFolders.ToList().ForEach(dirInfo =>
            {
                // Appends " Trial" to each application folder value, so the trial edition installs
                // to different folders from the full one.
                builder.ChangeApplicationFolder(string.Format("{0} Trial", dirInfo.Value), dirInfo.Key);
            });

            PostLoggingMessage(@"修改安装包输出目录");
            // Trial output is directed to a "Trial Setup Files" folder under baseDir instead of
            // the project's normal package folder.
            builder.SetPackageFolder(Path.Combine(baseDir, @"Trial Setup Files"));

            return BuildSetupPackage(trialPath, baseDir, appVersion);
        }

        private string GetTrialGuid(string guid)
        {
            //替换字符串
            string newGuid = Regex.Replace(guid, @"[0-z]{4}(?=})", @"ABCD", RegexOptions.IgnoreCase);
            if (newGuid == guid)
            {
                throw new ApplicationException(string.Format(@"设置编号 {0}为试用版失败", guid));
            }
            return newGuid;
        }

        /// <summary>
        /// 得到项目文件路径
        /// </summary>
        /// <param name="baseDir">文件所在目录</param>
        private string GetAdvInstProjectFilePath(string advProject, out string baseDir)
        {
            string currentDir = Directory.GetCurrentDirectory();
            string defaultPath = Path.Combine(currentDir, @"Install\Install.aip");
            advProject = GetFullPath(advProject, currentDir, defaultPath);

            if (!File.Exists(advProject))
            {
                throw new FileNotFoundException("编译项目文件不存在", advProject);
            }
            baseDir = Path.GetDirectoryName(advProject);
            if (string.IsNullOrWhiteSpace(baseDir))
            {
                throw new FileNotFoundException(string.Format("解析安装目录失败：{0}", advProject));
            }
            return advProject;
        }

        /// <summary>
        /// 试用模式
        /// </summary>
        public static bool SetupPackageIsTrialModel(string filePath)
        {
            // A file with no internal name is not trial. Otherwise the name is split on single
            // spaces and must contain the exact, case-sensitive token TRIAL: "App - TRIAL" matches
            // but "App-TRIAL" does not.
            string internalName = ProductAppInfo.GetFileInternalName(filePath);
            if (null == internalName)
            {
                return false;
            }
            var items = internalName.Split(new[] { ' ' });
            var hashItems = new HashSet<string>(items);

            return hashItems.Contains(@"TRIAL");
        }

        /// <returns>返回安装包的全部路径</returns>
        private string[] BuildSetupPackage(string advProject, string baseDir, Version appVersion)
        {
            var builder = new AdvInstBuilder(advProject);
            builder.OnLogginEvent += delegate(object sender, Threader.LoggingEventArgs args)
            {
                PostLoggingMessage(args);
            };

            PostLoggingMessage(string.Format(@"设置版本：{0}", appVersion));
            // The version is assigned before Rebuild, and the builder's cache directory is cleared
            // only after the build.
            builder.Version = appVersion;

            PostLoggingMessage(@"编译中...");
            builder.Rebuild();

            PostLoggingMessage(@"清空缓存");
            builder.DeleteCacheDirectory();

            PostLoggingMessage(@"编译完成");
            string[] fileNames = builder.GetBuildExePackageNames();
            Array.ForEach(fileNames, delegate(string packageName)
            {
                PostLoggingMessage(string.Format(@"获得文件：{0}", packageName));
            });

            // Joins each package name reported by the builder to baseDir, so the returned paths
            // point into the project's folder.
            string[] packagePaths = Array.ConvertAll(
                fileNames, packageName => Path.Combine(baseDir, packageName));

            PostLoggingMessage(@"全部处理完成");
            return packagePaths;
        }

        /// <summary>
        /// 得到应用程序的版本，并尝试提取
        /// </summary>
        /// <param name="verApp">
        /// 程序文件名称，如果如果以[*.exe]结尾的文件，将尝试提取资源；反之，将
        /// 解析应用程序名字+.exe尝试读取
        /// </param>
        /// <param name="appDirectory">程序目录</param>
        private Version GetAppVersion(string verApp, string appDirectory)
        {
            string exePath = GetFullPath(verApp, appDirectory);
            if (string.IsNullOrWhiteSpace(exePath))
            {
                throw new InvalidOperationException(@"无法定位当前应用程序的文件路径");
            }
            var version = ProductAppInfo.GetFileVersion(exePath);
            PostLoggingMessage(string.Format(@"检测到程序版本：{0}", version));
            return version;
        }

        /// <summary>
        /// 程序是否是试用版
        /// </summary>
        private bool AppIsTrialModel(string app, string appDirectory)
        {
            string exePath = GetFullPath(app, appDirectory);
            if (string.IsNullOrWhiteSpace(exePath))
            {
                throw new InvalidOperationException(@"无法定位当前应用程序的文件路径");
            }
            var appInfo = new ProductAppInfo(exePath);
            return appInfo.IsTrial;
        }

        /// <param name="path">被解析的全路径</param>
        /// <param name="parent">如果<code>path</code>不是全路径，并且<code>parent</code>不为空，返回<code>Path.Combine(parent,path)</code></param>
        /// <param name="defaultPath">当<code>path</code> 为空时，使用的路径。原始路径</param>
        /// <returns>填充解析完毕的全路径</returns>
        private string GetFullPath(string path, string parent, string defaultPath = null)
        {
            // Order of resolution: a blank path returns defaultPath, which is null when not given.
            // A rooted path is returned unchanged. With a blank parent the path is resolved
            // against the current directory. Otherwise it is joined to parent, so app.exe with
            // parent D:\Pkg\Apps gives D:\Pkg\Apps\app.exe.
            if (string.IsNullOrWhiteSpace(path))
            {
                return defaultPath;
            }
            if (Path.IsPathRooted(path))
            {
                return path;
            }
            if (string.IsNullOrWhiteSpace(parent))
            {
                return Path.GetFullPath(path);
            }
            return Path.Combine(parent, path);
        }


        private void TryCopyAppsFromSource(string appSourceDirectory, string appDirecotry)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // A relative source directory is taken relative to the desktop. A blank one resolves
            // to null, and the sync is skipped.
            appSourceDirectory = GetFullPath(appSourceDirectory, desktop);

            if (string.IsNullOrWhiteSpace(appSourceDirectory))
            {
                return;
            }

            PostLoggingMessage(@"开始同步程序文件");
            var copier = new DirectoryCopier(appSourceDirectory);
            // Runs before the version and trial flag are read, so both come from the freshly
            // copied executable in the Apps folder.
            copier.CopyTo(appDirecotry, true);
        }
    }
}
