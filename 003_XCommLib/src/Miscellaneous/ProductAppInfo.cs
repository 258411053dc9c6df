using System;
using System.Diagnostics;
using System.Linq;
using X.CommLib.Office;
using System.Reflection;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 程序的产品信息：标题、公司、版权、描述、文件版本和产品版本
    /// </summary>
    public class ProductAppInfo
    {
        /// <summary>
        /// 读取入口程序集的信息
        /// </summary>
        public ProductAppInfo() : this(Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly())
        {
        }

        /// <summary>
        /// 读取程序集的信息
        /// </summary>
        public ProductAppInfo(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            AssemblyTitle = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? name.Name;
            AssemblyCompany = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;
            AssemblyCopyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;
            AssemblyDescription = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? string.Empty;
            FileVersion = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ?? $"{name.Version}";
            ProductVersion = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? FileVersion;
            InternalName = assembly.GetCustomAttribute<AssemblyConfigurationAttribute>()?.Configuration ?? string.Empty;
        }

        /// <summary>
        /// 读取指定文件的版本资源信息
        /// </summary>
        public ProductAppInfo(string filePath)
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
            AssemblyTitle = info.FileDescription ?? string.Empty;
            AssemblyCompany = info.CompanyName ?? string.Empty;
            AssemblyCopyright = info.LegalCopyright ?? string.Empty;
            AssemblyDescription = info.Comments ?? string.Empty;
            FileVersion = info.FileVersion ?? string.Empty;
            ProductVersion = info.ProductVersion ?? string.Empty;
            InternalName = info.InternalName ?? string.Empty;
        }

        public string AssemblyTitle { get; }

        public string AssemblyCompany { get; }

        public string AssemblyCopyright { get; }

        public string AssemblyDescription { get; }

        public string FileVersion { get; }

        public string ProductVersion { get; }

        /// <summary>
        /// 文件的内部名称（程序集为其生成配置）
        /// </summary>
        public string InternalName { get; }

        /// <summary>
        /// 是否为试用版：内部名称或标题中含有单词 TRIAL（与安装包内部名称的 " - TRIAL" 标记相同）
        /// </summary>
        public bool IsTrial
        {
            get
            {
                var words = $"{InternalName} {AssemblyTitle}".Split(new[] {' ', '-', '.', '_'}, StringSplitOptions.RemoveEmptyEntries);
                return words.Any(word => word.Same("TRIAL", true));
            }
        }

        /// <summary>
        /// 获取文件的版本（版本资源中的数字版本）
        /// </summary>
        public static Version GetFileVersion(string filePath)
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }

        /// <summary>
        /// 获取文件的内部名称，没有时返回 null
        /// </summary>
        public static string GetFileInternalName(string filePath)
        {
            string name = FileVersionInfo.GetVersionInfo(filePath).InternalName;
            return string.IsNullOrEmpty(name) ? null : name;
        }
    }
}
