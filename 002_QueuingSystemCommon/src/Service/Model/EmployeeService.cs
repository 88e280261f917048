/*
 * Signs an employee in and changes an employee's status by forwarding the arguments to the
 * EMPLOYEE_MODEL operations through ExecuteDataAccess.
 */
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Service.Model
{
    /// <summary>
    /// 员工服务类
    /// </summary>
    public class EmployeeService : LocalService
    {
        /// <summary>
        /// 登录请求
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static Employee Login(string account, string password)
        {
            var arg = new { account, password };
            try
            {
                // A BizException becomes null, so a caller cannot tell a rejected login from any
                // other business error; other exception types still propagate.
                Employee employee = ExecuteDataAccess<Employee>(EMPLOYEE_MODEL, "Login", arg);
                return employee;
            }
            catch (BizException) { return null; }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool UpdateStatus(int uid, int status)
        {
            var arg = new { uid, status };
            // Unlike Login, any exception here, BizException included, reaches the caller.
            return ExecuteDataAccess<bool>(EMPLOYEE_MODEL, "UpdateStatus", arg);
        }
    }
}
