/*
 * Exposes business-category reads and writes as static calls. Each packs its arguments into an
 * anonymous object and hands it, with the BUSINESS_MODEL target and an operation name, to
 * ExecuteDataAccess from LocalService. No method catches anything, so any exception from the data
 * access, BizException included, reaches the caller.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System.Collections.Generic;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 业务类别服务类
    /// </summary>
    public class BusinessService : LocalService
    {
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static Common.Database.Tenant.Business Get(int UID)
        {
            // The property name UID, in this casing, is what accompanies the value to the "Get"
            // operation.
            var arg = new { UID };
            return ExecuteDataAccess<Common.Database.Tenant.Business>(BUSINESS_MODEL, "Get", arg);
        }
        /// <summary>
        /// 获取业务类别Uid最大值
        /// </summary>
        /// <returns></returns>
        public static int GetMaxId()
        {
            // A null argument object sends the operation no parameters; GetEnabledList and
            // GetEnabledListForPageBiz do the same.
            return ExecuteDataAccess<int>(BUSINESS_MODEL, "GetMaxId", null);
        }
        /// <summary>
        /// 检测是否存在
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static bool Exists(int UID)
        {
            var arg = new { UID };
            return ExecuteDataAccess<bool>(BUSINESS_MODEL, "Exists", arg);
        }
        /// <summary>
        /// 增加数据
        /// </summary>
        /// <param name="model"></param>
        public static void Add(Common.Database.Tenant.Business model)
        {
            // The entity is wrapped under the name model, as Update does too.
            var arg = new { model };
            // The result is requested as object and discarded, so Add reports nothing back;
            // failures only show up as exceptions.
            ExecuteDataAccess<object>(BUSINESS_MODEL, "Add", arg);
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model"></param>
        public static bool Update(Common.Database.Tenant.Business model)
        {
            var arg = new { model };
            // Update and Delete return the operation's bool unchanged, with no fallback on error.
            return ExecuteDataAccess<bool>(BUSINESS_MODEL, "Update", arg);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="UID"></param>
        public static bool Delete(int UID)
        {
            var arg = new { UID };
            return ExecuteDataAccess<bool>(BUSINESS_MODEL, "Delete", arg);
        }
        /// <summary>
        /// 获取启用的业务类别列表
        /// </summary>
        /// <returns></returns>
        public static List<Common.Database.Tenant.Business> GetEnabledList()
        {
            return ExecuteDataAccess<List<Common.Database.Tenant.Business>>(BUSINESS_MODEL, "GetEnabledList", null);
        }
        /// <summary>
        /// 获取启用的业务类别列表，显示到屏上用
        /// </summary>
        /// <returns></returns>
        public static List<Common.Database.Tenant.Business> GetEnabledListForPageBiz()
        {
            return ExecuteDataAccess<List<Common.Database.Tenant.Business>>(BUSINESS_MODEL, "GetEnabledListForPageBiz", null);
        }
    }
}
