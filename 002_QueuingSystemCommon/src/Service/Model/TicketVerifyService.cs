/*
 * Reads, adds and updates ticket verification records through the TICKETVERIFY_MODEL operations,
 * turning a BizException into a fallback value instead of throwing.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 预约票核检服务类
    /// </summary>
    public class TicketVerifyService : LocalService
    {
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static QueuingSystem.Common.Database.Tenant.TicketVerify Get(int UID)
        {
            try
            {
                var arg = new { uid = UID };
                // Returns null on BizException, so an empty result and a business error look the
                // same to the caller.
                return ExecuteDataAccess<Common.Database.Tenant.TicketVerify>(TICKETVERIFY_MODEL, "Get", arg);
            }
            catch (BizException) { return null; }
        }

        public static int Add(TicketVerify data)
        {
            try
            {
                var arg = new { model = data };
                // Returns -1 on BizException; otherwise the operation's own int result is returned
                // unchanged.
                return ExecuteDataAccess<int>(TICKETVERIFY_MODEL, "Add", arg);
            }
            catch (BizException) { return -1; }
        }

        public static bool Update(TicketVerify data)
        {
            try
            {
                var arg = new { model = data };
                // Returns false on BizException; other exception types propagate, as in Get and
                // Add.
                return ExecuteDataAccess<bool>(TICKETVERIFY_MODEL, "Update", arg);
            }
            catch (BizException) { return false; }
        }
    }
}
