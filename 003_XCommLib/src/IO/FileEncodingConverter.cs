/*
 * Rewrites source files as UTF-8. ConvertSolution gathers files by extension under a directory,
 * defaulting to the current solution's directory, and passes each one to ConvertFileToUtf8. That
 * method asks FileCharsetDetector for the file's encoding and skips files already detected as
 * UTF-8. Otherwise it reads the text with the given or detected encoding and writes it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using X.CommLib.Office;
using X.CommLib.VisualStudioTools;

namespace X.CommLib.IO
{
    /// <summary>
    ///     文件编码修改程序
    /// </summary>
    public class FileEncodingConverter
    {
        /// <summary>
        ///     更新当前解决方案文件编码列表
        /// </summary>
        public static void UpdateCurrentSolution()
        {
            var cvt = new FileEncodingConverter();
            cvt.ConvertSolution();
        }

        /// <summary>
        ///     将当前目录下所有cs文件编码修改为UTF8
        ///     <para>
        ///         可以运行更改主要文件的编码格式。
        ///     </para>
        /// </summary>
        public bool ConvertSolution(string extensions = ".cs", string directory = null, Encoding encoding = null)
        {
            directory = directory ?? SolutionFileHelper.GetCurrentSolutionDirectory();
            Console.WriteLine(string.Format("项目目录：{0}", directory));
            // Because encoding is never null after this line, files converted from here are read
            // with this encoding; the detected encoding only decides whether a file is skipped.
            encoding = encoding ?? Encoding.Default;

            IEnumerable<string> files = GetFiles(directory, extensions);
            foreach (var file in files)
            {
                bool converted = ConvertFileToUtf8(file, encoding);
                if (converted)
                {
                    Console.WriteLine(string.Format("处理文件：{0}", file));
                }
            }

            return true;
        }

        private IEnumerable<string> GetFiles(string directory, string extensions)
        {
            // Extensions are separated by ';', e.g. ".cs;.xaml" searches "*.cs" and then "*.xaml"
            // through all subdirectories; a file matching two patterns is listed once per pattern.
            string[] exts = extensions.Split(';');

            var files = new List<string>();
            foreach (var ext in exts)
            {
                string[] dirFiles = Directory.GetFiles(directory, string.Format("*{0}", ext),
                    SearchOption.AllDirectories);
                files.AddRange(dirFiles);
            }

            return files;
        }

        /// <summary>
        ///     将文件编码转为utf8格式
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="sourceEncoding">源文件编码,为null时自动识别。</param>
        /// <returns>经是utf8格式不需要转换则返回false</returns>
        public bool ConvertFileToUtf8(string filePath, Encoding sourceEncoding = null)
        {
            var detector = new FileCharsetDetector();
            var detectedEncoding = detector.GetFileCharset(filePath);

            if (Equals(detectedEncoding, Encoding.UTF8))
            {
                //已经是正确的编码，不转换
                return false;
            }

            // A caller-supplied encoding wins over the detected one.
            sourceEncoding = sourceEncoding ?? detectedEncoding;
            string content = File.ReadAllText(filePath, sourceEncoding);

            // Encoding.UTF8 writes a byte order mark, so converted files start with one.
            File.WriteAllText(filePath, content, Encoding.UTF8);

            return true;
        }
    }
}
