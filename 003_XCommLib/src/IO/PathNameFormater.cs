/*
 * Makes strings usable as file names or paths by replacing every character .NET reports as invalid
 * with an underscore, returning an empty string for null input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO;
using System.Text;

namespace X.CommLib.IO
{
    public class PathNameFormater
    {
        /// <summary>
        /// Sanitizes a long log line that contains '|' and asserts that no invalid file-name
        /// character is left.
        /// </summary>
        private static void Test()
        {
            string name =
                "2012-01-29 23:47:11,781 [5] LocalStorageManager ERROR 为慧聪采集引擎(机械及行业设备_石油加工、勘探设备及配件_其他石油加工、勘探设备设备及配件 | 中压变频器 石油压缩机 | 更多)存储采集报表时发生错误，Unable to open the database file";
            string newFileName = GetValidFileName(name);
            string invalidFileNames = new string(Path.GetInvalidFileNameChars());
            char[] invalids =
                Array.FindAll(newFileName.ToCharArray(), c => invalidFileNames.IndexOf(c) != -1);

            Debug.Assert(invalids.Length == 0);
        }

        public static string GetValidFileName(string fileName)
        {
            if (fileName == null)
            {
                return string.Empty;
            }

            return ReplaceString(fileName, Path.GetInvalidFileNameChars());
        }

        public static string GetValidPath(string path)
        {
            if (path == null)
            {
                return string.Empty;
            }

            return ReplaceString(path, Path.GetInvalidPathChars());
        }

        /// <summary>
        /// Each invalid character is replaced throughout the string in turn, e.g. "a|b?c" becomes
        /// "a_b_c"; newChar defaults to '_'.
        /// </summary>
        private static string ReplaceString(string str, IEnumerable<char> oldChars, char newChar = '_')
        {
            var builder = new StringBuilder(str);

            foreach (var oldChar in oldChars)
            {
                builder.Replace(oldChar, newChar);
            }

            return builder.ToString();
        }

        public static string GetValidPathName(string path, string fileName)
        {
            // The directory part keeps its separators because they are not invalid path
            // characters. The file name is cleaned with the stricter file-name set, which also
            // turns '\' and '/' into '_'.
            return Path.Combine(GetValidPath(path), GetValidFileName(fileName));
        }
    }
}
