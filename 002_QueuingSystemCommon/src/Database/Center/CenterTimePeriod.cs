/*
 * Describes one bookable time slot: an id, start and end times, a booking limit, and a booked_num
 * auto-property kept beside them. Nothing here relates booked_num to book_num_limit.
 */
namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// 办理时间段配置
    /// </summary>
    public class CenterTimePeriod
    {
        /// <summary>
        /// 时间段ID
        /// </summary>
        private int _id;
        /// <summary>
        /// 开始时间
        /// </summary>
        private string _start_time;
        /// <summary>
        /// 结束时间
        /// </summary>
        private string _end_time;
        /// <summary>
        /// 预约限额
        /// </summary>
        private int _book_num_limit;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Times are plain strings; the class neither parses them nor checks that start_time
        /// precedes end_time.
        /// </summary>
        public string start_time
        {
            get { return _start_time; }
            set { _start_time = value; }
        }
        public string end_time
        {
            get { return _end_time; }
            set { _end_time = value; }
        }
        public int book_num_limit
        {
            get { return _book_num_limit; }
            set { _book_num_limit = value; }
        }
        /// <summary>
        /// 已预约数
        /// </summary>
        public int booked_num { get; set; }
    }
}
