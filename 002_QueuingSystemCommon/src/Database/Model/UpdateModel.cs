/*
 * Decrypts the encoded SQL with EncryptHelper.DesDecrypt, passing the current tenant id, then
 * executes the resulting text on the tenant database and returns ExecuteSql's result.
 */
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Database.Model
{
    /// <summary>
    /// 在线更新功能
    /// </summary>
    public class UpdateModel
    {
        /// <summary>
        /// 执行XML补丁脚本中的内容
        /// </summary>
        /// <param name="encoded_sql"></param>
        /// <returns></returns>
        public static int ExecuteSql(string encoded_sql)
        {
            var sql = EncryptHelper.DesDecrypt(encoded_sql, TenantDB.TenantId.Value);
            return TenantDB.Default.ExecuteSql(sql);
        }
    }
}
