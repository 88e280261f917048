/*
 * Each read of Default asks DataBaseManager for the instance under the key "center".
 */
namespace QueuingSystem.Common.Database.Common
{
    /// <summary>
    /// 中心数据库（Config/center.dbc）
    /// </summary>
    public static class CenterDB
    {
        public static DataBase Default
        {
            get { return DataBaseManager.GetInstance("center"); }
        }
    }
}
