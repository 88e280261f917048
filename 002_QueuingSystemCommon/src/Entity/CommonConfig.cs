/*
 * Holds the display and socket settings shared by the program as plain serializable properties,
 * with defaults set by the constructor and no behavior of its own.
 */
using System;

namespace QueuingSystem.Common.Entity
{
    [Serializable]
    public class CommonConfig
    {
        public CommonConfig()
        {
            SocketIP = "127.0.0.1";
            SocketPort = 9501;
            SocketAutoStart = false;
            ShowToScreen = 0;
            RevertWindow = false;
            RevertScreen = false;
        }

        /// <summary>
        /// Socket监听IP
        /// </summary>
        public string SocketIP { get; set; }

        /// <summary>
        /// Socket监听端口
        /// </summary>
        public int SocketPort { get; set; }

        /// <summary>
        /// Socket是否自启动
        /// </summary>
        public bool SocketAutoStart { get; set; }

        public bool WorkAsIntegrateMode { get; set; }

        public int WorkAsIntegrateNums { get; set; }

        public int WorkAsIntegrateColumns { get; set; }

        public int WorkAsIntegrateDirect { get; set; }

        /// <summary>
        /// 选择以哪个屏幕显示信息
        /// </summary>
        public int ShowToScreen { get; set; }

        /// <summary>
        /// 是否所有屏幕滚动播放
        /// </summary>
        public bool ScrollAllScreen { get; set; }

        public bool ShowWrapScreen { get; set; }

        /// <summary>
        /// 是否倒序显示
        /// </summary>
        public bool RevertWindow { get; set; }

        /// <summary>
        /// 是否倒序显示
        /// </summary>
        public bool RevertScreen { get; set; }
    }
}
