// Stand-in for SQL Server, which cannot be had on this machine: a DbProviderFactory over SQLite
// (Mono.Data.Sqlite). SQLite accepts the models' [brackets], @parameters and ROW_NUMBER() OVER as they are;
// the command turns T-SQL's getdate() and "select top N" into SQLite's datetime('now','localtime') and "limit N",
// and the connection keeps of a SQL Server connection string its Data Source, the database file.
// DataBase reaches it when the host's configuration registers it under <system.data><DbProviderFactories>
// and names its invariant name in the appSettings key DbProviderName.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }

    /// <summary>
    /// A SQLite connection that takes a SQL Server connection string.
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set
            {
                var sqlServer = new DbConnectionStringBuilder { ConnectionString = value };
                Inner.ConnectionString = "Data Source=" + sqlServer["Data Source"];
            }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Close() { Inner.Close(); }
        public override void Open() { Inner.Open(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>
    /// A SQLite command that takes the T-SQL the models write.
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = Translate(value); }
        }

        private static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bgetdate\(\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"\bselect\s+top\s+(\d+)\b", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "select") + " limit " + top.Groups[1].Value;
            }
            return sql;
        }

        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return _inner.DesignTimeVisible; } set { _inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        private StandInConnection _connection;
        protected override DbConnection DbConnection { get { return _connection; } set { _connection = (StandInConnection)value; _inner.Connection = _connection.Inner; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return _inner.Transaction; } set { _inner.Transaction = (SqliteTransaction)value; } }

        public override void Cancel() { _inner.Cancel(); }
        public override int ExecuteNonQuery() { return _inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return _inner.ExecuteScalar(); }
        public override void Prepare() { _inner.Prepare(); }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return _inner.ExecuteReader(behavior); }
        protected override void Dispose(bool disposing) { if (disposing) _inner.Dispose(); base.Dispose(disposing); }
    }
}
