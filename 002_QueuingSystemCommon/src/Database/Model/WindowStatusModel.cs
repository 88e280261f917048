/*
 * Reads and writes the per-window status row in window_status, keyed by WIN_UID, through static
 * methods that run SQL on TenantDB.Default. Single-row methods bind typed parameters; the list,
 * count and paging methods splice caller-supplied filter and order text into the statement. Report
 * ties them together: it loads any existing row with Get, overwrites it with the caller's window,
 * employee and status plus the local host name and client version, then uses Exists to choose
 * between Update and Add. Add and Update stamp UPDATE_TIME with the database server's getdate()
 * rather than the local clock.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Reflection;
using QueuingSystem.Common.Database.Tenant;
using System.Net;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Database.Model {
    /// <summary>
    /// window_status
    /// </summary>
    public class WindowStatusModel {
        /// <summary>
        /// 得到最大ID
        /// </summary>
        public static int GetMaxId() {
            // Delegates to TenantDB with the WIN_UID column and the window_status table, passing
            // no filter.
            return TenantDB.Default.GetMaxID("WIN_UID", "window_status", null);
        }
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(int WIN_UID) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from window_status");
            strSql.Append(" where WIN_UID=@WIN_UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@WIN_UID", SqlDbType.Int,4)			};
            parameters[0].Value = WIN_UID;

            return TenantDB.Default.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(WindowStatus model) {
            // WIN_UID is supplied by the caller and UPDATE_TIME is not bound, because the
            // statement sets it to getdate(); the method returns true when a row was inserted.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into window_status(");
            strSql.Append("WIN_UID,EMP_UID,STATUS,PC_NAME,CLIENT_VER,UPDATE_TIME)");
            strSql.Append(" values (");
            strSql.Append("@WIN_UID,@EMP_UID,@STATUS,@PC_NAME,@CLIENT_VER,getdate())");
            SqlParameter[] parameters = {
					new SqlParameter("@WIN_UID", SqlDbType.Int,4),
					new SqlParameter("@EMP_UID", SqlDbType.Int,4),
					new SqlParameter("@STATUS", SqlDbType.Int,4),
					new SqlParameter("@PC_NAME", SqlDbType.NVarChar,100),
					new SqlParameter("@CLIENT_VER", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.WIN_UID;
            parameters[1].Value = model.EMP_UID;
            parameters[2].Value = model.STATUS;
            parameters[3].Value = model.PC_NAME;
            parameters[4].Value = model.CLIENT_VER;

            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(WindowStatus model) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update window_status set ");
            strSql.Append("EMP_UID=@EMP_UID,");
            strSql.Append("STATUS=@STATUS,");
            strSql.Append("PC_NAME=@PC_NAME,");
            strSql.Append("CLIENT_VER=@CLIENT_VER,");
            strSql.Append("UPDATE_TIME=getdate()");
            strSql.Append(" where WIN_UID=@WIN_UID ");
            // WIN_UID sits last in this array, matching the index 4 assignment below; all other
            // values are bound by position.
            SqlParameter[] parameters = {
					new SqlParameter("@EMP_UID", SqlDbType.Int,4),
					new SqlParameter("@STATUS", SqlDbType.Int,4),
					new SqlParameter("@PC_NAME", SqlDbType.NVarChar,100),
					new SqlParameter("@CLIENT_VER", SqlDbType.NVarChar,20),
					new SqlParameter("@WIN_UID", SqlDbType.Int,4)};
            parameters[0].Value = model.EMP_UID;
            parameters[1].Value = model.STATUS;
            parameters[2].Value = model.PC_NAME;
            parameters[3].Value = model.CLIENT_VER;
            parameters[4].Value = model.WIN_UID;

            // False means no status row exists for this window, which is why Report checks Exists
            // before calling this.
            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(int WIN_UID) {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from window_status ");
            strSql.Append(" where WIN_UID=@WIN_UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@WIN_UID", SqlDbType.Int,4)			};
            parameters[0].Value = WIN_UID;

            int rows = TenantDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public static bool DeleteList(string WIN_UIDlist) {
            // The text is placed inside IN (...) as given, so "3,5,8" deletes the rows for windows
            // 3, 5 and 8. The method returns true if at least one row went.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from window_status ");
            strSql.Append(" where WIN_UID in (" + WIN_UIDlist + ")  ");
            int rows = TenantDB.Default.ExecuteSql(strSql.ToString());
            if (rows > 0) {
                return true;
            } else {
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static WindowStatus Get(int WIN_UID) {

            StringBuilder strSql = new StringBuilder();
            // TOP 1 limits the result to one row even if several rows share the WIN_UID.
            strSql.Append(
                "select  top 1 WIN_UID,EMP_UID,STATUS,PC_NAME,CLIENT_VER,UPDATE_TIME from window_status ");
            strSql.Append(" where WIN_UID=@WIN_UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@WIN_UID", SqlDbType.Int,4)			};
            parameters[0].Value = WIN_UID;

            DataSet ds = TenantDB.Default.Query(strSql.ToString(), parameters);
            // Returns null when the window has no status row yet; Report treats that as a new
            // record.
            if (ds.Tables[0].Rows.Count > 0) {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            } else {
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static WindowStatus DataRowToModel(DataRow row) {
            // Public so that other row sources can reuse the mapping; a null row yields a
            // WindowStatus with default values.
            WindowStatus model = new WindowStatus();
            if (row != null) {
                // DBNull's ToString is "", so a NULL or blank integer column is skipped and the
                // property keeps its default of 0.
                if (row["WIN_UID"] != null && row["WIN_UID"].ToString() != "") {
                    model.WIN_UID = int.Parse(row["WIN_UID"].ToString());
                }
                if (row["EMP_UID"] != null && row["EMP_UID"].ToString() != "") {
                    model.EMP_UID = int.Parse(row["EMP_UID"].ToString());
                }
                if (row["STATUS"] != null && row["STATUS"].ToString() != "") {
                    model.STATUS = int.Parse(row["STATUS"].ToString());
                }
                // String columns have no empty check, so a NULL PC_NAME or CLIENT_VER becomes ""
                // rather than null.
                if (row["PC_NAME"] != null) {
                    model.PC_NAME = row["PC_NAME"].ToString();
                }
                if (row["CLIENT_VER"] != null) {
                    model.CLIENT_VER = row["CLIENT_VER"].ToString();
                }
                if (row["UPDATE_TIME"] != null && row["UPDATE_TIME"].ToString() != "") {
                    // The time is round-tripped through its string form with DateTime.Parse, which
                    // uses the current culture for both the ToString and the Parse.
                    model.UPDATE_TIME = DateTime.Parse(row["UPDATE_TIME"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataSet GetList(string strWhere) {
            // Returns the raw DataSet rather than WindowStatus objects. A blank filter returns
            // every row, and a null filter throws on Trim.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select WIN_UID,EMP_UID,STATUS,PC_NAME,CLIENT_VER,UPDATE_TIME ");
            strSql.Append(" FROM window_status ");
            if (strWhere.Trim() != "") {
                strSql.Append(" where " + strWhere);
            }
            return TenantDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public static DataSet GetList(int Top, string strWhere, string filedOrder) {
            // When Top is 0 or negative, no TOP clause is added and all matching rows are
            // returned; Top 5 yields "select  top 5 WIN_UID,...".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0) {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" WIN_UID,EMP_UID,STATUS,PC_NAME,CLIENT_VER,UPDATE_TIME ");
            strSql.Append(" FROM window_status ");
            if (strWhere.Trim() != "") {
                strSql.Append(" where " + strWhere);
            }
            // The order text is appended unconditionally, so it must be a non-empty column list
            // such as "UPDATE_TIME desc".
            strSql.Append(" order by " + filedOrder);
            return TenantDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public static int GetRecordCount(string strWhere) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) FROM window_status ");
            if (strWhere.Trim() != "") {
                strSql.Append(" where " + strWhere);
            }
            // If GetSingle returns null, the count is reported as 0; otherwise the scalar is
            // converted with Convert.ToInt32.
            object obj = TenantDB.Default.GetSingle(strSql.ToString());
            if (obj == null) {
                return 0;
            } else {
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public static DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex) {
            // Rows are numbered from 1 and the BETWEEN bounds are inclusive, so with pages of 10,
            // page 2 is startIndex 11 and endIndex 20. Each returned row also carries the Row
            // column.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby.Trim())) {
                // The order text is prefixed with "T.", so "STATUS asc" becomes "order by T.STATUS
                // asc"; a blank value falls back to newest WIN_UID first.
                strSql.Append("order by T." + orderby);
            } else {
                strSql.Append("order by T.WIN_UID desc");
            }
            strSql.Append(")AS Row, T.*  from window_status T ");
            // The filter applies inside the subquery before numbering, so Row counts only the
            // matching rows.
            if (!string.IsNullOrEmpty(strWhere.Trim())) {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            return TenantDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// 报告状态
        /// <param name="window_uid">窗口ID</param>
        /// <param name="employee_uid">雇员ID</param>
        /// <param name="status">状态</param>
        /// </summary>
        [AllowInvoke]
        public static bool Report(int window_uid, int employee_uid, int status) {
            // Any failure in the read or write path is logged and reported as false instead of
            // propagating to the caller.
            try {
                WindowStatus model = new WindowStatus();
                // Starts from the stored row when one exists, otherwise from a fresh WindowStatus.
                var prevModel = WindowStatusModel.Get(window_uid);
                if (prevModel != null) {
                    model = prevModel;
                }

                model.WIN_UID = window_uid;
                // CLIENT_VER and PC_NAME describe the machine executing Report, not values passed
                // in by the caller.
                model.CLIENT_VER = VersionHelper.GetVersion();
                model.EMP_UID = employee_uid;
                model.PC_NAME = Dns.GetHostName();
                model.STATUS = status;
                // A separate Exists query decides the write path, so repeated reports for the same
                // window rewrite its row instead of inserting another one.
                if (Exists(window_uid)) {
                    return WindowStatusModel.Update(model);
                } else {
                    return WindowStatusModel.Add(model);
                }
            } catch (Exception ex) {
                LogHelper.Error(ex);
                return false;
            }
        }
    }
}
