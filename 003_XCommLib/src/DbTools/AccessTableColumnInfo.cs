/*
 * Describes an Access table column: the base TableColumnInfo's name and type text plus a settable
 * AccessDataType.
 */
namespace X.CommLib.DbTools
{
    public class AccessTableColumnInfo : TableColumnInfo
    {
        public AccessTableColumnInfo(string name, string type) : base(name, type) { }

        public AccessDataType DataType { get; set; }
    }
}
