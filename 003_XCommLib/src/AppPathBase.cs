using System;
using System.IO;

namespace X.CommLib
{
    /// <summary>
    /// 程序路径的基本信息
    /// </summary>
    public static class AppPathBase
    {
        /// <summary>
        /// 程序所在的目录
        /// </summary>
        public static string RunPath => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 获取 <paramref name="toPath"/> 相对于目录 <paramref name="fromDirectory"/> 的相对路径
        /// </summary>
        public static string MakeRelativePath(string fromDirectory, string toPath)
        {
            // The trailing separator makes Uri treat fromDirectory as a folder. For C:\a\b and
            // C:\a\b\c.txt the result is c.txt, not b\c.txt.
            string from = Path.GetFullPath(fromDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Uri fromUri = new Uri(from);
            Uri toUri = new Uri(Path.GetFullPath(toPath));
            if (fromUri.Scheme != toUri.Scheme)
            {
                return toPath;
            }
            // Unescaping restores characters such as spaces that Uri percent-encodes.
            string relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
