/*
 * Reads and writes the business_things table with no caching: every call goes through
 * CenterDB.Default. Single-row methods bind values as typed SqlParameters and map results through
 * DataRowToModel. Add, Update, Delete and DeleteList return true when at least one row changed.
 * The list, count, paging and DeleteList methods instead paste caller-supplied SQL text (where
 * clause, order, id list) straight into the statement, so those strings must already be valid
 * T-SQL over the business_things columns.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;

namespace QueuingSystem.Common.Database.Center
{
    public class CenterBizThingsModel
    {
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string ID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from business_things");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = ID;

            return CenterDB.Default.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(CenterBizThings model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into business_things(");
            strSql.Append("ID,THINGS_UID,BUSINESS_UID)");
            strSql.Append(" values (");
            strSql.Append("@ID,@THINGS_UID,@BUSINESS_UID)");

            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50),
					new SqlParameter("@THINGS_UID", SqlDbType.Int,4),
					new SqlParameter("@BUSINESS_UID", SqlDbType.Int,4)};
            parameters[0].Value = model.ID;
            parameters[1].Value = model.THINGS_UID;
            parameters[2].Value = model.BUSINESS_UID;

            // THINGS_UID and BUSINESS_UID are sent as int, so a model whose values were never set
            // stores 0 in both.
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
        /// 更新一条数据
        /// </summary>
        public static bool Update(CenterBizThings model)
        {
            // Overwrites both link columns for the row with model.ID. A missing ID gives false and
            // changes nothing.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update business_things set ");
            strSql.Append("THINGS_UID=@THINGS_UID,");
            strSql.Append("BUSINESS_UID=@BUSINESS_UID");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@THINGS_UID", SqlDbType.Int,4),
					new SqlParameter("@BUSINESS_UID", SqlDbType.Int,4),
					new SqlParameter("@ID", SqlDbType.NVarChar,50)};
            parameters[0].Value = model.THINGS_UID;
            parameters[1].Value = model.BUSINESS_UID;
            parameters[2].Value = model.ID;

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
        /// 删除一条数据
        /// </summary>
        public static bool Delete(string ID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from business_things ");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = ID;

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
        /// 批量删除数据
        /// </summary>
        public static bool DeleteList(string IDlist)
        {
            // IDlist is placed verbatim inside IN (...). Because ID is a string column, the caller
            // passes quoted, comma-separated values: 'a1','b2' produces where ID in ('a1','b2').
            // An empty IDlist yields IN (), which SQL Server rejects as a syntax error.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from business_things ");
            strSql.Append(" where ID in (" + IDlist + ")  ");
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString());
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
        /// 得到一个对象实体
        /// </summary>
        public static CenterBizThings Get(string ID)
        {

            // With no ORDER BY, top 1 returns an arbitrary row if several share the ID. No match
            // gives null.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 ID,THINGS_UID,BUSINESS_UID from business_things ");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = ID;

            CenterBizThings model = new CenterBizThings();
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static CenterBizThings Get(string ID, string SWSX_DM)
        {

            // Joins to things on THINGS_UID = uid, so the link is chosen by that thing's SWSX_DM
            // rather than its uid. Returns null when the ID has no link to a thing with that
            // SWSX_DM.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 A.ID,A.THINGS_UID,A.BUSINESS_UID from business_things A ");
            strSql.Append(" inner join things B on A.THINGS_UID = B.uid ");
            strSql.Append(" where A.ID=@ID and B.SWSX_DM=@SWSX_DM ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50),
                    new SqlParameter("@SWSX_DM", SqlDbType.NVarChar,50)			};
            parameters[0].Value = ID;
            parameters[1].Value = SWSX_DM;

            CenterBizThings model = new CenterBizThings();
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static CenterBizThings Get(string ID, int THINGS_UID)
        {

            // Filters on THINGS_UID directly, without the join used by the SWSX_DM overload.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 A.ID,A.THINGS_UID,A.BUSINESS_UID from business_things A ");
            strSql.Append(" where A.ID=@ID and A.THINGS_UID=@THINGS_UID ");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.NVarChar,50),
                    new SqlParameter("@THINGS_UID", SqlDbType.Int,4)			};
            parameters[0].Value = ID;
            parameters[1].Value = THINGS_UID;

            CenterBizThings model = new CenterBizThings();
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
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
        /// 对象实体绑定数据
        /// </summary>
        public static CenterBizThings DataRowToModel(DataRow row)
        {
            // NULL integer columns (DBNull, whose string form is empty) are skipped and stay 0. ID
            // has only the null check, so a database NULL becomes an empty string.
            CenterBizThings model = new CenterBizThings();
            if (row != null)
            {
                if (row["ID"] != null)
                {
                    model.ID = row["ID"].ToString();
                }
                if (row["THINGS_UID"] != null && row["THINGS_UID"].ToString() != "")
                {
                    model.THINGS_UID = int.Parse(row["THINGS_UID"].ToString());
                }
                if (row["BUSINESS_UID"] != null && row["BUSINESS_UID"].ToString() != "")
                {
                    model.BUSINESS_UID = int.Parse(row["BUSINESS_UID"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ID,THINGS_UID,BUSINESS_UID ");
            strSql.Append(" FROM business_things ");
            // strWhere is required: null throws NullReferenceException at Trim, while an empty or
            // whitespace-only value returns every row. Example: "BUSINESS_UID=3" yields select
            // ID,THINGS_UID,BUSINESS_UID FROM business_things where BUSINESS_UID=3.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return CenterDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public static DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less means no row limit. filedOrder is appended unconditionally, so an
            // empty value leaves a bare order by and the query fails; pass something like "ID
            // desc".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ID,THINGS_UID,BUSINESS_UID ");
            strSql.Append(" FROM business_things ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by " + filedOrder);
            return CenterDB.Default.Query(strSql.ToString());
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public static int GetRecordCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) FROM business_things ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // A null scalar maps to 0; otherwise the count converts through Convert.ToInt32.
            object obj = CenterDB.Default.GetSingle(strSql.ToString());
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public static DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
        {
            // Numbers rows with ROW_NUMBER over the chosen order, T.ID desc when orderby is blank,
            // and keeps Row values from startIndex to endIndex inclusive, counting from 1.
            // Example: 11 and 20 return the second page of ten. orderby gets a T. prefix, so pass
            // "THINGS_UID asc" rather than "T.THINGS_UID asc". Each result row starts with an
            // extra Row column.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                strSql.Append("order by T." + orderby);
            }
            else
            {
                strSql.Append("order by T.ID desc");
            }
            strSql.Append(")AS Row, T.*  from business_things T ");
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            return CenterDB.Default.Query(strSql.ToString());
        }

        #endregion  BasicMethod
    }
}
