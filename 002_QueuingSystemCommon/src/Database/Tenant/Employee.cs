/*
 * Carries one employee record: a numeric UID, name, work number, login account, password, image
 * path and three nullable integer flags for status, enabled and access. Each property only reads
 * or writes its private field, with no checks or conversion.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// Employee:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class Employee
    {
        #region Model
        /// <summary>
        /// UID is a plain int, so a new Employee reads 0 until it is set, whereas the three int?
        /// fields below start as null and can represent missing database values.
        /// </summary>
        private int _uid;
        private string _name;
        private string _id;
        private string _username;
        private string _password;
        private string _image;
        /// <summary>
        /// STATUS is int?, so every documented code fits, including the negative one, and null
        /// stays distinct from 0.
        /// </summary>
        private int? _status;
        private int? _enabled;
        private int? _access;
        #endregion Model

        #region Model

        public Employee()
        { }

        /// <summary>
        /// 员工编号
        /// </summary>
        public int UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 姓名
        /// </summary>
        public string NAME
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 工号
        /// </summary>
        public string ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 登录账号
        /// </summary>
        public string USERNAME
        {
            set { _username = value; }
            get { return _username; }
        }
        /// <summary>
        /// 登录密码，可以建立简单加密方法。
        /// </summary>
        public string PASSWORD
        {
            set { _password = value; }
            get { return _password; }
        }
        /// <summary>
        /// 个人头像图片，尺寸建议为 80x80
        /// </summary>
        public string IMAGE
        {
            set { _image = value; }
            get { return _image; }
        }
        /// <summary>
        /// 员工状态：0正常，1休息，2培训，-1离职，由具体业务自定义。
        /// </summary>
        public int? STATUS
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 员工是否启用
        /// </summary>
        public int? ENABLED
        {
            set { _enabled = value; }
            get { return _enabled; }
        }
        /// <summary>
        /// 权限控制
        /// </summary>
        public int? ACCESS
        {
            set { _access = value; }
            get { return _access; }
        }
        #endregion Model
    }
}
