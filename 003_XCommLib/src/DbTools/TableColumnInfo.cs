/*
 * Holds a column's name and type, settable only at construction, and formats itself for display
 * through ObjectDetailOutput with an empty string array.
 */
using System.Diagnostics.Contracts;
using X.CommLib.Miscellaneous;

namespace X.CommLib.DbTools
{
    public class TableColumnInfo
    {
        public TableColumnInfo(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);

            var output = new ObjectDetailOutput(this);

            return output.ToString(new string[0]);
        }
    }
}
