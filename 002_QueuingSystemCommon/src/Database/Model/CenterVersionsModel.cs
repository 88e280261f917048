/*
 * Reads every row of the qsc_versions table through CenterDB.Default and turns each row into a
 * CenterVersions object of string fields. GetList runs an unfiltered select and passes each
 * DataRow to DataRowToModel, which copies the eleven columns by name. Both methods are static and
 * keep no state between calls.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Center;
using System.Collections.Generic;

namespace QueuingSystem.Common.Database.Model
{
    public class CenterVersionsModel
    {
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<CenterVersions> GetList()
        {
            List<CenterVersions> list = new List<CenterVersions>();
            StringBuilder strSql = new StringBuilder();
            // No WHERE clause, so one CenterVersions is returned for every row in the table, in
            // whatever order the database returns them.
            strSql.Append("select * FROM [qsc_versions] ");
            DataSet ds = CenterDB.Default.Query(strSql.ToString());
            // Expects the result to hold at least one table. When that table has zero rows the
            // loop is skipped, so callers get an empty list rather than null.
            if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0] != null)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    list.Add(DataRowToModel(row));
                }
            }
            return list;
        }

        /// <summary>
        /// 模型转换
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static CenterVersions DataRowToModel(DataRow row)
        {
            CenterVersions model = new CenterVersions();
            // A null row yields a CenterVersions whose fields are all null instead of throwing.
            if (row != null)
            {
                // Columns are looked up by name, so a result lacking one of these eleven columns
                // throws ArgumentException. A database NULL comes back as DBNull, which passes the
                // null check and becomes an empty string through ToString.
                if (row["unit_code"] != null)
                {
                    model.unit_code = row["unit_code"].ToString();
                }
                if (row["callclient_ver"] != null)
                {
                    model.callclient_ver = row["callclient_ver"].ToString();
                }
                if (row["androidrankclient_ver"] != null)
                {
                    model.androidrankclient_ver = row["androidrankclient_ver"].ToString();
                }
                if (row["windowrankclient_ver"] != null)
                {
                    model.windowrankclient_ver = row["windowrankclient_ver"].ToString();
                }
                if (row["tvclient_ver"] != null)
                {
                    model.tvclient_ver = row["tvclient_ver"].ToString();
                }
                if (row["ticketclient_ver"] != null)
                {
                    model.ticketclient_ver = row["ticketclient_ver"].ToString();
                }
                if (row["syncscreen_ver"] != null)
                {
                    model.syncscreen_ver = row["syncscreen_ver"].ToString();
                }
                if (row["synczhscreen_ver"] != null)
                {
                    model.synczhscreen_ver = row["synczhscreen_ver"].ToString();
                }
                if (row["windowscreen_ver"] != null)
                {
                    model.windowscreen_ver = row["windowscreen_ver"].ToString();
                }
                if (row["ledaudioserivce_ver"] != null)
                {
                    model.ledaudioserivce_ver = row["ledaudioserivce_ver"].ToString();
                }
                if (row["dataservice_ver"] != null)
                {
                    model.dataservice_ver = row["dataservice_ver"].ToString();
                }
            }
            // The model is returned even if no field was set, so the caller cannot tell an empty
            // row from a null one.
            return model;
        }

    }
}
