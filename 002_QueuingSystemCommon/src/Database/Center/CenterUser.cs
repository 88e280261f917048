/*
 * Serializable account record. Its backing fields start with defaults: status is UserStatus.use
 * (1, enabled per its doc), is_preset is 0 and del is 0. token, unit_name and role_name are
 * auto-properties without explicit fields.
 */
using QueuingSystem.Common.Enum;
using System;
using System.Data.SqlClient;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterUser
    {
        private int _uid;
        private string _username;
        private string _password;
        private string _nick_name;
        private string _unit_code;
        private int? _role_id;
        /// <summary>
        /// UserStatus resolves to the enum in this same namespace before the imported one, so the
        /// default is 1.
        /// </summary>
        private int _status = (int)UserStatus.use;
        private int _is_preset = 0;
        private int _del = 0;

        /// <summary>
        /// 账号ID
        /// </summary>
        public int uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        /// 账号
        /// </summary>
        public string username
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// 密码，新增/修改账号时自动加密
        /// </summary>
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string nick_name
        {
            get { return _nick_name; }
            set { _nick_name = value; }
        }

        /// <summary>
        /// 办税厅代码
        /// </summary>
        public string unit_code
        {
            get { return _unit_code; }
            set { _unit_code = value; }
        }

        /// <summary>
        /// 角色ID，对应tb_role表的uid字段
        /// </summary>
        public int? role_id
        {
            get { return _role_id; }
            set { _role_id = value; }
        }

        /// <summary>
        /// 账号状态，0-禁用，1-启用
        /// </summary>
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 是否预设账号
        /// 预设的账号无法通过此接口修改
        /// 0-非预设 1-预设
        /// </summary>
        public int is_preset
        {
            get { return _is_preset; }
            set { _is_preset = value; }
        }


        /// <summary>
        /// 账号是否删除。
        /// 注意现数据库中添加了此字段但未将原先的数据删除
        /// </summary>
        public int del
        {
            get { return _del; }
            set { _del = value; }
        }

        /// <summary>
        /// 返回token，如果密码校验失败这个字段为null
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 办税厅名称
        /// </summary>
        public string unit_name { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string role_name { get; set; }
    }
}
