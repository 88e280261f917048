/*
 * Keeps the state of one window: the window UID, current employee UID, status code, PC name,
 * client version and last update time.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// WindowStatus:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class WindowStatus
    {
        #region Model
        /// <summary>
        /// WIN_UID is the only non-nullable member, so an instance always holds a window number,
        /// reading 0 until set, while EMP_UID stays null when no employee is recorded.
        /// </summary>
        private int _win_uid;
        private int? _emp_uid;
        private int? _status;
        private string _pc_name;
        private string _client_ver;
        /// <summary>
        /// UPDATE_TIME is a nullable DateTime that the caller sets; this class does not stamp it
        /// when other members change.
        /// </summary>
        private DateTime? _update_time;
        #endregion Model

        #region Model

        public WindowStatus()
        { }

        public int WIN_UID
        {
            set { _win_uid = value; }
            get { return _win_uid; }
        }
        public int? EMP_UID
        {
            set { _emp_uid = value; }
            get { return _emp_uid; }
        }
        /// <summary>
        /// 窗口状态，0正常呼叫，1暂停
        /// </summary>
        public int? STATUS
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string PC_NAME
        {
            set { _pc_name = value; }
            get { return _pc_name; }
        }
        /// <summary>
        /// 窗口端程序版本号
        /// </summary>
        public string CLIENT_VER
        {
            set { _client_ver = value; }
            get { return _client_ver; }
        }
        /// <summary>
        /// 窗口状态最后更新时间
        /// </summary>
        public DateTime? UPDATE_TIME
        {
            set { _update_time = value; }
            get { return _update_time; }
        }
        #endregion Model
    }
}
