/*
 * Describes one connected client by its unit code, tenant id, machine code, version, IP and a JSON
 * configuration string, each held in a private field behind a plain get/set property.
 * [Serializable] lets instances go through .NET binary serialization, which copies the private
 * backing fields.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// 当前客户端信息
    /// </summary>
    [Serializable]
    public class ClientInfo
    {

        /// <summary>
        /// 客户端设备唯一识别码（柜台、分中心、大屏、领号机等统一编码，如10001，10002）
        /// </summary>
        public string unit_code
        {
            set { _unit_code = value; }
            get { return _unit_code; }
        }
        private string _unit_code;

        /// <summary>
        /// 租户ID，用于区分大租户
        /// </summary>
        public string mid
        {
            set { _mid = value; }
            get { return _mid; }
        }
        private string _mid;

        /// <summary>
        /// 登录时机器码，用于检查是否授权使用该系统
        /// </summary>
        public string machine_code
        {
            set { _machine_code = value; }
            get { return _machine_code; }
        }
        private string _machine_code;

        /// <summary>
        /// 当前客户端版本
        /// </summary>
        public string version
        {
            set { _version = value; }
            get { return _version; }
        }
        private string _version;

        /// <summary>
        /// 客户端IP
        /// </summary>
        public string ip
        {
            set { _ip = value; }
            get { return _ip; }
        }
        private string _ip;

        /// <summary>
        /// 当前客户端配置信息，要求是JSON格式字符串
        /// </summary>
        public string config_info { get => _config_info; set => _config_info = value; }
        /// <summary>
        /// Starts as an empty string rather than null, so reading config_info before it is set
        /// gives "" while the other properties give null.
        /// </summary>
        private string _config_info = "";
    }
}
