/*
 * Holds one notice entry: a numeric UID, its text content and a nullable enabled flag, each behind
 * a plain property.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// Notice:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class Notice
    {
        #region  Model
        private int _uid;
        private string _content;
        /// <summary>
        /// ENABLED is int? rather than bool, so it carries whatever integer was stored and is null
        /// on a new instance.
        /// </summary>
        private int? _enabled;
        #endregion  Model

        #region  Model

        public Notice()
        { }

        /// <summary>
        /// 编号
        /// </summary>
        public int UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 内容
        /// </summary>
        public string CONTENT
        {
            set { _content = value; }
            get { return _content; }
        }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int? ENABLED
        {
            set { _enabled = value; }
            get { return _enabled; }
        }
        #endregion  Model
    }
}
