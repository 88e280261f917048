/*
 * Describes one published release of a module: version, publish date, change notes, and the
 * download locations of its update and deployment packages. It also records who last changed the
 * record and when, plus an integer del value. It is a plain holder with no logic and, unlike the
 * neighbouring classes, is not marked Serializable.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    public class CenterProduct
    {
        /// <summary>
        /// 模块ID
        /// </summary>
        private string _mid;
        /// <summary>
        /// 版本
        /// </summary>
        private string _version;
        /// <summary>
        /// 发布日期
        /// </summary>
        private DateTime _publish_date;
        /// <summary>
        /// 升级内容
        /// </summary>
        private string _update_content;
        /// <summary>
        /// 升级包
        /// </summary>
        private string _updating_package_url;
        /// <summary>
        /// 部署包
        /// </summary>
        private string _deploying_packages_url;
        /// <summary>
        /// 最后更新
        /// </summary>
        private DateTime _last_update_date;
        /// <summary>
        /// 操作人
        /// </summary>
        private string _last_update_name;
        private int _del;

        public string mid
        {
            get { return _mid; }
            set { _mid = value; }
        }
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// DateTime cannot be null, so an unassigned publish_date or last_update_date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime publish_date
        {
            get { return _publish_date; }
            set { _publish_date = value; }
        }
        public string update_content
        {
            get { return _update_content; }
            set { _update_content = value; }
        }
        public string updating_package_url
        {
            get { return _updating_package_url; }
            set { _updating_package_url = value; }
        }
        public string deploying_packages_url
        {
            get { return _deploying_packages_url; }
            set { _deploying_packages_url = value; }
        }
        public DateTime last_update_date
        {
            get { return _last_update_date; }
            set { _last_update_date = value; }
        }
        public string last_update_name
        {
            get { return _last_update_name; }
            set { _last_update_name = value; }
        }
        public int del
        {
            get { return _del; }
            set { _del = value; }
        }
    }
}
