/*
 * Holds one record of the gdslb text, the sssx_dl_dm and sssx_dl_mc pair, the sssx_dm and sssx_mc
 * pair, and an integer id, all as plain properties over private fields.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// Things:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class Things
    {
        #region Model
        private string _gdslb;
        private string _sssx_dl_dm;
        private string _sssx_dl_mc;
        private string _sssx_dm;
        private string _sssx_mc;
        /// <summary>
        /// id is a plain int and so reads 0 on a new instance, while the five string fields start
        /// as null.
        /// </summary>
        private int _id;
        #endregion Model

        #region Model

        public Things()
        { }

        /// <summary>
        /// 国地税类别
        /// </summary>
        public string gdslb
        {
            set { _gdslb = value; }
            get { return _gdslb; }
        }
        /// <summary>
        /// The code and name of each pair are independent strings; nothing here checks that they
        /// belong together.
        /// </summary>
        public string sssx_dl_dm
        {
            set { _sssx_dl_dm = value; }
            get { return _sssx_dl_dm; }
        }
        public string sssx_dl_mc
        {
            set { _sssx_dl_mc = value; }
            get { return _sssx_dl_mc; }
        }
        /// <summary>
        /// 事项代码
        /// </summary>
        public string sssx_dm
        {
            set { _sssx_dm = value; }
            get { return _sssx_dm; }
        }
        public string sssx_mc
        {
            set { _sssx_mc = value; }
            get { return _sssx_mc; }
        }
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        #endregion Model
    }
}
