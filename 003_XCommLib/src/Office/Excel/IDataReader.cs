using System;
using System.Collections;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 输出器的数据读取器：逐行读取数据
    /// </summary>
    public interface IDataReader : IEnumerator, IDisposable
    {
        /// <summary>
        /// 列长
        /// </summary>
        int ColumnLen { get; }

        /// <summary>
        /// 标题行，为空时没有标题
        /// </summary>
        object[] ColumnHead { get; }

        /// <summary>
        /// 各列的数字格式，空项不设置
        /// </summary>
        string[] ColumnFormats { get; }

        /// <summary>
        /// 当前行数据
        /// </summary>
        new object[] Current { get; }
    }
}
