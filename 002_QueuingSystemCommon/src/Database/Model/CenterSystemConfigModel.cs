/*
 * Reads and writes key/value configuration rows in the [system] table of the database reached
 * through CenterDB.Default, and turns each row into a CenterSystemConfig. GetValue is the
 * single-key read that both the typed Get<T> and the date check CheckSameDay build on. It does not
 * let errors escape: they are logged and the caller's default is returned instead. Add, both
 * Update overloads and Delete each send one parameterized statement and report success from the
 * affected row count, while GetList and GetAllValue load whole result sets through the private row
 * mapper. All members are static and the class keeps no state between calls.
 */
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Database.Common;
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
	/// system:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class CenterSystemConfigModel
	{		
		#region  ExtensionMethod
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		private static CenterSystemConfig DataRowToModel(DataRow row)
		{
			CenterSystemConfig model=new CenterSystemConfig();
			// A new model is returned even for a null row, so callers get an object whose fields
			// are all null rather than a null reference.
			if (row != null)
			{
				// KEY and MEMO are compared with C# null, but the DataRow indexer returns
				// DBNull.Value for a database null, so those two come back as empty strings.
				if(row["KEY"]!=null)
				{
					model.KEY=row["KEY"].ToString();
				}
				// VALUE is checked against DBNull and so stays null for a database null, which is
				// what lets GetValue substitute its default.
				if(row["VALUE"]!=DBNull.Value)
				{
					model.VALUE=row["VALUE"].ToString();
				}
				if(row["MEMO"]!=null)
				{
					model.MEMO=row["MEMO"].ToString();
				}
			}
			return model;
		}

        /// <summary>
        /// Converts the stored text with Convert.ChangeType, so for T int a stored "30" gives 30. A
        /// missing key or a null value leaves DefaultValue, and a failed conversion such as "abc"
        /// to int is logged and also yields DefaultValue.
        /// </summary>
        public static T Get<T>(string KEY, T DefaultValue = default(T))
        {
            var ret = DefaultValue;
            try
            {
                var val = GetValue(KEY);
                if (val != null)
                {
                    ret = (T)Convert.ChangeType(val, typeof(T));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return ret;
        }

        /// <summary>
        /// The NVarChar size -1 maps to nvarchar(max), so this lookup puts no length limit on the
        /// key, unlike the size 50 used by Add and Update.
        /// </summary>
        public static bool Exists(string KEY)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from [system]");
			strSql.Append(" where [KEY]=@KEY ");
			SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)			};
			parameters[0].Value = KEY;

			return CenterDB.Default.Exists(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static void Add(CenterSystemConfig model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into [system] (");
			strSql.Append("[KEY],VALUE,MEMO)");
			strSql.Append(" values (");
			strSql.Append("@KEY,@VALUE,@MEMO)");
			SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,50),
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@MEMO", SqlDbType.NVarChar,255)};
			parameters[0].Value = model.KEY;
			parameters[1].Value = model.VALUE;
			parameters[2].Value = model.MEMO;

            CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
		}



        /// <summary>
        /// 修改一条数据
        /// </summary>
        public static bool Update(CenterSystemConfig model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update [system] set ");
			strSql.Append("VALUE=@VALUE,");
			strSql.Append("MEMO=@MEMO");
			strSql.Append(" where [KEY]=@KEY ");
			SqlParameter[] parameters = {
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@MEMO", SqlDbType.NVarChar,255),
					new SqlParameter("@KEY", SqlDbType.NVarChar,50)};
			parameters[0].Value = model.VALUE;
			parameters[1].Value = model.MEMO;
			parameters[2].Value = model.KEY;

			// Returns true when at least one row matched the key. An absent key changes nothing
			// and returns false, so this never creates a new setting.
			int rows=CenterDB.Default.ExecuteSql(strSql.ToString(),parameters);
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
        /// Changes only VALUE and leaves the stored MEMO untouched, unlike the model overload,
        /// which overwrites both. It returns false when no row has the key.
        /// </summary>
        public static bool Update(string Key, string Value)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update [system] set ");
            strSql.Append("VALUE=@VALUE");
            strSql.Append(" where [KEY]=@KEY ");
            SqlParameter[] parameters = {
					new SqlParameter("@VALUE", SqlDbType.NVarChar,255),
					new SqlParameter("@KEY", SqlDbType.NVarChar,50)};
            parameters[0].Value = Value;
            parameters[1].Value = Key;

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
        public static bool Delete(string KEY)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from [system] ");
			strSql.Append(" where [KEY]=@KEY ");
			SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)			};
			parameters[0].Value = KEY;

			// True when at least one row with the key was removed; deleting a missing key returns
			// false.
			int rows=CenterDB.Default.ExecuteSql(strSql.ToString(),parameters);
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
            // Thin wrapper around CenterDB.Default.GetServerTime(false), the same call
            // CheckSameDay uses, so both compare against one clock source.
            return CenterDB.Default.GetServerTime(false);
        }

        /// <summary>
        /// True only when the stored value parses as a date whose calendar day equals that of the
        /// server time. A missing or empty value returns false, while text that DateTime.Parse
        /// cannot read throws a FormatException, because unlike GetValue this method does not
        /// catch.
        /// </summary>
        public static bool CheckSameDay(string KEY)
        {
            var val = GetValue(KEY);
            if (string.IsNullOrEmpty(val)) return false;
            return DateTime.Parse(val).Date == CenterDB.Default.GetServerTime(false).Date;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static List<CenterSystemConfig> GetList(string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select * ");
			strSql.Append(" FROM [system] ");
			// strWhere is appended verbatim as SQL after "where". An empty or whitespace-only
			// string returns every row, and null throws on Trim.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			DataSet ds = CenterDB.Default.Query(strSql.ToString());
            List<CenterSystemConfig> ret = new List<CenterSystemConfig>();
            // Only the first table of the result set is mapped.
            DataTable dt = ds.Tables[0];

            foreach (DataRow row in dt.Rows)                
            {
                ret.Add(DataRowToModel(row));                
            }
            return ret;
		}

		/// <summary>
		/// 获取客服端需要的相关配置值，先不开启权限控制，避免客户端点击BUG
		/// </summary>
		[AllowInvoke]
		public static string GetValue(string key,string defaultValue=null)
		{
			// model starts with VALUE null, so the finally block replaces it with defaultValue
			// when no row matches or when the query throws and the error is logged. If several
			// rows share the key, only the first is used.
			CenterSystemConfig model = new CenterSystemConfig();
			try
			{
				StringBuilder strSql = new StringBuilder();
				strSql.Append("select [KEY],VALUE,MEMO ");
				strSql.Append(" FROM [system] ");
				strSql.Append(" where [KEY]=@KEY ");
				SqlParameter[] parameters = {
					new SqlParameter("@KEY", SqlDbType.NVarChar,-1)			};
				parameters[0].Value = key;

                DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
				if (ds.Tables[0].Rows.Count > 0)
				{
					model = DataRowToModel(ds.Tables[0].Rows[0]);                    
				}
			}
			catch(Exception ex)
			{
				LogHelper.Error(ex);
			}
            finally
            {
                // Runs before the return below, so the result is the stored VALUE when present and
                // defaultValue otherwise; a stored database null also falls back to the default.
                if (model.VALUE == null)
                {
                    model.VALUE = defaultValue;
                }
                
            }
           
            return model.VALUE;            
        }
        /// <summary>
        /// 获取客服端需要的相关配置值，先不开启权限控制，避免客户端点击BUG
        /// </summary>
        [AllowInvoke]
        public static List<CenterSystemConfig> GetAllValue()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM [system] ");
            // Maps rows the same way as GetList but with no where clause at all; unlike GetValue,
            // a query failure is not caught here.
            DataSet ds = CenterDB.Default.Query(strSql.ToString());
            List<CenterSystemConfig> ret = new List<CenterSystemConfig>();
            DataTable dt = ds.Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                ret.Add(DataRowToModel(row));
            }       
            return ret;
        }
        #endregion  ExtensionMethod
    }
}
