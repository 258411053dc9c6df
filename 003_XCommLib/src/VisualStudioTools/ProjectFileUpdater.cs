using System;
using System.Linq;
using System.Xml.Linq;

namespace X.CommLib.VisualStudioTools
{
    /// <summary>
    /// 修改 Visual Studio 工程文件(.csproj)
    /// </summary>
    public static class ProjectFileUpdater
    {
        /// <summary>
        /// 工程的编译宏(DefineConstants)中是否含有指定的宏
        /// </summary>
        public static bool ContainsDefineConstant(string projectFilePath, string constant)
        {
            var doc = XDocument.Load(projectFilePath);
            // Exact, case-sensitive match after trimming; any one DefineConstants element, in any
            // configuration, is enough.
            return GetDefineConstantsElements(doc).Any(element => SplitConstants(element.Value).Contains(constant));
        }

        /// <summary>
        /// 在工程的每个编译宏(DefineConstants)中加入指定的宏；工程没有编译宏时新建一个
        /// </summary>
        public static void AddDefineConstants(string projectFilePath, string[] constants)
        {
            var doc = XDocument.Load(projectFilePath);
            var elements = GetDefineConstantsElements(doc);
            if (elements.Length == 0)
            {
                // The root's namespace is reused so the new elements match old-style projects;
                // starting from $(DefineConstants) keeps constants defined earlier.
                var ns = doc.Root.Name.Namespace;
                var element = new XElement(ns + "DefineConstants", "$(DefineConstants)");
                doc.Root.Add(new XElement(ns + "PropertyGroup", element));
                elements = new[] { element };
            }
            foreach (var element in elements)
            {
                var values = SplitConstants(element.Value).ToList();
                // Only missing constants are appended. Example: "DEBUG; TRACE" plus {"TRACE","X"}
                // gives "DEBUG;TRACE;X"; empty entries and spaces are dropped.
                values.AddRange(constants.Where(constant => !values.Contains(constant)));
                element.Value = string.Join(";", values);
            }
            doc.Save(projectFilePath);
        }

        private static XElement[] GetDefineConstantsElements(XDocument doc)
        {
            // Matched by local name, so both namespaced and namespace-free project files are
            // found.
            return doc.Descendants().Where(element => element.Name.LocalName == "DefineConstants").ToArray();
        }

        private static string[] SplitConstants(string value)
        {
            return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim()).ToArray();
        }
    }
}
