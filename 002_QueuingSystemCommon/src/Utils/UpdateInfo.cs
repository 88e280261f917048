using System;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 客户端更新信息
    /// </summary>
    public class UpdateInfo
    {
        public Version AppVersion { get; set; }
        public string MD5 { get; set; }
        public string AppName { get; set; }
        public string DownloadUrl { get; set; }
        /// <summary>
        /// 是否强制更新：Y/N
        /// </summary>
        public string MustUpdate { get; set; }
        public string Desc { get; set; }
    }
}
