/*
 * Holds one organisation's database server settings and builds a SQL Server connection string from
 * them. unit_code and unit_name identify the organisation and take no part in the string; server,
 * dbname, dbuser and dbpass fill it.
 */
using System;

namespace QueuingSystem.Common.Database.Center
{
    [Serializable]
    public class CenterDBServer
    {
        private string _unit_code;
        private string _unit_name;
        private string _server;
        private string _dbname;
        private string _dbuser;
        private string _dbpass;
        private string _conn;

        public CenterDBServer()
        { }

        /// <summary>
        /// 机构编码
        /// </summary>
        public string unit_code
        {
            get { return _unit_code; }
            set { _unit_code = value; }
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string unit_name
        {
            get { return _unit_name; }
            set { _unit_name = value; }
        }
        /// <summary>
        /// 数据库Server
        /// </summary>
        public string server
        {
            get { return _server; }
            set { _server = value; }
        }
        /// <summary>
        /// 数据库名
        /// </summary>
        public string dbname
        {
            get { return _dbname; }
            set { _dbname = value; }
        }
        /// <summary>
        /// 数据库用户名
        /// </summary>
        public string dbuser
        {
            get { return _dbuser; }
            set { _dbuser = value; }
        }
        /// <summary>
        /// 数据库密码
        /// </summary>
        public string dbpass
        {
            get { return _dbpass; }
            set { _dbpass = value; }
        }

        public string connectionstring
        {
            get
            {
                // Rebuilt on every read from the current fields, so a changed server or credential
                // is picked up; _conn keeps only the last result. Example: server s1 and dbname q
                // give Data Source=s1;Initial Catalog=q;Persist Security Info=True;User
                // ID=…;Password=…. A null field formats as an empty value.
                _conn = "Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}";
                _conn = string.Format(_conn, _server, _dbname, _dbuser, _dbpass);
                return _conn;
            }
        }


    }
}
