/*
 * Extracts each unbroken run of CJK unified ideographs from a string and returns the runs in order
 * of appearance.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace X.CommLib.Office
{
    public class ChineseCharsetScaner
    {
        private static readonly Regex Regex = 
            new Regex(@"[\u4e00-\u9fa5]+", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline);

        private static readonly string[] Empty = new string[0];
        public static string[] Seacn(string line)
        {
            // Null and empty input return the shared static empty array.
            if (string.IsNullOrEmpty(line))
            {
                return Empty;
            }

            List<string> items = new List<string>();
            
            // Example: "ab中文cd汉字" yields ["中文", "汉字"]. Text with no such characters yields a new
            // empty array.
            for (var match = Regex.Match(line); match.Success; match = match.NextMatch())
            {
                items.Add(match.Value);
            }
            return items.ToArray();
        }
    }
}
