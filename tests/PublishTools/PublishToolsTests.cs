using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Ionic.Zip;
using X.CommLib.PublishTools;
using Xunit;

namespace Tests.PublishTools
{
    [Collection("PublishTools")]
    public class PublishToolsTests : HostProgramsFixture
    {
        public PublishToolsTests(HostPrograms programs) : base(programs)
        {
        }

        /// <summary>
        /// The sample data is read from the output folder, so it has to be copied there at build
        /// time.
        /// </summary>
        private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PublishTools");

        private string CopyApp()
        {
            var app = Path.Combine(Root, "App");
            foreach (var file in Directory.GetFiles(Path.Combine(Data, "App"), "*", SearchOption.AllDirectories))
            {
                // The +1 skips the separator after the data folder, which leaves the relative
                // path.
                var target = Path.Combine(app, file.Substring(Path.Combine(Data, "App").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // Copy does not overwrite here. It cannot clash because Root is new for every
                // test.
                File.Copy(file, target);
            }
            return app;
        }

        private static string[] ZipEntries(string zipPath)
        {
            // Reading as UTF-8 makes the Chinese entry names compare equal to the expected
            // strings.
            using (var zip = ZipFile.Read(zipPath, new ReadOptions { Encoding = Encoding.UTF8 }))
            {
                // Folders are skipped and names sorted, so comparisons do not depend on entry
                // order.
                return zip.Entries.Where(entry => !entry.IsDirectory).Select(entry => entry.FileName).OrderBy(name => name).ToArray();
            }
        }

        [Fact]
        public void PublishAppBuildsProtectsSyncsAndZips()
        {
            var app = CopyApp();
            // PublishApp is given only the name "App". The test runs it with the current directory
            // set to App/Docs.
            Directory.SetCurrentDirectory(Path.Combine(app, "Docs"));

            PublishCommand.PublishApp("App");

            Assert.True(File.Exists(Path.Combine(Desktop, "App", "App.exe")));
            // The zip goes into "程序发布" on the redirected desktop and is named by the app name and
            // its version.
            var zipPath = Path.Combine(Desktop, "程序发布", "App 1.2.3.0.zip");
            Assert.Contains("App/App.exe", ZipEntries(zipPath));
        }

        [Fact]
        public void ZipIsNamedByVersionAndTrialAndKeepsChineseNames()
        {
            var appDirectory = Path.Combine(Root, "Publish");
            CompileApp(Path.Combine(appDirectory, "App.exe"), "App TRIAL", "3.0.1.0");
            File.WriteAllText(Path.Combine(appDirectory, "说明.txt"), "试用版");

            new PublishFileZiper().Zip("App.exe", appDirectory, "示例", Path.Combine(Root, "Zips"));

            // The trial title adds " Trial" to the zip name. The entries sit under the display
            // name, and the Chinese file name survives.
            var zipPath = Path.Combine(Root, "Zips", "示例 3.0.1.0 Trial.zip");
            Assert.Equal(new[] { "示例/App.exe", "示例/说明.txt" }, ZipEntries(zipPath));
        }

        [Fact]
        public void ConfigCommentsAreRemoved()
        {
            var path = Path.Combine(Root, "发布.config");
            Directory.CreateDirectory(Root);
            File.Copy(Path.Combine(Data, "发布.config"), path);

            new ConfigFileCleraner().Clean(path);

            var doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal(0, doc.SelectNodes("//comment()").Count);
            // Settings are kept; only the comment nodes are removed.
            Assert.Equal("127.0.0.1", doc.SelectSingleNode("//add[@key='Server']/@value").Value);
        }

        [Fact]
        public void BatchSyncCopiesTheSourceFolder()
        {
            var source = Path.Combine(Root, "源");
            Directory.CreateDirectory(Path.Combine(source, "Sub"));
            File.WriteAllText(Path.Combine(source, "Sub", "a.txt"), "a");

            new FreeFileSyncRuner().Sync(source, Path.Combine(Root, "目标"));

            Assert.Equal("a", File.ReadAllText(Path.Combine(Root, "目标", "Sub", "a.txt")));
        }

        [Fact]
        public void ReactorIsGivenOnlyTheProjectArgument()
        {
            var app = Path.Combine(Root, "App");
            Directory.CreateDirectory(Path.Combine(app, "bin", "Release"));
            File.WriteAllText(Path.Combine(app, "bin", "Release", "App.exe"), "app");
            Directory.CreateDirectory(Path.Combine(app, "Docs"));
            File.Copy(Path.Combine(Data, "App", "Docs", "混淆.nrproj"), Path.Combine(app, "Docs", "混淆.nrproj"));

            new X.CommLib.PublishTools.DotNetReactor().BuildProject(Path.Combine(app, "Docs", "混淆.nrproj"));

            // The protected output is expected in App/Protected, next to bin and Docs.
            Assert.True(File.Exists(Path.Combine(app, "Protected", "App.exe")));
        }
    }
}
