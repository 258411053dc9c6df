// Stand-in for ADODB.Connection of the Microsoft ActiveX Data Objects COM library: the
// connection an ADOX catalog keeps open on the database it made, until Close.
namespace ADODB
{
    public class Connection
    {
        public Connection(string connectionString)
        {
            ConnectionString = connectionString;
            IsOpen = true;
        }

        public string ConnectionString { get; }

        public bool IsOpen { get; private set; }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
