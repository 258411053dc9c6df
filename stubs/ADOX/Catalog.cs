// Stand-in for ADOX.Catalog of the Microsoft ADO Ext. for DDL and Security COM library: Create
// makes the (empty) database file named by the connection string's Data Source and keeps a
// connection to it in ActiveConnection.
using System;
using System.Data.Common;
using System.IO;

namespace ADOX
{
    public class Catalog
    {
        public object ActiveConnection { get; set; }

        public object Create(string ConnectString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectString };
            object dataSource;
            if (!builder.TryGetValue("Data Source", out dataSource) || string.IsNullOrEmpty(dataSource as string))
            {
                throw new ArgumentException("Data Source", nameof(ConnectString));
            }
            // CreateNew: an existing file is an error, as with the real catalog.
            using (new FileStream((string)dataSource, FileMode.CreateNew))
            {
            }
            ActiveConnection = new ADODB.Connection(ConnectString);
            return ActiveConnection;
        }
    }
}
