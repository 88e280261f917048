/*
 * Reads and writes tenant database server records in the center database, keyed by unit_code. Add
 * and Update share one parameter set built by Parameters, which also stamps the editing user and
 * time. Get maps the first matching row to a CenterDBServer. GetTenantDBConnectionString calls Get
 * with a tenant id as the unit_code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Database.Common;

namespace QueuingSystem.Common.Database.Model
{
    /// <summary>
    /// 租户数据库服务器（中心库 dbserver 表）
    /// </summary>
    public static class CenterDBServerModel
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string unit_code)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from [dbserver]");
            strSql.Append(" where unit_code=@unit_code ");
            SqlParameter[] parameters = {
                    new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;

            // The count is turned into a bool, so a unit_code stored twice still just gives true.
            return CenterDB.Default.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(CenterDBServer model, string last_update_user)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into [dbserver] (");
            strSql.Append("unit_code,unit_name,server,dbname,dbuser,dbpass,last_update_user,last_update_time)");
            strSql.Append(" values (");
            strSql.Append("@unit_code,@unit_name,@server,@dbname,@dbuser,@dbpass,@last_update_user,@last_update_time)");
            // True when the insert touched a row; a statement the database rejects throws from
            // ExecuteSql instead of returning false.
            return CenterDB.Default.ExecuteSql(strSql.ToString(), Parameters(model, last_update_user)) > 0;
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        public static bool Update(CenterDBServer model, string last_update_user)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update [dbserver] set ");
            strSql.Append("unit_name=@unit_name,server=@server,dbname=@dbname,dbuser=@dbuser,dbpass=@dbpass,");
            strSql.Append("last_update_user=@last_update_user,last_update_time=@last_update_time");
            strSql.Append(" where unit_code=@unit_code ");
            // unit_code is used only in the where clause, so it cannot be changed here; false
            // means no row had that unit_code.
            return CenterDB.Default.ExecuteSql(strSql.ToString(), Parameters(model, last_update_user)) > 0;
        }

        /// <summary>
        /// Each parameter is filled by array position, so the order of the declarations and of the
        /// assignments must stay matched; the declared sizes are 50 for unit_code and
        /// last_update_user and 255 for the other text fields.
        /// </summary>
        private static SqlParameter[] Parameters(CenterDBServer model, string last_update_user)
        {
            SqlParameter[] parameters = {
                    new SqlParameter("@unit_code", SqlDbType.NVarChar,50),
                    new SqlParameter("@unit_name", SqlDbType.NVarChar,255),
                    new SqlParameter("@server", SqlDbType.NVarChar,255),
                    new SqlParameter("@dbname", SqlDbType.NVarChar,255),
                    new SqlParameter("@dbuser", SqlDbType.NVarChar,255),
                    new SqlParameter("@dbpass", SqlDbType.NVarChar,255),
                    new SqlParameter("@last_update_user", SqlDbType.NVarChar,50),
                    new SqlParameter("@last_update_time", SqlDbType.DateTime)};
            parameters[0].Value = model.unit_code;
            parameters[1].Value = model.unit_name;
            parameters[2].Value = model.server;
            parameters[3].Value = model.dbname;
            parameters[4].Value = model.dbuser;
            parameters[5].Value = model.dbpass;
            parameters[6].Value = last_update_user;
            // The stamp comes from this machine's local clock, not from the database server time
            // that GetServerTime would give.
            parameters[7].Value = DateTime.Now;
            return parameters;
        }

        /// <summary>
        /// 得到一个对象实体，不存在时返回null
        /// </summary>
        public static CenterDBServer Get(string unit_code)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select unit_code,unit_name,server,dbname,dbuser,dbpass from [dbserver]");
            strSql.Append(" where unit_code=@unit_code ");
            SqlParameter[] parameters = {
                    new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;

            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            // Tables[0] always exists because Query adds an empty table when none came back.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            // When several rows match, only the first is used; a DBNull column becomes an empty
            // string through ToString.
            DataRow row = ds.Tables[0].Rows[0];
            return new CenterDBServer()
            {
                unit_code = row["unit_code"].ToString(),
                unit_name = row["unit_name"].ToString(),
                server = row["server"].ToString(),
                dbname = row["dbname"].ToString(),
                dbuser = row["dbuser"].ToString(),
                dbpass = row["dbpass"].ToString()
            };
        }

        /// <summary>
        /// 租户数据库的连接串，租户不存在时返回空串
        /// </summary>
        public static string GetTenantDBConnectionString(string tenant_id)
        {
            CenterDBServer model = Get(tenant_id);
            return model == null ? "" : model.connectionstring;
        }
    }
}
