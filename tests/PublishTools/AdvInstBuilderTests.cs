using System;
using System.IO;
using System.Linq;
using System.Xml;
using X.CommLib.AdvInstTools;
using X.CommLib.Miscellaneous;
using X.CommLib.PublishTools;
using Xunit;

namespace Tests.PublishTools
{
    /// <summary>
    /// Tests in one xUnit collection share the HostPrograms registry keys and never run in parallel
    /// with each other.
    /// </summary>
    [Collection("PublishTools")]
    public class AdvInstBuilderTests : HostProgramsFixture
    {
        public AdvInstBuilderTests(HostPrograms programs) : base(programs)
        {
        }

        /// <summary>
        /// Root is new for every test, so each test starts with a freshly created project.
        /// </summary>
        private string NewProject()
        {
            var aip = Path.Combine(Root, "Install", "Install.aip");
            new AdvInstBuilder(aip).CreateConfigFile();
            return aip;
        }

        [Fact]
        public void TrialSetupIsEditedAndBuiltFromTheTrialApp()
        {
            var aip = NewProject();
            // The setter writes to the file. A new builder reads the value back at the end of the
            // test.
            new AdvInstBuilder(aip).ProductName = "示例产品";
            // "TRIAL" in the title is what makes PublishSetup produce the trial package checked
            // below.
            CompileApp(Path.Combine(Root, "Install", "Apps", "App.exe"), "App TRIAL", "3.0.1.0");

            var packages = new AdvInsProjectBuilder().PublishSetup(aip, "App.exe");

            var package = Assert.Single(packages);
            Assert.Equal(Path.Combine(Root, "Install", "Trial Setup Files", "Setup.exe"), package);
            Assert.Equal(new Version(3, 0, 1, 0), ProductAppInfo.GetFileVersion(package));
            Assert.True(AdvInsProjectBuilder.SetupPackageIsTrialModel(package));
            // The trial project is written next to the original as Install-Trial.aip. Its product
            // name gets " 免费版", and the original keeps its own name.
            var trial = new AdvInstBuilder(Path.Combine(Root, "Install", "Install-Trial.aip"));
            Assert.Equal("示例产品 免费版", trial.ProductName);
            Assert.EndsWith("ABCD}", trial.GetProductCodes().Values.Single());
            Assert.EndsWith(" Trial", trial.GetAppDir("DefaultBuild"));
            Assert.Equal("示例产品", new AdvInstBuilder(aip).ProductName);
        }

        [Fact]
        public void NamedArgumentsReachTheToolSeparatedBySpace()
        {
            var aip = NewProject();
            var builder = new AdvInstBuilder(aip);
            var file = Path.Combine(Root, "App.dll");
            File.WriteAllText(file, "x");

            builder.ChangeOutDirctory("Out");
            builder.AddFiles(null, file);

            // A relative output folder is resolved against the project's folder: "Out" becomes
            // Install/Out.
            Assert.Equal(Path.Combine(Root, "Install", "Out"), Attribute(aip, "//ROW[@BuildName='DefaultBuild']/@PackageFolder"));
            // Looking up "app.DLL" finds App.dll, so file names are compared without case.
            Assert.Equal(file, builder.GetFilePath("app.DLL"));
        }

        [Fact]
        public void BuildRowsAreFoundByBuildName()
        {
            var aip = NewProject();
            var doc = new XmlDocument();
            doc.Load(aip);
            // Only BuildName changes while BuildKey stays, so this checks that lookups go by
            // BuildName.
            doc.SelectSingleNode("//ROW[@BuildKey='DefaultBuild']/@BuildName").Value = "正式版";
            doc.Save(aip);
            var builder = new AdvInstBuilder(aip);

            // The project has one build, so exactly one is expected to be changed.
            Assert.Equal(1, builder.SetBuildPackageExeMetadata("InternalName", "Setup - TRIAL"));
            Assert.Equal(new[] { Path.Combine("Setup Files", "Setup.exe") }, builder.GetBuildExePackageNames());
            Assert.Equal("Setup - TRIAL", builder.GetBuildPackageExeMetadataValue("InternalName", "正式版"));
        }

        [Fact]
        public void BuildRaisesTheProjectVersionAndBuildsIt()
        {
            var aip = NewProject();
            new AdvInstBuilder(aip).Version = new Version(1, 2, 3);

            new AdvInsProjectBuilder().Build(aip);

            // Build raises 1.2.3 to 1.3.5. The package then carries that version with a fourth
            // part of 0.
            Assert.Equal(new Version(1, 3, 5), new AdvInstBuilder(aip).Version);
            var package = Path.Combine(Root, "Install", "Setup Files", "Setup.exe");
            Assert.Equal(new Version(1, 3, 5, 0), ProductAppInfo.GetFileVersion(package));
            Assert.False(AdvInsProjectBuilder.SetupPackageIsTrialModel(package));
        }

        private static string Attribute(string path, string xpath)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            // Returns null when the XPath matches nothing.
            return doc.SelectSingleNode(xpath)?.Value;
        }
    }
}
