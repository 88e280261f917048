/*
 * Describes one service window: its numeric UID, name, SID text, LED address and text, and an
 * enabled flag, each behind a plain property.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// Window:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class WindowInfo
    {
        #region Model
        private int _uid;
        private string _name;
        /// <summary>
        /// The LED address and text are stored as free strings; this class does no formatting or
        /// validation of them.
        /// </summary>
        private string _led_address;
        private string _led_text;
        private string _sid;
        /// <summary>
        /// ENABLED is int? rather than bool, so null, 0 and any other integer can all be stored;
        /// UID is a plain int and reads 0 until set.
        /// </summary>
        private int? _enabled;
        #endregion Model

        #region Model

        public WindowInfo()
        { }

        /// <summary>
        /// 自动编号
        /// </summary>
        public int UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 窗口名称
        /// </summary>
        public string NAME
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 窗口ID
        /// </summary>
        public string SID
        {
            set { _sid = value; }
            get { return _sid; }
        }
        /// <summary>
        /// 窗口LED地址
        /// </summary>
        public string LED_ADDRESS
        {
            set { _led_address = value; }
            get { return _led_address; }
        }
        /// <summary>
        /// 窗口LED文本
        /// </summary>
        public string LED_TEXT
        {
            set { _led_text = value; }
            get { return _led_text; }
        }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int? ENABLED
        {
            set { _enabled = value; }
            get { return _enabled; }
        }
        #endregion Model

    }
}
