/*
 * Runs a file-synchronisation program from batch configuration files (.ffs_batch) and waits for it
 * to finish. The program path comes from FreeFileSyncPath or, failing that, the registry. Extra
 * settings reach the program as environment variables of the started process. A GUI configuration
 * (.ffs_gui) is first copied to a temporary batch file and rewritten into batch form. A
 * source/target pair is run through a batch template from the resources, written to the temp
 * folder. Both temporary files are deleted afterwards, and ReadRightFoldersConfig separately lists
 * a configuration's right-hand folders.
 */
using System;
using System.Xml;
using System.Linq;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using X.CommLib.Properties;

namespace X.CommLib.PublishTools
{
    public class FreeFileSyncRuner
    {
        /// <summary>
        /// freefilesync安装项目
        /// </summary>
        public string FreeFileSyncPath { get; set; }

        public string GetFreeFileSyncPath()
        {
            // An explicitly set FreeFileSyncPath wins and is returned without checking that it
            // exists. Sync checks existence later.
            var rtPath = FreeFileSyncPath;
            if (!string.IsNullOrEmpty(rtPath))
            { 
                return rtPath;
            }

            // Reads only the Wow6432Node key under HKLM. Returns null when the key or its
            // InstallDir value is missing, and otherwise InstallDir joined with the executable
            // name.
            const string regPath = @"SOFTWARE\Wow6432Node\FreeFileSync";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath))
            {
                if (key == null)
                {
                    return null;
                }
                object objInstallDir = key.GetValue("InstallDir", null);
                return objInstallDir != null ? 
                    Path.Combine(objInstallDir.ToString(), "FreeFileSync.exe") : 
                    null;
            }
        }

        /// <summary>
        /// 独立启动FreeFileSync界面。
        /// 这经常用于产生配置文件
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="variables"></param>
        public void SyncGuiConfig(string configPath, 
            IDictionary<string, string> variables = null)
        {
            //环境变量，用作批量处理
            
            if (!File.Exists(configPath))
            {
                throw new FileNotFoundException(@"同步配置文件不存在", configPath);
            }

            string ext = Path.GetExtension(configPath);
            string dir = Path.GetDirectoryName(configPath);

            if (string.Compare(ext, @".ffs_gui", StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new NotSupportedException(string.Format(
                    @"当前仅支持{0}界面同步文件，自动同步请调用Sync", @".ffs_gui"));
            }

            // The temporary batch file goes into the original's folder, or into the current
            // directory when it has none. Sync then uses that folder as the working directory.
            string fileName = string.Format(@"{0}.ffs_batch", Path.GetRandomFileName());
            string batchConfigPath = string.IsNullOrEmpty(dir) ? fileName : Path.Combine(dir, fileName);

            // Refuses to overwrite an existing file with the random name. This check runs before
            // the try, so nothing is deleted in that case.
            if (File.Exists(batchConfigPath))
            {
                throw new ApplicationException(string.Format(
                    "自动处理文件已经存在。{0}", batchConfigPath));
            }
            // Whether copy, conversion or sync fails, the finally block deletes the temporary
            // batch file. The original .ffs_gui is only read.
            try
            {
                File.Copy(configPath, batchConfigPath);
                ConvertGuiToBatchConfig(batchConfigPath);
                Sync(batchConfigPath, variables);
            }
            finally
            {
                //删除临时文件
                File.Delete(batchConfigPath);
            }
        }

        /// <summary>
        /// 后台同步
        /// </summary>
        /// <param name="configPath">配置文件</param>
        /// <param name="variables"></param>
        public void Sync(string configPath, 
            IDictionary<string, string> variables
            )
        {
            // Converts the dictionary to an array for the params overload. Null becomes an empty
            // array, meaning no environment variables are set.
            KeyValuePair<string, string>[] vars;
            if (variables == null)
            {
                vars = new KeyValuePair<string, string>[0];
            }
            else
            {
                vars = new KeyValuePair<string, string>[variables.Count];
                variables.CopyTo(vars, 0);
            }
            Sync(configPath, vars);
        }

        public void Sync(string configPath, params KeyValuePair<string, string>[] variables)
        {
            if (!File.Exists(configPath))
            {
                throw new FileNotFoundException(@"同步配置文件不存在", configPath);
            }

            string ext = Path.GetExtension(configPath);
            if (string.Compare(ext, @".ffs_batch", StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new NotSupportedException(string.Format(
                    @"当前仅支持{0}自动同步文件", @".ffs_batch"));
            }

            //被启动的应用程序
            string appName = configPath;
            //文件参数
            string args = string.Empty;
            //工作目录
            string workDir = Path.GetDirectoryName(configPath);

            // When the program is found, it runs with the config path as its argument. Otherwise
            // the .ffs_batch file itself is started with no arguments.
            string app = GetFreeFileSyncPath();
            if (!string.IsNullOrEmpty(app) && File.Exists(app))
            {
                appName = app;
                args = configPath;
            }//不用特别处理

            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = appName,
                Arguments = args,
            };

            if (!string.IsNullOrEmpty(workDir))
            {
                startInfo.WorkingDirectory = workDir;
            }
            // Variables are applied only when some are supplied. Setting EnvironmentVariables
            // needs UseShellExecute to be false, so with no variables that setting keeps its
            // default.
            if (variables.Length != 0)
            {
                startInfo.UseShellExecute = false;
                Array.ForEach(variables, pair =>
                {
                    startInfo.EnvironmentVariables[pair.Key] = pair.Value;
                });
            }

            using var process = Process.Start(startInfo);
            process.WaitForExit();
        }

        /// <summary>
        /// 执行力路径的同步
        /// </summary>
        /// <param name="sourceDirectory">源目录</param>
        /// <param name="targetDirectory">目标目录</param>
        /// <param name="variables">其他环境变量</param>
        public void Sync(string sourceDirectory, string targetDirectory, IDictionary<string, string> variables = null)
        {
            // The template goes to the temp folder under a random name. It is deleted in finally
            // even when the source check throws.
            string fileName = string.Format(@"{0}.ffs_batch", Path.GetRandomFileName());
            string tempPath = Path.Combine(Path.GetTempPath(), fileName);

            try
            {
                // A missing target folder is created, but a missing source folder throws
                // FileNotFoundException.
                if (!Directory.Exists(sourceDirectory))
                {
                    throw new FileNotFoundException("源目录不存在", sourceDirectory);
                }
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }

                File.WriteAllBytes(tempPath, Resources.BatchRunTemplate);

                var args = variables == null ? 
                    new Dictionary<string, string>() :
                    new Dictionary<string, string>(variables);

                // The two folders are passed as environment variables named sourceDirectory and
                // targetDirectory. Add throws ArgumentException if the caller's dictionary already
                // holds either key.
                args.Add(@"sourceDirectory", sourceDirectory);
                args.Add(@"targetDirectory", targetDirectory);

                Sync(tempPath, args);
            }
            finally
            {
                //删除文件
                File.Delete(tempPath);
            }
        }

        public string[] ReadRightFoldersConfig(string configPath)
        {
            List<string> strings = new List<string>();
            XPathDocument doc = new XPathDocument(configPath);
            XPathNavigator nav = doc.CreateNavigator();
            // Selects every Right element of the folder pairs and expands the desktop placeholder
            // in each value. Empty results are dropped, so the array can be shorter than the
            // number of pairs.
            var paths = nav.Select(@"/FreeFileSync/MainConfig/FolderPairs/Pair/Right");

            foreach (XPathNavigator path in paths)
            {
                string rightPath = FormatPath(path.Value);
                if (!string.IsNullOrEmpty(rightPath))
                {
                    strings.Add(rightPath);
                }
            }

            return strings.ToArray();
        }

        private string FormatPath(string path)
        {
            IDictionary<string, string> kv = new Dictionary<string, string>();
            // Only the %csidl_Desktop% placeholder is expanded, case-sensitively through
            // string.Replace. For example, %csidl_Desktop%\Out becomes the desktop path followed
            // by \Out.
            kv.Add(@"%csidl_Desktop%", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            foreach (var item in kv)
            {
                path = path.Replace(item.Key, item.Value);
            }

            return path;
        }



        private void ConvertGuiToBatchConfig(string filePath)
        {
            // Create an XmlDocument.
            XmlDocument document = new XmlDocument();

            document.Load(filePath);
            /*
         <FreeFileSync XmlType="GUI" XmlFormat="9">
         <FreeFileSync XmlType="BATCH" XmlFormat="9">
         */
            // Get the root element.
            XmlElement root = document.DocumentElement;
            // Requires the root element FreeFileSync with XmlType="GUI". XmlType is then switched
            // to BATCH, and other root attributes such as XmlFormat are kept.
            if (root == null || root.Name != @"FreeFileSync")
            {
                throw new ApplicationException(@"非FreeFileSync配置文件");
            }
            XmlAttribute attrib = root.GetAttributeNode(@"XmlType");
            if (attrib == null || attrib.Value != @"GUI")
            {
                throw new ApplicationException(@"非gui配置文件");
            }
            attrib.Value = "BATCH";

            // Appends a BatchConfig block with fixed settings: errors shown as a popup, progress
            // shown, window not minimized, and an empty LogfileFolder element with Limit="0".
            XmlElement batchConfig = CreateElement(document, @"BatchConfig");
            root.AppendChild(batchConfig);

            batchConfig.AppendChild(CreateElement(document, @"HandleError", @"Popup"));
            batchConfig.AppendChild(CreateElement(document, @"ShowProgress", @"true"));
            batchConfig.AppendChild(CreateElement(document, @"RunMinimized", @"false"));

            var attribs = new Dictionary<string, object>();
            attribs.Add(@"Limit", 0);
            batchConfig.AppendChild(CreateElement(document, @"LogfileFolder", null, attribs));

            // Removes only the first GuiConfig element found anywhere in the document. If there is
            // none, nothing is removed.
            var node = document.SelectSingleNode(@"//GuiConfig");
            if (node != null && node.ParentNode != null)
            {
                node.ParentNode.RemoveChild(node);
            }
            document.Save(filePath);
        }

        private XmlElement CreateElement(XmlDocument document, string name, object value = null,
            Dictionary<string, object> attribs = null)
        {
            var node = document.CreateElement(name);
            // A null value leaves the element without text. An attribute with a null value is
            // still added, with an empty value. Values are written through ToString, so the
            // integer 0 becomes "0".
            if (value != null)
            {
                node.InnerText = value.ToString();
            }
            if (attribs != null)
            {
                foreach (var attribInfo in attribs)
                {
                    var attri = document.CreateAttribute(attribInfo.Key);
                    if (attribInfo.Value != null)
                    {
                        attri.Value = attribInfo.Value.ToString();
                    }
                    node.Attributes.Append(attri);
                }
            }
            return node;
        }

    }
}
