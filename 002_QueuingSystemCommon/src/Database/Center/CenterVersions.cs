using QueuingSystem.Common.Badges;

namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// 软件包升级版本配置
    /// </summary>
    public class CenterVersions
    {
        /// <summary>
        /// 单位环境
        /// </summary>
        public string unit_code
        {
            set;
            get;
        }
        /// <summary>
        /// 呼叫客户端
        /// </summary>
        public string callclient_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 安卓评价终端
        /// </summary>
        public string androidrankclient_ver
        {
            set;
            get;
        }
        /// <summary>
        /// Windows评价终端
        /// </summary>
        public string windowrankclient_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 电子引导屏客户端
        /// </summary>
        public string tvclient_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 取票客户端
        /// </summary>
        public string ticketclient_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 同屏广告显示客户端
        /// </summary>
        public string syncscreen_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 高速公路35寸同屏广告终端
        /// </summary>
        public string synczhscreen_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 轮流显示客户端
        /// </summary>
        public string windowscreen_ver
        {
            set;
            get;
        }
        /// <summary>
        /// LED声讯服务客户端
        /// </summary>
        public string ledaudioserivce_ver
        {
            set;
            get;
        }
        /// <summary>
        /// 数据传输服务
        /// </summary>
        public string dataservice_ver
        {
            set;
            get;
        }
    }
}
