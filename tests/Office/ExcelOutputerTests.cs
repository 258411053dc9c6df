using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using X.CommLib.Office.Excel;
using Xunit;

namespace Tests.Office
{
    public class ExcelOutputerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ExcelOutputerTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Open first asks COM for Excel's ProgID, which Mono does not implement, so the (stand-in)
        /// application is set the way Open sets it.
        /// </summary>
        private static ExcelOutputer OpenOutputer()
        {
            var outputer = new ExcelOutputer();
            // Set by field name, so renaming _excel breaks this helper.
            typeof(ExcelOutputer).GetField("_excel", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(outputer, new ApplicationClass());
            return outputer;
        }

        /// <summary>The saved workbook's cells: row, column, number format, value.</summary>
        private static string[][] ReadCells(string path)
        {
            // Only lines starting with "cell" and a tab hold cells; that first field is dropped.
            return File.ReadAllLines(path).Where(l => l.StartsWith("cell\t")).Select(l => l.Split('\t').Skip(1).ToArray()).ToArray();
        }

        [Fact]
        public void OutputFile_WritesEveryRowOfTheReader()
        {
            // Looked up by name, since the tests do not reference the type directly.
            var readerType = typeof(ExcelOutputer).Assembly.GetType("X.CommLib.Office.Excel.TestDataReader");
            var path = Path.Combine(_dir, "out", "排名");
            using (var reader = (X.CommLib.Office.Excel.IDataReader)Activator.CreateInstance(readerType, 3, 4))
            using (var outputer = OpenOutputer())
            {
                // The extension comes from the outputer, and the assert below expects .xlsx.
                path += outputer.DefaultExtension;
                outputer.OutputFile(reader, path, "排名");
                outputer.Close();
            }

            Assert.EndsWith(".xlsx", path);
            Assert.Equal("sheet\t排名", File.ReadLines(path).First());
            var cells = ReadCells(path);
            // The reader made with 3 and 4 yields 12 cells; the last sits at row 4, column 3.
            Assert.Equal(12, cells.Length);
            Assert.Equal(new[] { "4", "3", "@" }, cells.Last().Take(3));
            Assert.StartsWith("s:002 # 0004 # ", cells.Last()[3]);
        }

        [Fact]
        public void OutputFile_KeepsNumberLikeTextAndFormatsOnlyDataRows()
        {
            var path = Path.Combine(_dir, "rank.xlsx");
            using (var outputer = OpenOutputer())
            {
                outputer.OutputFile(new RankReader(), path, "Sheet1");
            }

            var cells = ReadCells(path);
            // The header row is formatted as text ("@"). "0.00" applies only from row 2.
            Assert.Equal(new[] { "1", "2", "@", "s:Rank" }, cells[1]);
            // "00123" is written as text, so its leading zeros survive.
            Assert.Equal(new[] { "2", "1", "@", "s:00123" }, cells[2]);
            Assert.Equal(new[] { "2", "2", "0.00", "s:5" }, cells[3]);
            // Writing again to the path the first output made throws ApplicationException.
            Assert.Throws<ApplicationException>(() =>
            {
                using (var outputer = OpenOutputer()) outputer.OutputFile(new RankReader(), path, "Sheet1");
            });
        }

        private class RankReader : X.CommLib.Office.Excel.IDataReader
        {
            private int _row;

            public int ColumnLen => 2;
            public object[] ColumnHead => new object[] { "Keyword", "Rank" };
            public string[] ColumnFormats => new[] { "", "0.00" };
            public object[] Current => new object[] { "00123", "5" };
            object IEnumerator.Current => Current;

            /// <summary>
            /// True only on the first call, so the reader yields one data row.
            /// </summary>
            public bool MoveNext() => ++_row <= 1;
            public void Reset() => _row = 0;
            public void Dispose() { }
        }
    }
}
