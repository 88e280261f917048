/*
 * Holds one business_things row, read and written by CenterBizThingsModel, linking a string ID to
 * a THINGS_UID and a BUSINESS_UID. The integers stay 0 until set.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterBizThings
    {
        private string _id;
        private int _things_uid;
        private int _business_uid;
        public CenterBizThings()
        { }
        public string ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public int THINGS_UID
        {
            set { _things_uid = value; }
            get { return _things_uid; }
        }
        public int BUSINESS_UID
        {
            set { _business_uid = value; }
            get { return _business_uid; }
        }
    }
}
