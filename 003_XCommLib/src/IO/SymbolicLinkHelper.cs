/*
 * Creates and detects symbolic links. The public wrapper validates both names and lets the
 * existing target's kind choose the file or directory flag for the kernel32 CreateSymbolicLink
 * call. It turns a failed call into a Win32Exception carrying the system error code.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace X.CommLib.IO
{
    public static class SymbolicLinkHelper
    {
        /// <summary>
        /// Directory is the flag for a directory link; File passes no flag.
        /// </summary>
        public enum SymbolicLink
        {
            File = 0,

            Directory = 1
        }

        /// <summary>
        /// The native function returns a one-byte BOOLEAN, hence the I1 marshalling; SetLastError
        /// lets GetLastWin32Error read the failure code below.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool CreateSymbolicLink(string symlinkFileName, string targetFileName, SymbolicLink flags);

        /// <summary>
        /// The link name comes first and the target second. A target that exists as neither a file
        /// nor a directory throws FileNotFoundException, and no link is created.
        /// </summary>
        public static void CreateSymbolicLink(string symlinkFileName, string targetFileName)
        {
            if (string.IsNullOrWhiteSpace(targetFileName))
            {
                throw new ArgumentException("没有定义目标文件或目录", "targetFileName");
            }

            if (string.IsNullOrWhiteSpace(symlinkFileName))
            {
                throw new ArgumentException("没有定义链接文件或目录", "symlinkFileName");
            }

            if (File.Exists(targetFileName))
            {
                bool result = CreateSymbolicLink(symlinkFileName, targetFileName, SymbolicLink.File);
                if (!result)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else if (Directory.Exists(targetFileName))
            {
                bool result = CreateSymbolicLink(symlinkFileName, targetFileName, SymbolicLink.Directory);
                if (!result)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else
            {
                throw new FileNotFoundException("目标文件不存在", targetFileName);
            }
        }

        /// <summary>
        /// Any file or directory carrying the ReparsePoint attribute counts; blank or nonexistent
        /// paths give false.
        /// </summary>
        public static bool IsSymbolicLink(string fileOrDirectory)
        {
            if (string.IsNullOrWhiteSpace(fileOrDirectory))
            {
                return false;
            }

            if (File.Exists(fileOrDirectory))
            {
                var fi = new FileInfo(fileOrDirectory);
                return fi.Attributes.HasFlag(FileAttributes.ReparsePoint);
            }

            if (Directory.Exists(fileOrDirectory))
            {
                var di = new DirectoryInfo(fileOrDirectory);
                return di.Attributes.HasFlag(FileAttributes.ReparsePoint);
            }

            return false;
        }
    }
}
