// Stand-in for SQL Server, which cannot be had on this machine: a DbProviderFactory over SQLite
// (Mono.Data.Sqlite). SQLite accepts the models' [brackets], @parameters and ROW_NUMBER() OVER as they are;
// the command turns T-SQL's getdate() and "select top N" into SQLite's datetime('now','localtime') and "limit N".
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

        public override DbConnection CreateConnection() { return new SqliteConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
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
        protected override DbConnection DbConnection { get { return _inner.Connection; } set { _inner.Connection = (SqliteConnection)value; } }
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
