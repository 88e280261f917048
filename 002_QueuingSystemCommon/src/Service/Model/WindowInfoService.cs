using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System.Collections.Generic;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 窗口服务类
    /// </summary>
    public class WindowInfoService : LocalService
    {
        /// <summary>
        /// 获取启用状态的窗口
        /// </summary>
        /// <returns></returns>
        public static List<WindowInfo> GetEnabledList()
        {
            return ExecuteDataAccess<List<WindowInfo>>(WINDOWINFO_MODEL, "GetEnabledList", null);
        }

        public static List<Common.Database.Tenant.Business> GetBusinessListByWinUid(int uid)
        {
            var arg = new { win_uid = uid };
            // Lists the businesses bound to that window, through the operation "GetBusinessList".
            return ExecuteDataAccess<List<Common.Database.Tenant.Business>>(WINDOWINFO_MODEL, "GetBusinessList", arg);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static WindowInfo Get(int uid)
        {
            var arg = new { uid };
            // No exception handling here, so errors from the data layer reach the caller.
            return ExecuteDataAccess<WindowInfo>(WINDOWINFO_MODEL, "Get", arg);
        }
    }
}
