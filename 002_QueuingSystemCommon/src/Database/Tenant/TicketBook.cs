/*
 * Holds one appointment booking: a numeric UID and a string UUID, the date, business, booked time
 * window, ticket type, the booker's name, ID number, phone and taxpayer number, a verification
 * code, an expiry time, the NJ code, the linked queue ticket UID and a status code. Each property
 * only passes its private field through. Only UID is a non-nullable value, so a new booking reads
 * UID 0 and null everywhere else.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// TicketBook:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TicketBook
    {
        #region Model
        /// <summary>
        /// UID and UUID are separate keys, an int and a string, each set on its own; nothing here
        /// derives one from the other.
        /// </summary>
        private int _uid;
        private string _uuid;
        private DateTime? _date;
        private int? _biz_uid;
        /// <summary>
        /// TIME_START and TIME_END are set independently, and the class keeps no ordering rule
        /// between them.
        /// </summary>
        private DateTime? _time_start;
        private DateTime? _time_end;
        /// <summary>
        /// TYPE is int? rather than an enum, so the ordinary or VIP distinction rests on integer
        /// codes given by the caller.
        /// </summary>
        private int? _type;
        private string _name;
        private string _id_code;
        private string _phone;
        private string _tax_code;
        private string _verify_code;
        private DateTime? _expire_time;
        private string _nj;
        /// <summary>
        /// TKT_UID has the same int? type as Ticket.UID, so the two can be assigned to each other
        /// without conversion.
        /// </summary>
        private int? _tkt_uid;
        /// <summary>
        /// STATUS is int?, so null stays distinct from 0, the documented code for a booking not yet
        /// exchanged.
        /// </summary>
        private int? _status;
        #endregion Model

        #region Model

        public TicketBook()
        { }

        /// <summary>
        /// 票据 UID
        /// </summary>
        public int UID
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 唯一 UID
        /// </summary>
        public string UUID
        {
            set { _uuid = value; }
            get { return _uuid; }
        }
        /// <summary>
        /// 票据生成日期
        /// </summary>
        public DateTime? DATE
        {
            set { _date = value; }
            get { return _date; }
        }
        /// <summary>
        /// 业务UID
        /// </summary>
        public int? BIZ_UID
        {
            set { _biz_uid = value; }
            get { return _biz_uid; }
        }
        /// <summary>
        /// 预约开始时间
        /// </summary>
        public DateTime? TIME_START
        {
            set { _time_start = value; }
            get { return _time_start; }
        }
        /// <summary>
        /// 预约截止时间
        /// </summary>
        public DateTime? TIME_END
        {
            set { _time_end = value; }
            get { return _time_end; }
        }
        /// <summary>
        /// 票据类型，普通票或者VIP票
        /// </summary>
        public int? TYPE
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 预约者姓名
        /// </summary>
        public string NAME
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string ID_CODE
        {
            set { _id_code = value; }
            get { return _id_code; }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string PHONE
        {
            set { _phone = value; }
            get { return _phone; }
        }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string TAX_CODE
        {
            set { _tax_code = value; }
            get { return _tax_code; }
        }
        /// <summary>
        /// 验证码
        /// </summary>
        public string VERIFY_CODE
        {
            set { _verify_code = value; }
            get { return _verify_code; }
        }
        /// <summary>
        /// 预约票过期时间
        /// </summary>
        public DateTime? EXPIRE_TIME
        {
            set { _expire_time = value; }
            get { return _expire_time; }
        }
        /// <summary>
        /// 年检事项代码，如果没有年检则该值为空
        /// </summary>
        public string NJ
        {
            set { _nj = value; }
            get { return _nj; }
        }
        /// <summary>
        /// 预约换领排队票据UID，如果未换领则该值为空
        /// </summary>
        public int? TKT_UID
        {
            set { _tkt_uid = value; }
            get { return _tkt_uid; }
        }
        /// <summary>
        /// 状态：0正常未换票，1已换票，2超时未换票，3废弃
        /// </summary>
        public int? STATUS
        {
            set { _status = value; }
            get { return _status; }
        }
        #endregion Model

    }
}
