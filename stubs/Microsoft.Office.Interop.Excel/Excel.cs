// Stand-in for the Microsoft Excel COM interop assembly (Microsoft.Office.Interop.Excel): a
// workbook keeps the values, number formats, column widths and sheet names set on it, and SaveAs
// writes them to the named file as plain text, one line each:
//   sheet <TAB> name
//   cell <TAB> row <TAB> column <TAB> number format <TAB> s:text | n:number
//   width <TAB> column <TAB> characters
// (tab, newline and backslash inside a value are written as \t, \n and \\). As in Excel, text
// set through Value2 into a cell not formatted as text ("@") that reads as a number is stored as
// that number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3,
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            Workbooks = new Workbooks();
        }

        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool Visible { get; set; }

        /// <summary>Excel 2010</summary>
        public string Version => "14.0";

        public Workbooks Workbooks { get; }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> _items = new List<Workbook>();

        public Workbook Add(object Template = null)
        {
            var workbook = new Workbook(this);
            _items.Add(workbook);
            return workbook;
        }

        public void Close()
        {
            _items.Clear();
        }

        internal void Remove(Workbook workbook)
        {
            _items.Remove(workbook);
        }
    }

    public class Workbook
    {
        private readonly Workbooks _owner;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal Workbook(Workbooks owner)
        {
            _owner = owner;
            _sheets.Add(new Worksheet { Name = "Sheet1" });
        }

        public object ActiveSheet => _sheets[0];

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode,
            object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            var lines = new List<string>();
            foreach (var sheet in _sheets)
            {
                lines.Add("sheet\t" + Escape(sheet.Name));
                foreach (var cell in sheet.CellValues.OrderBy(c => c.Key.Item1).ThenBy(c => c.Key.Item2))
                {
                    string format;
                    sheet.CellFormats.TryGetValue(cell.Key, out format);
                    var value = cell.Value is double
                        ? "n:" + ((double)cell.Value).ToString("R", CultureInfo.InvariantCulture)
                        : "s:" + Escape(Convert.ToString(cell.Value, CultureInfo.InvariantCulture));
                    lines.Add(string.Join("\t", "cell", cell.Key.Item1, cell.Key.Item2, Escape(format ?? "General"), value));
                }
                foreach (var width in sheet.ColumnWidths.OrderBy(w => w.Key))
                {
                    lines.Add(string.Join("\t", "width", width.Key, width.Value));
                }
            }
            File.WriteAllLines((string)Filename, lines, Encoding.UTF8);
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            _owner.Remove(this);
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> CellValues = new Dictionary<Tuple<int, int>, object>();
        internal readonly Dictionary<Tuple<int, int>, string> CellFormats = new Dictionary<Tuple<int, int>, string>();
        internal readonly Dictionary<int, int> ColumnWidths = new Dictionary<int, int>();

        public string Name { get; set; }

        /// <summary>All cells of the sheet; Cells[row, column] is one cell.</summary>
        public Range Cells => new Range(this, 1, 1, int.MaxValue, int.MaxValue);

        /// <summary>Range[cell1, cell2] is the block between two cells.</summary>
        public SheetRanges Range => new SheetRanges(this);
    }

    public class SheetRanges
    {
        private readonly Worksheet _sheet;

        internal SheetRanges(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Range this[object Cell1, object Cell2]
        {
            get
            {
                var first = (Range)Cell1;
                var last = (Range)Cell2;
                return new Range(_sheet, Math.Min(first.Row, last.Row), Math.Min(first.Column, last.Column),
                    Math.Max(first.LastRow, last.LastRow), Math.Max(first.LastColumn, last.LastColumn));
            }
        }
    }

    public class Range
    {
        private readonly Worksheet _sheet;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        public int Row { get; }
        public int Column { get; }
        internal int LastRow { get; }
        internal int LastColumn { get; }

        /// <summary>The cell at a 1-based row and column of this range.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                var row = Row + Convert.ToInt32(RowIndex) - 1;
                var column = Column + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(_sheet, row, column, row, column);
            }
        }

        public Range EntireColumn => new Range(_sheet, 1, Column, int.MaxValue, LastColumn);

        /// <summary>An array is spread over the range from its top-left cell; a single value fills every cell.</summary>
        public object Value2
        {
            set
            {
                var values = value as object[,];
                var lastRow = values == null ? LastRow : Math.Min(LastRow, Row + values.GetLength(0) - 1);
                var lastColumn = values == null ? LastColumn : Math.Min(LastColumn, Column + values.GetLength(1) - 1);
                for (int row = Row; row <= lastRow; row++)
                {
                    for (int column = Column; column <= lastColumn; column++)
                    {
                        object cellValue = value;
                        if (values != null)
                        {
                            cellValue = values[row - Row, column - Column];
                        }
                        var key = Tuple.Create(row, column);
                        string format;
                        double number;
                        if (cellValue is string && !(_sheet.CellFormats.TryGetValue(key, out format) && format == "@")
                            && double.TryParse((string)cellValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        {
                            cellValue = number;
                        }
                        var code = Convert.GetTypeCode(cellValue);
                        if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                        {
                            cellValue = Convert.ToDouble(cellValue, CultureInfo.InvariantCulture);
                        }
                        if (cellValue == null)
                        {
                            _sheet.CellValues.Remove(key);
                        }
                        else
                        {
                            _sheet.CellValues[key] = cellValue;
                        }
                    }
                }
            }
        }

        public object NumberFormat
        {
            set
            {
                for (int row = Row; row <= LastRow; row++)
                {
                    for (int column = Column; column <= LastColumn; column++)
                    {
                        _sheet.CellFormats[Tuple.Create(row, column)] = Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>Each column of the range takes the width of its longest text.</summary>
        public object AutoFit()
        {
            for (int column = Column; column <= LastColumn && column <= MaxUsedColumn(); column++)
            {
                var texts = _sheet.CellValues.Where(c => c.Key.Item2 == column && c.Key.Item1 >= Row && c.Key.Item1 <= LastRow)
                    .Select(c => Convert.ToString(c.Value, CultureInfo.InvariantCulture).Length);
                _sheet.ColumnWidths[column] = texts.DefaultIfEmpty(0).Max();
            }
            return true;
        }

        private int MaxUsedColumn()
        {
            return _sheet.CellValues.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Max();
        }
    }
}
