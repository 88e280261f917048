/*
 * Reports a window's status by sending the window id, employee id and status to the
 * WINDOWSTATUS_MODEL "Report" operation; exceptions propagate to the caller.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using QueuingSystem.Common.Database.Model;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 窗口状态服务类
    /// </summary>
    public class WindowStatusService : LocalService
    {
        public static bool Report(int window_uid, int employee_uid, int status)
        {
            var arg = new { window_uid, employee_uid, status };
            return ExecuteDataAccess<bool>(WINDOWSTATUS_MODEL, "Report", arg);
        }
    }
}
