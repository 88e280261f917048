/*
 * Keeps APPLICATION rows in a static in-memory list, and issues and checks access tokens against
 * that list. The static constructor fills Cache from Get() on first use of the class. Get(AppID)
 * reads Cache first and falls back to the database, caching what it finds. GetAccessToken checks
 * the secret, stamps a new token and a three-day expiry on the cached object, then persists it
 * through Update; ValidateAccessToken reads only Cache. Add, Update and Delete write to the
 * database first and change Cache only when at least one row was affected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// 数据访问类:CenterApplicationModel
    /// </summary>
    public class CenterApplicationModel
    {
        /// <summary>
        /// Shared by every caller and loaded only once, in the static constructor. Rows changed in
        /// the table outside these methods are not reflected here until the process restarts.
        /// </summary>
        public static List<CenterApplication> Cache;

        /// <summary>
        /// Runs once, before the first member access. A failure is logged and rethrown as
        /// BizException 403; the runtime wraps it in TypeInitializationException, and every later
        /// use of the class fails the same way.
        /// </summary>
        static CenterApplicationModel()
        {
            try
            {
                Cache = Get();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                throw new BizException(403, "Token cache error");
            }
        }

        /// <summary>
        /// Throws BizException 403 unless appID exists and secretKey matches exactly, using
        /// ordinal, case-sensitive string equality.
        /// </summary>
        public static CenterApplication GetAccessToken(string appID, string secretKey)
        {
            var application = Get(appID);

            if (application == null)
                throw new BizException(403, "appid does not existed");

            if (application.SecretKey != secretKey)
                throw new BizException(403, "secret key error");

            //UPDATE
            application.AccessToken = EncryptHelper.CreateToken(64);
            // Get returns the very instance held in Cache, so the new token and this expiry become
            // visible to ValidateAccessToken at once. The expiry is three days from now in local
            // time, written as yyyy-MM-dd HH:mm:ss. Update then writes the values to the table.
            application.ExpireDate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now.AddDays(3));
            Update(application);

            return application;
        }

        /// <summary>
        /// Either returns true or throws BizException 403; it never returns false. The token must
        /// match a cached entry exactly, and an empty ExpireDate counts as expired.
        /// </summary>
        public static bool ValidateAccessToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new BizException(403, "empty token");

            var app = Cache.Where(o => o.AccessToken == token).FirstOrDefault();
            if (app == null)
                throw new BizException(403, "invalid token");

            if (string.IsNullOrEmpty(app.ExpireDate))
                throw new BizException(403, "token expired");

            var nowtime = DateTime.Now;
            // Convert.ToDateTime parses with the current culture, and the format written by
            // GetAccessToken parses back. An unparsable value throws FormatException rather than
            // BizException.
            var expiretime = Convert.ToDateTime(app.ExpireDate);
            // The comparison is strict, so the token is still valid at the exact expiry second.
            // Example: with expiry 12:00:00, a check at 12:00:00 passes and a check at 12:00:01
            // fails.
            if (nowtime > expiretime)
                throw new BizException(403, "token expired");

            return true;
        }

        #region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string APPID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from APPLICATION");
            strSql.Append(" where APPID=@APPID ");
            SqlParameter[] parameters = {
					new SqlParameter("@APPID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = APPID;

            return CenterDB.Default.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(CenterApplication model)
        {
            // Only APPID, SECRET_KEY and ACCESS_TOKEN are inserted; EXPIRE_DATE is not written. On
            // success the model reference itself is appended to Cache, so later changes to that
            // object show up in Cache.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into APPLICATION(");
            strSql.Append("APPID,SECRET_KEY,ACCESS_TOKEN)");
            strSql.Append(" values (");
            strSql.Append("@APPID,@SECRET_KEY,@ACCESS_TOKEN)");

            SqlParameter[] parameters = {
					new SqlParameter("@APPID", SqlDbType.NVarChar,50),
					new SqlParameter("@SECRET_KEY", SqlDbType.NVarChar,64),
					new SqlParameter("@ACCESS_TOKEN", SqlDbType.NVarChar,64)};
            parameters[0].Value = model.Appid;
            parameters[1].Value = model.SecretKey;
            parameters[2].Value = model.AccessToken;

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                Cache.Add(model);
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
        public static bool Update(CenterApplication model)
        {
            // On success only AccessToken and SecretKey are copied into the cached entry. The
            // cached ExpireDate changes only when model is that same cached object, as it is when
            // called from GetAccessToken.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update APPLICATION set ");
            strSql.Append("SECRET_KEY=@SECRET_KEY,");
            strSql.Append("ACCESS_TOKEN=@ACCESS_TOKEN,");
            strSql.Append("EXPIRE_DATE=@EXPIRE_DATE");
            strSql.Append(" where APPID=@APPID ");
            SqlParameter[] parameters = {
					new SqlParameter("@SECRET_KEY", SqlDbType.NVarChar,64),
					new SqlParameter("@ACCESS_TOKEN", SqlDbType.NVarChar,64),
					new SqlParameter("@EXPIRE_DATE", SqlDbType.NVarChar,50),
					new SqlParameter("@APPID", SqlDbType.NVarChar,50)};
            parameters[0].Value = model.SecretKey;
            parameters[1].Value = model.AccessToken;
            parameters[2].Value = model.ExpireDate;
            parameters[3].Value = model.Appid;

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                var cache = Cache.Where(o => o.Appid == model.Appid).FirstOrDefault();
                if (cache != null)
                {
                    cache.AccessToken = model.AccessToken;
                    cache.SecretKey = model.SecretKey;
                }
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
        public static bool Delete(string AppID)
        {

            // When no row is deleted, Cache is left untouched.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from APPLICATION ");
            strSql.Append(" where APPID=@APPID ");
            SqlParameter[] parameters = {
					new SqlParameter("@APPID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = AppID;

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                var cache = Cache.Where(o => o.Appid == AppID).FirstOrDefault();
                if (cache != null)
                {
                    Cache.Remove(cache);
                }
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
        public static CenterApplication Get(string AppID)
        {
            // A cache hit returns the shared instance without touching the database.
            var cache = Cache.Where(o => o.Appid == AppID).FirstOrDefault();
            if (cache != null)
                return cache;

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select top 1 APPID,SECRET_KEY,ACCESS_TOKEN,EXPIRE_DATE from APPLICATION ");
            strSql.Append(" where APPID=@APPID ");
            SqlParameter[] parameters = {
					new SqlParameter("@APPID", SqlDbType.NVarChar,50)			};
            parameters[0].Value = AppID;

            CenterApplication model = new CenterApplication();
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            // A found row is mapped and cached after Cache is rechecked, so the same APPID is not
            // added twice. A missing APPID returns null and is not remembered, so each later
            // lookup for it queries the database again.
            if (ds.Tables[0].Rows.Count > 0)
            {
                var app = DataRowToModel(ds.Tables[0].Rows[0]);
                var cacheApp = Cache.Where(o => o.Appid == AppID).FirstOrDefault();
                if (cacheApp == null)
                    Cache.Add(app);

                return app;
            }
            else
            {
                return null;
            }
        }

        public static List<CenterApplication> Get()
        {
            // Builds a new list, not Cache. An empty table gives an empty list, not null.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select APPID,SECRET_KEY,ACCESS_TOKEN,EXPIRE_DATE from APPLICATION ");

            DataSet ds = CenterDB.Default.Query(strSql.ToString());

            List<CenterApplication> apps = new List<CenterApplication>();
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (var item in ds.Tables[0].Rows)
                {
                    apps.Add(DataRowToModel(item as DataRow));
                }
            }
            return apps;
        }

        /// <summary>
        /// 对象实体绑定数据
        /// </summary>
        public static CenterApplication DataRowToModel(DataRow row)
        {
            // A null row yields an empty model. A database NULL arrives as DBNull.Value, which is
            // not null but has an empty string form, so the optional columns leave their property
            // null. APPID has only the null check, so a NULL there becomes an empty string.
            CenterApplication model = new CenterApplication();
            if (row != null)
            {
                if (row["APPID"] != null)
                {
                    model.Appid = row["APPID"].ToString();
                }
                if (row["SECRET_KEY"] != null && row["SECRET_KEY"].ToString() != "")
                {
                    model.SecretKey = row["SECRET_KEY"].ToString();
                }
                if (row["ACCESS_TOKEN"] != null && row["ACCESS_TOKEN"].ToString() != "")
                {
                    model.AccessToken = row["ACCESS_TOKEN"].ToString();
                }
                if (row["EXPIRE_DATE"] != null && row["EXPIRE_DATE"].ToString() != "")
                {
                    model.ExpireDate = row["EXPIRE_DATE"].ToString();
                }
            }
            return model;
        }
        #endregion  BasicMethod
    }
}
