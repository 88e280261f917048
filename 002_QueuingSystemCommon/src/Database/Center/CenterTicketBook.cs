/*
 * Serializable record for one booking, with lower-case property names, each backed by a private
 * field. Dates are DateTime values that default to DateTime.MinValue. type and ticket_uid are
 * nullable so they can stay unset, while status and enabled are plain ints that default to 0.
 * update_date alone is a string.
 */
using System;
using System.Data.SqlClient;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterTicketBook
    {
        private int _uid;
        public int uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        private string _unit_code;
        public string unit_code
        {
            get { return _unit_code; }
            set { _unit_code = value; }
        }

        private int _biz_uid;
        public int biz_uid
        {
            get { return _biz_uid; }
            set { _biz_uid = value; }
        }

        private string _biz_name;
        public string biz_name
        {
            get { return _biz_name; }
            set { _biz_name = value; }
        }

        private DateTime _date;
        public DateTime date
        {
            get { return _date; }
            set { _date = value; }
        }

        private DateTime _time_start;
        public DateTime time_start
        {
            get { return _time_start; }
            set { _time_start = value; }
        }

        private DateTime _time_end;
        public DateTime time_end
        {
            get { return _time_end; }
            set { _time_end = value; }
        }

        private DateTime _expire_time;
        public DateTime expire_time
        {
            get { return _expire_time; }
            set { _expire_time = value; }
        }

        /// <summary>
        /// Null means no type was given; 0 is a real value, distinct from unset.
        /// </summary>
        private int? _type;
        public int? type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _origin_identify;
        public string origin_identify
        {
            get { return _origin_identify; }
            set { _origin_identify = value; }
        }

        /// <summary>
        /// The booker_* properties use backing fields with shorter names (_name, _id_code, _phone,
        /// _tax_code, _company_name), and binary serialization stores those field names.
        /// </summary>
        private string _name;
        public string booker_name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _id_code;
        public string booker_idcode
        {
            get { return _id_code; }
            set { _id_code = value; }
        }

        private string _phone;
        public string booker_phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        private string _tax_code;
        public string booker_taxcode
        {
            get { return _tax_code; }
            set { _tax_code = value; }
        }

        private string _company_name;
        public string booker_company_name
        {
            get { return _company_name; }
            set { _company_name = value; }
        }

        private string _verify_code;
        public string verify_code
        {
            get { return _verify_code; }
            set { _verify_code = value; }
        }

        /// <summary>
        /// Null until a ticket is linked to this booking.
        /// </summary>
        private int? _ticket_uid;
        public int? ticket_uid
        {
            get { return _ticket_uid; }
            set { _ticket_uid = value; }
        }

        private int _status;
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        private int _enabled;
        public int enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// A string, unlike the DateTime fields above, so any format is accepted unchecked.
        /// </summary>
        private string _update_date;
        public string update_date
        {
            get { return _update_date; }
            set { _update_date = value; }
        }

    }
}
