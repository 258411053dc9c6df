using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace X.CommLib.Office
{
    /// <summary>
    /// 字符串的扩展方法
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 比较两个字符串是否相同（null 只与 null 相同），默认不区分大小写
        /// </summary>
        public static bool Same(this string value, string other, bool ignoreCase = true)
        {
            // Ordinal comparison, so the current culture never changes the result; with ignoreCase
            // only simple per-character case folding applies.
            return string.Equals(value, other, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// 将字符串以 UTF-8 编码写入一个新的内存流，流的位置在开头
        /// </summary>
        public static Stream GenerateStreamFromString(this string value)
        {
            // A null string gives an empty stream instead of throwing.
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// 按行拆分字符串（\r\n、\n 或 \r）
        /// </summary>
        public static IEnumerable<string> SplitLines(this string value)
        {
            // Lines are yielded lazily and the reader is disposed when enumeration ends; null or
            // "" gives no lines, "a\n" gives just "a".
            using (var reader = new StringReader(value ?? string.Empty))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }
    }
}
