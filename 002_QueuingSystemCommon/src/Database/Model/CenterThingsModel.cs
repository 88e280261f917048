/*
 * Reads and writes rows of the things table through the shared CenterDB.Default helper, moving
 * them to and from CenterThings objects. The insert, update, delete, exists and single-row read
 * pass their values as SqlParameters. The list, count and paging queries instead splice
 * caller-supplied WHERE and ORDER BY text directly into the SQL. GetModel and any caller holding a
 * result DataRow go through DataRowToModel to build an object. No state is kept between calls:
 * each method builds its own StringBuilder and parameter set, so the methods can be called in any
 * order.
 */
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Database.Common;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;


namespace QueuingSystem.Common.Database.Model
{
    /// <summary>
    /// Every member is static, so the class is only a namespace for queries against the things
    /// table and is never instantiated for its state.
    /// </summary>
    public class CenterThingsModel
    {
        /// <summary>
        /// Passes the key column name "UID" and the table name "things" to CenterDB.GetMaxID, with
        /// null as the third argument; how the value is computed is left entirely to that helper.
        /// </summary>
        public static int GetMaxId()
        {
            return CenterDB.Default.GetMaxID("UID", "things", null);
        }
        /// <summary>
        /// Counts the rows whose UID equals the argument and lets CenterDB.Exists turn that count
        /// into a boolean.
        /// </summary>
        public static bool Exists(int UID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from things");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            return CenterDB.Default.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// Inserts all 25 columns, including UID, so the key is taken from the model as given
        /// rather than generated by the database. Returns true only when ExecuteSql reports at
        /// least one affected row.
        /// </summary>
        public static bool Add(CenterThings model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into things(");
            strSql.Append("UID,SWSX_DM,SWSX_MC,SJ_SWSX_DM,XYBZ,YXBZ,PRINT_JSP,VIEW_JSP,COPY_BZ,COPY_JSP,CYSXBZ,SLSWSX_DM,LJDZ,YSHBZ,JSBZ,XSD_ID,ZDDR,DRRY,ZG_XTGNDM,ZG_XTGNMC,WSBZ,CFTJ,TABLE_NAME,APP_VIEW,TSDXBZ)");
            strSql.Append(" values (");
            strSql.Append("@UID,@SWSX_DM,@SWSX_MC,@SJ_SWSX_DM,@XYBZ,@YXBZ,@PRINT_JSP,@VIEW_JSP,@COPY_BZ,@COPY_JSP,@CYSXBZ,@SLSWSX_DM,@LJDZ,@YSHBZ,@JSBZ,@XSD_ID,@ZDDR,@DRRY,@ZG_XTGNDM,@ZG_XTGNMC,@WSBZ,@CFTJ,@TABLE_NAME,@APP_VIEW,@TSDXBZ)");
            // Each string parameter declares NVarChar with size 255, and SqlClient sends at most
            // that many characters of each value.
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4),
					new SqlParameter("@SWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@SWSX_MC", SqlDbType.NVarChar,255),
					new SqlParameter("@SJ_SWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@XYBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@YXBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@PRINT_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@VIEW_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@COPY_BZ", SqlDbType.NVarChar,255),
					new SqlParameter("@COPY_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@CYSXBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@SLSWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@LJDZ", SqlDbType.NVarChar,255),
					new SqlParameter("@YSHBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@JSBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@XSD_ID", SqlDbType.NVarChar,255),
					new SqlParameter("@ZDDR", SqlDbType.NVarChar,255),
					new SqlParameter("@DRRY", SqlDbType.NVarChar,255),
					new SqlParameter("@ZG_XTGNDM", SqlDbType.NVarChar,255),
					new SqlParameter("@ZG_XTGNMC", SqlDbType.NVarChar,255),
					new SqlParameter("@WSBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@CFTJ", SqlDbType.NVarChar,255),
					new SqlParameter("@TABLE_NAME", SqlDbType.NVarChar,255),
					new SqlParameter("@APP_VIEW", SqlDbType.NVarChar,255),
					new SqlParameter("@TSDXBZ", SqlDbType.NVarChar,255)};
            // Each index must line up with the parameter declared at the same position above. A
            // swapped index would store a value in the wrong column without raising any error,
            // because every string column shares the same type and size.
            parameters[0].Value = model.UID;
            parameters[1].Value = model.SWSX_DM;
            parameters[2].Value = model.SWSX_MC;
            parameters[3].Value = model.SJ_SWSX_DM;
            parameters[4].Value = model.XYBZ;
            parameters[5].Value = model.YXBZ;
            parameters[6].Value = model.PRINT_JSP;
            parameters[7].Value = model.VIEW_JSP;
            parameters[8].Value = model.COPY_BZ;
            parameters[9].Value = model.COPY_JSP;
            parameters[10].Value = model.CYSXBZ;
            parameters[11].Value = model.SLSWSX_DM;
            parameters[12].Value = model.LJDZ;
            parameters[13].Value = model.YSHBZ;
            parameters[14].Value = model.JSBZ;
            parameters[15].Value = model.XSD_ID;
            parameters[16].Value = model.ZDDR;
            parameters[17].Value = model.DRRY;
            parameters[18].Value = model.ZG_XTGNDM;
            parameters[19].Value = model.ZG_XTGNMC;
            parameters[20].Value = model.WSBZ;
            parameters[21].Value = model.CFTJ;
            parameters[22].Value = model.TABLE_NAME;
            parameters[23].Value = model.APP_VIEW;
            parameters[24].Value = model.TSDXBZ;
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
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
        /// Overwrites every non-key column of the row whose UID matches model.UID; the UID itself
        /// is only used to find the row and is never changed. Returns false when no row has that
        /// UID, because zero rows are affected.
        /// </summary>
        public static bool Update(CenterThings model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update things set ");
            strSql.Append("SWSX_DM=@SWSX_DM,");
            strSql.Append("SWSX_MC=@SWSX_MC,");
            strSql.Append("SJ_SWSX_DM=@SJ_SWSX_DM,");
            strSql.Append("XYBZ=@XYBZ,");
            strSql.Append("YXBZ=@YXBZ,");
            strSql.Append("PRINT_JSP=@PRINT_JSP,");
            strSql.Append("VIEW_JSP=@VIEW_JSP,");
            strSql.Append("COPY_BZ=@COPY_BZ,");
            strSql.Append("COPY_JSP=@COPY_JSP,");
            strSql.Append("CYSXBZ=@CYSXBZ,");
            strSql.Append("SLSWSX_DM=@SLSWSX_DM,");
            strSql.Append("LJDZ=@LJDZ,");
            strSql.Append("YSHBZ=@YSHBZ,");
            strSql.Append("JSBZ=@JSBZ,");
            strSql.Append("XSD_ID=@XSD_ID,");
            strSql.Append("ZDDR=@ZDDR,");
            strSql.Append("DRRY=@DRRY,");
            strSql.Append("ZG_XTGNDM=@ZG_XTGNDM,");
            strSql.Append("ZG_XTGNMC=@ZG_XTGNMC,");
            strSql.Append("WSBZ=@WSBZ,");
            strSql.Append("CFTJ=@CFTJ,");
            strSql.Append("TABLE_NAME=@TABLE_NAME,");
            strSql.Append("APP_VIEW=@APP_VIEW,");
            strSql.Append("TSDXBZ=@TSDXBZ");
            strSql.Append(" where UID=@UID ");
            // @UID is declared last because it feeds the WHERE clause. Parameters bind by name, so
            // their position only matters for the index assignments that follow.
            SqlParameter[] parameters = {
					new SqlParameter("@SWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@SWSX_MC", SqlDbType.NVarChar,255),
					new SqlParameter("@SJ_SWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@XYBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@YXBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@PRINT_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@VIEW_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@COPY_BZ", SqlDbType.NVarChar,255),
					new SqlParameter("@COPY_JSP", SqlDbType.NVarChar,255),
					new SqlParameter("@CYSXBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@SLSWSX_DM", SqlDbType.NVarChar,255),
					new SqlParameter("@LJDZ", SqlDbType.NVarChar,255),
					new SqlParameter("@YSHBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@JSBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@XSD_ID", SqlDbType.NVarChar,255),
					new SqlParameter("@ZDDR", SqlDbType.NVarChar,255),
					new SqlParameter("@DRRY", SqlDbType.NVarChar,255),
					new SqlParameter("@ZG_XTGNDM", SqlDbType.NVarChar,255),
					new SqlParameter("@ZG_XTGNMC", SqlDbType.NVarChar,255),
					new SqlParameter("@WSBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@CFTJ", SqlDbType.NVarChar,255),
					new SqlParameter("@TABLE_NAME", SqlDbType.NVarChar,255),
					new SqlParameter("@APP_VIEW", SqlDbType.NVarChar,255),
					new SqlParameter("@TSDXBZ", SqlDbType.NVarChar,255),
					new SqlParameter("@UID", SqlDbType.Int,4)};
            parameters[0].Value = model.SWSX_DM;
            parameters[1].Value = model.SWSX_MC;
            parameters[2].Value = model.SJ_SWSX_DM;
            parameters[3].Value = model.XYBZ;
            parameters[4].Value = model.YXBZ;
            parameters[5].Value = model.PRINT_JSP;
            parameters[6].Value = model.VIEW_JSP;
            parameters[7].Value = model.COPY_BZ;
            parameters[8].Value = model.COPY_JSP;
            parameters[9].Value = model.CYSXBZ;
            parameters[10].Value = model.SLSWSX_DM;
            parameters[11].Value = model.LJDZ;
            parameters[12].Value = model.YSHBZ;
            parameters[13].Value = model.JSBZ;
            parameters[14].Value = model.XSD_ID;
            parameters[15].Value = model.ZDDR;
            parameters[16].Value = model.DRRY;
            parameters[17].Value = model.ZG_XTGNDM;
            parameters[18].Value = model.ZG_XTGNMC;
            parameters[19].Value = model.WSBZ;
            parameters[20].Value = model.CFTJ;
            parameters[21].Value = model.TABLE_NAME;
            parameters[22].Value = model.APP_VIEW;
            parameters[23].Value = model.TSDXBZ;
            // Index 24 is the @UID entry, the last one declared above.
            parameters[24].Value = model.UID;

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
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
        /// Removes at most the rows with the given UID. Returns true if any row was removed and
        /// false if none matched.
        /// </summary>
        public static bool Delete(int UID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from things ");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool DeleteList(string UIDlist)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from things ");
            List<SqlParameter> parameters = new List<SqlParameter>();
            StringBuilder inList = new StringBuilder();
            // A null UIDlist throws here at Split.
            foreach (string item in UIDlist.Split(','))
            {
                string id = item.Trim();
                // Skips blank entries produced by doubled, leading or trailing commas, such as the
                // empty item in "3,,9".
                if (id == "")
                {
                    continue;
                }
                // parameters.Count grows by one with every accepted id, so the names come out as
                // @UID0, @UID1 and so on, and none repeat within one call.
                string name = "@UID" + parameters.Count.ToString();
                SqlParameter parameter = new SqlParameter(name, SqlDbType.Int, 4);
                // int.Parse throws on a non-numeric entry such as "x". Because parsing happens
                // while the list is built, no delete is sent in that case. A repeated id such as
                // "5,5" just adds a second parameter and still matches the row once.
                parameter.Value = int.Parse(id);
                parameters.Add(parameter);
                // Puts a comma only between names, so the IN list never starts or ends with one.
                if (inList.Length > 0)
                {
                    inList.Append(",");
                }
                inList.Append(name);
            }
            // A list with no usable ids, such as "" or ",,", returns false without sending any
            // query, which avoids an empty "in ()" clause.
            if (parameters.Count == 0)
            {
                return false;
            }
            strSql.Append(" where UID in (" + inList.ToString() + ")  ");
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters.ToArray());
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
        /// Returns the row with the given UID mapped through DataRowToModel, or null when no row
        /// matches. "top 1" ensures at most one row is read.
        /// </summary>
        public static CenterThings GetModel(int UID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 UID,SWSX_DM,SWSX_MC,SJ_SWSX_DM,XYBZ,YXBZ,PRINT_JSP,VIEW_JSP,COPY_BZ,COPY_JSP,CYSXBZ,SLSWSX_DM,LJDZ,YSHBZ,JSBZ,XSD_ID,ZDDR,DRRY,ZG_XTGNDM,ZG_XTGNMC,WSBZ,CFTJ,TABLE_NAME,APP_VIEW,TSDXBZ from things ");
            strSql.Append(" where UID=@UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@UID", SqlDbType.Int,4)			};
            parameters[0].Value = UID;

            CenterThings model = new CenterThings();
            var ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            // The result set is read from the first table of the returned DataSet.
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Copies a result row into a new CenterThings. A null row gives back a model with every
        /// property left at its default. The row must contain all 25 named columns, because the
        /// DataRow indexer throws ArgumentException for a missing column name.
        /// </summary>
        public static CenterThings DataRowToModel(System.Data.DataRow row)
        {
            CenterThings model = new CenterThings();
            if (row != null)
            {
                // A database NULL arrives as DBNull.Value, not null, and its ToString() is "". The
                // empty-string test therefore skips int.Parse for a NULL UID and leaves model.UID
                // at its default.
                if (row["UID"] != null && row["UID"].ToString() != "")
                {
                    model.UID = int.Parse(row["UID"].ToString());
                }
                // These null checks pass even for database NULLs, which are DBNull.Value. Because
                // DBNull.ToString() returns "", NULL text columns end up as empty strings on the
                // model rather than null.
                if (row["SWSX_DM"] != null)
                {
                    model.SWSX_DM = row["SWSX_DM"].ToString();
                }
                if (row["SWSX_MC"] != null)
                {
                    model.SWSX_MC = row["SWSX_MC"].ToString();
                }
                if (row["SJ_SWSX_DM"] != null)
                {
                    model.SJ_SWSX_DM = row["SJ_SWSX_DM"].ToString();
                }
                if (row["XYBZ"] != null)
                {
                    model.XYBZ = row["XYBZ"].ToString();
                }
                if (row["YXBZ"] != null)
                {
                    model.YXBZ = row["YXBZ"].ToString();
                }
                if (row["PRINT_JSP"] != null)
                {
                    model.PRINT_JSP = row["PRINT_JSP"].ToString();
                }
                if (row["VIEW_JSP"] != null)
                {
                    model.VIEW_JSP = row["VIEW_JSP"].ToString();
                }
                if (row["COPY_BZ"] != null)
                {
                    model.COPY_BZ = row["COPY_BZ"].ToString();
                }
                if (row["COPY_JSP"] != null)
                {
                    model.COPY_JSP = row["COPY_JSP"].ToString();
                }
                if (row["CYSXBZ"] != null)
                {
                    model.CYSXBZ = row["CYSXBZ"].ToString();
                }
                if (row["SLSWSX_DM"] != null)
                {
                    model.SLSWSX_DM = row["SLSWSX_DM"].ToString();
                }
                if (row["LJDZ"] != null)
                {
                    model.LJDZ = row["LJDZ"].ToString();
                }
                if (row["YSHBZ"] != null)
                {
                    model.YSHBZ = row["YSHBZ"].ToString();
                }
                if (row["JSBZ"] != null)
                {
                    model.JSBZ = row["JSBZ"].ToString();
                }
                if (row["XSD_ID"] != null)
                {
                    model.XSD_ID = row["XSD_ID"].ToString();
                }
                if (row["ZDDR"] != null)
                {
                    model.ZDDR = row["ZDDR"].ToString();
                }
                if (row["DRRY"] != null)
                {
                    model.DRRY = row["DRRY"].ToString();
                }
                if (row["ZG_XTGNDM"] != null)
                {
                    model.ZG_XTGNDM = row["ZG_XTGNDM"].ToString();
                }
                if (row["ZG_XTGNMC"] != null)
                {
                    model.ZG_XTGNMC = row["ZG_XTGNMC"].ToString();
                }
                if (row["WSBZ"] != null)
                {
                    model.WSBZ = row["WSBZ"].ToString();
                }
                if (row["CFTJ"] != null)
                {
                    model.CFTJ = row["CFTJ"].ToString();
                }
                if (row["TABLE_NAME"] != null)
                {
                    model.TABLE_NAME = row["TABLE_NAME"].ToString();
                }
                if (row["APP_VIEW"] != null)
                {
                    model.APP_VIEW = row["APP_VIEW"].ToString();
                }
                if (row["TSDXBZ"] != null)
                {
                    model.TSDXBZ = row["TSDXBZ"].ToString();
                }
            }
            return model;
        }

        /// <summary>
        /// Returns every column of the rows matching strWhere. strWhere is appended as raw SQL
        /// text, so it must be a complete condition with its literals already written in, for
        /// example "YXBZ='1'". A blank or whitespace-only strWhere selects the whole table, and a
        /// null one throws at Trim.
        /// </summary>
        public static System.Data.DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select UID,SWSX_DM,SWSX_MC,SJ_SWSX_DM,XYBZ,YXBZ,PRINT_JSP,VIEW_JSP,COPY_BZ,COPY_JSP,CYSXBZ,SLSWSX_DM,LJDZ,YSHBZ,JSBZ,XSD_ID,ZDDR,DRRY,ZG_XTGNDM,ZG_XTGNMC,WSBZ,CFTJ,TABLE_NAME,APP_VIEW,TSDXBZ ");
            strSql.Append(" FROM things ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return CenterDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// Top of zero or less omits the TOP clause and returns all matching rows. The ORDER BY is
        /// always appended, so filedOrder must be a valid ordering expression. For example, Top=10,
        /// strWhere="" and filedOrder="UID desc" produce "select  top 10 UID,... FROM things  order
        /// by UID desc".
        /// </summary>
        public static System.Data.DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" UID,SWSX_DM,SWSX_MC,SJ_SWSX_DM,XYBZ,YXBZ,PRINT_JSP,VIEW_JSP,COPY_BZ,COPY_JSP,CYSXBZ,SLSWSX_DM,LJDZ,YSHBZ,JSBZ,XSD_ID,ZDDR,DRRY,ZG_XTGNDM,ZG_XTGNMC,WSBZ,CFTJ,TABLE_NAME,APP_VIEW,TSDXBZ ");
            strSql.Append(" FROM things ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by " + filedOrder);
            return CenterDB.Default.Query(strSql.ToString());
        }
        /// <summary>
        /// Counts the rows matching the raw strWhere condition, using the same empty-string rule as
        /// GetList. A null result from GetSingle is reported as 0, and any other value is converted
        /// with Convert.ToInt32.
        /// </summary>
        public static int GetRecordCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) FROM things ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            object obj = CenterDB.Default.GetSingle(strSql.ToString());
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return System.Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// Numbers the filtered rows from 1 in the requested order with ROW_NUMBER, then keeps
        /// those whose number falls between startIndex and endIndex, inclusive at both ends. For
        /// example, 11 and 20 return the second page of ten rows. The result holds every table
        /// column plus the extra Row column.
        /// </summary>
        public static System.Data.DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            // orderby is trimmed before the emptiness test, so a null orderby throws rather than
            // falling back to the default ordering.
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                // The text is prefixed with "T.", so it must begin with a column name. For
                // example, "SWSX_DM asc" becomes "order by T.SWSX_DM asc", and ordering by a
                // second column needs its own "T." prefix written into the text.
                strSql.Append("order by T." + orderby);
            }
            else
            {
                // Without an ordering, the newest keys come first, since rows are numbered by
                // descending UID.
                strSql.Append("order by T.UID desc");
            }
            strSql.Append(")AS Row, T.*  from things T ");
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            // The bounds are written into the SQL as plain integers because both arguments are
            // typed int.
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            return CenterDB.Default.Query(strSql.ToString());
        }


    }
}
