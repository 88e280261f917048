/*
 * Represents one queue ticket: its number and numeric form, creation date and time text, window,
 * business, employee, call and service times, rating and status code. Beside the field-backed
 * properties it carries the members biz, BIZ_NAME, WIN_NAME, EMP_NAME, EMP_ID, type and
 * TicketVerify, which have no backing field of their own and which this class does not fill,
 * except type. STATUS_STRING derives a label from the raw status each time it is read. All value
 * fields are nullable, so a new ticket has no UID, status or times until they are set.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// Ticket:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class Ticket
    {
        #region Model
        /// <summary>
        /// UID is int? here, so a ticket can exist without an id, unlike TicketBook and
        /// TicketExchange, whose UID is a plain int.
        /// </summary>
        private int? _uid;
        private string _tkt_id;
        private int? _tkt_intid;
        private DateTime? _tkt_date;
        private string _tkt_time;
        private int? _win_id;
        private int? _biz_uid;
        private int? _emp_uid;
        private DateTime? _start_time;
        private DateTime? _end_time;
        private int? _rank;
        private int? _status;
        private DateTime? _first_time;
        private DateTime? _sec_start_time;
        #endregion Model

        #region Model

        /// <summary>
        /// The constructor only sets type to TicketType.normal; every other member keeps its
        /// default.
        /// </summary>
        public Ticket()
        {
            this.type = TicketType.normal;
        }

        /// <summary>
        /// 票据 UID
        /// </summary>
        public int? UID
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
        /// 序号（ID数字化）
        /// </summary>
        public int? TKT_INTID
        {
            set { _tkt_intid = value; }
            get { return _tkt_intid; }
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
        /// <summary>
        /// 呼叫窗口（冗余字段，方便查询，减少表关联）
        /// </summary>
        public int? WIN_ID
        {
            set { _win_id = value; }
            get { return _win_id; }
        }
        /// <summary>
        /// 业务UID
        /// </summary>
        public int? BIZ_UID
        {
            set { _biz_uid = value; }
            get { return _biz_uid; }
        }
        public int? EMP_UID
        {
            set { _emp_uid = value; }
            get { return _emp_uid; }
        }
        /// <summary>
        /// 开始时间（表示接受业务时间）
        /// </summary>
        public DateTime? START_TIME
        {
            set { _start_time = value; }
            get { return _start_time; }
        }
        /// <summary>
        /// 完成时间（完成业务办理时间）
        /// </summary>
        public DateTime? END_TIME
        {
            set { _end_time = value; }
            get { return _end_time; }
        }
        /// <summary>
        /// 评价
        /// </summary>
        public int? RANK
        {
            set { _rank = value; }
            get { return _rank; }
        }
        /// <summary>
        /// 0-等待，1未换领，2已换领，3已呼叫，4办理中，5完成，-1弃号，-2过号，-3换领超时 -4换领作废
        /// </summary>
        public int? STATUS
        {
            set { _status = value; }
            get { return _status; }
        }
        /// <summary>
        /// 首次呼叫时间
        /// </summary>
        public DateTime? FIRST_TIME
        {
            set { _first_time = value; }
            get { return _first_time; }
        }
        /// <summary>
        /// 第二次呼叫时间
        /// </summary>
        public DateTime? SEC_START_TIME
        {
            set { _sec_start_time = value; }
            get { return _sec_start_time; }
        }

        #endregion Model

        /// <summary>
        /// Computed on every read from _status, so it follows changes to STATUS at once; for
        /// example, STATUS = 3 gives "正在呼叫".
        /// </summary>
        public string STATUS_STRING
        {
            get
            {
                var ret = string.Empty;
                // Only codes 0 to 8 have a label. Null, negative codes and anything above 8 fall
                // through, since there is no default case, and return string.Empty.
                switch (this._status)
                {
                    case 0:
                        ret = "正在等候";
                        break;
                    case 1:
                        ret = "未换领";
                        break;
                    case 2:
                        ret = "已换领";
                        break;
                    case 3:
                        ret = "正在呼叫";
                        break;
                    case 4:
                        ret = "正在办理";
                        break;
                    case 5:
                        ret = "完成";
                        break;
                    case 6:
                        ret = "弃号";
                        break;
                    case 7:
                        ret = "换领超时";
                        break;
                    case 8:
                        ret = "换领作废";
                        break;
                }
                return ret;
            }
        }

        /// <summary>
        /// biz, type and TicketVerify are public fields while the name members are auto-properties,
        /// so reflection over properties alone will not see the three fields.
        /// </summary>
        public Business biz;
        public string BIZ_NAME { get; set; }
        public string WIN_NAME { get; set; }
        public string EMP_NAME { get; set; }
        public string EMP_ID { get; set; }
        public TicketType type;
        public TicketVerify TicketVerify;
    }
}
