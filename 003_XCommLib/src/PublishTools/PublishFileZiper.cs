using Ionic.Zip;
using System;
using Miscellaneous = X.CommLib.Miscellaneous;
using System.IO;
using X.CommLib.IO;
using System.Text;

namespace X.CommLib.PublishTools
{
    /// <summary>
    /// Zips a published folder into a file named from the app's file version, with a trial marker
    /// when needed.
    /// </summary>
    public class PublishFileZiper
    {
        /// <summary>
        /// 打包程序应用程序
        /// </summary>
        /// <param name="appName">应用程序名称</param>
        /// <param name="appDirectory">应用程序所在的目录</param>
        /// <param name="zipName">压缩文件名</param>
        /// <param name="zipDirctory">压缩程序所在的目录（默认为桌面）</param>
        public void Zip(string appName, string appDirectory, string zipName, string zipDirctory = null)
        {
            if (String.IsNullOrEmpty(zipDirctory))
            {
                zipDirctory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            if (!Directory.Exists(zipDirctory))
            {
                Directory.CreateDirectory(zipDirctory);
            }
            var appPath = Path.Combine(appDirectory, appName);
            // The version is read from the built app inside the folder, so the app must exist
            // there before zipping.
            var version = Miscellaneous.ProductAppInfo.GetFileVersion(appPath);

            var ppInfo = new Miscellaneous.ProductAppInfo(appPath);
            var isTrial = ppInfo.IsTrial;

            var trailText = isTrial ? " Trial" : String.Empty;
            var zipFileName = String.Format("{0} {1}{2}.zip", zipName, version, trailText);

            var zipPath = Path.Combine(zipDirctory, zipFileName);
            if (File.Exists(zipPath))
            {
                // An old archive of the same name is deleted first, so the save starts fresh
                // instead of adding to it.
                File.Delete(zipPath);
            }
            // UTF-8 entry names keep Chinese file names readable in the archive.
            using (var zipFile = new ZipFile(zipPath, Encoding.UTF8))
            {
                // Entries are placed under a top folder named zipName, so unzipping gives a single
                // folder.
                zipFile.AddDirectory(appDirectory, zipName);
                zipFile.Save();
            }
        }
    }
}
