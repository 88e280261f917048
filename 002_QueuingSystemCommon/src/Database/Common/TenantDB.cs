/*
 * Each thread picks its tenant database by setting TenantId.Value; a thread that never set it gets
 * the instance for the empty key.
 */
using System.Threading;

namespace QueuingSystem.Common.Database.Common
{
    /// <summary>
    /// 当前线程的租户数据库；TenantId 为空时是本地租户（Config/tenant.dbc）
    /// </summary>
    public static class TenantDB
    {
        public static readonly ThreadLocal<string> TenantId = new ThreadLocal<string>(() => "");

        public static DataBase Default
        {
            get { return DataBaseManager.GetInstance(TenantId.Value); }
        }
    }
}
