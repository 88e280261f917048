/*
 * Records one ticket handling entry: its long UID, ticket number, date and time text, window,
 * business id, prefix and name, employee id, work number and name, start, second call and end
 * times, rating, status and a sync flag. Business and employee names are held as copied text
 * beside their ids, so a log entry carries them directly. WIN_NAME is an auto-property outside the
 * field region and has no private field.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// TicketLog:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TicketLog
    {
        #region  Model
        /// <summary>
        /// UID is a long, like SystemLog.uid, and wider than the int? UID of Ticket.
        /// </summary>
        private long _uid;
        private string _tkt_id;
        private DateTime? _tkt_date;
        private string _tkt_time;
        /// <summary>
        /// WIN_ID is a string here while Ticket.WIN_ID is int?, so copying between the two needs a
        /// conversion.
        /// </summary>
        private string _win_id;
        private int? _biz_uid;
        private string _biz_prefix;
        private string _biz_name;
        private int? _emp_uid;
        private string _emp_id;
        private string _emp_name;
        private DateTime? _start_time;
        private DateTime? _sec_start_time;
        private DateTime? _end_time;
        private int? _rank;
        /// <summary>
        /// STATUS is int? with no label property here, unlike Ticket, which maps its status through
        /// STATUS_STRING.
        /// </summary>
        private int? _status;
        /// <summary>
        /// SYNC_STATUS is int?, so besides the documented 0 and 1 it is null on a new entry.
        /// </summary>
        private int? _sync_status;
        #endregion  Model

        #region  Model

        public TicketLog()
        { }

        /// <summary>
        /// 业务操作日志自动增加UID
        /// </summary>
        public long UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 票号
        /// </summary>
        public string TKT_ID
        {
            set { _tkt_id = value; }
            get { return _tkt_id; }
        }
        /// <summary>
        /// 票据生成日期
        /// </summary>
        public DateTime? TKT_DATE
        {
            set { _tkt_date = value; }
            get { return _tkt_date; }
        }
        /// <summary>
        /// 表示生成票据时的时间（小时+分钟+秒），主要用于区分票据产生的先后顺序
        /// </summary>
        public string TKT_TIME
        {
            set { _tkt_time = value; }
            get { return _tkt_time; }
        }
        public string WIN_ID
        {
            set { _win_id = value; }
            get { return _win_id; }
        }
        public int? BIZ_UID
        {
            set { _biz_uid = value; }
            get { return _biz_uid; }
        }
        public string BIZ_PREFIX
        {
            set { _biz_prefix = value; }
            get { return _biz_prefix; }
        }
        public string BIZ_NAME
        {
            set { _biz_name = value; }
            get { return _biz_name; }
        }
        public int? EMP_UID
        {
            set { _emp_uid = value; }
            get { return _emp_uid; }
        }
        public string EMP_ID
        {
            set { _emp_id = value; }
            get { return _emp_id; }
        }
        public string EMP_NAME
        {
            set { _emp_name = value; }
            get { return _emp_name; }
        }
        public DateTime? START_TIME
        {
            set { _start_time = value; }
            get { return _start_time; }
        }
        /// <summary>
        /// 第二次呼叫时间
        /// </summary>
        public DateTime? SEC_START_TIME
        {
            set { _sec_start_time = value; }
            get { return _sec_start_time; }
        }
        public DateTime? END_TIME
        {
            set { _end_time = value; }
            get { return _end_time; }
        }
        public int? RANK
        {
            set { _rank = value; }
            get { return _rank; }
        }
        public int? STATUS
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 0未同步时间服务器，1已经同步时间服务器
        /// </summary>
        public int? SYNC_STATUS
        {
            set { _sync_status = value; }
            get { return _sync_status; }
        }
        #endregion  Model

        public string WIN_NAME { get; set; }
    }
}
