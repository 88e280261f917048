/*
 * Maps rows of the window table to WindowInfo objects and back through static methods that run SQL
 * on TenantDB.Default. Reads go through Query and pass each returned row to DataRowToModel. Update
 * and Delete report success as a non-zero affected row count. GetEnabledList and GetDisabledList
 * reuse GetList with a fixed ENABLED filter. GetBusinessList returns the business rows linked to
 * one window through window_business and converts them with BusinessModel.DataRowToModel. No state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Reflection;
namespace QueuingSystem.Common.Database.Model {
    /// <summary>
    /// 窗口
    /// </summary>
    public class WindowInfoModel {
        /// <summary>
        /// Copies the five window columns into a new WindowInfo; a null row yields an object with
        /// all properties at their defaults.
        /// </summary>
        private static WindowInfo DataRowToModel(DataRow row) {
            WindowInfo model = new WindowInfo();
            if (row != null) {
                // A SQL NULL arrives as DBNull, whose ToString is "", so this empty check is what
                // skips null or blank UID values and leaves UID at 0; non-numeric text makes
                // int.Parse throw.
                if (row["UID"] != null && row["UID"].ToString() != "") {
                    model.UID = int.Parse(row["UID"].ToString());
                }
                if (row["NAME"] != null) {
                    // String columns have no empty check, so a NULL NAME becomes "" rather than
                    // null.
                    model.NAME = row["NAME"].ToString();
                }
                if (row["LED_ADDRESS"] != null) {
                    model.LED_ADDRESS = row["LED_ADDRESS"].ToString();
                }
                if (row["LED_TEXT"] != null) {
                    model.LED_TEXT = row["LED_TEXT"].ToString();
                }
                // ENABLED is read as an int, and GetEnabledList and GetDisabledList depend on it
                // being stored as 1 or 0.
                if (row["ENABLED"] != null && row["ENABLED"].ToString() != "") {
                    model.ENABLED = int.Parse(row["ENABLED"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得最大ID
        /// </summary>
        public static int GetMaxId() {
            // Delegates to TenantDB with the UID column and the window table, passing no filter.
            return TenantDB.Default.GetMaxID("UID", "window", null);
        }
        /// <summary>
        /// 窗口的ID是否存在
        /// </summary>
        public static bool Exists(int UID) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from [window]");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = 
			{
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            // The query counts the rows with this UID, and TenantDB.Exists turns that count into
            // the result.
            return TenantDB.Default.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static void Add(WindowInfo model) {
            // UID is inserted exactly as the caller supplies it and is not generated here. The
            // affected row count is discarded, so unlike Update and Delete this method returns
            // nothing.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into [window] (");
            strSql.Append("UID,NAME,LED_ADDRESS,LED_TEXT,ENABLED)");
            strSql.Append(" values (");
            strSql.Append("@UID,@NAME,@LED_ADDRESS,@LED_TEXT,@ENABLED)");
            // Parameters are filled by array index below, so the order here must match the
            // assignments; NAME is sized to 20 characters and the LED fields to 50.
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4),
                    new SqlParameter("@NAME", SqlDbType.NVarChar,20),
					new SqlParameter("@LED_ADDRESS", SqlDbType.NVarChar,50),
                    new SqlParameter("@LED_TEXT", SqlDbType.NVarChar, 50),
					new SqlParameter("@ENABLED", SqlDbType.TinyInt,1)};
            parameters[0].Value = model.UID;
            parameters[1].Value = model.NAME;
            parameters[2].Value = model.LED_ADDRESS;
            parameters[3].Value = model.LED_TEXT;
            parameters[4].Value = model.ENABLED;

            TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(WindowInfo model) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update [window] set ");
            strSql.Append("NAME=@NAME,");
            strSql.Append("LED_ADDRESS=@LED_ADDRESS,");
            strSql.Append("LED_TEXT=@LED_TEXT,");
            strSql.Append("ENABLED=@ENABLED");
            strSql.Append(" where UID=@UID ");
            // UID comes last here even though it is the key, and the assignment at index 4 relies
            // on that position.
            SqlParameter[] parameters = {
					new SqlParameter("@NAME", SqlDbType.NVarChar,20),
					new SqlParameter("@LED_ADDRESS", SqlDbType.NVarChar, 50),
                    new SqlParameter("@LED_TEXT", SqlDbType.NVarChar, 50),
					new SqlParameter("@ENABLED", SqlDbType.TinyInt,1),
					new SqlParameter("@UID", SqlDbType.Int,4)};
            parameters[0].Value = model.NAME;
            parameters[1].Value = model.LED_ADDRESS;
            parameters[2].Value = model.LED_TEXT;
            parameters[3].Value = model.ENABLED;
            parameters[4].Value = model.UID;

            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            // Zero rows means no window has this UID, so nothing changed and false is returned.
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(int UID) {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [window] ");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            // Returns true only if a row with this UID was removed.
            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// The filter text is placed verbatim after WHERE, so it must be valid SQL for the window
        /// table. A blank or whitespace-only filter returns every row, and a null filter throws on
        /// Trim.
        /// </summary>
        public static List<WindowInfo> GetList(string strWhere) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM [window] ");
            if (strWhere.Trim() != "") {
                strSql.Append(" where " + strWhere);
            }
            DataSet ds = TenantDB.Default.Query(strSql.ToString());
            List<WindowInfo> lst = new List<WindowInfo>();
            DataTable dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows) {
                lst.Add(DataRowToModel(row));
            }
            return lst;
        }
        /// <summary>
        /// 获取与窗口相关的业务
        /// </summary>
        /// <param name="win_uid"></param>
        /// <returns></returns>
        [AllowInvoke]
        public static List<Business> GetBusinessList(int win_uid) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select B.* from");
            strSql.Append(" [business] B");
            // The WHERE on WB.WIN_UID drops businesses that have no window_business row, so only
            // businesses linked to this window are returned.
            strSql.Append(" left join[window_business]  WB ON WB.BIZ_UID = B.UID");
            strSql.Append(" where WB.WIN_UID = @WIN_UID");
            // Results come back lowest PRIORITY value first, and the list keeps that order.
            strSql.Append(" ORDER BY WB.PRIORITY ASC");
            SqlParameter[] parameters = {
					new SqlParameter("@WIN_UID", SqlDbType.Int,4)			};
            parameters[0].Value = win_uid;
            DataSet ds = TenantDB.Default.Query(strSql.ToString(), parameters);
            List<Business> lst = new List<Business>();
            DataTable dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows) {
                lst.Add(BusinessModel.DataRowToModel(row));
            }
            return lst;
        }
        /// <summary>
        /// 获取启用的列表
        /// </summary>
        /// <returns></returns>
        [AllowInvoke]
        public static List<WindowInfo> GetEnabledList() {
            // Relies on enabled windows being stored with ENABLED exactly 1.
            return GetList("ENABLED=1");
        }
        /// <summary>
        /// 获取禁用的列表
        /// </summary>
        /// <returns></returns>
        [AllowInvoke]
        public static List<WindowInfo> GetDisabledList() {
            // Only rows with ENABLED exactly 0 are returned; any other value appears in neither
            // this list nor the enabled list.
            return GetList("ENABLED=0");
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        [AllowInvoke]
        public static WindowInfo Get(int UID) {

            StringBuilder strSql = new StringBuilder();
            // The selected columns are exactly the ones DataRowToModel reads, so adding a column
            // to the mapper needs it added here too.
            strSql.Append("select UID,NAME,LED_ADDRESS,LED_TEXT,ENABLED ");
            strSql.Append(" FROM [window] ");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            DataSet ds = TenantDB.Default.Query(strSql.ToString(), parameters);
            // Returns null when no window has this UID, so callers must check before using the
            // result.
            if (ds.Tables[0].Rows.Count > 0) {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            } else {
                return null;
            }
        }
    }
}
