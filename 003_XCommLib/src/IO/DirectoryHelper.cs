/*
 * Static path helpers: creating the parent directory of a file path, testing whether a directory
 * is empty, trimming trailing separators and comparing two files by content.
 */
using System.IO;
using System.Security.AccessControl;

namespace X.CommLib.IO
{
    public static class DirectoryHelper
    {
        public static DirectoryInfo CreateDirectoryFromFilePath(string path, DirectorySecurity directorySecurity)
        {
            // Only the directory part is created; for "C:\logs\a.txt" this is "C:\logs". A bare
            // name such as "a.txt" gives an empty result and the method returns null.
            string dirPath = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dirPath))
            {
                return null;
            }

            if (!Directory.Exists(dirPath))
            {
                return Directory.CreateDirectory(dirPath, directorySecurity);
            }

            return new DirectoryInfo(dirPath);
        }

        public static DirectoryInfo CreateDirectoryFromFilePath(string path)
        {
            return CreateDirectoryFromFilePath(path, null);
        }

        /// <summary>
        /// A null, empty or nonexistent path counts as empty, as does a directory with no files or
        /// subdirectories.
        /// </summary>
        public static bool IsEmpty(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }

            if (!Directory.Exists(path))
            {
                return true;
            }

            return Directory.GetFileSystemEntries(path).Length == 0;
        }

        public static string CleanLastPathSeparator(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // All trailing slashes of either kind are removed, e.g. "C:\data\\" becomes
                // "C:\data", and a drive root "C:\" becomes "C:".
                return path.TrimEnd('\\', '/');
            }

            return path;
        }

        public static bool IsSameFile(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
            {
                return false;
            }

            var fileInfo1 = new FileInfo(path1);
            var fileInfo2 = new FileInfo(path2);

            if (!fileInfo1.Exists || !fileInfo2.Exists) return false;

            // Cheap checks come first: missing files or different lengths answer false before any
            // hashing, and only equal lengths lead to comparing MD5 hashes of both files.
            if (fileInfo1.Length != fileInfo2.Length)
            {
                return false;
            }

            using (var creater = new HashCodeCreater())
            {
                byte[] code1 = creater.GetHashCode(path1);
                byte[] code2 = creater.GetHashCode(path2);

                return HashCodeCreater.IsSameHashCode(code1, code2);
            }
        }
    }
}
