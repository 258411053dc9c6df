using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using Microsoft.Win32;
using X.CommLib.Miscellaneous;

namespace Tests.PublishTools
{
    /// <summary>
    /// Installs the stand-ins of Advanced Installer, .NET Reactor and FreeFileSync in a temp folder,
    /// writes the registry keys the code reads to find them, and points the desktop into the temp
    /// folder; Dispose undoes all of it.
    /// </summary>
    public abstract class HostProgramsFixture : IDisposable
    {
        private const string ReactorKey = @"NETReactorproj\Shell\Load .NET Reactor Project File\Command";
        private readonly string advInstKey = GetSystemInfo.Is64BitSystem() && !GetSystemInfo.IsWow64Process()
            ? @"SOFTWARE\Wow6432Node\Caphyon\Advanced Installer\" : @"SOFTWARE\Caphyon\Advanced Installer\";
        private const string FreeFileSyncKey = @"SOFTWARE\Wow6432Node\FreeFileSync";
        private readonly string oldDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
        private readonly string oldDirectory = Directory.GetCurrentDirectory();

        protected readonly string Root = Path.Combine(Path.GetTempPath(), "h9-" + Guid.NewGuid().ToString("N"));
        protected string Desktop => Path.Combine(Root, "Desktop");

        protected HostProgramsFixture()
        {
            var programs = Path.Combine(Root, "Programs");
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
            Directory.CreateDirectory(Desktop);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Desktop);
        }

        private static void Copy(string source, string target)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(source, target, true);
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
            Registry.LocalMachine.DeleteSubKeyTree(advInstKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(FreeFileSyncKey, false);
            Registry.ClassesRoot.DeleteSubKeyTree("NETReactorproj", false);
            Directory.Delete(Root, true);
        }
    }
}
