/*
 * Carries one configuration row as four strings, each null until set; nothing here checks or
 * converts them.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// 系统配置项（[system] 表）
    /// </summary>
    [Serializable]
    public class SystemConfig
    {
        public string KEY { get; set; }
        public string VALUE { get; set; }
        public string MEMO { get; set; }
        public string GROUP_ID { get; set; }
    }
}
