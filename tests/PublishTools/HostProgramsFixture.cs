using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using Microsoft.Win32;
using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.PublishTools
{
    /// <summary>
    /// Installs the stand-ins of Advanced Installer, .NET Reactor and FreeFileSync in a temp folder
    /// once for the collection and writes the registry keys the code reads to find them; Dispose
    /// removes both.
    /// </summary>
    public sealed class HostPrograms : IDisposable
    {
        private const string ReactorKey = @"NETReactorproj\Shell\Load .NET Reactor Project File\Command";
        private const string FreeFileSyncKey = @"SOFTWARE\Wow6432Node\FreeFileSync";
        private readonly string advInstKey = GetSystemInfo.Is64BitSystem() && !GetSystemInfo.IsWow64Process()
            ? @"SOFTWARE\Wow6432Node\Caphyon\Advanced Installer\" : @"SOFTWARE\Caphyon\Advanced Installer\";
        private readonly string programs = Path.Combine(Path.GetTempPath(), "HostPrograms-" + Guid.NewGuid().ToString("N"));

        private readonly string oldRegistry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");

        public HostPrograms()
        {
            // Mono keeps the machine registry in files; a store of this run's own keeps runs that
            // go on at the same time on this machine from removing each other's keys.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(programs, "registry"));
            var here = AppDomain.CurrentDomain.BaseDirectory;
            // The code checks "<path>\bin\x86\AdvancedInstaller.com" as one file name, while the
            // process start turns the backslashes into folders: both are there.
            Copy(Path.Combine(here, "AdvancedInstaller.exe"), Path.Combine(programs, "AdvInst", @"bin\x86\AdvancedInstaller.com"));
            Copy(Path.Combine(here, "AdvancedInstaller.exe"), Path.Combine(programs, "AdvInst", "bin", "x86", "AdvancedInstaller.com"));
            Copy(Path.Combine(here, "dotNET_Reactor.Console.exe"), Path.Combine(programs, "Reactor", "dotNET_Reactor.Console.exe"));
            Copy(Path.Combine(here, "FreeFileSync.exe"), Path.Combine(programs, "FreeFileSync", "FreeFileSync.exe"));
            using (var key = Registry.LocalMachine.CreateSubKey(advInstKey))
            {
                key.SetValue("Advanced Installer Path", Path.Combine(programs, "AdvInst"));
            }
            using (var key = Registry.ClassesRoot.CreateSubKey(ReactorKey))
            {
                key.SetValue(string.Empty, $"\"{Path.Combine(programs, "Reactor", "dotNET_Reactor.exe")}\" \"%1\"");
            }
            using (var key = Registry.LocalMachine.CreateSubKey(FreeFileSyncKey))
            {
                key.SetValue("InstallDir", Path.Combine(programs, "FreeFileSync"));
            }
        }

        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(advInstKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(FreeFileSyncKey, false);
            Registry.ClassesRoot.DeleteSubKeyTree("NETReactorproj", false);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", oldRegistry);
            Directory.Delete(programs, true);
        }
    }

    [CollectionDefinition("PublishTools")]
    public class PublishToolsCollection : ICollectionFixture<HostPrograms>
    {
    }

    /// <summary>
    /// A temp folder per test, with the desktop pointed into it; Dispose restores the desktop and
    /// the current directory and deletes the folder.
    /// </summary>
    public abstract class HostProgramsFixture : IDisposable
    {
        private readonly string oldDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
        private readonly string oldDirectory = Directory.GetCurrentDirectory();

        protected readonly string Root = Path.Combine(Path.GetTempPath(), "PublishTools-" + Guid.NewGuid().ToString("N"));
        protected string Desktop => Path.Combine(Root, "Desktop");

        protected HostProgramsFixture(HostPrograms programs)
        {
            Directory.CreateDirectory(Desktop);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Desktop);
        }

        /// <summary>
        /// Compiles a small program whose version resource carries the title and file version.
        /// </summary>
        protected static void CompileApp(string path, string title, string version)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var source = "using System.Reflection; [assembly: AssemblyTitle(\"" + title + "\")] [assembly: AssemblyFileVersion(\"" + version + "\")] class P { static void Main() { } }";
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { OutputAssembly = path, GenerateExecutable = true }, source);
            if (results.Errors.HasErrors)
            {
                throw new InvalidOperationException(results.Errors[0].ToString());
            }
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDirectory);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", oldDesktop);
            Directory.Delete(Root, true);
        }
    }
}
