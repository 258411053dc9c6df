/*
 * Describes columns for building SQLite tables and keeps them in a list that rejects duplicate
 * names. SQLiteColumn holds one column's name, type, key, auto-increment, NOT NULL and default
 * settings, and its constructors make any auto-increment column an INTEGER primary key.
 * SQLiteColumnList implements IList<SQLiteColumn> over a private List. Add, Insert and the indexer
 * setter check the name first, while reads, removal and enumeration pass straight through to the
 * List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
namespace X.CommLib.DbTools.Sqlite
{
    /// <summary>
    /// Plain holder with public fields. The parameterless constructor keeps the field initializers,
    /// so a new column is a nullable, non-key TEXT column with an empty name and an empty default.
    /// </summary>
    public class SQLiteColumn
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string ColumnName = "";
        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool PrimaryKey = false;
        /// <summary>
        /// 字段的数据类型
        /// </summary>
        public ColType ColDataType = ColType.Text;

        /// <summary>
        /// 是否自动递增
        /// 只能用于主键和是且只有INTEGER类型
        /// </summary>
        public bool AutoIncrement = false;


        /// <summary>
        ///  指示字段是否不能为null
        ///  The keyword NOT NULL can be specified instead to prevent NULL values from being used in that column.
        ///  The default is NULL . http://www.sqlite.org/lang_createtable.html
        /// </summary>
        public bool NotNull = false;
        /// <summary>
        /// 字段的默认值
        /// </summary>
        public string DefaultValue = "";
     
       
        

        public SQLiteColumn()
        { }

        public SQLiteColumn(string colName)
        {
            //默认的Column的类型是Text
            ColumnName = colName;
            PrimaryKey = false;
            ColDataType = ColType.Text;
            AutoIncrement = false;
        }

        public SQLiteColumn(string colName, ColType colDataType)
        {
            ColumnName = colName;
            PrimaryKey = false;
            ColDataType = colDataType;
            AutoIncrement = false;
        }

        /// <summary>
        /// With autoIncrement true the column becomes an INTEGER primary key, so new
        /// SQLiteColumn("Id", true) gives PrimaryKey true and type Integer. With false it is a
        /// plain non-key TEXT column.
        /// </summary>
        public SQLiteColumn(string colName, bool autoIncrement)
        {
            ColumnName = colName;
            if (autoIncrement == true)
            {
                //主键只能是INTEGER类型
                PrimaryKey = true;
                ColDataType = ColType.Integer;
                AutoIncrement = true;
            }
            else
            {
                PrimaryKey = false;
                ColDataType = ColType.Text;
                AutoIncrement = false;
            }
        }

        /// <summary>
        /// When autoIncrement is true, primaryKey, colDataType, notNull and defaultValue are all
        /// ignored, and NotNull and DefaultValue keep their initial false and empty values. The
        /// given values are copied only when autoIncrement is false.
        /// </summary>
        public SQLiteColumn(string colName, ColType colDataType, bool primaryKey, bool autoIncrement, bool notNull, string defaultValue)
        {
            ColumnName = colName;
            if (autoIncrement == true)
            {
                PrimaryKey = true;
                ColDataType = ColType.Integer;
                AutoIncrement = true;
            }
            else
            {
                PrimaryKey = primaryKey;
                ColDataType = colDataType;
                AutoIncrement = false;
                NotNull = notNull;
                DefaultValue = defaultValue;
            }
        }
    }

    public class SQLiteColumnList : IList<SQLiteColumn>
    {

        /// <summary>
        /// Backing store that every member delegates to; the name check is the only behaviour added
        /// on top of it.
        /// </summary>
        List<SQLiteColumn> _lst = new List<SQLiteColumn>();

        /// <summary>
        /// Scans the whole list and throws a plain Exception on the first column with the same
        /// name. String == is ordinal and case-sensitive, so "Id" and "id" can both be stored.
        /// </summary>
        private void CheckColumnName(string colName)
        {
            for (int i = 0; i < _lst.Count; i++)
            {
                if (_lst[i].ColumnName == colName)
                {
                    throw new Exception("Column name of \"" + colName + "\" is already existed.");
                }
            }
        }

        #region IList<SQLiteColumn> 成员

        public int IndexOf(SQLiteColumn item)
        {
            int indexOf = _lst.IndexOf(item);
            Contract.Ensures(indexOf >= -1);
            Contract.Ensures(indexOf < this.Count);
            return indexOf;
        }

        public void Insert(int index, SQLiteColumn item)
        {
            Contract.Requires(index >= 0);
            Contract.Requires(index <= Count);
            CheckColumnName(item.ColumnName);
            _lst.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Contract.Requires(index >= 0);
            Contract.Requires(index < Count);
            var count = Count;
            _lst.RemoveAt(index);
            Contract.Ensures(Count == count - 1);
        }

        public SQLiteColumn this[int index]
        {
            get
            {
                Contract.Requires(index >= 0);
                Contract.Requires(index < Count);
                return _lst[index];
            }
            set
            {
                Contract.Requires(index >= 0);
                Contract.Requires(index < Count);
                // Keeping the same name skips the check, since the only match would be the column
                // being replaced. A new name must not be used by any column, including the one at
                // this index.
                if (_lst[index].ColumnName != value.ColumnName)
                {
                    CheckColumnName(value.ColumnName);
                }
                _lst[index] = value;
            }
        }

        #endregion

        #region ICollection<SQLiteColumn> 成员

        /// <summary>
        /// The check runs before the add, so a duplicate name leaves the list unchanged.
        /// </summary>
        public void Add(SQLiteColumn item)
        {
            var count = Count;
            CheckColumnName(item.ColumnName);
            _lst.Add(item);
            Contract.Ensures(Count >= count);

        }

        public void Clear()
        {
            _lst.Clear();
            Contract.Ensures(Count == 0);

        }

        public bool Contains(SQLiteColumn item)
        {
            bool contains = _lst.Contains(item);
            Contract.Ensures(!contains || Count > 0);
            return contains;
        }

        public void CopyTo(SQLiteColumn[] array, int arrayIndex)
        {
            Contract.Requires(array != null);
            Contract.Requires(arrayIndex >= 0);
            Contract.Requires(arrayIndex <= (array.Length - Count));
            _lst.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                var count = _lst.Count;
                Contract.Ensures(count >= 0);
                return count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// List.Remove uses equality, and SQLiteColumn does not override Equals. Only the same
        /// instance is removed, not another object with the same name, and IndexOf and Contains
        /// behave the same way.
        /// </summary>
        public bool Remove(SQLiteColumn item)
        {
            var count = Count;
            var originCount = Count - 1;
            bool remove = _lst.Remove(item);
            Contract.Ensures(Count <= count);
            Contract.Ensures(!remove || Count >= originCount);
            return remove;
        }

        #endregion

        #region IEnumerable<SQLiteColumn> 成员

        public System.Collections.Generic.IEnumerator<SQLiteColumn> GetEnumerator()
        {
            return _lst.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _lst.GetEnumerator();
        }

        #endregion

    }
}
