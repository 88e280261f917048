/*
 * Holds display settings for a client: which status codes and businesses to show and how many
 * items, defaulting to 6.
 */
using System.Collections.Generic;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// 当前客户端信息
    /// </summary>
    public class ClientConfig
    {
        public List<int> ShowStatus;
        public List<Business> ShowBiz;
        public int ShowNums;

        public ClientConfig() {
            this.ShowStatus = new List<int>();
            this.ShowBiz = new List<Business>();
            this.ShowNums = 6;
        }
    }
}
