// Stand-in for .NET Reactor's command-line protector (dotNET_Reactor.Console.exe). Takes
// "-project <file.nrproj>", reads <main_assembly> and <targetfile> from the project (paths relative
// to the project's folder; the target defaults to <folder>\<name>_Secure\<name>), writes the
// "protected" assembly (a copy) to the target and ends its output with "- Successfully Protected!".
using System;
using System.IO;
using System.Xml.Linq;

namespace DotNetReactor
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                if (args.Length != 2 || args[0] != "-project")
                {
                    throw new ArgumentException("Usage: dotNET_Reactor.Console.exe -project <file.nrproj>; got: " + string.Join(" ", args));
                }
                var project = Path.GetFullPath(args[1]);
                var directory = Path.GetDirectoryName(project);
                var doc = XDocument.Load(project);
                var main = ResolvePath(directory, (string)doc.Root.Element("main_assembly"));
                if (!File.Exists(main))
                {
                    throw new FileNotFoundException("Main assembly not found: " + main);
                }
                var targetText = (string)doc.Root.Element("targetfile");
                var target = string.IsNullOrWhiteSpace(targetText)
                    ? Path.Combine(Path.GetDirectoryName(main), Path.GetFileName(main) + "_Secure", Path.GetFileName(main))
                    : ResolvePath(directory, targetText);
                Console.WriteLine("Protecting " + main);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(main, target, true);
                Console.WriteLine(target + " - Successfully Protected!");
                return 0;
            }
            catch (Exception exp)
            {
                Console.WriteLine("Error: " + exp.Message);
                return 1;
            }
        }

        private static string ResolvePath(string directory, string path)
        {
            path = (path ?? string.Empty).Trim().Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(Path.Combine(directory, path));
        }
    }
}
