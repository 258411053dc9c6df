using System;
using System.IO;
using System.Linq;
using System.Text;
using RankTracker.Ui.Utility;
using Xunit;

namespace Tests.Ui
{
    public class FilImporterTests
    {
        [Fact]
        public void ImportsKeywordFilesInUtf8Utf16AndGbkWithoutDuplicates()
        {
            var dir = Path.Combine(Path.GetTempPath(), "rt-import-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var files = new[]
                {
                    Write(dir, "utf8.txt", "网站排名\r\n  SEO优化 \r\n\r\n", new UTF8Encoding(false)),
                    Write(dir, "utf16.txt", "关键词排名\r\nseo优化\r\n", Encoding.Unicode),
                    Write(dir, "gbk.txt", "搜索引擎优化\r\n网站排名\r\n", Encoding.GetEncoding("GBK")),
                };

                var lines = FilImporter.AppendLines(new[] { "已有词" }, files);

                // "  SEO优化 " comes back trimmed and blank lines are dropped. "seo优化" and the
                // second "网站排名" vanish as duplicates, so matching ignores case and spans files.
                // The existing "已有词" is kept. Ordinal sort makes the order stable.
                Assert.Equal(new[] { "SEO优化", "关键词排名", "已有词", "搜索引擎优化", "网站排名" }, lines.OrderBy(l => l, StringComparer.Ordinal));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        static string Write(string dir, string name, string text, Encoding encoding)
        {
            var path = Path.Combine(dir, name);
            var preamble = encoding.GetPreamble();
            // GetPreamble is empty for the no-BOM UTF-8 and for GBK, and gives a BOM for UTF-16.
            File.WriteAllBytes(path, preamble.Concat(encoding.GetBytes(text)).ToArray());
            return path;
        }
    }
}
