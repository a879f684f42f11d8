/*
 * Reads and writes one refresh token kept in an Access database through Jet OLE DB, in the
 * SynchronizeInfoTable row whose SynchronizeServer is "google". Open must run first: it records
 * the path used to obtain the log writer and opens a static connection shared by all instances.
 * GetRefreshToken and SetRefreshToken then run commands on that connection, and Close closes it.
 * Each step is logged through LogWriterFactory, keyed by the database path.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using ObroLor.Log;

namespace ObroLor.RefreshToken
{
    class RefreshTokenAccessor
    {
        private string path;

        /// <summary>
        /// Static, so every instance shares one connection; calling Open again without Close fails
        /// because the connection is already open.
        /// </summary>
        private static OleDbConnection connection = new OleDbConnection();

        public void Open(string path, string password)
        {
            // Stored before anything else because the get and set methods use it to fetch their
            // log writer.
            this.path = path;

            ILogWriter l = LogWriterFactory.GetInstance(path);
            l.AddLog("RefreshTokenAccessor", "Open", "start");

            
            // Builds a Jet 4.0 connection string with the path as Data Source and the supplied
            // password at its end.
            StringBuilder sb = new StringBuilder();
            sb.Append("Provider = Microsoft.Jet.OLEDB.4.0;");
            sb.Append("Data Source = ");
            sb.Append(path);
            sb.Append(";");
            sb.Append("Jet OLEDB:Database Password = ");
            sb.Append("DB_PASSWORD_PLACEHOLDER");
            sb.Append(password);
                        
            connection.ConnectionString = sb.ToString();
            connection.Open();

            l.AddLog("RefreshTokenAccessor", "Open", "end");
        }

        public void Close()
        {
            connection.Close();
        }

        /**
        * DBに認可情報がある場合はnullではない文字列を取得できる．
        * そうでない場合はnullを返す．
        */
        public string GetRefreshToken()
        {
            ILogWriter l = LogWriterFactory.GetInstance(path);
            l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "start");

            // Only the first matching row is read, even if several rows carry "google".
            using (OleDbCommand cmd = new OleDbCommand("SELECT SynchronizeRefreshToken FROM SynchronizeInfoTable WHERE SynchronizeServer=\"google\"", connection))
            using (OleDbDataReader reader = cmd.ExecuteReader())
            {
                // No row, a failed read, a database NULL and an empty string all yield null, so
                // callers see only null or a non-empty token; the log records which case occurred.
                if (reader.HasRows == true)
                {
                    if (reader.Read() == true)
                    {
                        if(reader.IsDBNull(0))
                        {
                            l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "reader.IsDBNull(0) == true");
                            return null;
                        }
                        else
                        {
                            string refreshToken = reader.GetString(0);

                            // An empty string is treated the same as a missing token.
                            if (refreshToken.Length >= 1)
                            {
                                l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "success");
                                return refreshToken;
                            }
                            else
                            {
                                l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "refreshToken.Length == 0");
                                return null;
                            }
                        }
                    }
                    else
                    {
                        l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "reader.Read == false");
                        return null;
                    }
                }
                else
                {
                    l.AddLog("RefreshTokenAccessor", "GetRefreshToken", "reader.HasRows == false");
                    return null;
                }
            }
        }

        /**
        * DBにGoogleのユーザに認可情報を保存する．
        */
        public void SetRefreshToken(string refreshToken)
        {
            ILogWriter l = LogWriterFactory.GetInstance(path);

            if (refreshToken != null)
            {
                l.AddLog("RefreshTokenAccessor", "SetRefreshToken", "refreshToken.Length =  " + refreshToken.Length);
            }
            else
            {
                l.AddLog("RefreshTokenAccessor", "SetRefreshToken", "refreshToken.Length =  null");
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE SynchronizeInfoTable SET SynchronizeRefreshToken=");
            // OleDb binds parameters by position, so the value fills this placeholder regardless
            // of the "@p1" name.
            sb.Append("?");
            sb.Append(" WHERE SynchronizeServer=\"google\"");

            OleDbCommand cmd = new OleDbCommand(sb.ToString(), connection);
            cmd.Parameters.Add(new OleDbParameter("@p1", refreshToken));

            // UPDATE never inserts, so the count is 0 when no google row exists; this is only
            // logged, not raised.
            int success = cmd.ExecuteNonQuery();
            cmd.Dispose();

            l.AddLog("RefreshTokenAccessor", "SetRefreshToken", "success rows = " + success);
        }
    }
}
