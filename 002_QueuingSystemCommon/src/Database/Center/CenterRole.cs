/*
 * Holds one role as an integer id and a name, with no logic of its own.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterRole
    {
        private int _role_id;
        private string _role_name;

        public CenterRole()
        { }

        public int role_id
        {
            get { return _role_id; }
            set { _role_id = value; }
        }
        public string role_name
        {
            get { return _role_name; }
            set { _role_name = value; }
        }
    }
}
