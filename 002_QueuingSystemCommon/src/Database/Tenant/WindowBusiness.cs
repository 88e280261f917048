/*
 * Links one business to one window by their UIDs, with an optional priority for that pair.
 */
using System;
namespace QueuingSystem.Common.Database.Tenant
{

    /// <summary>
    /// WindowBusiness:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class WindowBusiness
    {
        #region Model
        /// <summary>
        /// Both UIDs are plain ints and read 0 on a new instance. Only PRIORITY can be null, which
        /// keeps a priority that was never set apart from priority 0.
        /// </summary>
        private int _biz_uid;
        private int _win_uid;
        private int? _priority;

        #endregion Model

        #region Model

        public WindowBusiness()
        { }

        /// <summary>
        /// 业务UID
        /// </summary>
        public int BIZ_UID
        {
            set { _biz_uid = value; }
            get { return _biz_uid; }
        }
        /// <summary>
        /// 窗口UID
        /// </summary>
        public int WIN_UID
        {
            set { _win_uid = value; }
            get { return _win_uid; }
        }
        /// <summary>
        /// 优先级，默认和业务优先级相同，也可以单独设置
        /// </summary>
        public int? PRIORITY
        {
            set { _priority = value; }
            get { return _priority; }
        }
        #endregion Model

    }
}
