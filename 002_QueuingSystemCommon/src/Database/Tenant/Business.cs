using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// 业务（[business] 表）
    /// </summary>
    [Serializable]
    public class Business
    {
        public int UID { get; set; }
    }
}
