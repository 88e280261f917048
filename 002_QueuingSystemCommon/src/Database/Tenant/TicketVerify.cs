/*
 * Holds one verification record: its UID, the person's name, an ID or taxpayer number, the
 * comparison type and value, a VIP flag, the verified ticket UID and the date. COMPARECODE and
 * IsVip are strings, so their documented 0 and 1 codes must be compared as text, for example "1",
 * not as integers. Fields and properties follow the same plain pass-through pattern as the other
 * entities.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// TicketVerify:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TicketVerify
    {
        #region  Model
        private int _uid;
        private string _name;
        private string _code;
        /// <summary>
        /// The private field order differs from the property order; each property still reads and
        /// writes only its own field.
        /// </summary>
        private string _comparecode;
        private string _isvip;
        private string _comparevalue;
        /// <summary>
        /// TKT_UID is int?, matching Ticket.UID, and Ticket holds a reference of this type in its
        /// TicketVerify field.
        /// </summary>
        private int? _tkt_uid;
        private DateTime? _date;
        #endregion  Model

        #region  Model

        public TicketVerify()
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
        /// 核验人姓名
        /// </summary>
        public string NAME
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 身份证号/纳税人识别号
        /// </summary>
        public string CODE
        {
            set { _code = value; }
            get { return _code; }
        }
        /// <summary>
        /// 比对类型（0：身份证；1：纳税人识别号）
        /// </summary>
        public string COMPARECODE
        {
            set { _comparecode = value; }
            get { return _comparecode; }
        }
        /// <summary>
        /// 比对值
        /// </summary>
        public string COMPAREVALUE
        {
            set { _comparevalue = value; }
            get { return _comparevalue; }
        }
        /// <summary>
        /// 是否VIP（0：否；1：是）
        /// </summary>
        public string IsVip
        {
            set { _isvip = value; }
            get { return _isvip; }
        }
        /// <summary>
        /// 业务UID
        /// </summary>
        public int? TKT_UID
        {
            set { _tkt_uid = value; }
            get { return _tkt_uid; }
        }
        /// <summary>
        /// 票据核验日期
        /// </summary>
        public DateTime? DATE
        {
            set { _date = value; }
            get { return _date; }
        }
        #endregion  Model

    }
}
