/*
 * Writes the reader's rows into a new Excel workbook by driving an installed Excel through COM.
 * Open starts a hidden Excel instance held in _excel. OutputFile checks the path, then
 * OutputFileCore adds a workbook, names its active sheet, copies all data into one two-dimensional
 * array, writes it as text in one range assignment, applies per-column number formats, saves and
 * closes. Each COM object it takes is released in finally blocks, and Close or Dispose quits
 * Excel. Open must come before OutputFile and DefaultExtension, since both use _excel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

using X.CommLib.Miscellaneous;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// Excel输出器
    /// </summary>
    public class ExcelOutputer : IOutputer
    {
        /// <summary>
        /// 已安装的Office Excel版本号
        /// </summary>
        double Version
        {
            get
            {
                // Parsed with the invariant culture, so a value like "12.0" reads the same where
                // the comma is the decimal separator; needs Open first.
                return Convert.ToDouble(_excel.Version, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The path must be set and must not exist yet, and the reader must report at least one
        /// column; a missing parent directory is created before Excel is touched.
        /// </summary>
        public void OutputFile(IDataReader dataReader, string filePath, string sheetName)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("输出文件路径未定义");
            }
            if (File.Exists(filePath))
            {
                throw new ApplicationException("输出文件已经存在");
            }
            if (dataReader.ColumnLen == 0)
            {
                throw new NotSupportedException("请定义有多少列数据");
            }
            var dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            OutputFileCore(dataReader, filePath, sheetName);
        }

        private bool IsInstalled()
        {
            // Only checks that the Excel ProgID is registered; it does not start Excel.
            Type officeType = Type.GetTypeFromProgID("Excel.Application");
            return officeType != null;
        }

        /// <summary>
        /// Reads the whole reader into memory: the header row first when present, then each row,
        /// copied into a rows-by-ColumnLen array. Each row must hold at least ColumnLen values or
        /// the copy throws IndexOutOfRangeException; extra values are dropped. Example: a header
        /// plus 100 rows of 7 columns gives a 101 by 7 array.
        /// </summary>
        private object[,] ConvertExcelDatas(IDataReader dataReader)
        {
            int columnLen = dataReader.ColumnLen;
            List<object[]> totalData = new List<object[]>();
            dataReader.Reset();
            var header = dataReader.ColumnHead;

            if (header != null && header.Length > 0)
            {
                totalData.Add(header);
            }

            while (dataReader.MoveNext())
            {
                totalData.Add(dataReader.Current);
            }

            var intWidth = columnLen;
            var RowArray = new object[totalData.Count, intWidth];

            for (int tdata = 0; tdata < totalData.Count; tdata++)
            {
                for (int tmember = 0; tmember < intWidth; tmember++)
                {
                    RowArray[tdata, tmember] = totalData[tdata][tmember];
                }
            }

            return RowArray;
        }

        #region 实现

        public void Close()
        {
            Dispose();
        }

        public void Open()
        {
            // A second Open without Close throws instead of starting another Excel instance.
            if (_excel != null)
            {
                throw new NotSupportedException("当前Excel对象已经打开");
            }
            if (!IsInstalled())
            {
                throw new ApplicationException("系统中没有检测到Office Excel程序");
            }

            _excel = OpenExcel();
        }

        private ApplicationClass _excel;

        private ApplicationClass OpenExcel()
        {
            // Hidden, with alerts and screen updating off, so SaveAs and Quit run without dialogs.
            return new ApplicationClass
            {
                UserControl = false,
                DisplayAlerts = false,
                ScreenUpdating = false,
                Visible = false
            };
        }

        private void OutputFileCore(IDataReader dataReader, string filePath, string sheetName)
        {
            var excel = _excel;
            if (excel == null)
            {
                throw new NotSupportedException("请先调用Open后再进行操作");
            }
            // The workbook and the Workbooks collection are each closed and released in their own
            // finally, inner first, so an error while writing or saving still closes and releases
            // both.
            Workbooks workbooks = null;
            try
            {
                workbooks = excel.Workbooks;
                Workbook workbook = null;
                try
                {
                    workbook = workbooks.Add();
                    var sheet = workbook.ActiveSheet as Worksheet;
                    // The active sheet of the new workbook is renamed; no sheet is added.
                    sheet.Name = sheetName;

                    WriteDatasToSheet(dataReader, sheet);
                    //保存输出文件
                    SaveExcelFile(workbook, filePath);
                }
                finally
                {
                    if (workbook != null)
                    {
                        workbook.Close();
                    }
                    ReleaseObject(workbook);
                }
            }
            finally
            {
                if (workbooks != null)
                {
                    workbooks.Close();
                }
                ReleaseObject(workbooks);
            }


        }

        private static void ReleaseObject(object obj)
        {
            ComObjectDisposeHelper.ReleaseObject(obj);
        }
        private void SaveExcelFile(Workbook workbook, string filePath)
        {
            var missing = Missing.Value;
            // Only the path and an exclusive access mode are given; every other SaveAs argument is
            // left at Excel's default.
            workbook.SaveAs(filePath, missing, missing, missing, missing, missing, XlSaveAsAccessMode.xlExclusive,
                            missing, missing, missing, missing, missing);
        }

        private void WriteDatasToSheet(IDataReader dataReader, Worksheet sheet)
        {
            var datas = ConvertExcelDatas(dataReader);
            if (datas.Length == 0)
            {
                return; // 如果没有数据就不填充了
            }


            int columnLen = dataReader.ColumnLen;
            // The array holds height times columnLen cells, so dividing by the column count gives
            // the row count, header included; for 101 by 7 the range is A1 to G101.
            int height = datas.Length / columnLen;
            var datasCell = sheet.Range[sheet.Cells[1, 1], sheet.Cells[height, columnLen]];
            // The block is formatted as text first, so text that looks like a number stays text,
            // then written in one assignment instead of cell by cell.
            datasCell.NumberFormat = "@";
            datasCell.Value2 = datas;

            // Formats run after the text write, so a column with its own format replaces the "@"
            // text format; widths are fitted last to the final content.
            FormatCells(sheet, height, dataReader);
            datasCell.EntireColumn.AutoFit();// 自动调整列宽 

            //内存释放
            ReleaseObject(datasCell);
        }

        /// <summary>
        /// Applies format i to column i+1, from the first data row (row 2 when a header was
        /// written) down to row height. Null or empty entries leave that column as text. A format
        /// array longer than the data only formats columns that hold no data.
        /// </summary>
        private void FormatCells(Worksheet sheet, int height, IDataReader dataReader)
        {
            var formatStrs = dataReader.ColumnFormats;
            if (formatStrs == null || formatStrs.Length == 0)
            {
                return;
            }
            var header = dataReader.ColumnHead;
            var hasHead = header != null && header.Length > 0;
            for (int i = 0; i < formatStrs.Length; i++)
            {
                var formatStr = formatStrs[i];
                if (string.IsNullOrEmpty(formatStr))
                {
                    continue;
                }
                var firstCell = hasHead ? sheet.Cells[2, i + 1] : sheet.Cells[1, i + 1];
                var lastCell = sheet.Cells[height, i + 1];
                var range = sheet.Range[firstCell, lastCell];
                range.NumberFormat = formatStr;
                ReleaseObject(range);
            }
        }

        public void Dispose()
        {
            // Does nothing when Excel is not open, so repeated Close or Dispose calls raise no
            // error; otherwise it quits Excel and clears _excel so Open can run again.
            if (_excel != null)
            {
                _excel.Quit();
                ReleaseObject(_excel);
                _excel = null;
                GC.Collect(); // too release file handle.
                GC.WaitForPendingFinalizers(); // all of finalizers are done.
            }
        }

        /// <summary>
        /// 默认的输出文件扩展名
        /// </summary>
        public string DefaultExtension
        {
            get
            {
                var version = this.Version;
                // The major version decides the extension: 11 (from "11.0") gives .xls, and 12, 14
                // or any higher number gives .xlsx; the explicit cases return what the default
                // branch would.
                var versionInt = Convert.ToInt32(Math.Truncate(version));
                switch (versionInt)
                {

                    case 12:
                        return ".xlsx"; //2007
                    case 14:
                        return ".xlsx"; //2010
                    default:
                        return versionInt > 12 ? ".xlsx" : ".xls"; // 2003
                }
            }
        }





        #endregion
    }
}
