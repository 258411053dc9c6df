/*
 * Produces generated rows for the outputer tests: a fixed column count, a set number of rows, and
 * fresh random text on each read of Current. It reports no header and no column formats, and
 * Dispose has nothing to free.
 */
using System;
using System.Data;

namespace X.CommLib.Office.Excel
{
    /// <summary>
    /// 测试读取器
    /// </summary>
    internal class TestDataReader : IDataReader
    {
        /// <summary>
        /// One-based index of the current row; 0 before the first MoveNext.
        /// </summary>
        int _curLen;

        /// <summary>
        /// 创建测试读取器
        /// </summary>
        /// <param name="columnLen">列长</param>
        /// <param name="maxLen">行长</param>
        public TestDataReader(int columnLen = 7, int maxLen = 10000)
        {
            RowLen = maxLen;
            // A zero or negative column count falls back to 7; maxLen is used as is, so zero or
            // less yields no rows.
            ColumnLen = columnLen > 0 ? columnLen : 7; // 默认7个


        }

        /// <summary>
        /// 数据行长
        /// </summary>
        public int RowLen { get; private set; }

        #region IDataReader 成员

        // 列长
        public int ColumnLen { get; private set; }

        public object[] ColumnHead
        {
            get { return new object[0]; }
        }

        public string[] ColumnFormats
        {
            get { return new string[0]; }
        }



        public bool MoveNext()
        {
            // Advances first and tests after, so after Reset exactly RowLen calls return true;
            // later calls keep incrementing and return false.
            _curLen++;
            return _curLen <= RowLen;
        }

        public void Reset()
        {
            _curLen = 0;
        }


        public object[] Current
        {
            get
            {
                // 控制行中第一列的跨列
                var rd = new Random(Guid.NewGuid().GetHashCode());
                var datas = new string[ColumnLen];
                for (int i = 0; i < datas.Length; i++)
                {
                    // Each cell holds the column index, row index and a random number, e.g. "002 #
                    // 0003 # 00012345" for column 2 of row 3.
                    datas[i] = string.Format("{0:000} # {1:0000} # {2:00000000}", i, _curLen, rd.Next(99999999));
                    if (i == 0)
                    {
                        // The first argument is read before the assignment, so column 0 becomes
                        // its original text, " # ", and 2000 'a' characters, which makes every
                        // first cell over 2000 characters long.
                        datas[i] = string.Format("{0} # {1}", datas[i], (datas[i] = new string('a', 2000)));
                    }
                }
                return Array.ConvertAll<string, object>(datas, len => len);
            }
        }

        #endregion

        #region IEnumerator 成员


        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {

        }

        #endregion
    }
}
