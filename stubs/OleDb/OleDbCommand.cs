// Stand-in for System.Data.OleDb (see OleDbConnection.cs): a command whose ? parameters are
// bound by position.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbCommand : IDisposable
    {
        private string commandText;
        private OleDbConnection connection;
        private SqliteCommand command;

        public List<OleDbParameter> Parameters = new List<OleDbParameter>();

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        private SqliteCommand Command()
        {
            command = new SqliteCommand(commandText, connection.connection);
            foreach (OleDbParameter parameter in Parameters)
            {
                command.Parameters.Add(new SqliteParameter { Value = parameter.Value ?? DBNull.Value });
            }
            return command;
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Command().ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return Command().ExecuteNonQuery();
        }

        public void Dispose()
        {
            if (command != null)
            {
                command.Dispose();
            }
        }
    }

    public class OleDbParameter
    {
        public object Value;

        public OleDbParameter(string name, object value)
        {
            // The name is dropped here, unlike the real OleDbParameter, which keeps it as
            // ParameterName. Real OleDb text commands bind ? markers by position either way.
            Value = value;
        }
    }

    public class OleDbDataReader : IDisposable
    {
        private SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows { get { return reader.HasRows; } }

        public bool Read() { return reader.Read(); }

        public bool IsDBNull(int i) { return reader.IsDBNull(i); }

        public string GetString(int i) { return reader.GetString(i); }

        public void Dispose() { reader.Dispose(); }
    }
}
