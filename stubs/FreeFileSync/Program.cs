// Stand-in for FreeFileSync (FreeFileSync.exe) running a batch job: "FreeFileSync.exe <file.ffs_batch>".
// For each /FreeFileSync/MainConfig/FolderPairs/Pair it expands %variables% (environment
// variables and %csidl_Desktop%), resolves relative folders against the working folder and copies
// the Left folder's files into the Right folder; the "Mirror" variant also deletes files that the
// Left folder does not hold.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FreeFileSync
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                if (args.Length != 1 || !args[0].EndsWith(".ffs_batch", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Usage: FreeFileSync.exe <file.ffs_batch>");
                }
                var config = XDocument.Load(args[0]).Root.Element("MainConfig");
                // Any variant other than Mirror only copies left to right in this stub, whereas
                // FreeFileSync's Two way variant also copies right to left.
                var mirror = string.Equals((string)config.Element("SyncConfig")?.Element("Variant"), "Mirror", StringComparison.OrdinalIgnoreCase);
                foreach (var pair in config.Element("FolderPairs").Elements("Pair"))
                {
                    Sync(ExpandPath((string)pair.Element("Left")), ExpandPath((string)pair.Element("Right")), mirror);
                }
                return 0;
            }
            catch (Exception exp)
            {
                Console.Error.WriteLine("Error: " + exp.Message);
                return 1;
            }
        }

        private static string ExpandPath(string path)
        {
            path = Regex.Replace(path.Trim(), "%([^%]+)%", match => match.Groups[1].Value.Equals("csidl_Desktop", StringComparison.OrdinalIgnoreCase)
                ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                : Environment.GetEnvironmentVariable(match.Groups[1].Value) ?? match.Value);
            return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static void Sync(string left, string right, bool mirror)
        {
            if (!Directory.Exists(left))
            {
                throw new DirectoryNotFoundException("Folder not found: " + left);
            }
            Directory.CreateDirectory(right);
            var leftFiles = Directory.GetFiles(left, "*", SearchOption.AllDirectories).Select(file => file.Substring(left.Length).TrimStart(Path.DirectorySeparatorChar)).ToList();
            foreach (var file in leftFiles)
            {
                var target = Path.Combine(right, file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(left, file), target, true);
            }
            if (mirror)
            {
                foreach (var file in Directory.GetFiles(right, "*", SearchOption.AllDirectories))
                {
                    if (!leftFiles.Contains(file.Substring(right.Length).TrimStart(Path.DirectorySeparatorChar)))
                    {
                        File.Delete(file);
                    }
                }
            }
        }
    }
}
