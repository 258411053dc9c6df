/*
 * Reuses AccessOutputer's whole write path to store the rows in an Excel workbook as an OLE DB
 * table. It skips creating the file ahead of time, fixes the extension to .xls, and builds an
 * Excel connection string instead of an Access one. Table creation and row inserts are inherited
 * unchanged.
 */
using System;
using X.CommLib.DataBase;
using X.CommLib.Miscellaneous;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 将Excel做为数据库输出
    /// </summary>
    public class SqlExcelOutputer : AccessOutputer
    {
        #region 测试
        /// <summary>
        /// Manual check writing 10000 generated rows of 7 columns to the desktop.
        /// </summary>
        void Test()
        {
            string fileName = string.Format("测试数据 {0}{1}", DateTime.Now.ToString("HH-mm-ss"), DefaultExtension);
            string filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), fileName);
            using (var reader = new TestDataReader(7, 10000))
            {
                using (var op = new SqlExcelOutputer())
                {
                    op.Open();
                    op.OutputFile(reader, filePath, "test");
                    op.Close();
                }
            }
        }
        #endregion


        /// <summary>
        /// Left empty: no file is made before the connection opens, unlike in the Access base
        /// class.
        /// </summary>
        protected override void CreateOutputFile(string filePath, string provider)
        {
        }

        public override string DefaultExtension
        {
            get
            {
                return ".xls";
            }
        }

        protected override string GetConnectionString(string filePath, string provider)
        {
            // The Excel version argument is passed as null and left to the helper.
            return OleDataBaseHelper.GetExcelConnectionString(filePath, null, provider);
        }




    }
}
