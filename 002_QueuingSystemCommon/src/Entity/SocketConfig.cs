/*
 * Holds socket listen settings as public fields, with a constructor that sets the address, port
 * and auto start.
 */
using System;

namespace QueuingSystem.Common.Entity
{
    [Serializable]
    public class SocketConfig
    {
        /// <summary>
        /// Socket监听IP
        /// </summary>
        public string SocketIP;

        /// <summary>
        /// Socket监听端口
        /// </summary>
        public int SocketPort;

        /// <summary>
        /// Socket是否自启动
        /// </summary>
        public bool SocketAutoStart;

        /// <summary>
        /// 是否使用复合功能（以几个功能终端形式发布，同一个服务）
        /// </summary>
        public bool WorkAsIntegrateMode;

        /// <summary>
        /// 如果使用复合功能的话，到底是发布几个功能终端
        /// </summary>
        public int WorkAsIntegrateNums;

        public SocketConfig()
        {
            this.SocketIP = "127.0.0.1";
            this.SocketPort = 9501;
            this.SocketAutoStart = true;
        }
    }
}
