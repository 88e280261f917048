/*
 * Reads configuration entries through the SYSTEMCONFIG_MODEL operations via ExecuteDataAccess; no
 * method catches exceptions, so failures reach the caller.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System.Collections.Generic;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 系统配置表服务类
    /// </summary>
    public class SystemConfigService : LocalService
    {
        /// <summary>
        /// 获取单个参数值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetValue(string key, string defaultValue = null)
        {
            // The default is sent along with the key rather than applied here, so any fallback to
            // it happens inside the "GetValue" operation.
            var arg = new { key, defaultValue };
            return ExecuteDataAccess<string>(SYSTEMCONFIG_MODEL, "GetValue", arg);
        }
        /// <summary>
        /// 获取所有配置
        /// </summary>
        /// <returns></returns>
        public static List<SystemConfig> GetAllValue()
        {
            return ExecuteDataAccess<List<SystemConfig>>(SYSTEMCONFIG_MODEL, "GetAllValue", null);
        }
        /// <summary>
        /// 检测是否可用
        /// </summary>
        /// <returns></returns>
        public static bool CheckAviable()
        {
            // Any exception from the check propagates instead of being turned into false.
            return ExecuteDataAccess<bool>(SYSTEMCONFIG_MODEL, "CheckAviable", null);
        }
    }
}
