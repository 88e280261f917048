/*
 * Holds one exchange record: the generated UID, business, ticket type, taxpayer and ID numbers,
 * verification code, expiry time, NJ code and the resulting ticket UID. Its fields have the same
 * types as the like-named ones in TicketBook, which also keeps the booker's name, phone, dates and
 * status. Each property is a plain pass-through to its field.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// TicketExchange:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TicketExchange
    {
        #region Model
        /// <summary>
        /// UID is a plain int and reads 0 until set; all other value fields are nullable and start
        /// as null.
        /// </summary>
        private int _uid;
        private int? _biz_uid;
        private int? _type;
        private string _tax_code;
        private string _id_code;
        private string _verify_code;
        private DateTime? _expire_time;
        private string _nj;
        /// <summary>
        /// TKT_UID is int?, like Ticket.UID, and stays null until a value is assigned.
        /// </summary>
        private int? _tkt_uid;
        #endregion Model

        #region Model

        public TicketExchange()
        { }

        /// <summary>
        /// 生成票据 UID
        /// </summary>
        public int UID
        {
            set { _uid = value; }
            get { return _uid; }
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
        /// 票据类型，普通票或者VIP票
        /// </summary>
        public int? TYPE
        {
            set { _type = value; }
            get { return _type; }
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
        /// 身份证号
        /// </summary>
        public string ID_CODE
        {
            set { _id_code = value; }
            get { return _id_code; }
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
        /// 排队票截止过期时间
        /// </summary>
        public DateTime? EXPIRE_TIME
        {
            set { _expire_time = value; }
            get { return _expire_time; }
        }
        /// <summary>
        /// 年检代码
        /// </summary>
        public string NJ
        {
            set { _nj = value; }
            get { return _nj; }
        }
        /// <summary>
        /// 生成排队号码 UID
        /// </summary>
        public int? TKT_UID
        {
            set { _tkt_uid = value; }
            get { return _tkt_uid; }
        }
        #endregion Model

    }
}
