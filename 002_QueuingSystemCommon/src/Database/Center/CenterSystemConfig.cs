/*
 * Holds one configuration entry as a string key, value and memo. It also offers
 * BOOK_TICKET_DOWNLOAD as a named key whose text equals the constant's own name.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterSystemConfig
    {
        private string _key;
        private string _value;
        private string _memo;

        /// <summary>
        /// 预约单可打印标识
        /// </summary>
        public const string BOOK_TICKET_DOWNLOAD = "BOOK_TICKET_DOWNLOAD";

        public CenterSystemConfig()
        {

        }
        public string KEY
        {
            set { _key = value; }
            get { return _key; }
        }
        public string VALUE
        {
            set { _value = value; }
            get { return _value; }
        }
        public string MEMO
        {
            set { _memo = value; }
            get { return _memo; }
        }
    }
}
