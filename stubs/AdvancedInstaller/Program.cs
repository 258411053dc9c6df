// Stand-in for Advanced Installer's command-line tool (AdvancedInstaller.com): creates, edits and
// builds an .aip project file. Edits print nothing on success; a build writes each package and
// prints "Build finished successfully."; any error is printed and the exit code is 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace AdvancedInstaller
{
    internal static class Program
    {
        private const string Prefix = "caphyon.advinst.msicomp.";

        private static int Main(string[] args)
        {
            try
            {
                if (args.Length < 2)
                {
                    throw new ArgumentException("Usage: AdvancedInstaller.com /command <project.aip> [/subcommand args]");
                }
                var command = args[0].TrimStart('/').ToLowerInvariant();
                var project = Path.GetFullPath(args[1]);
                var rest = args.Skip(2).ToList();
                switch (command)
                {
                    case "newproject":
                        NewProject(project, Options(rest));
                        return 0;
                    case "edit":
                        Edit(project, rest);
                        return 0;
                    case "build":
                    case "rebuild":
                        Build(project, Options(rest));
                        Console.WriteLine("Build finished successfully.");
                        return 0;
                    case "save":
                        XDocument.Load(project).Save(project);
                        return 0;
                }
                throw new ArgumentException("Unknown command: " + args[0]);
            }
            catch (Exception exp)
            {
                Console.WriteLine("Error: " + exp.Message);
                return 1;
            }
        }

        /// <summary>"-name value" pairs; any other word is kept under its position ("0", "1", ...).</summary>
        private static Dictionary<string, string> Options(IList<string> args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var position = 0;
            for (var i = 0; i < args.Count; i++)
            {
                if (args[i].StartsWith("-") && i + 1 < args.Count)
                {
                    options[args[i].Substring(1)] = args[++i];
                }
                else if (args[i].StartsWith("-"))
                {
                    throw new ArgumentException("Missing value of option " + args[i]);
                }
                else
                {
                    options[(position++).ToString()] = args[i];
                }
            }
            return options;
        }

        private static string Required(Dictionary<string, string> options, string name)
        {
            string value;
            if (!options.TryGetValue(name, out value) || string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Missing argument: " + name);
            }
            return value;
        }

        private static void NewProject(string project, Dictionary<string, string> options)
        {
            if (File.Exists(project))
            {
                throw new IOException("Project already exists: " + project);
            }
            var lang = options.ContainsKey("lang") ? options["lang"] : "en";
            // The new project holds only these few components and rows, far less than the real
            // tool writes.
            var doc = new XDocument(new XElement("DOCUMENT",
                new XAttribute("Type", "Advanced Installer"), new XAttribute("Modules", Required(options, "type")),
                new XAttribute("RootPath", "."), new XAttribute("Language", lang),
                Component("MsiPropsComponent",
                    Row("Property", "ProductName", "Value", "Your Application"),
                    Row("Property", "Manufacturer", "Value", "Your Company"),
                    Row("Property", "ProductVersion", "Value", "1.0.0"),
                    Row("Property", "ProductLanguage", "Value", lang == "zh" ? "2052" : "1033"),
                    Row("Property", "ProductCode", "Value", (lang == "zh" ? "2052:" : "1033:") + Guid.NewGuid().ToString("B").ToUpper() + " "),
                    Row("Property", "UpgradeCode", "Value", Guid.NewGuid().ToString("B").ToUpper())),
                Component("BuildComponent",
                    Row("BuildKey", "DefaultBuild", "BuildName", "DefaultBuild", "PackageFolder", "Setup Files",
                        "PackageFileName", "Setup", "FilesInsideExe", "true"),
                    new XElement("ATTRIBUTE", new XAttribute("name", "CurrentBuild"), new XAttribute("value", "DefaultBuild"))),
                Component("MsiCustActComponent",
                    Row("Action", "SET_APPDIR", "Source", "APPDIR", "Target", @"[ProgramFilesFolder][Manufacturer]\[ProductName]"),
                    Row("Action", "SET_SHORTCUTDIR", "Source", "SHORTCUTDIR", "Target", @"[ProgramMenuFolder][ProductName]")),
                Component("MsiFilesComponent")));
            doc.Save(project);
        }

        private static void Edit(string project, List<string> rest)
        {
            if (rest.Count == 0)
            {
                throw new ArgumentException("Missing edit command");
            }
            var doc = XDocument.Load(project);
            var options = Options(rest.Skip(1).ToList());
            switch (rest[0].TrimStart('/').ToLowerInvariant())
            {
                case "setversion":
                    SetProperty(doc, "ProductVersion", new Version(Required(options, "0")).ToString());
                    break;
                case "setproperty":
                    var pair = Required(options, "0").Split(new[] { '=' }, 2);
                    SetProperty(doc, pair[0], pair.Length == 2 ? pair[1] : string.Empty);
                    break;
                case "setproductcode":
                    var code = Property(doc, "ProductCode");
                    var langid = Required(options, "langid");
                    var entry = langid + ":" + Required(options, "guid");
                    var value = code.Attribute("Value").Value;
                    var replaced = Regex.Replace(value, Regex.Escape(langid) + @":\{[^}]+\}", entry.Replace("$", "$$"));
                    code.SetAttributeValue("Value", replaced == value && !value.Contains(entry) ? value.Trim() + ";" + entry : replaced);
                    break;
                case "setappdir":
                    SetMultiBuildTarget(doc, "SET_APPDIR", Required(options, "buildname"), Required(options, "path"));
                    break;
                case "setshortcutdir":
                    SetMultiBuildTarget(doc, "SET_SHORTCUTDIR", Required(options, "buildname"), Required(options, "path"));
                    break;
                case "setoutputlocation":
                    BuildRow(doc, Required(options, "buildname")).SetAttributeValue("PackageFolder", Required(options, "path"));
                    break;
                case "setpackagename":
                    var build = BuildRow(doc, Required(options, "buildname"));
                    var name = Regex.Replace(Required(options, "0"), @"\.(exe|msi)$", string.Empty, RegexOptions.IgnoreCase);
                    build.SetAttributeValue("PackageFileName", name);
                    if (build.Attribute("ExeName") != null)
                    {
                        build.SetAttributeValue("ExeName", name);
                    }
                    break;
                case "addfile":
                    var source = Path.GetFullPath(Required(options, "1"));
                    if (!File.Exists(source))
                    {
                        throw new FileNotFoundException("File not found: " + source);
                    }
                    var fileName = Path.GetFileName(source);
                    // Adds only a File row, without the component and folder rows the real tool
                    // adds.
                    ComponentOf(doc, "MsiFilesComponent").Add(Row("File", fileName, "Component_", fileName,
                        "FileName", fileName, "Directory_", Required(options, "0"), "SourcePath", source));
                    break;
                default:
                    throw new ArgumentException("Unknown edit command: " + rest[0]);
            }
            doc.Save(project);
        }

        /// <summary>Writes each build's package: a small executable whose version resource carries
        /// the project's version and the InternalName of the build's ExeMetadata.</summary>
        private static void Build(string project, Dictionary<string, string> options)
        {
            var doc = XDocument.Load(project);
            var rows = ComponentOf(doc, "BuildComponent").Elements("ROW").ToList();
            if (options.ContainsKey("buildslist"))
            {
                rows = options["buildslist"].Split(';').Select(buildName => BuildRow(doc, buildName)).ToList();
            }
            var version = new Version(Property(doc, "ProductVersion").Attribute("Value").Value);
            var directory = Path.GetDirectoryName(project);
            Directory.CreateDirectory(Path.Combine(directory, Path.GetFileNameWithoutExtension(project) + "-cache"));
            foreach (var row in rows)
            {
                var embedded = string.Equals((string)row.Attribute("FilesInsideExe"), "true", StringComparison.OrdinalIgnoreCase);
                var baseName = (string)row.Attribute("ExeName");
                baseName = string.IsNullOrWhiteSpace(baseName) ? (string)row.Attribute("PackageFileName") : baseName;
                var folder = ((string)row.Attribute("PackageFolder") ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
                // The package is a small .NET executable even when named .msi, not a real
                // installer.
                var target = Path.Combine(directory, folder, baseName + (embedded ? ".exe" : ".msi"));
                var internalName = Regex.Match((string)row.Attribute("ExeMetadata") ?? string.Empty, @"(?:^|;)\s*InternalName:([^;]*)").Groups[1].Value.Trim();
                internalName = string.IsNullOrEmpty(internalName) ? baseName : internalName.Replace("[|AI_OUTPUT_EXE_NAME]", baseName);
                WritePackage(target, baseName, internalName, version);
            }
        }

        private static void WritePackage(string target, string assemblyName, string internalName, Version version)
        {
            // The version resource names the saved file as InternalName, so the package is saved
            // under that name in a scratch folder and then copied to its place.
            var scratch = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            try
            {
                var fileName = internalName + ".exe";
                var name = new AssemblyName(assemblyName) { Version = version };
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, scratch);
                assembly.SetCustomAttribute(new CustomAttributeBuilder(
                    typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }), new object[] { version.ToString() }));
                assembly.DefineVersionInfoResource();
                var type = assembly.DefineDynamicModule(assemblyName, fileName).DefineType("Setup");
                var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
                main.GetILGenerator().Emit(OpCodes.Ret);
                type.CreateType();
                assembly.SetEntryPoint(main);
                assembly.Save(fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(scratch, fileName), target, true);
            }
            finally
            {
                Directory.Delete(scratch, true);
            }
        }

        private static void SetMultiBuildTarget(XDocument doc, string action, string buildName, string path)
        {
            var row = ComponentOf(doc, "MsiCustActComponent").Elements("ROW").FirstOrDefault(item => (string)item.Attribute("Action") == action);
            if (row == null)
            {
                throw new InvalidOperationException("No custom action " + action);
            }
            BuildRow(doc, buildName);
            var entries = Regex.Split((string)row.Attribute("MultiBuildTarget") ?? string.Empty, "(?<!#)#(?!#)")
                .Where(entry => entry.Length > 0 && !entry.StartsWith(buildName + ":")).ToList();
            entries.Add(buildName + ":" + path.Replace("#", "##"));
            row.SetAttributeValue("MultiBuildTarget", string.Join("#", entries));
        }

        private static XElement Component(string cid, params object[] content)
        {
            return new XElement("COMPONENT", new XAttribute("cid", Prefix + cid), content);
        }

        private static XElement Row(params string[] attributes)
        {
            var row = new XElement("ROW");
            for (var i = 0; i + 1 < attributes.Length; i += 2)
            {
                row.SetAttributeValue(attributes[i], attributes[i + 1]);
            }
            return row;
        }

        private static XElement ComponentOf(XDocument doc, string cid)
        {
            var component = doc.Root.Elements("COMPONENT").FirstOrDefault(item => (string)item.Attribute("cid") == Prefix + cid);
            if (component == null)
            {
                component = Component(cid);
                doc.Root.Add(component);
            }
            return component;
        }

        private static XElement Property(XDocument doc, string name)
        {
            var row = ComponentOf(doc, "MsiPropsComponent").Elements("ROW").FirstOrDefault(item => (string)item.Attribute("Property") == name);
            if (row == null)
            {
                throw new InvalidOperationException("No property " + name);
            }
            return row;
        }

        private static void SetProperty(XDocument doc, string name, string value)
        {
            var component = ComponentOf(doc, "MsiPropsComponent");
            var row = component.Elements("ROW").FirstOrDefault(item => (string)item.Attribute("Property") == name);
            if (row == null)
            {
                component.Add(row = Row("Property", name));
            }
            row.SetAttributeValue("Value", value);
        }

        private static XElement BuildRow(XDocument doc, string buildName)
        {
            var row = ComponentOf(doc, "BuildComponent").Elements("ROW").FirstOrDefault(item => (string)item.Attribute("BuildName") == buildName);
            if (row == null)
            {
                throw new ArgumentException("No build named " + buildName);
            }
            return row;
        }
    }
}
