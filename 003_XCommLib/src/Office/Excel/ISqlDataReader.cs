using System.Data;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 带有数据列定义的读取器
    /// </summary>
    public interface ISqlDataReader : IDataReader
    {
        /// <summary>
        /// 标题的数据列定义
        /// </summary>
        DataColumn[] DataColumnHead { get; }
    }
}
