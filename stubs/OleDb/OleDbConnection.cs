// Stand-in for System.Data.OleDb with the Jet engine, which Mono does not implement: just the
// members that RefreshTokenAccessor uses, handing on to SQLite through Mono.Data.Sqlite. The
// connection string's Data Source names the SQLite file; the Jet password is not checked.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection connection;

        public string ConnectionString { get; set; }

        public void Open()
        {
            if (connection != null)
            {
                throw new InvalidOperationException("The connection is already open.");
            }
            string source = null;
            foreach (string part in ConnectionString.Split(';'))
            {
                string[] pair = part.Split(new char[] { '=' }, 2);
                if (pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    source = pair[1].Trim().Replace('\\', Path.DirectorySeparatorChar);
                }
            }
            if (!File.Exists(source))
            {
                throw new FileNotFoundException("Could not find file.", source);
            }
            connection = new SqliteConnection("Data Source=" + source);
            connection.Open();
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }
    }
}
