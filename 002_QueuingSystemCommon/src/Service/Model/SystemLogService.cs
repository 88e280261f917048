/*
 * Writes INFO and ERROR entries to the system log in the background. Each call builds a SystemLog
 * inside a new Task, starts it and returns at once, and the task passes the entry to the
 * SYSTEMLOG_MODEL "Add" operation.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System;
using System.Threading.Tasks;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 日志服务类
    /// </summary>
    public class SystemLogService : LocalService
    {
        /// <summary>
        /// 记录信息
        /// </summary>
        /// <param name="module"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static int Info(string module, string content)
        {
            // The write runs after Info returns, so the caller never waits for it and the order of
            // writes from separate calls is not fixed.
            Task task = new Task(() =>
            {
                try
                {
                    SystemLog log = new SystemLog();
                    log.log_module = module;
                    log.log_content = content;
                    log.log_level = "INFO";
                    var arg = new { model = log };
                    // Exceptions from the write are caught inside the task and sent to
                    // LogHelper.Error, so the caller never sees a failed write.
                    ExecuteDataAccess<int>(SYSTEMLOG_MODEL, "Add", arg);
                }
                catch (Exception e)
                { LogHelper.Error(e); }
            });
            task.Start();
            // Always 0, whether or not the entry is later stored.
            return 0;
        }
        /// <summary>
        /// 记录错误
        /// </summary>
        /// <param name="module"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static int Error(string module, string content)
        {
            Task task = new Task(() =>
            {
                try
                {
                    SystemLog log = new SystemLog();
                    log.log_module = module;
                    log.log_content = content;
                    log.log_level = "ERROR";
                    var arg = new { model = log };
                    ExecuteDataAccess<int>(SYSTEMLOG_MODEL, "Add", arg);
                }
                catch (Exception e)
                { LogHelper.Error(e); }
            });
            task.Start();
            return 0;
        }
    }
}
