/*
 * Measures a directory as the total byte length of every file beneath it, reusing FileSize's
 * formatting and TryCountSize by overriding its existence test and its CountSize.
 */
using System;
using System.IO;

namespace X.CommLib.IO
{
    public class DirectorySize : FileSize
    {
        public DirectorySize(string filePath) : base(filePath) {}

        private static void Test()
        {
            var fs = new DirectorySize(@"C:\Users\tester\Desktop\阿里小蜜蜂-导入测试数据");
            string formatSize = fs.CountFormatSize();
        }

        /// <summary>
        /// Checking for a directory here makes the inherited TryCountSize return 0 for a missing
        /// directory instead of throwing.
        /// </summary>
        public override bool Exists()
        {
            return IsExists(FilePath);
        }

        protected override long CountSize(string filePath)
        {
            if (!IsExists(filePath))
            {
                throw new FileNotFoundException("目录不存在", filePath);
            }

            long count = 0;
            string[] files = Directory.GetFiles(filePath);

            // base.CountSize measures one file; the recursive call below dispatches to this
            // override, so nested directories add their own totals.
            Array.ForEach(files, file => count += base.CountSize(file));

            string[] subDirs = Directory.GetDirectories(filePath);
            Array.ForEach(subDirs, subDir => count += CountSize(subDir));

            return count;
        }

        private static bool IsExists(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && Directory.Exists(filePath);
        }
    }
}
