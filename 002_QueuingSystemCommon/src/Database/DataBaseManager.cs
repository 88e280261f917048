/*
 * Resolves each tenant id to a shared DataBase object, creating it on first use and keeping it in
 * a static dictionary for later calls. GetInstance looks the id up under a single lock. On a miss
 * it asks GetConnectionString, which reads the local or centre connection string from
 * configuration, or asks CenterDBServerModel for any other id. An id with no connection string is
 * never cached: GetInstance throws, and IsExist turns that throw into false.
 */
using QueuingSystem.Common.Database.Model;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;

namespace QueuingSystem.Common.Database
{
    /// <summary>
    /// 数据库管理类
    /// </summary>
    abstract class DataBaseManager
    {
        /// <summary>
        /// Keyed by tenant id, with the empty string standing for the local tenant; only ids that
        /// had a non-empty connection string are stored.
        /// </summary>
        private static Dictionary<string, DataBase> _instances;
        private static readonly object _locker = new object();

        /// <summary>
        /// A true result leaves the tenant's DataBase cached, just as a direct GetInstance call
        /// would.
        /// </summary>
        public static bool IsExist(string tenant_id)
        {
            // GetInstance throws when the tenant has no connection string.
            try { if (GetInstance(tenant_id) != null) { return true; } }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// 获取指定tenant的数据库实例
        /// </summary>
        /// <param name="tenant_id"></param>
        /// <returns></returns>
        public static DataBase GetInstance(string tenant_id)
        {
            DataBase instance = null;
            // Null and "" share the one local entry, so GetInstance(null) and GetInstance("")
            // return the same object.
            tenant_id = tenant_id ?? "";

            // One lock guards the lazy creation and the dictionary; a tenant's lookup in the centre
            // database takes it again on the same thread, which a lock allows.
            lock (_locker)
            {
                if (_instances == null)
                {
                    _instances = new Dictionary<string, DataBase>();
                }

                if (_instances.ContainsKey(tenant_id))
                {
                    instance = _instances[tenant_id];
                }
                else
                {
                    // The connection-string lookup runs inside the lock, so a slow lookup for one
                    // tenant holds up every other caller.
                    string conn = GetConnectionString(tenant_id);
                    DataBase db = null;
                    if (!string.IsNullOrEmpty(conn))
                    {
                        db = new DataBase();
                        db.ConnectionString = conn;
                        try
                        {
                            _instances.Add(tenant_id, db);
                        }
                        catch (Exception e) { LogHelper.Error(e); }
                    }
                    // When no connection string was found, nothing is cached, so the next call for
                    // this id looks it up again.
                    instance = db;
                }
            }

            if (instance == null)
            {
                if (string.IsNullOrEmpty(tenant_id))
                {
                    throw new Exception("The database of local tenant is not definded.");
                }
                else
                {
                    throw new Exception(string.Format("The database of tenant({0}) is not definded.", tenant_id));
                }
            }

            return instance;
        }

        /// <summary>
        /// 组装连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString(string tenant_id = "")
        {
            string connectionString = string.Empty;
            if (string.IsNullOrEmpty(tenant_id)) //本地租户
            {
                connectionString = QueuingSystem.Common.Utils.ConfigHelper.ReadConfig("tenant.dbc", true);
            }
            else
            {
                if (tenant_id == "center")//本地
                {
                    connectionString = QueuingSystem.Common.Utils.ConfigHelper.ReadConfig("center.dbc", true);
                }
                else
                {
                    connectionString = CenterDBServerModel.GetTenantDBConnectionString(tenant_id);
                }
            }
            return connectionString;
        }
    }
}
