/*
 * Copies a directory's files, and by default its whole subtree, into a target directory,
 * overwriting files already there. The public CopyTo checks the source once and then hands off to
 * the private recursive CopyTo. That overload creates each target level, copies that level's files
 * through CopyFiles and then descends into every subdirectory.
 */
using System.IO;
using X.CommLib.Office;

namespace X.CommLib.IO
{
    public class DirectoryCopier
    {
        private readonly string _sourceDir;

        public DirectoryCopier(string sourceDir)
        {
            _sourceDir = sourceDir;
        }

        public void CopyTo(string targetDir, bool copySubDirs = true)
        {
            // The source is checked only here; the recursive overload relies on subdirectories
            // found by enumeration existing.
            if (!Directory.Exists(_sourceDir))
            {
                throw new FileNotFoundException("源目录不存在", _sourceDir);
            }

            CopyTo(_sourceDir, targetDir, copySubDirs);
        }

        private void CopyFiles(string sourceDir, string targetDir)
        {
            string[] filePathes = Directory.GetFiles(sourceDir);
            foreach (var sourceFilePath in filePathes)
            {
                string fileName = Path.GetFileName(sourceFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                string targetFilePath = Path.Combine(targetDir, fileName);

                var fileInfo = new FileInfo(targetFilePath);
                // File.Copy with overwrite refuses a read-only destination, so the flag is cleared
                // first on a target file that already exists.
                if (fileInfo.Exists && fileInfo.IsReadOnly) fileInfo.IsReadOnly = false;

                File.Copy(sourceFilePath, targetFilePath, true);
            }
        }

        private void CopyTo(string sourceDir, string targetDir, bool copySubDirs = true)
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }

            CopyFiles(sourceDir, targetDir);

            if (!copySubDirs)
            {
                return;
            }

            string[] subDirPathes = Directory.GetDirectories(sourceDir);
            foreach (var subDirPath in subDirPathes)
            {
                string subDirName = Path.GetFileName(subDirPath);
                if (string.IsNullOrEmpty(subDirName))
                {
                    continue;
                }

                string targetSubDir = Path.Combine(targetDir, subDirName);
                // This is reached only when copySubDirs was true, so the default argument keeps
                // the whole subtree copied, e.g. src\a\b goes to dst\a\b.
                CopyTo(subDirPath, targetSubDir);
            }
        }
    }
}
