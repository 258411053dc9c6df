/*
 * Reports the size of a file, either as a byte count or as a short text formatted by the Windows
 * StrFormatByteSize function. Exists and CountSize(string) are virtual, so a subclass can change
 * what is measured. TryCountSize, CountSize() and CountFormatSize keep working on top of those two
 * members.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace X.CommLib.IO
{
    public class FileSize
    {
        public FileSize(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }

        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
        private static extern long StrFormatByteSize(
            long fileSize,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder buffer,
            int bufferSize);

        private static void Test()
        {
            var fs = new FileSize(@"C:\Users\tester\Desktop\阿里小蜜蜂-导入测试数据\AliBee.exe");
            string formatSize = fs.CountFormatSize();
        }

        public long CountSize()
        {
            return CountSize(FilePath);
        }

        public long TryCountSize()
        {
            // A missing file gives 0 here, whereas CountSize throws FileNotFoundException.
            if (!Exists())
            {
                return 0;
            }

            return CountSize();
        }

        public virtual bool Exists()
        {
            return IsExists(FilePath);
        }

        /// <summary>
        /// This is private and static, so the base CountSize checks for a file even when a subclass
        /// overrides Exists.
        /// </summary>
        private static bool IsExists(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
        }

        protected virtual long CountSize(string filePath)
        {
            if (!IsExists(filePath))
            {
                throw new FileNotFoundException("文件不存在", filePath);
            }

            var fi = new FileInfo(filePath);

            return fi.Length;
        }

        public string CountFormatSize()
        {
            return GetFormatSize(CountSize());
        }

        public static string GetFormatSize(long size)
        {
            // The buffer holds 256 characters and the same size is passed to the native call; its
            // return value is not used.
            var sb = new StringBuilder(256);
            StrFormatByteSize(size, sb, 256);
            return sb.ToString();
        }
    }
}
