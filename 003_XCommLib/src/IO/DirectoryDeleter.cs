/*
 * Deletes a directory tree, doing nothing if it is missing: subdirectories are removed first by
 * recursion, then files at this level get Normal attributes so read-only files do not block the
 * final recursive Delete.
 */
using System;
using System.IO;

namespace X.CommLib.IO
{
    public static class DirectoryDeleter
    {
        public static void Delete(string directory)
        {
            var di = new DirectoryInfo(directory);

            Delete(di);
        }

        public static void Delete(DirectoryInfo directoryInfo)
        {
            if (!directoryInfo.Exists)
            {
                return;
            }

            DirectoryInfo[] dis = directoryInfo.GetDirectories();
            Array.ForEach(dis, Delete);

            FileInfo[] fis = directoryInfo.GetFiles();
            foreach (var fi in fis)
            {
                fi.Attributes = FileAttributes.Normal;
            }

            directoryInfo.Delete(true);
        }
    }
}
