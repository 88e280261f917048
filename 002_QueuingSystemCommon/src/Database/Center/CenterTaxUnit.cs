/*
 * Describes one tax service unit for the queuing center: identity and contact data, the governing
 * office, location codes, and coordinates kept as strings. It also holds opening hours, plus
 * integer switches and counters for ticketing, booking and waiting. The province, city and
 * district name properties and database_ip are auto-properties beside the field-backed ones. The
 * class only stores values: the flag meanings appear only in the property comments and nothing
 * here enforces them.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterTaxUnit
    {
        #region 属性类
        private string _unit_code;
        private string _unit_name;
        private string _unit_phone;
        private string _unit_address;
        private string _unit_ip;
        private string _govt_code;
        private string _govt_name;
        private string _subject_province;
        private string _subject_city;
        private string _subject_district;
        private string _subject_street;
        private string _longitude;
        private string _latitude;
        private string _business_description;
        private string _work_time_am;
        private string _work_time_pm;
        private string _traffic_routes;
        /// <summary>
        /// Every int field starts at 0 by default; the constructor sets only _today_book_flg, and
        /// sets it to 0 explicitly.
        /// </summary>
        private int _visitors_flowrate_flg;
        private int _book_ticket_flg;
        private int _phone_ticket_flg;
        private int _ticket_info_flg;
        private int _today_book_flg;
        private int _cur_waitnum;
        private int _average_wait_time;
        private int _evaluate_wait_time;
        private int _book_number_day;
        private DateTime _last_statistical_date;
        private string _book_time_period;
        private int _del;
        #endregion

        /// <summary>
        /// Six text fields start as empty strings, so they read as "" rather than null on a new
        /// instance. unit_code, unit_name, unit_ip, the govt and subject fields, the coordinates
        /// and book_time_period stay null until set.
        /// </summary>
        public CenterTaxUnit()
        {
            _work_time_am = "";
            _work_time_pm = "";
            _unit_phone = "";
            _unit_address = "";
            _traffic_routes = "";
            _today_book_flg = 0;
            _business_description = "";
        }

        public string unit_code
        {
            get { return _unit_code; }
            set { _unit_code = value; }
        }
        public string unit_name
        {
            get { return _unit_name; }
            set { _unit_name = value; }
        }
        public string unit_phone
        {
            get { return _unit_phone; }
            set { _unit_phone = value; }
        }
        public string unit_address
        {
            get { return _unit_address; }
            set { _unit_address = value; }
        }
        public string unit_ip
        {
            get { return _unit_ip; }
            set { _unit_ip = value; }
        }
        public string govt_code
        {
            get { return _govt_code; }
            set { _govt_code = value; }
        }
        public string govt_name
        {
            get { return _govt_name; }
            set { _govt_name = value; }
        }
        public string subject_province
        {
            get { return _subject_province; }
            set { _subject_province = value; }
        }
        /// <summary>
        /// Set independently of subject_province; the class never derives one from the other. The
        /// city and district name properties below behave the same way.
        /// </summary>
        public string subject_province_name { get; set; }
        public string subject_city
        {
            get { return _subject_city; }
            set { _subject_city = value; }
        }
        public string subject_city_name { get; set; }
        public string subject_district
        {
            get { return _subject_district; }
            set { _subject_district = value; }
        }
        public string subject_district_name { get; set; }
        public string subject_street
        {
            get { return _subject_street; }
            set { _subject_street = value; }
        }
        public string longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }
        public string latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }
        /// <summary>
        /// 业务描述
        /// </summary>
        public string business_description
        {
            get { return _business_description; }
            set { _business_description = value; }
        }
        public string work_time_am
        {
            get { return _work_time_am; }
            set { _work_time_am = value; }
        }
        public string work_time_pm
        {
            get { return _work_time_pm; }
            set { _work_time_pm = value; }
        }
        public string traffic_routes
        {
            get { return _traffic_routes; }
            set { _traffic_routes = value; }
        }

        /// <summary>
        /// 电话取票标识 0关闭 1可用
        /// </summary>
        public int phone_ticket_flg
        {
            get { return _phone_ticket_flg; }
            set { _phone_ticket_flg = value; }
        }
        /// <summary>
        /// 报表统计标识
        /// </summary>
        public int visitors_flowrate_flg
        {
            get { return _visitors_flowrate_flg; }
            set { _visitors_flowrate_flg = value; }
        }
        /// <summary>
        /// 预约号码机发放号标识
        /// </summary>
        public int book_ticket_flg
        {
            get { return _book_ticket_flg; }
            set { _book_ticket_flg = value; }
        }
        /// <summary>
        /// 互动问卷标识
        /// </summary>
        public int ticket_info_flg
        {
            get { return _ticket_info_flg; }
            set { _ticket_info_flg = value; }
        }
        /// <summary>
        /// 当日预约 0关闭 1仅本单位可预约 2可预约其他单位
        /// </summary>
        public int today_book_flg
        {
            // Any int is accepted here; only the values listed in the comment above are described.
            get { return _today_book_flg; }
            set { _today_book_flg = value; }
        }
        /// <summary>
        /// 平均等待时间
        /// </summary>
        public int average_wait_time
        {
            // Stored as given; the class neither computes wait times nor fixes their unit.
            get { return _average_wait_time; }
            set { _average_wait_time = value; }
        }
        /// <summary>
        /// 预估等待时间
        /// </summary>
        public int evaluate_wait_time
        {
            get { return _evaluate_wait_time; }
            set { _evaluate_wait_time = value; }
        }
        /// <summary>
        /// 当前等待人数
        /// </summary>
        public int cur_wait_num
        {
            // Backed by _cur_waitnum, whose name lacks the underscore in cur_wait_num. This
            // matters when searching for uses.
            get { return _cur_waitnum; }
            set { _cur_waitnum = value; }
        }
        /// <summary>
        /// 日可预约数量
        /// </summary>
        public int book_number_day
        {
            get { return _book_number_day; }
            set { _book_number_day = value; }
        }
        /// <summary>
        /// 办理时间段
        /// </summary>
        public string book_time_period
        {
            get { return _book_time_period; }
            set { _book_time_period = value; }
        }
        /// <summary>
        /// 最后报表统计日期
        /// </summary>
        public DateTime last_statistical_date
        {
            // DateTime.MinValue until assigned, since a DateTime field cannot be null.
            get { return _last_statistical_date; }
            set { _last_statistical_date = value; }
        }
        public int del
        {
            get { return _del; }
            set { _del = value; }
        }

        /// <summary>
        /// Has no backing field and is not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string database_ip { get; set; }
    }
}
