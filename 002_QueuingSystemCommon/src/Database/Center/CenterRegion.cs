/*
 * Holds one region node with a string id, name and pid and an integer level. Three auto-properties
 * sit beside the field-backed ones, carrying a full name and the province's dm and name. The class
 * does not link pid to any other record or check level.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterRegion
    {
        private string _id;
        private string _name;
        private string _pid;
        private int _level;

        public CenterRegion()
        {
            
        }
        public string id
        {
            set { _id = value; }
            get { return _id; }
        }


        public string name
        {
            set { _name = value; }
            get { return _name; }
        }


        public string pid
        {
            set { _pid = value; }
            get { return _pid; }
        }


        public int level
        {
            set { _level = value; }
            get { return _level; }
        }

        public string fullname { get; set; }

        public string provincedm { get; set; }

        public string provincename { get; set; }
    }
}
