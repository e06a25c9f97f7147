/*
 * Stand-in for System.Data.OleDb, which Mono does not implement ("OleDb is not implemented").
 * Only the members that COMM/OLEDB.cs calls are here. The OLE DB connection string that OLEDB
 * builds (User ID, Password, Initial Catalog, Data Source) is read and the real work is handed
 * on to PostgreSQL through Npgsql, on the server that Data Source names. Compiled into the same
 * assembly as COMM, these types take precedence over the framework's (warning CS0436).
 */
using System.Data;
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        VarChar = 200
    }

    public sealed class OleDbConnection
    {
        internal NpgsqlConnection Inner;
        string m_ConnectionString = "";

        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value ?? ""; }
        }

        public ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        /// <summary>
        /// Turns the OLE DB keywords into Npgsql's; the Provider keyword is dropped.
        /// </summary>
        internal static string ToNpgsql(string oledb)
        {
            var source = new DbConnectionStringBuilder { ConnectionString = oledb };
            var target = new NpgsqlConnectionStringBuilder();
            object value;
            if (source.TryGetValue("Data Source", out value)) target.Host = (string)value;
            if (source.TryGetValue("User ID", out value)) target.Username = (string)value;
            if (source.TryGetValue("Password", out value)) target.Password = (string)value;
            if (source.TryGetValue("Initial Catalog", out value)) target.Database = (string)value;
            return target.ConnectionString;
        }

        public void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            Inner = new NpgsqlConnection(ToNpgsql(m_ConnectionString));
            Inner.Open();
        }

        public void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        public OleDbTransaction BeginTransaction()
        {
            if (State != ConnectionState.Open)
                throw new InvalidOperationException("BeginTransaction requires an open connection.");
            return new OleDbTransaction(Inner.BeginTransaction());
        }
    }

    public sealed class OleDbTransaction
    {
        internal readonly NpgsqlTransaction Inner;

        internal OleDbTransaction(NpgsqlTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }
    }

    public sealed class OleDbParameter
    {
        internal readonly NpgsqlParameter Inner;

        internal OleDbParameter(NpgsqlParameter inner)
        {
            Inner = inner;
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly Collections.Generic.List<OleDbParameter> Items = new Collections.Generic.List<OleDbParameter>();

        public OleDbParameter Add(string name, OleDbType type, int size, string sourceColumn)
        {
            var p = new OleDbParameter(new NpgsqlParameter(name, NpgsqlTypes.NpgsqlDbType.Varchar, size, sourceColumn));
            Items.Add(p);
            return p;
        }
    }

    public sealed class OleDbCommand
    {
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
        {
            CommandText = cmdText;
            Connection = connection;
            Transaction = transaction;
        }

        /// <summary>
        /// Builds the Npgsql command on the connection as it is now; the connection must be open.
        /// </summary>
        internal NpgsqlCommand ToNpgsql()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command's connection is not open.");
            var cmd = new NpgsqlCommand(CommandText, Connection.Inner, Transaction == null ? null : Transaction.Inner);
            cmd.CommandType = CommandType;
            foreach (OleDbParameter p in Parameters.Items)
                cmd.Parameters.Add(p.Inner.Clone());
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (NpgsqlCommand cmd = ToNpgsql())
                return cmd.ExecuteNonQuery();
        }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            using (NpgsqlCommand cmd = SelectCommand.ToNpgsql())
            using (var adapter = new NpgsqlDataAdapter(cmd))
                return adapter.Fill(dataTable);
        }
    }
}
