using System.IO;
using System.Linq;

namespace X.CommLib.VisualStudioTools
{
    /// <summary>
    /// 解决方案文件的辅助方法
    /// </summary>
    public static class SolutionFileHelper
    {
        /// <summary>
        /// 从程序目录向上查找含有解决方案文件（*.sln、*.slnx）的目录，找不到时返回 null
        /// </summary>
        public static string GetCurrentSolutionDirectory()
        {
            // Walks up until the root, whose Parent is null.
            for (var directory = new DirectoryInfo(AppPathBase.RunPath); directory != null; directory = directory.Parent)
            {
                // "*.sln*" also matches other extensions starting with .sln, so the extension is
                // checked exactly.
                if (directory.EnumerateFiles("*.sln*").Any(file => file.Extension == ".sln" || file.Extension == ".slnx"))
                {
                    return directory.FullName;
                }
            }
            return null;
        }
    }
}
