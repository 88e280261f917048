/*
 * Wraps the TICKET_MODEL ticket operations as static calls that pass an anonymous argument object
 * to ExecuteDataAccess. Most methods turn a BizException into a neutral value: null for one
 * ticket, false for an action or check, 0 for a count and an empty list for a list. ExchangeTicket
 * and CreateNewTicket instead let BizException reach the caller, and exceptions of other types
 * propagate from every method.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System.Collections.Generic;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 预约票服务类
    /// </summary>
    public class TicketService : LocalService
    {
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static QueuingSystem.Common.Database.Tenant.Ticket Get(int UID)
        {
            // The id is sent as uid here, while CallOne sends window_uid and Abandon, Start and
            // Stop send ticket_uid; each method keeps its own property names.
            var arg = new { uid = UID };
            try
            {
                return ExecuteDataAccess<Common.Database.Tenant.Ticket>(TICKET_MODEL, "GetTicket", arg);
            }
            catch (BizException) { return null; }
        }

        public static Ticket CallOne(int UID)
        {
            // The argument is a window id, sent as window_uid; null means either nothing was
            // returned or a business error occurred.
            var arg = new { window_uid = UID };
            try
            {
                return ExecuteDataAccess<Common.Database.Tenant.Ticket>(TICKET_MODEL, "CallOne", arg);
            }
            catch (BizException) { return null; }
        }

        public static bool Call(int UID, int wUID, int eUID)
        {
            // The three ids are passed under their own names UID, wUID and eUID; a BizException
            // makes the call report false.
            var arg = new { UID, wUID, eUID };
            try
            {
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Call", arg);
            }
            catch (BizException) { return false; }
        }

        public static bool Abandon(int UID)
        {
            var arg = new { ticket_uid = UID };
            try
            {
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Abandon", arg);
            }
            catch (BizException) { return false; }
        }

        public static bool Start(int UID)
        {
            var arg = new { ticket_uid = UID };
            try
            {
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Start", arg);
            }
            catch (BizException) { return false; }
        }

        public static bool Stop(int UID)
        {
            var arg = new { ticket_uid = UID };
            try
            {
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Stop", arg);
            }
            catch (BizException) { return false; }
        }

        public static bool Rank(int UID, int rank)
        {
            // Sends rank alongside UID; false covers both a false result and a business error.
            var arg = new { UID, rank };
            try
            {
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Rank", arg);
            }
            catch (BizException) { return false; }
        }

        /// <summary>
        /// 获取等候人数(窗口维度)
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static int GetWaitingNumsWithWindow(int UID)
        {
            var arg = new { window_uid = UID };
            try
            {
                // A BizException yields 0, the same value as an empty queue, so callers cannot
                // tell the two apart.
                return ExecuteDataAccess<int>(TICKET_MODEL, "GetWaitingNumsWithWindow", arg);
            }
            catch (BizException) { return 0; }
        }

        /// <summary>
        /// 获取等候人数(按状态)
        /// </summary>
        /// <param name="status"></param>
        /// <param name="bUID"></param>
        /// <returns></returns>
        public static int GetWaitingNumsByStatus(int status, int bUID)
        {
            var arg = new { status, bUID };
            try
            {
                return ExecuteDataAccess<int>(TICKET_MODEL, "GetWaitingNumsByStatus", arg);
            }
            catch (BizException) { return 0; }
        }

        //窗口端即将叫号列表
        public static List<Ticket> GetCurrentListForDo(int employee_uid, int window_uid)
        {
            // Both ids are sent; an error gives a fresh empty list rather than null, so callers
            // can iterate the result directly.
            var arg = new { window_uid, employee_uid };
            try
            {
                return ExecuteDataAccess<List<Ticket>>(TICKET_MODEL, "GetCurrentListForDo", arg);
            }
            catch (BizException) { return new List<Ticket>(); }
        }

        //窗口端正办理列表
        public static List<Ticket> GetCurrentListForDoing(int employee_uid, int window_uid)
        {
            var arg = new { window_uid, employee_uid };
            try
            {
                // Same arguments and empty-list fallback as GetCurrentListForDo, but through the
                // "GetCurrentListForDoing" operation.
                return ExecuteDataAccess<List<Ticket>>(TICKET_MODEL, "GetCurrentListForDoing", arg);
            }
            catch (BizException) { return new List<Ticket>(); }
        }

        //根据签到机设备号获取票列表
        public static List<Ticket> GetListByMachineCode(string machinecode)
        {
            var arg = new { machinecode };
            try
            {
                return ExecuteDataAccess<List<Ticket>>(TICKET_MODEL, "GetListByMachineCode", arg);
            }
            catch (BizException) { return new List<Ticket>(); }
        }

        /// <summary>
        /// 检查单个ticket是否发生改变
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static bool Changed(int UID)
        {
            var arg = new { uid = UID };
            try
            {
                // False on BizException reads the same as no change, so a caller polling this sees
                // no change while errors persist.
                return ExecuteDataAccess<bool>(TICKET_MODEL, "Changed", arg);
            }
            catch (BizException) { return false; }
        }

        //凭验证码换参加排队的票
        public static Ticket ExchangeTicket(string verifycode)
        {
            var arg = new { verifycode };
            try
            {
                // BizException is rethrown rather than mapped to null, so the caller receives the
                // business error from the exchange.
                return ExecuteDataAccess<Ticket>(TICKET_MODEL, "ExchangeTicket", arg);
            }
            catch (BizException be)
            {
                throw be;
            }
        }

        //生成排队票
        public static Ticket CreateNewTicket(Common.Database.Tenant.Business type, bool isvip)
        {
            var arg = new { type, isvip };
            try
            {
                // The chosen Business and the VIP flag go to the operation as type and isvip; a
                // BizException is rethrown to the caller, as in ExchangeTicket.
                return ExecuteDataAccess<Ticket>(TICKET_MODEL, "CreateNewTicket", arg);
            }
            catch (BizException be)
            {
                throw be;
            }
        }
    }
}
