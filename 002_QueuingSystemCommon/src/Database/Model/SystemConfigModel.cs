/*
 * Reads and writes key/value settings in the [system] table of the current tenant database through
 * TenantDB.Default, and maps each row into a SystemConfig with DataRowToModel. GetValue is the
 * main read path: Get<T> converts its string result, CheckSameDay parses it as a date, and
 * CheckAviable reads ticket-issuing time windows through it. CheckSameDay and CheckAviable compare
 * against the database server clock, not the local one. Writes use parameterized insert, update
 * and delete statements, and update and delete report whether any row had the key. All members are
 * static and keep no state of their own.
 */
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Reflection;
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace QueuingSystem.Common.Database.Model
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class SystemConfigModel
    {
        /// <summary>
        /// Copies KEY, VALUE, MEMO and, when the table has that column, GROUP_ID into a new
        /// SystemConfig, and a null row yields an unfilled model. VALUE is not assigned when the
        /// column holds a database NULL, and GetValue relies on that to substitute its default.
        /// </summary>
        private static SystemConfig DataRowToModel(DataRow row)
        {
            SystemConfig model = new SystemConfig();
            if (row != null)
            {
                if (row["KEY"] != null)
                {
                    model.KEY = row["KEY"].ToString();
                }
                if (row["VALUE"] != DBNull.Value)
                {
                    model.VALUE = row["VALUE"].ToString();
                }
                if (row["MEMO"] != null)
                {
                    model.MEMO = row["MEMO"].ToString();
                }
                // The column check is needed because GetValue selects only KEY, VALUE and MEMO, so
                // its rows have no GROUP_ID column.
                if (row.Table.Columns.Contains("GROUP_ID") && row["GROUP_ID"] != null)
                {
                    model.GROUP_ID = row["GROUP_ID"].ToString();
                }
            }
            return model;
        }
        /// <summary>
        /// Converts the stored string with Convert.ChangeType, so a stored "5" with T=int gives 5.
        /// A missing key returns DefaultValue unchanged. A failed conversion, such as "abc" for
        /// int, is logged and also returns DefaultValue.
        /// </summary>
        public static T Get<T>(string KEY, T DefaultValue = default(T))
        {
            T result = DefaultValue;
            try
            {
                string str_value = GetValue(KEY);
                if (str_value != null)
                {
                    result = (T)Convert.ChangeType(str_value, typeof(T));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string KEY)
        {
            StringBuilder strSql = new StringBuilder();
            // The key parameter has size -1, which leaves its length unbounded, while Add sizes
            // the key at 20 characters.
            strSql.Append("select count(1) from [system]");
            strSql.Append(" where [KEY]=@KEY ");
            SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)			};
            parameters[0].Value = KEY;
            return TenantDB.Default.Exists(strSql.ToString(), parameters);
        }

        public static void Add(SystemConfig model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into [system] (");
            strSql.Append("[KEY],VALUE,MEMO)");
            strSql.Append(" values (");
            strSql.Append("@KEY,@VALUE,@MEMO)");
            // The parameter sizes cap KEY at 20 characters and VALUE and MEMO at 255. GROUP_ID is
            // not written here.
            SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,20),
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@MEMO", SqlDbType.NVarChar,255)};
            parameters[0].Value = model.KEY;
            parameters[1].Value = model.VALUE;
            parameters[2].Value = model.MEMO;
            TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(SystemConfig model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update [system] set ");
            strSql.Append("VALUE=@VALUE,");
            strSql.Append("MEMO=@MEMO");
            strSql.Append(" where [KEY]=@KEY ");
            SqlParameter[] parameters = {
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@MEMO", SqlDbType.NVarChar,255),
					new SqlParameter("@KEY", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.VALUE;
            parameters[1].Value = model.MEMO;
            parameters[2].Value = model.KEY;
            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            // True only when some row had this key. An unknown key changes nothing and returns
            // false, and no row is inserted.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Changes only VALUE and leaves MEMO as it was. Its key parameter allows 32 characters,
        /// not the 20 used by the model overload.
        /// </summary>
        public static bool Update(string Key, string Value)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update [system] set ");
            strSql.Append("VALUE=@VALUE");
            strSql.Append(" where [KEY]=@KEY ");
            SqlParameter[] parameters = {
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@KEY", SqlDbType.NVarChar,32)};

            parameters[0].Value = Value;
            parameters[1].Value = Key;

            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(string KEY)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [system] ");
            strSql.Append(" where [KEY]=@KEY ");
            SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)			};
            parameters[0].Value = KEY;

            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            // False means no row had this key.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static DateTime GetServerTime()
        {
            // This is the same database clock that CheckSameDay and CheckAviable compare against.
            return TenantDB.Default.GetServerTime(false);
        }

        /// <summary>
        /// True when the date stored under KEY falls on the same calendar day as the database
        /// server clock, ignoring time of day. A missing or empty value gives false. A value
        /// Convert.ToDateTime cannot parse throws, and nothing here catches it.
        /// </summary>
        public static bool CheckSameDay(string KEY)
        {
            string last_date = GetValue(KEY, null);
            if (string.IsNullOrEmpty(last_date))
            {
                return false;
            }
            return Convert.ToDateTime(last_date).Date == TenantDB.Default.GetServerTime(false).Date;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static List<SystemConfig> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM [system] ");
            // An empty or whitespace-only filter returns every row. Any other text is appended
            // verbatim after "where".
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            DataSet ds = TenantDB.Default.Query(strSql.ToString());
            List<SystemConfig> modelList = new List<SystemConfig>();
            var dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                modelList.Add(DataRowToModel(row));
            }
            return modelList;
        }

        [AllowInvoke]
        public static string GetValue(string key, string defaultValue = null)
        {
            SystemConfig model = new SystemConfig();
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("select [KEY],VALUE,MEMO ");
                strSql.Append(" FROM [system] ");
                strSql.Append(" where [KEY]=@KEY ");
                SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)	};
                parameters[0].Value = key;

                DataSet ds = TenantDB.Default.Query(strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    model = DataRowToModel(ds.Tables[0].Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                // This runs in finally so the default also applies after a logged query failure.
                if (model.VALUE == null)
                    model.VALUE = defaultValue;
            }
            return model.VALUE;
        }

        /// <summary>
        /// 获取所有配置
        /// </summary>
        [AllowInvoke]
        public static List<SystemConfig> GetAllValue()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM [system] ");

            // Uses the same mapping as GetList with no filter. Unlike GetValue, a query failure
            // here propagates to the caller.
            DataSet ds = TenantDB.Default.Query(strSql.ToString());
            List<SystemConfig> modelList = new List<SystemConfig>();
            var dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                modelList.Add(DataRowToModel(row));
            }
            return modelList;
        }

        #region 有效服务时间段 -------------------------------------start
        /// <summary>
        /// 是否在有效取号服务时间段内：取号开放时间段
        /// </summary>
        [AllowInvoke]
        public static bool CheckAviable()
        {
            // TICKET_ENABLED_TIME holds one or more HH:mm:ss-HH:mm:ss ranges separated by '|', for
            // example "08:00:00-12:00:00|13:30:00-17:00:00". An empty or missing value is treated
            // as the whole day.
            string enableTime = SystemConfigModel.GetValue("TICKET_ENABLED_TIME", "");
            if (string.IsNullOrEmpty(enableTime))
            {
                enableTime = "00:00:00-23:59:59";
            }

            var server_time = TenantDB.Default.GetServerTime(false);
            var today = server_time.ToString("yyyy-MM-dd");
            // Each range is pinned to the server's current date and the bounds are inclusive. A
            // range that crosses midnight, such as 22:00:00-02:00:00, has its end before its start
            // and so never matches. A segment without '-' throws when the query is evaluated by
            // Count. At 12:30 with the example value, neither range contains the time and the
            // result is false.
            var rangeArr = from range in enableTime.Split('|')
                           select new
                           {
                               TimeStart = Convert.ToDateTime(today + " " + range.Split('-')[0]),
                               TimeEnd = Convert.ToDateTime(today + " " + range.Split('-')[1])
                           };

            //满足的任意一个时间段
            var effectiveCount = (from r in rangeArr
                                  where server_time >= r.TimeStart && server_time <= r.TimeEnd
                                  select r).Count();
            if (effectiveCount > 0)
                return true;

            return false;
        }

        #endregion
    }
}
