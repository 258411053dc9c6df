/*
 * Edits an installer project file in two ways. Some members read or change the project's XML
 * directly. Others run the installer tool's command-line program with an edit command followed by
 * a subcommand, or with build, rebuild, save or newproject commands. Every XML query loads the
 * file from disk again, so reads also see changes the command-line program has written. XML edits
 * are saved by writing the changed node's whole owner document back over the file. Command runs
 * are checked by reading the program's console output: for edits, any output counts as failure,
 * and for builds, a known success phrase must appear.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Win32;
using X.CommLib.Consoles;
using X.CommLib.Miscellaneous;
using X.CommLib.Office;
using X.CommLib.Properties;
using X.CommLib.Threader;
using X.CommLib.Logs;

 
namespace X.CommLib.AdvInstTools
{
	/// <summary>
	///     用于操作AdvInstaller配置文件的类。使用此类我们可以方便的设置配置文件项目。
	/// </summary>
	/// <remarks>
	///     所有可能的修改都清缓存重新加载<seealso cref="DeleteCacheDirectory" />
	/// </remarks>
	public class AdvInstBuilder : NormalLogginger
	{
		/// <summary>
		/// Path of the command-line program, found in the registry once in the constructor; the
		/// constructor throws if it can't be found, so no instance exists without it.
		/// </summary>
		private readonly string advCmdPath;

		/// <summary>
		/// Absolute path of the project file; every XML read, every save and every command line
		/// refers to it, and its folder is the working directory.
		/// </summary>
		private readonly string configFilePath;

		/// <summary>
		///     构造函数
		/// </summary>
		/// <param name="configPath">配置文件绝对路径</param>
		public AdvInstBuilder(string configPath)
		{
			configFilePath = configPath;
			// Locating the program here makes construction fail early, before any XML or command
			// work is attempted.
			advCmdPath = FindAdvInstCommandPath();
		}

		/// <summary>
		/// Read from the XML, but written through the command-line program, so a set value shows up
		/// in the getter only after the program has rewritten the file.
		/// </summary>
		public Version Version
		{
			get
			{
				string strVal = FindNodeValueByProperty("MsiPropsComponent", "ProductVersion");
				// A missing row or Value attribute gives 0.0; a malformed string makes the Version
				// constructor throw.
				if (!string.IsNullOrEmpty(strVal))
				{
					return new Version(strVal);
				}
				return new Version();
			}
			set
			{
				// A Version is not a CommandLineArgParser, so the object overload is chosen and
				// the value is quoted, e.g. /SetVersion "1.2.3".
				string[] commands = {BuildCommand("edit"), BuildCommand("SetVersion", value)};
				BuildResult result = RumAdvInstallCommand(commands);
				VerifyRunningResult(Resources.AdvInstBuilder_SetVersion, result);
			}
		}

		/// <summary>
		/// Used both to turn stored relative paths into absolute ones and as the current directory
		/// of the command-line process.
		/// </summary>
		protected string WorkingDirectory
		{
			get { return Path.GetDirectoryName(configFilePath); }
		}

		/// <summary>
		/// Unlike Version, both getter and setter work on the XML directly; the setter saves at
		/// once and throws if the ProductLanguage row is missing.
		/// </summary>
		public string LanguageId
		{
			get { return FindNodeValueByProperty("MsiPropsComponent", "ProductLanguage"); }
			set { SetNodeValueByProperty("MsiPropsComponent", "ProductLanguage", value); }
		}

		public string UpgradeCode
		{
			get { return FindNodeValueByProperty("MsiPropsComponent", "UpgradeCode"); }
			set { SetNodeValueByProperty("MsiPropsComponent", "UpgradeCode", value); }
		}

		/// <summary>
		/// The getter reads the XML row named after the enum value, while the setter runs a
		/// SetProperty command.
		/// </summary>
		public string ProductName
		{
			get { return GetProductProperty(ProductPropertyType.ProductName); }
			set { UpdateProductProperty(ProductPropertyType.ProductName, value); }
		}

		/// <summary>
		/// Produces an 8.3-style name. A base name over 8 characters keeps its first 6 and gets
		/// "~1", and the extension (dot included) is cut to 4 characters. Example: "Uninstall.lnk"
		/// becomes "Uninst~1.lnk", and "readme.html" becomes "readme.htm".
		/// </summary>
		public static string GetShortName(string fileName)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			string ext = Path.GetExtension(fileName);
			// Null results from the Path calls become empty strings, so the length checks below
			// can't throw.
			name = name ?? string.Empty;
			ext = ext ?? string.Empty;
			if (name.Length > 8)
			{
				name = string.Format("{0}~1", name.Substring(0, 6));
			}
			if (ext.Length > 4)
			{
				ext = ext.Substring(0, 4);
			}
			return string.Format("{0}{1}", name, ext);
		}

		/// <summary>
		///     添加文件到部署包里面
		/// </summary>
		/// <param name="appDir">文件放置目录</param>
		/// <param name="filePaths">
		///     需要部署的文件路径。为了兼容性（AdvInstBuilder的部署程序主体的文件是APPDIR）， 如果appDir等于空，那么文件被自动放置到"APPDIR"目录。
		/// </param>
		public void AddFiles(string appDir, params string[] filePaths)
		{
			// Each file is checked and added by its own process run, so when a later file is
			// missing, the earlier ones have already been added.
			appDir = string.IsNullOrEmpty(appDir) ? "APPDIR" : appDir;
			foreach (string filePath in filePaths)
			{
				if (!File.Exists(filePath))
				{
					throw new FileNotFoundException(Resources.AdvInstBuilder_AddFileDoesntExist, filePath);
				}
				CommandLineArgParser parser = new CommandLineArgParser(new string[0], string.Empty, " ");
				parser.AddArg(appDir, filePath);
				string[] commands = {BuildCommand("edit"), BuildCommand("AddFile", parser)};
				BuildResult result = RumAdvInstallCommand(commands);
				VerifyRunningResult(Resources.AdvInstBuilder_AddFiles, result);
			}
		}

		/// <summary>
		///     设置图标资源
		/// </summary>
		/// <param name="iconName"></param>
		/// <param name="iconFile"></param>
		/// <param name="index"></param>
		public void AddIconResource(string iconName, string iconFile, int index = 0)
		{
			// Rooted paths are stored relative to the project folder; relative paths are stored as
			// given.
			if (Path.IsPathRooted(iconFile))
			{
				iconFile = AppPathBase.MakeRelativePath(WorkingDirectory, iconFile);
			}
			// The duplicate check and the component lookup each load a fresh document, so the
			// check reflects the file on disk, not pending edits.
			XmlNode existNode = GetResourceNode("MsiIconsComponent", iconName);
			if (existNode != null)
			{
				throw new ApplicationException(string.Format(Resources.AdvInstBuilder_NodeAlreadyExists, iconName));
			}
			XmlNode component = GetComponentXmlNode("MsiIconsComponent");
			// The new ROW belongs to the document loaded by GetComponentXmlNode, and saving it
			// writes that whole document back.
			XmlNode iconNode = AppendChildXmlNode(component, "ROW");
			SetXmlNodeAttribute(iconNode, "Name", iconName);
			SetXmlNodeAttribute(iconNode, "SourcePath", iconFile);
			SetXmlNodeAttribute(iconNode, "Index", index);
			SaveNode(iconNode);
		}

		/// <summary>
		///     编译
		/// </summary>
		/// <param name="buildNames">需要编译的Build名称列表</param>
		public void Build(params string[] buildNames)
		{
			BuildCore("build", buildNames);
		}

		/// <summary>
		///     更改应用程序安装目录
		/// </summary>
		/// <param name="folder">指定目录</param>
		/// <param name="buildNames">需要更改的Build。为空表示更改ConfigFile所关联的全部Build。</param>
		public void ChangeApplicationFolder(string folder, params string[] buildNames)
		{
			// An empty list means every build in the project; the lambda's two-string call binds
			// to the private single-build overload, not back to this params method.
			if (buildNames.Length == 0)
			{
				buildNames = GetBuildNames();
			}
			Array.ForEach(buildNames, buildName => { ChangeApplicationFolder(folder, buildName); });
		}

		/// <summary>
		///     更改应用程序的快捷方式安装目录（开始菜单文件夹）
		/// </summary>
		/// <param name="folder">指定目录</param>
		/// <param name="buildNames">需要更改的Build。为空表示更改ConfigFile所关联的全部Build。</param>
		public void ChangeApplicationShortcutFolder(string folder, params string[] buildNames)
		{
			if (buildNames.Length == 0)
			{
				buildNames = GetBuildNames();
			}
			Array.ForEach(buildNames, buildName => { ChangeApplicationShortcutFolder(folder, buildName); });
		}

		/// <summary>
		///     替换二进制资源文件。
		/// </summary>
		/// <param name="name">需要替换的源 Binary Resource</param>
		/// <param name="filePath">替换的新资源文件</param>
		public void ChangeBinaryResourceFile(string name, string filePath)
		{
			// The row must already exist: this replaces a resource's source path and never adds
			// one.
			if (Path.IsPathRooted(filePath))
			{
				filePath = AppPathBase.MakeRelativePath(WorkingDirectory, filePath);
			}
			XmlNode node = GetResourceNode("MsiBinaryComponent", name);
			if (node == null)
			{
				throw new FileNotFoundException(Resources.AdvInstBuilder_DidntFindBinaryRsourceNode, name);
			}
			SetXmlNodeAttribute(node, "SourcePath", filePath);
			SaveNode(node);
		}

		/// <summary>
		///     更改Eula文件。
		/// </summary>
		/// <param name="filePath">EulaRtf文件路径</param>
		public void ChangeEulaFile(string filePath)
		{
			// Both places that hold the license file are updated when present, the bootstrapper's
			// EulaPath and the Text of the license dialog's agreement control, and each is saved
			// on its own.
			string relativePath = AppPathBase.MakeRelativePath(WorkingDirectory, filePath);
			XmlNode component = GetComponentXmlNode("BootstrOptComponent");
			XmlNode eulaPathAttr = component.SelectSingleNode("./ROW/@EulaPath");
			if (eulaPathAttr != null)
			{
				eulaPathAttr.Value = relativePath;
				SaveNode(eulaPathAttr);
			}
			// This reload happens after the first save, so the second document already contains
			// the EulaPath change and saving it keeps that change.
			component = GetComponentXmlNode("MsiControlComponent");
			eulaPathAttr =
				component.SelectSingleNode(
					"./ROW[@Dialog_='LicenseAgreementDlg' and @Control='AgreementText']/@Text");
			if (eulaPathAttr != null)
			{
				eulaPathAttr.Value = relativePath;
				SaveNode(eulaPathAttr);
			}
		}

		/// <summary>
		///     更改编译后的输出文件路径
		/// </summary>
		/// <param name="directory">指定路径</param>
		/// <param name="buildNames">需要更改的Build。为空表示更改ConfigFile所关联的全部Build</param>
		public void ChangeOutDirctory(string directory, params string[] buildNames)
		{
			// Each build gets its own SetOutputLocation run; a relative directory is resolved
			// against the project folder on the first pass and is rooted after that.
			if (buildNames.Length == 0)
			{
				buildNames = GetBuildNames();
			}
			foreach (string buildName in buildNames)
			{
				CommandLineArgParser parser = CreateArguments();
				parser.AddArg("buildname", buildName);
				if (!Path.IsPathRooted(directory))
				{
					directory = Path.Combine(WorkingDirectory, directory);
				}
				parser.AddArg("path", directory);
				string[] commands = {BuildCommand("edit"), BuildCommand("SetOutputLocation", parser)};
				BuildResult buildResult = RumAdvInstallCommand(commands);
				VerifyRunningResult(Resources.AdvInstBuilder_ChangeOutDirctory, buildResult);
			}
		}

		/// <summary>
		///     更改编译输出名称
		/// </summary>
		/// <param name="packageName">文件名称，不含后缀名</param>
		/// <param name="buildNames">需要更改的Build</param>
		public void ChangeOutFile(string packageName, params string[] buildNames)
		{
			if (buildNames.Length == 0)
			{
				buildNames = GetBuildNames();
			}
			// Binds to the private (string, string) overload per build, which checks both
			// arguments and runs SetPackageName.
			Array.ForEach(buildNames, buildName => { ChangeOutFile(packageName, buildName); });
		}

		/// <summary>
		///     修改快捷方式名称
		/// </summary>
		/// <param name="orgName">源名名，如果是指定带快捷方式名的需要使用旧名.<see cref="X.CommLib.Miscellaneous.AppPathData.Name"/></param>
		/// <param name="newName">新名称，如果是指定带快捷方式名的需要使用新名</param>
		/// <param name="info">快捷方式信息</param>
		public void ChangeShortcut(string orgName, string newName, ShortcutInfo info = null)
		{
			// Every row with the old name is renamed. The icon changes only when IconFile is
			// given, but IconIndex is always written from the info object.
			info = info ?? new ShortcutInfo();
			// The stored name may be "short|long", so the old name is converted the same way the
			// new one is before matching.
			string fullShortcutName = BuildShortcutName(orgName);
			string cidValue = GetFullCidValue("MsiShortsComponent");
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@Name='{1}']", cidValue, fullShortcutName);
			XmlNode[] nodes = SelectXmlNodes(xpath);
			if (nodes.Length == 0)
			{
				throw new FileNotFoundException(Resources.AdvInstBuilder_CannotFindShortcut, orgName);
			}
			string newShortcutName = BuildShortcutName(newName);
			foreach (XmlNode node in nodes)
			{
				SetXmlNodeAttribute(node, "Name", newShortcutName);
				if (!string.IsNullOrEmpty(info.IconFile))
				{
					SetXmlNodeAttribute(node, "Icon_", info.IconFile);
				}
				SetXmlNodeAttribute(node, "IconIndex", info.IconIndex);
			}
			SaveNodes(nodes);
		}

		/// <summary>
		///     修改URL快捷方式
		/// </summary>
		/// <param name="orgName">源名名，如果是指定带快捷方式名的需要使用旧名.<see cref="X.CommLib.Miscellaneous.AppPathData.Name"/></param>
		/// <param name="newName">新名称，如果是指定带快捷方式名的需要使用新名</param>
		/// <param name="url">URL链接</param>
		public void ChangeUrlShortcut(string orgName, string newName, string url)
		{
			string oldShortcutName = BuildShortcutName(orgName);
			string cidValue = GetFullCidValue("MsiIniFileComponent");
			XmlNode[] nodes =
				SelectXmlNodes(string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@FileName='{1}']", cidValue, oldShortcutName));
			string newShortcutName = BuildShortcutName(newName);
			Array.ForEach(nodes, node => { SetXmlNodeAttribute(node, "FileName", newShortcutName); });
			// The URL row is looked for among the renamed rows by a case-insensitive Key check. If
			// none is found, including when no row matched at all, this throws before saving, so
			// the renames are dropped.
			XmlNode urlNode = Array.Find(nodes, node => { return HasXmlNodeAttribut(node, "Key", "URL"); });
			if (urlNode == null)
			{
				throw new NotSupportedException(Resources.AdvInstBuilder_CantFindUrlInNode);
			}
			SetXmlNodeAttribute(urlNode, "Value", url);
			SaveNodes(nodes);
		}

		/// <summary>
		///     创建Project配置文件
		/// </summary>
		public void CreateConfigFile(AdvInstProjectType projectType = AdvInstProjectType.Enterprise)
		{
			// Refuses to overwrite an existing file, creates the folder when needed, and
			// afterwards confirms that the program really produced the file.
			string configPath = configFilePath;
			if (File.Exists(configPath))
			{
				throw new NotSupportedException(string.Format(Resources.AdvInstBuilder_ConfigFileAlreadyExists));
			}
			string dir = Path.GetDirectoryName(configPath);
			if (!(string.IsNullOrEmpty(dir) || Directory.Exists(dir)))
			{
				Directory.CreateDirectory(dir);
			}
			string commands = BuildCommand("newproject");
			CommandLineArgParser parser = CreateArguments();
			// The enum name is lower-cased for the command, e.g. Enterprise becomes "enterprise".
			parser.AddArg("type", string.Format("{0}", projectType).ToLower());
			parser.AddArg("lang", "zh"); // 强制设置为中文
			BuildResult result = RumAdvInstallCommand(commands, parser);
			VerifyRunningResult(Resources.AdvInstBuilder_CreateConfigFile, result);
			if (!File.Exists(configPath))
			{
				throw new ApplicationException(Resources.AdvInstBuilder_ConfigFileCreateionFailed);
			}
		}

		/// <summary>
		///     删除缓存。如果修改了ConfigFile的所有配置项目建议删除缓存再进行编译
		/// </summary>
		public void DeleteCacheDirectory()
		{
			// The cache folder sits next to the project and is named after it, e.g. "Setup.aip"
			// uses "Setup-cache"; it is deleted recursively when present.
			string filename = Path.GetFileNameWithoutExtension(configFilePath);
			string cacheDir = Path.Combine(WorkingDirectory, string.Format("{0}-cache", filename));
			if (Directory.Exists(cacheDir))
			{
				Directory.Delete(cacheDir, true);
			}
		}

		/// <summary>
		///     获取所有的构建 Build 名称
		/// </summary>
		/// <returns></returns>
		public string[] GetBuildNames()
		{
			// Returns the BuildName attribute of every build row in document order; an empty array
			// when there are none.
			string cidValue = GetFullCidValue("BuildComponent");
			XPathNavigator[] nodes =
				SelectNodes(string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW/@BuildName", cidValue));
			return Array.ConvertAll(nodes, node => node.Value);
		}

		/// <summary>
		/// 返回会执行检查的包的exe文件路径。如果没有做任何检查文件返回null
		/// </summary>
		/// <returns></returns>
		public string[] GetBuildExePackageNames()
		{
			// Builds that don't embed files in an exe give null and are dropped, while an
			// embedding build with no name still throws from GetBuildExePackageName.
			var buildNames = GetBuildNames();
			var packageNames = Array.ConvertAll(buildNames, this.GetBuildExePackageName);
			return Array.FindAll(packageNames, packageName => !string.IsNullOrWhiteSpace(packageName));
		}

		private XmlNode GetBuildComponentXmlNode(string buildName)
		{
			// Loads a fresh XmlDocument, so the returned node can be edited and saved through
			// SaveNode.
			var cidValue = GetFullCidValue("BuildComponent");
			XmlNode node =
				SelectSingleXmlNode(
					string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@BuildName='{1}']", cidValue, buildName));
			return node;
		}

		/// <summary>
		/// 返回会执行检查的包的exe文件路径。如果没有做任何检查文件返回null
		/// </summary>
		/// <param name="buildName"></param>
		/// <returns></returns>
		public string GetBuildExePackageName(string buildName)
		{
			// Returns null for an unknown build or a build whose FilesInsideExe isn't "true";
			// otherwise ExeName wins over PackageFileName and ".exe" is appended. Example:
			// PackageFolder "out", ExeName "setup" gives "out\setup.exe".
			XmlNode node = this.GetBuildComponentXmlNode(buildName);
			XmlAttributeCollection attrs = node?.Attributes;
			if (attrs == null)
			{
				return null;
			}

			var isEmbedPackage = "true".Same(attrs["FilesInsideExe"]?.Value, true);
			if (!isEmbedPackage)
			{
				return null;
			}
			// A missing PackageFolder gives an empty folder, so the result is just the exe name.
			string folder = attrs["PackageFolder"]?.Value ?? string.Empty;
			string exeName = attrs["ExeName"]?.Value;
			if (string.IsNullOrWhiteSpace(exeName))
			{
				exeName = attrs["PackageFileName"]?.Value;
			}
			if (string.IsNullOrWhiteSpace(exeName))
			{
				throw new InvalidOperationException($"没有为 {buildName}指定打包路径");
			}
			return System.IO.Path.Combine(folder, $"{exeName}.exe");
		}

		/// <summary>
		///     获取当前构建的名称
		/// </summary>
		/// <returns></returns>
		public string GetCurrentBuildName()
		{
			// The CurrentBuild attribute holds a build key, not a name, so it is mapped to the
			// BuildName through the build rows.
			string cidValue = GetFullCidValue("BuildComponent");
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ATTRIBUTE[@name='CurrentBuild']/@value", cidValue);
			XPathNavigator node = SelectSingleNode(xpath);
			if (node != null)
			{
				return GetBuildNameByBuildKey(node.Value);
			}
			return null;
		}

		/// <summary>
		///     获取当前构建的安装包文件名称
		/// </summary>
		/// <returns></returns>
		public string GetCurrentBuildPackageName()
		{
			// Null when no current build is recorded, or when that build doesn't embed files in an
			// exe.
			string buildName = GetCurrentBuildName();
			if (!string.IsNullOrWhiteSpace(buildName))
			{
				return GetBuildExePackageName(buildName);
			}
			return null;
		}

		/// <summary>
		///     返回默认Build的名称
		/// </summary>
		/// <returns></returns>
		public string GetDefaultBuildName()
		{
			return GetBuildNameByBuildKey("DefaultBuild");
		}

		/// <summary>
		///     获取文件的默认文件路径
		/// </summary>
		/// <param name="fileName">部署包里的文件名称（不包括路径）</param>
		/// <param name="comparison">匹配文件名时使用的字符比较方式－比如是否需要区分大小写</param>
		/// <returns>返回文件的绝对路径，如果返回null代表在部署包里没找到此文件名的文件</returns>
		public string GetFilePath(string fileName, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			// Scans the file rows in order and takes the first whose File attribute matches under
			// the given comparison.
			string cidValue = GetFullCidValue("MsiFilesComponent");
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW", cidValue);
			XPathNavigator[] nodes = SelectNodes(xpath);
			XPathNavigator targetnode = null;
			foreach (XPathNavigator node in nodes)
			{
				string filename = node.GetAttribute("File", string.Empty);
				if (string.Compare(filename, fileName, comparison) == 0)
				{
					targetnode = node;
					break;
				}
			}
			if (targetnode == null)
			{
				return null;
			}
			string relatedPath = targetnode.GetAttribute("SourcePath", string.Empty);
			// A row without SourcePath gives an empty string here, not null, so callers can tell a
			// matched row from no match.
			if (string.IsNullOrEmpty(relatedPath))
			{
				return relatedPath;
			}
			if (Path.IsPathRooted(relatedPath))
			{
				return relatedPath;
			}
			// 配置文件里记录的是相对路径, 需要转换为绝对路径
			string combinedPath = Path.Combine(WorkingDirectory, relatedPath);
			// GetFullPath normalizes ".." parts, e.g. working folder C:\proj\setup and
			// "..\bin\a.exe" give C:\proj\bin\a.exe.
			return Path.GetFullPath(combinedPath);
		}

		/// <summary>
		///     获取包名称
		/// </summary>
		/// <param name="buildName">构建名称<see cref="GetBuildNames" /></param>
		/// <returns></returns>
		public string GetPackageFileName(string buildName)
		{
			string cidValue = GetFullCidValue("BuildComponent");
			XPathNavigator node =
				SelectSingleNode(string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@BuildName='{1}']", cidValue,
					buildName));
			if (node == null)
			{
				throw new FileNotFoundException(Resources.AdvInstBuilder_CannotFindNode, buildName);
			}
			// An unknown build throws, while a build row without PackageFileName gives an empty
			// string.
			return node.GetAttribute("PackageFileName", string.Empty);
		}

		/// <summary>
		/// 修改包里主Exe的 VersionInfo 属性
		/// </summary>
		/// <param name="property"><see cref="VersionInfo"/></param>
		/// <param name="value"></param>
		/// <param name="buildName">设置包名，用来区分不同的发布版本。不设置的话每个版本都会修改</param>
		public int SetBuildPackageExeMetadata(string property, string value, string buildName = null)
		{
			// A null build name means every build; the return value is the number of builds
			// written.
			var buildNames = buildName == null ? this.GetBuildNames() : new[] { buildName };
			foreach (var itemBuildName in buildNames)
			{
				XmlNode node = this.GetBuildComponentXmlNode(itemBuildName);
				if (node == null)
				{
					throw new ApplicationException($"没有找到编译节点 {itemBuildName}");
				}

				// The whole ExeMetadata attribute is rebuilt from the parsed pairs with the one
				// property replaced or added. Example: "A:1;B:2" with B set to 3 gives "A:1;B:3".
				var values = GetBuildPackageExeMetadataValues(itemBuildName);
				values = values ?? new Dictionary<string, string>();
				values[property] = value;
				var exeMeta = string.Join(";", values.Select(item => $"{item.Key}:{item.Value}"));
				this.SetXmlNodeAttribute(node, "ExeMetadata", exeMeta);
				SaveNode(node);
			}
			return buildNames.Length;
		}

		/// <summary>
		/// 返回包里主Exe的 VersionInfo 属性
		/// </summary>
		/// <param name="buildName">设置包名，用来区分不同的发布版本。不设置的话每个版本都会修改</param>
		public IDictionary<string, string> GetBuildPackageExeMetadataValues(string buildName)
		{
			XmlNode node = GetBuildComponentXmlNode(buildName);
			// Null when the build row or its ExeMetadata attribute is missing, so callers start
			// from an empty dictionary.
			var exeMetaData = node?.Attributes?["ExeMetadata"]?.Value;
			if (exeMetaData == null)
			{
				return null;
			}
			Func<string, Tuple<string, string>> getMetadataFunc = strVal =>
			{
				// Splits at the first colon only, so values may contain colons; an entry without a
				// colon keeps the whole trimmed text as its key with an empty value.
				var vals = strVal.Split(new[] { ':', }, 2);
				if (vals.Length != 2)
				{
					return new Tuple<string, string>(strVal.Trim(), string.Empty);
				}
				return new Tuple<string, string>(vals[0].Trim(), vals[1].Trim());
			};
			var metaDatas = exeMetaData.Split(new[] { ';', });
			// A key that appears twice in the attribute makes ToDictionary throw.
			var values = metaDatas.Select(info => getMetadataFunc(info)).ToDictionary(item => item.Item1, item => item.Item2);
			return new Dictionary<string, string>(values);
		}

		/// <summary>
		/// 返回包里主Exe的 VersionInfo 属性
		/// </summary>
		/// <param name="property"><see cref="VersionInfo"/></param>
		/// <param name="buildName">设置包名，用来区分不同的发布版本。不设置的话每个版本都会修改</param>
		public string GetBuildPackageExeMetadataValue(string property, string buildName)
		{
			// Null when the build has no metadata, and also when the property is absent, since
			// TryGetValue leaves val null.
			var  values = GetBuildPackageExeMetadataValues(buildName);
			if (values == null)
			{
				return null;
			}
			string val;
			values.TryGetValue(property, out val);
			return val;
		}

		/// <summary>
		///     Version加一
		/// </summary>
		/// <returns>返回更改后的Version</returns>
		public Version IncreaseVersion()
		{
			Version version = Version;
			var newVersion = new Version(version.Major, version.Minor + 1, version.Build + 2);
			Version = newVersion;
			return newVersion;
		}

		/// <summary>
		///     重新编译
		/// </summary>
		/// <param name="buildNames">需要编译的Build名称列表</param>
		public void Rebuild(params string[] buildNames)
		{
			BuildCore("rebuild", buildNames);
		}

		/// <summary>
		///     保存
		/// </summary>
		public void Save()
		{
			// Saves through the command-line program; success means it printed nothing.
			string commands = BuildCommand("save");
			BuildResult result = RumAdvInstallCommand(commands);
			VerifyRunningResult(Resources.AdvInstBuilder_SaveProject, result);
		}

		/// <summary>
		///     更改ProductProperty里的属性
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="value"></param>
		public void UpdateProductProperty(ProductPropertyType propertyType, string value)
		{
			// Built with "=" as the separator argument, where CreateArguments passes a space.
			var parser = new CommandLineArgParser(new string[0], string.Empty, "=");
			parser.AddArg(propertyType.ToString(), value);
			string[] commands = {BuildCommand("edit"), BuildCommand("SetProperty", parser)};
			BuildResult result = RumAdvInstallCommand(commands);
			VerifyRunningResult(Resources.AdvInstBuilder_UpdateProductProperty, result);
		}

		public string GetProductProperty(ProductPropertyType propertyType)
		{
			// Looks up the MsiPropsComponent row whose Property equals the enum name and returns
			// its Value, or null.
			return FindNodeValueByProperty("MsiPropsComponent", string.Format("{0}", propertyType));
		} 
		#region 测试用代码

		/// <summary>
		/// Runs the public API end to end on a desktop copy of a project, then opens the result
		/// with its associated program.
		/// </summary>
		internal static void TestOld()
		{
			string domain = "http://www.sample-vendor.example/";
			string workdir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			string aipPath = Path.Combine(workdir, "test.aip");
			File.Copy("E:\\Develop\\MyCodes\\BeeX\\Install\\Setup.aip", aipPath, true);
			var newName = Path.GetFileNameWithoutExtension(aipPath);
			AdvInstBuilder builder = new AdvInstBuilder(aipPath);
			// 修改App名称， 厂商名称与App网址
			builder.UpdateProductProperty(ProductPropertyType.ProductName, "示例产品");
			builder.UpdateProductProperty(ProductPropertyType.Manufacturer, "示例客户");
			builder.UpdateProductProperty(ProductPropertyType.ARPURLINFOABOUT, domain);
			builder.UpdateProductProperty(ProductPropertyType.ARPURLUPDATEINFO, domain + "download.html");
			builder.UpdateProductProperty(ProductPropertyType.ARPHELPLINK, domain + "faq.html");
			// 修改应用程序安装目录
			builder.ChangeApplicationFolder(@"[AI_ProgramFiles]SampleProduct");
			// 修改开始菜单文件夹名称
			builder.ChangeApplicationShortcutFolder(@"[ProgramMenuFolder][ProductName]");
			// 修改主Logo图标 
			builder.ChangeBinaryResourceFile("companyLogoFile",
				"E:\\Develop\\MyCodes\\BeeX\\Codes\\PublishProcess\\Oem\\示例客户\\background.jpg");
			// 修改EulaRtf文件
			builder.ChangeEulaFile("E:\\Develop\\MyCodes\\BeeX\\Codes\\PublishProcess\\Oem\\示例客户\\eula.rtf");
			// 添加OEM 资源文件
			builder.AddIconResource("oemIcon", "E:\\Develop\\MyCodes\\BeeX\\Codes\\PublishProcess\\Oem\\示例客户\\BeeX.OemRes.dll");
			builder.AddFiles(null, "E:\\Develop\\MyCodes\\BeeX\\Codes\\PublishProcess\\Oem\\示例客户\\BeeX.OemRes.dll");
			// 获取主应用文件
			builder.GetFilePath("BeeX.Exe");
			// 修改快捷方式
			builder.ChangeShortcut("启动示例引擎", "启动示例产品", new ShortcutInfo { IconFile = "oemIcon" });
			builder.ChangeShortcut("卸载示例引擎", "卸载示例产品");
			builder.ChangeUrlShortcut("访问示例厂商.url", "访问示例产品.url", domain);
			// 修改输入文件目录
			builder.ChangeOutDirctory(newName);
			// 修改生成文件名称
			foreach (var buildName in builder.GetBuildNames())
			{
				// Each build's package is renamed with an "OEM_" prefix, e.g. "Setup" becomes
				// "OEM_Setup"; a build without a package name stops the run.
				var orgName = builder.GetPackageFileName(buildName);
				if (string.IsNullOrEmpty(orgName))
				{
					throw new NotSupportedException("暂时不支持此情景");
				}
				builder.ChangeOutFile($"OEM_{orgName}", new[] { buildName });
			}
			// 删除缓存
			builder.DeleteCacheDirectory();
			if (File.Exists(aipPath))
			{
				Process.Start(aipPath);
			}
		} 


		#endregion

		#region 传统方式解析XML与XPath

		/// <summary>
		///     在指定节点里添加子节点
		/// </summary>
		/// <param name="node">需要添加子节点的父节点</param>
		/// <param name="nodeName">节点名字</param>
		/// <param name="value">子节点值</param>
		/// <returns></returns>
		private XmlNode AppendChildXmlNode(XmlNode node, string nodeName, object value = null)
		{
			// The element has to be created by the parent's own document before it can be appended
			// to that parent.
			XmlDocument doc = node.OwnerDocument;
			if (doc == null)
			{
				throw new NotSupportedException(Resources.AdvInstBuilder_NodeDoesNotBelongToAnyDocument);
			}
			XmlElement appendNode = doc.CreateElement(nodeName);
			if (value != null)
			{
				appendNode.Value = string.Format("{0}", value);
			}
			node.AppendChild(appendNode);
			return appendNode;
		}

		/// <summary>
		///     为节点添加新的属性
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="attrName"></param>
		/// <param name="attrValue"></param>
		private void AppendXmlNodeAttribute(XmlNode xmlNode, string attrName, object attrValue)
		{
			if (xmlNode == null)
			{
				throw new ArgumentNullException("xmlNode", Resources.AdvInstBuilder_NodeCantNull);
			}
			XmlDocument doc = xmlNode.OwnerDocument;
			if (doc == null)
			{
				throw new NotSupportedException(Resources.AdvInstBuilder_NodeDoesNotBelongToAnyDocument);
			}
			// Numbers and other objects are stored as text via string.Format, e.g. an Index of 0
			// becomes "0".
			XmlAttribute attrNode = doc.CreateAttribute(attrName);
			attrNode.Value = string.Format("{0}", attrValue);
			if (xmlNode.Attributes == null)
			{
				throw new NotSupportedException(Resources.AdvInstBuilder_NodeCantModify);
			}
			xmlNode.Attributes.Append(attrNode);
		}

		#endregion

		#region 命令行调用

		/// <summary>
		/// A CommandLineArgParser argument binds here rather than to the object overload because it
		/// is the more specific type, and its text is not wrapped in quotes.
		/// </summary>
		private string BuildCommand(string commad, CommandLineArgParser parser)
		{
			if (parser == null)
			{
				throw new ArgumentNullException("parser");
			}
			// 构造命令行: /build ConfigFile AvdArhs
			return string.Format("/{0} {1}", commad, parser);
		}

		/// <summary>
		///     创建命令行参数
		/// </summary>
		/// <remarks>返回值：命令行“/commandcad vlaue”</remarks>
		/// <param name="commad">命令</param>
		/// <param name="commandArgs">命令行参数</param>
		/// <returns>返回命令行</returns>
		private string BuildCommand(string commad, object commandArgs)
		{
			if (commandArgs == null)
			{
				throw new ArgumentNullException("commandArgs");
			}
			// 构造命令行: /build ConfigFile AvdArhs
			return string.Format("/{0} \"{1}\"", commad, commandArgs);
		}

		/// <summary>
		///     构造命令行项目
		/// </summary>
		private string BuildCommand(string commad)
		{
			// Produces the "/command \"project path\"" prefix that every command line starts with,
			// e.g. /edit "C:\p\Setup.aip".
			return string.Format("/{0} \"{1}\"", commad, configFilePath);
		}

		/// <summary>
		///     核心方法。构建项目并验证结果
		/// </summary>
		/// <param name="buildCommand"></param>
		/// <param name="buildNames"></param>
		private void BuildCore(string buildCommand, params string[] buildNames)
		{
			// Build names are joined with ";" into one buildslist argument; with no names the
			// argument is left out.
			string commands = BuildCommand(buildCommand);
			CommandLineArgParser arguments = CreateArguments();
			if (buildNames.Length > 0)
			{
				arguments.AddArg("buildslist", string.Join(";", buildNames));
			}
			BuildResult result = RumAdvInstallCommand(commands, arguments);
			// Builds are judged by the success phrase in the output, not by the any-output rule
			// used for edits.
			VerifyBuildingResult(result);
		}

		/// <summary>
		///     创建快捷方式名称
		/// </summary>
		/// <param name="shortcutName"></param>
		/// <returns></returns>
		private string BuildShortcutName(string shortcutName)
		{
			// A name that already fits 8.3, compared ignoring case, is kept as is; otherwise
			// "short|long" is returned, e.g. "Uninstall.lnk" becomes "Uninst~1.lnk|Uninstall.lnk".
			string shortcutRealName = GetShortName(shortcutName);
			if (string.Compare(shortcutRealName, shortcutName, StringComparison.OrdinalIgnoreCase) != 0)
			{
				return string.Format("{0}|{1}", shortcutRealName, shortcutName);
			}
			return shortcutName;
		}

		/// <summary>
		/// Has the same name as the public params method; the lambdas there call this one because a
		/// non-expanded (string, string) match beats the params form.
		/// </summary>
		private void ChangeApplicationFolder(string folder, string buildName)
		{
			// 修改安装目录
			ChangeApplicationFolder("SetAppdir", folder, buildName, Resources.AdvInstBuilder_ChangeApplicationFolder);
		}

		/// <summary>
		/// Maps each build name to its application folder; duplicate build names would make
		/// ToDictionary throw.
		/// </summary>
		public IDictionary<string, string> GetApplicationFolder()
		{
			string[] names = GetBuildNames();
			var dict =
				names.Select(buildName => new Tuple<string, string>(buildName, this.GetAppDir(buildName))).ToDictionary(
					item => item.Item1, item => item.Item2);
			return new Dictionary<string, string>(dict);
		}

		public string GetAppDir(string buildName)
		{
			return GetActAppPathValue("SET_APPDIR", buildName);
		}

		public IDictionary<string, string> GetApplicationShortcutFolder()
		{
			string[] names = GetBuildNames();
			var dict =
				names.Select(
					buildName => new Tuple<string, string>(buildName, this.GetShortCutDir(buildName))).ToDictionary(
					item => item.Item1, item => item.Item2);
			return new Dictionary<string, string>(dict);
		}

		public string GetShortCutDir(string buildName)
		{
			return GetActAppPathValue("SET_SHORTCUTDIR", buildName);
		}

		/// <summary>
		/// The custom action row stores a default Target plus a MultiBuildTarget list of
		/// "build:path" entries. The build's own non-blank entry wins, otherwise Target is
		/// returned. It throws if the action row is missing.
		/// </summary>
		private string GetActAppPathValue(string action, string buildName)
		{
			XmlNode component = GetComponentXmlNode("MsiCustActComponent");
			XmlNode attrNode = component.SelectSingleNode($"./ROW[@Action='{action}']");
			var attrs = attrNode?.Attributes;
			if (attrs == null)
			{
				throw new InvalidOperationException($"找不到 {action}自定义动作节点");
			}
			var target = attrs["Target"]?.Value ?? string.Empty;
			var multiTarget = attrs["MultiBuildTarget"]?.Value ?? string.Empty;
			// Splits only on a single "#" and leaves "##" intact. Example: "B1:C:\A#B2:D:\B##x"
			// gives "B1:C:\A" and "B2:D:\B##x".
			var strs = System.Text.RegularExpressions.Regex.Split(multiTarget, "(?<!#)#(?!#)");
			var dict =
				strs.Select(item =>
				{
					var args = item.Split(new[] { ':' }, 2);
					if (args.Length != 2)
					{
						return new Tuple<string, string>(item, string.Empty);
					}
					// Splitting at the first colon keeps drive letters in the path, and "##"
					// becomes "#", so B2 above maps to "D:\B#x".
					return new Tuple<string, string>(args[0].Trim(), args[1].Trim().Replace("##", "#"));
				}).ToDictionary(item => item.Item1, item => item.Item2);
			IDictionary<string, string> buildPaths = new Dictionary<string, string>(dict);
			string buildPath;
			buildPaths.TryGetValue(buildName, out buildPath);
			if (!string.IsNullOrWhiteSpace(buildPath))
			{
				return buildPath;
			}
			return target;
		}

		/// <summary>
		/// Shared by the application-folder, shortcut-folder and output-location changes, which
		/// differ only in subcommand and operation name; empty arguments throw before any process
		/// is started.
		/// </summary>
		private void ChangeApplicationFolder(string oper, string folder, string buildName, string operName)
		{
			if (string.IsNullOrEmpty(folder))
			{
				throw new ArgumentException(Resources.AdvInstBuilder_DontSetValidFolderName, "folder");
			}
			if (string.IsNullOrEmpty(buildName))
			{
				throw new ArgumentException(Resources.AdvInstBuilder_AdvInstBuilder_DontSetValidBuilderName, "buildName");
			}
			CommandLineArgParser parser = CreateArguments();
			parser.AddArg("buildname", buildName);
			parser.AddArg("path", folder);
			string[] commands = {BuildCommand("edit"), BuildCommand(oper, parser)};
			BuildResult result = RumAdvInstallCommand(commands);
			VerifyRunningResult(operName, result);
		}

		private void ChangeApplicationShortcutFolder(string folder, string buildName)
		{
			// 修改快捷方式目录
			ChangeApplicationFolder("SetShortcutdir", folder, buildName,
				Resources.AdvInstBuilder_ChangeApplicationShortcutFolder);
		}

		/// <summary>
		///     更改编译过程输出的文件名称，不包括路径(文件后缀名可给可不给，内部会有处理)
		/// </summary>
		/// <param name="packageName"></param>
		/// <param name="buildName"></param>
		private void ChangeOutFile(string packageName, string buildName)
		{
			if (string.IsNullOrEmpty(packageName))
			{
				throw new ArgumentException(Resources.AdvInstBuilder_DonotSetVaildOutputFile, "packageName");
			}
			if (string.IsNullOrEmpty(buildName))
			{
				throw new ArgumentException(Resources.AdvInstBuilder_AdvInstBuilder_DontSetValidBuilderName, "buildName");
			}
			// The package name goes through the object overload and is quoted, and the buildname
			// argument is appended after both commands.
			string[] commands = {BuildCommand("edit"), BuildCommand("SetPackageName", packageName)};
			CommandLineArgParser arguments = CreateArguments();
			arguments.AddArg("buildname", buildName);
			BuildResult result = RumAdvInstallCommand(commands, arguments);
			VerifyRunningResult(Resources.AdvInstBuilder_ChangeOutFile, result);
		}

		private CommandLineArgParser CreateArguments()
		{
			return new CommandLineArgParser(new string[0], "-", " ");
		}

		/// <summary>
		///     读取XML文件内容
		/// </summary>
		/// <returns></returns>
		private XPathNavigator CreateNavigator()
		{
			// A read-only snapshot is loaded on every call, so reads made after a command-line
			// edit see the rewritten file.
			var xp = new XPathDocument(configFilePath);
			return xp.CreateNavigator();
		}

		/// <summary>
		///     创建用于解析配置文件的XmlDocument和XmlNode
		/// </summary>
		/// <returns></returns>
		private XmlDocument CreateXmlDocument()
		{
			var doc = new XmlDocument();
			doc.Load(configFilePath);
			return doc;
		}

		private string FindAdvInstCommandPath()
		{
			// 64位进程需要读取32位注册表视图
			string keyPath = "SOFTWARE\\Caphyon\\Advanced Installer\\";
			// True only for a 64-bit process on a 64-bit system, which needs the 32-bit registry
			// path spelled out.
			if (GetSystemInfo.Is64BitSystem() && (!GetSystemInfo.IsWow64Process()))
			{
				keyPath = "SOFTWARE\\Wow6432Node\\Caphyon\\Advanced Installer\\";
			}
			RegistryKey localKey = Registry.LocalMachine.OpenSubKey(keyPath);
			if (localKey == null)
			{
				throw new ApplicationException(Resources.AdvInstBuilder_CantFindAdvInstallerAppPath);
			}
			try
			{
				object val = localKey.GetValue("Advanced Installer Path");
				var path = val as string;
				if (string.IsNullOrEmpty(path))
				{
					throw new NotSupportedException(Resources.AdvInstBuilder_CantFindAdvInstallerAppPath);
				}
				// The program is taken from the x86 bin folder under the registered install path;
				// a missing value or file throws.
				string appPath = Path.Combine(path, string.Format(@"bin\x86\{0}", "AdvancedInstaller.com"));
				if (!File.Exists(appPath))
				{
					throw new FileNotFoundException(Resources.AdvInstBuilder_CantFindAdvInstallerBuildAppPath, appPath);
				}
				return appPath;
			}
			finally
			{
				// Closes the key whether the lookup succeeded or threw.
				localKey.Close();
			}
		}

		/// <summary>
		///     查找指定Component下Property的节点
		/// </summary>
		/// <param name="cid">Component名称简写</param>
		/// <param name="property">Property属性</param>
		/// <returns></returns>
		private XmlNode FindNodeByProperty(string cid, string property)
		{
			string cidValue = GetFullCidValue(cid);
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@Property='{1}']", cidValue, property);
			return SelectSingleXmlNode(xpath);
		}

		/// <summary>
		///     查找指定Component下Property节点的属性值
		/// </summary>
		/// <param name="cid">Component名称简写</param>
		/// <param name="property">Property属性</param>
		/// <param name="valueKey">需要查找的值－默认是Value</param>
		/// <returns></returns>
		private string FindNodeValueByProperty(string cid, string property, string valueKey = "Value")
		{
			XmlNode node = FindNodeByProperty(cid, property);
			// Null when the row is missing, has no attributes, or lacks the requested attribute.
			XmlAttribute valAttr = node?.Attributes?[valueKey];
			if (valAttr == null)
			{
				return null;
			}
			return valAttr.Value;
		}

		/// <summary>
		/// Looks a build name up through its BuildKey; null when no row has that key.
		/// </summary>
		private string GetBuildNameByBuildKey(string buildKey)
		{
			string cidValue = GetFullCidValue("BuildComponent");
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@BuildKey='{1}']/@BuildName", cidValue,
				buildKey);
			XPathNavigator node = SelectSingleNode(xpath);
			if (node == null)
			{
				return null;
			}
			return node.Value;
		}

		/// <summary>
		/// Missing components throw rather than return null, so callers can use the node without a
		/// null check.
		/// </summary>
		private XmlNode GetComponentXmlNode(string component)
		{
			string cidValue = GetFullCidValue(component);
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']", cidValue);
			XmlNode componentNode = SelectSingleXmlNode(xpath);
			if (componentNode == null)
			{
				throw new FileNotFoundException(Resources.AdvInstBuilder_ComponentDoesNotExists, component);
			}
			return componentNode;
		}

		private string GetFullCidValue(string cid)
		{
			if (string.IsNullOrEmpty(cid))
			{
				throw new ArgumentException(Resources.AdvInstBuilder_InvalidComponentName, "cid");
			}
			// A short name without a dot gets the fixed component namespace prefix, while a name
			// that already contains a dot is used unchanged.
			if (cid.IndexOf('.') == -1)
			{
				cid = string.Format("caphyon.advinst.msicomp.{0}", cid);
			}
			return cid;
		}

		private XmlNode GetResourceNode(string component, string name)
		{
			string cidValue = GetFullCidValue(component);
			string xpath = string.Format("DOCUMENT/COMPONENT[@cid='{0}']/ROW[@Name='{1}']", cidValue, name);
			return SelectSingleXmlNode(xpath);
		}

		private bool HasXmlNodeAttribut(XmlNode xmlNode, string attrName, string attrValue)
		{
			if (xmlNode == null)
			{
				throw new ArgumentNullException("xmlNode", Resources.AdvInstBuilder_NodeCantNull);
			}
			XmlAttribute attrNode = xmlNode.Attributes?[attrName];
			if (attrNode == null)
			{
				return false;
			}
			// Compared ignoring case, so "url" and "URL" both match.
			return string.Compare(attrNode.Value, attrValue, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		///     执行指定的(AdvInstall.exe)命令
		/// </summary>
		/// <param name="commands"></param>
		/// <param name="parser"></param>
		/// <returns></returns>
		private BuildResult RumAdvInstallCommand(string[] commands, CommandLineArgParser parser = null)
		{
			// Command parts are joined with single spaces in the given order, e.g. the edit prefix
			// first, then the subcommand.
			return RumAdvInstallCommand(string.Join(" ", commands), parser);
		}

		/// <summary>
		///     执行指定的(AdvInstall.exe)命令
		/// </summary>
		/// <param name="command"></param>
		/// <param name="parser"></param>
		/// <returns></returns>
		private BuildResult RumAdvInstallCommand(string command, CommandLineArgParser parser = null)
		{
			// Without a parser, an empty argument set is used so that the same formatting applies;
			// its text follows the commands after a space.
			parser = parser ?? CreateArguments();
			// 执行程序
			string commandArgument = string.Format("{0} {1}", command, parser);
			PostLoggingMessage(LoggingType.Debug, string.Format(Resources.AdvInstBuilder_OperationParameters, commandArgument));
			ProcessStartInfo startInfo = ConsoleCommand.CreateConsoleAppStartInfo(advCmdPath, commandArgument, WorkingDirectory);
			using Process appProcess = Process.Start(startInfo);
			if (appProcess == null)
			{
				throw new InvalidOperationException("启动设置命令失败");
			}
			// Standard output is read to the end before WaitForExit so that a full output pipe
			// can't leave both processes waiting on each other.
			string message = appProcess.StandardOutput.ReadToEnd();
			appProcess.WaitForExit();
			return new BuildResult
			{
				FileName = advCmdPath,
				Config = configFilePath,
				Arguments = commandArgument,
				Description = message
			};
		}

		/// <summary>
		///     保存解光源文档的节点
		/// </summary>
		/// <param name="node"></param>
		private void SaveNode(XmlNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node", Resources.AdvInstBuilder_NodeCantBeNull);
			}
			SaveNodes(node);
		}

		private void SaveNodes(params XmlNode[] nodes)
		{
			// The dictionary is used as a set of distinct owner documents, so a document holding
			// several changed nodes is saved only once.
			var documentSet = new Dictionary<XmlDocument, object>();
			foreach (XmlNode node in nodes)
			{
				XmlDocument doc = node.OwnerDocument;
				if (doc == null)
				{
					throw new ArgumentException(Resources.AdvInstBuilder_NodeNotSetInTheDocument, "nodes");
				}
				if (!documentSet.ContainsKey(doc))
				{
					documentSet.Add(doc, null);
				}
			}
			var docs = new XmlDocument[documentSet.Count];
			documentSet.Keys.CopyTo(docs, 0);
			// Each document is written over the whole project file, including everything it
			// loaded, not just the changed nodes.
			Array.ForEach(docs, doc => doc.Save(configFilePath));
		}

		private XPathNavigator[] SelectNodes(string xpath)
		{
			XPathNavigator nav = CreateNavigator();
			XPathNodeIterator nodes = nav.Select(xpath);
			// Cast works on the iterator, which yields navigators as it moves; a query with no
			// match gives an empty array.
			return nodes.Cast<XPathNavigator>().ToArray();
		}

		private XPathNavigator SelectSingleNode(string xpath)
		{
			XPathNavigator nav = CreateNavigator();
			return nav.SelectSingleNode(xpath);
		}

		private XmlNode SelectSingleXmlNode(string xpath)
		{
			// Each call loads its own document, so nodes from separate calls belong to separate
			// documents and must be saved separately.
			XmlDocument doc = CreateXmlDocument();
			return doc.SelectSingleNode(xpath);
		}

		private XmlNode[] SelectXmlNodes(string xpath)
		{
			XmlDocument doc = CreateXmlDocument();
			XmlNodeList nodes = doc.SelectNodes(xpath);
			// Never returns null, so callers can check Length only.
			XmlNode[] values = nodes?.Cast<XmlNode>().ToArray();
			return values ?? new XmlNode[0];
		}

		/// <summary>
		///     设置XmlNode属性
		/// </summary>
		/// <param name="xmlNode">需要设置的Xml节点</param>
		/// <param name="attrName">名称</param>
		/// <param name="attrValue">值</param>
		private void SetXmlNodeAttribute(XmlNode xmlNode, string attrName, object attrValue)
		{
			if (xmlNode == null)
			{
				throw new ArgumentNullException("xmlNode", Resources.AdvInstBuilder_NodeCantNull);
			}
			if (xmlNode.Attributes == null)
			{
				throw new NotSupportedException(Resources.AdvInstBuilder_NodeCantModify);
			}
			// An existing attribute is overwritten in place; otherwise a new one is created
			// through the node's document.
			XmlAttribute oldNode = xmlNode.Attributes[attrName];
			if (oldNode != null)
			{
				oldNode.Value = string.Format("{0}", attrValue);
				return;
			}
			AppendXmlNodeAttribute(xmlNode, attrName, attrValue);
		}

		/// <summary>
		///     验证项目编译是否成功
		/// </summary>
		/// <param name="result"></param>
		private void VerifyBuildingResult(BuildResult result)
		{
			// 不同系统中文－英文
			string[] validateMessages = {"Build finished successfully.", "构建成功完成。"};
			if (!result.HasDescription)
			{
				throw new BuildFaildException(Resources.AdvInstBuilder_WithoutCompilingResults, result);
			}
			// Success is decided only by finding either localized success phrase in the output,
			// compared ordinally.
			if (validateMessages.Any(message => result.Description.IndexOf(message, StringComparison.Ordinal) != -1))
			{
				return;
			}
			throw new BuildFaildException(Resources.AdvInstBuilder_BuildFailed, result);
		}

		private void VerifyRunningResult(string activeName, BuildResult result)
		{
			// For edit commands, an empty console output means success, and any text at all is
			// treated as an error message.
			if (!result.HasDescription)
			{
				return;
			}
			string errorMessage = string.Format(Resources.AdvInstBuilder_ErrorOccurredOperation, activeName);
			throw new BuildFaildException(errorMessage, result);
		}
		#endregion

		/// <summary>
		/// 修改<seealso cref="GetCurrentBuildPackageName"/> 打包的安装目录
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="buildName"></param>
		public void SetPackageFolder(string folder, string buildName = null)
		{
			// A null build name applies the folder to every build, one SetOutputLocation run each.
			var buildNames = buildName == null ? this.GetBuildNames() : new[] { buildName };
			Array.ForEach(buildNames, name => this.ChangeApplicationOutputFolder(folder, name));
		}

		private void ChangeApplicationOutputFolder(string folder, string buildName)
		{
			this.ChangeApplicationFolder("SetOutputLocation", folder, buildName, "设置程序输出目录");
		}

		/// <summary>
		/// 获取指定配置文件里的 ProductCode
		/// </summary>
		/// <returns></returns>
		public IDictionary<string, string> GetProductCodes()
		{
			IDictionary<string, string> pairs = new Dictionary<string, string>();
			var str = this.FindNodeValueByProperty("MsiPropsComponent", "ProductCode");
			// Each "digits:{braced text}" pair becomes one entry, keyed by the digits with the
			// braced code as its value, braces included. A missing ProductCode row gives null,
			// which makes Regex.Match throw, and a repeated key makes Add throw.
			var pattern = "(?<lag>\\d+):(?<code>\\{[^}]+\\})";
			for (var match = System.Text.RegularExpressions.Regex.Match(str, pattern); match.Success; match = match.NextMatch())
			{
				pairs.Add(match.Groups["lag"].Value, match.Groups["code"].Value);
			}
			return pairs;
		}

		/// <summary>
		/// 修改指定配置文件里的 ProductCode
		/// </summary>
		/// <param name="productCodes"></param>
		public void SetProductCodes(IDictionary<string, string> productCodes)
		{
			foreach (var keyValue in productCodes)
			{
				this.SetProductCode(keyValue.Key, keyValue.Value);
			}
		}

		/// <summary>
		/// 修改指定配置文件里的 ProductCode
		/// </summary>
		/// <param name="langid">语言Id</param>
		/// <param name="guid">GUID,带括号</param>
		public void SetProductCode(string langid, string guid)
		{
			// One edit run per language: the langid and guid arguments go with the SetProductCode
			// subcommand.
			CommandLineArgParser parser = this.CreateArguments();
			parser.AddArg("langid", langid);
			parser.AddArg("guid", guid);
			string[] commands = { this.BuildCommand("edit"), this.BuildCommand("SetProductCode", parser) };
			BuildResult result = this.RumAdvInstallCommand(commands);
			this.VerifyRunningResult("修改 Product code", result);
		}

		/// <summary>
		/// 设置指定Component下Property节点的属性值
		/// </summary>
		/// <param name="cid">Component名称简写</param>
		/// <param name="property">Property属性</param>
		/// <param name="value"></param>
		/// <param name="valueKey">需要查找的值－默认是Value</param>
		private void SetNodeValueByProperty(string cid, string property, string value, string valueKey = "Value")
		{
			// Edits the XML directly and saves at once; a missing row throws instead of being
			// added.
			XmlNode node = this.FindNodeByProperty(cid, property);
			if (node == null)
			{
				throw new ApplicationException($"没有找到节点{cid}.{property}");
			}
			this.SetXmlNodeAttribute(node, valueKey, value);
			this.SaveNode(node);
		}

		public void SetBuildPackageExeInternalNameMetadata(string data)
		{
			// No build name is passed, so the InternalName entry is written to every build's
			// metadata.
			this.SetBuildPackageExeMetadata("InternalName", data);
		}
	}
}
