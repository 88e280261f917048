/*
 * Holds one row of the qsc_versions_package table as four strings: product key, version, path and
 * memo. CenterVersionsPackageModel.DataRowToModel fills them.
 */
using QueuingSystem.Common.Badges;

namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// 安装包版本
    /// </summary>
    public class CenterVersionsPackage
    {
        public string product_key
        {
            set;
            get;
        }

        public string version
        {
            set;
            get;
        }

        public string path
        {
            set;
            get;
        }

        public string memo
        {
            set;
            get;
        }
    }
}
