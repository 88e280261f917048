/*
 * Describes one log entry: its id, time, type, level, thread id, client unit code, module and
 * message text. The properties are declared in a different order from the fields, which has no
 * effect at runtime, since each property reads and writes only its own field. Every field except
 * the id is a reference or nullable type, so a new entry has null for all of them and 0 for the
 * id.
 */
using System;

namespace QueuingSystem.Common.Database.Tenant
{
    /// <summary>
    /// SystemLog:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class SystemLog
    {
        #region Model
        /// <summary>
        /// The id is a long, so it can go past the int range used by most of the other entity UIDs.
        /// </summary>
        private long _uid;
        private DateTime? _log_time;
        private string _log_type;
        private string _log_level;
        /// <summary>
        /// threadid is held as a string, not a number, so any thread identifier text can be stored.
        /// </summary>
        private string _threadid;
        private string _unit_code;
        private string _log_module;
        private string _log_content;
        #endregion Model

        #region Model

        public SystemLog()
        { }

        /// <summary>
        /// 唯一id，默认自动增长
        /// </summary>
        public long uid
        {
            set { _uid = value; }
            get { return _uid; }
        }
        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTime? log_time
        {
            set { _log_time = value; }
            get { return _log_time; }
        }
        /// <summary>
        /// 日志类型：info/debug/error等
        /// </summary>
        public string log_type
        {
            set { _log_type = value; }
            get { return _log_type; }
        }
        /// <summary>
        /// 日志内容，具体记录的日志信息
        /// </summary>
        public string log_content
        {
            set { _log_content = value; }
            get { return _log_content; }
        }
        /// <summary>
        /// 分类标志：一般根据日志跟踪和重要性分类，如：trace/info/debug/error等）
        /// </summary>
        public string log_level
        {
            set { _log_level = value; }
            get { return _log_level; }
        }
        /// <summary>
        /// 日志所属模块：指具体某个模块名称或者程序名称
        /// </summary>
        public string log_module
        {
            set { _log_module = value; }
            get { return _log_module; }
        }
        /// <summary>
        /// 客户端唯一识别码
        /// </summary>
        public string unit_code
        {
            set { _unit_code = value; }
            get { return _unit_code; }
        }
        /// <summary>
        /// 线程id
        /// </summary>
        public string threadid
        {
            set { _threadid = value; }
            get { return _threadid; }
        }
        #endregion Model

    }
}
