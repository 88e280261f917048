/*
 * Loads every row of the qsc_versions_package table from CenterDB.Default and maps each row to a
 * CenterVersionsPackage. GetList queries without a filter and hands each DataRow to
 * DataRowToModel, which copies product_key, version, path and memo as strings.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Center;
using System.Collections.Generic;

namespace QueuingSystem.Common.Database.Model
{
    public class CenterVersionsPackageModel
    {

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<CenterVersionsPackage> GetList()
        {
            List<CenterVersionsPackage> list = new List<CenterVersionsPackage>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * FROM [qsc_versions_package] ");
            DataSet ds = CenterDB.Default.Query(strSql.ToString());
            // If the first table has zero rows the loop is skipped and an empty list is returned,
            // never null.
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
        public static CenterVersionsPackage DataRowToModel(DataRow row)
        {
            CenterVersionsPackage model = new CenterVersionsPackage();
            // A null row gives a package object with all four fields null.
            if (row != null)
            {
                // A NULL column arrives as DBNull, which passes this check and is stored as an
                // empty string. A missing column name throws ArgumentException.
                if (row["product_key"] != null)
                {
                    model.product_key = row["product_key"].ToString();
                }
                if (row["version"] != null)
                {
                    model.version = row["version"].ToString();
                }
                if (row["path"] != null)
                {
                    model.path = row["path"].ToString();
                }
                if (row["memo"] != null)
                {
                    model.memo = row["memo"].ToString();
                }
            }
            return model;
        }
    }
}
