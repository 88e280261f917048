/*
 * Runs SQL against one connection string through a provider factory that is chosen once per
 * process. Each public call opens its own connection and builds a command whose parameters are
 * copied from the SqlParameter objects callers pass. It runs the command and disposes both, so no
 * connection or transaction spans two calls. Exists, GetMaxID and GetServerTime all go through
 * GetSingle.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace QueuingSystem.Common.Database
{
    /// <summary>
    /// 数据库访问类。连接通过 DbProviderFactory 打开：默认是 SQL Server（System.Data.SqlClient），
    /// 宿主配置的 appSettings 项 DbProviderName 可指定另一个已注册的提供程序。
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// Lazy reads the DbProviderName setting on first use only, so a later change to the
        /// configuration is not seen by this process.
        /// </summary>
        private static readonly Lazy<DbProviderFactory> _factory = new Lazy<DbProviderFactory>(() =>
        {
            string name = ConfigurationManager.AppSettings["DbProviderName"];
            return string.IsNullOrEmpty(name) ? SqlClientFactory.Instance : DbProviderFactories.GetFactory(name);
        });

        public string ConnectionString { get; set; }

        /// <summary>
        /// ConnectionString must be set before any call; the connection is returned open and the
        /// caller disposes it.
        /// </summary>
        private DbConnection Open()
        {
            DbConnection conn = _factory.Value.CreateConnection();
            conn.ConnectionString = ConnectionString;
            conn.Open();
            return conn;
        }

        private DbCommand CreateCommand(DbConnection conn, string sql, SqlParameter[] parameters)
        {
            DbCommand cmd = _factory.Value.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandText = sql;
            if (parameters != null)
            {
                foreach (SqlParameter p in parameters)
                {
                    // Only name, DbType, Size and Value are copied, so other SqlParameter settings
                    // such as Direction are dropped; a null Value becomes DBNull.
                    DbParameter dp = cmd.CreateParameter();
                    dp.ParameterName = p.ParameterName;
                    dp.DbType = p.DbType;
                    dp.Size = p.Size;
                    dp.Value = p.Value ?? DBNull.Value;
                    cmd.Parameters.Add(dp);
                }
            }
            return cmd;
        }

        /// <summary>
        /// 执行查询，结果至少有一个表（可能为空表）
        /// </summary>
        public DataSet Query(string sql, params SqlParameter[] parameters)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = CreateCommand(conn, sql, parameters))
            {
                DataSet ds = new DataSet();
                DbDataAdapter adapter = _factory.Value.CreateDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
                // Guarantees that Tables[0] exists even when the statement returns no result set,
                // so callers may index it without a check.
                if (ds.Tables.Count == 0)
                {
                    ds.Tables.Add();
                }
                return ds;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public int ExecuteSql(string sql, params SqlParameter[] parameters)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = CreateCommand(conn, sql, parameters))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行 select count(1) 语句，计数大于0时返回true
        /// </summary>
        public bool Exists(string sql, params SqlParameter[] parameters)
        {
            object obj = GetSingle(sql, parameters);
            // A null or DBNull scalar counts as false; any other value is converted to int, so a
            // count of 3 gives true.
            return obj != null && Convert.ToInt32(obj) > 0;
        }

        /// <summary>
        /// 返回第一行第一列，无记录或DBNull时返回null
        /// </summary>
        public object GetSingle(string sql, params SqlParameter[] parameters)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = CreateCommand(conn, sql, parameters))
            {
                object obj = cmd.ExecuteScalar();
                return obj == null || obj == DBNull.Value ? null : obj;
            }
        }

        /// <summary>
        /// 取字段最大值加1，作为新记录的编号
        /// </summary>
        public int GetMaxID(string fieldName, string tableName, string where)
        {
            // Names are wrapped in brackets, while the where text is appended as written, with no
            // parameters.
            string sql = string.Format("select max([{0}]) from [{1}]", fieldName, tableName);
            if (!string.IsNullOrEmpty(where))
            {
                sql += " where " + where;
            }
            object obj = GetSingle(sql);
            // max over no rows yields NULL, which GetSingle turns into null, so an empty table
            // gives 1; a maximum of 41 gives 42.
            return obj == null ? 1 : Convert.ToInt32(obj) + 1;
        }

        /// <summary>
        /// 数据库服务器的当前时间
        /// </summary>
        public DateTime GetServerTime(bool utc)
        {
            DateTime now = Convert.ToDateTime(GetSingle("select getdate()"));
            // ToUniversalTime treats the returned time as local to this machine, not to the
            // server.
            return utc ? now.ToUniversalTime() : now;
        }
    }
}
