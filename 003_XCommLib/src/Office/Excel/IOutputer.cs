using System;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 数据输出器
    /// </summary>
    public interface IOutputer : IDisposable
    {
        void Open();

        void Close();

        /// <summary>
        /// 把读取器的数据输出到文件
        /// </summary>
        void OutputFile(IDataReader dataReader, string filePath, string sheetName);

        /// <summary>
        /// 默认的输出文件扩展名
        /// </summary>
        string DefaultExtension { get; }
    }
}
