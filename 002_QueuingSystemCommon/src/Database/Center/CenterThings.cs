/*
 * Plain serializable data record with an int UID and a set of string properties, each backed by
 * its own private field. The accessors hold no logic, so values pass through unchecked. Strings
 * default to null and UID to 0 until a caller sets them.
 */
using System;
using System.Data.SqlClient;

namespace QueuingSystem.Common.Database.Center
{
    /// <summary>
    /// Binary serialization stores the private backing fields by name, so renaming a field changes
    /// the serialized form.
    /// </summary>
    [Serializable]
    public class CenterThings
    {
        /// <summary>
        /// Explicit parameterless constructor; creating an instance sets nothing, so every property
        /// keeps its default.
        /// </summary>
        public CenterThings() { }

        /// <summary>
        /// Per the summary below, the window id; 0 until assigned.
        /// </summary>
        private int _uid;
        /// <summary>
        /// 窗口ID
        /// </summary>
        public int UID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        private string _swsx_dm;
        public string SWSX_DM
        {
            get { return _swsx_dm; }
            set { _swsx_dm = value; }
        }

        private string _swsx_mc;
        public string SWSX_MC
        {
            get { return _swsx_mc; }
            set { _swsx_mc = value; }
        }

        private string _sj_swsx_dm;
        public string SJ_SWSX_DM
        {
            get { return _sj_swsx_dm; }
            set { _sj_swsx_dm = value; }
        }

        private string _xybz;
        public string XYBZ
        {
            get { return _xybz; }
            set { _xybz = value; }
        }

        private string _yxbz;
        public string YXBZ
        {
            get { return _yxbz; }
            set { _yxbz = value; }
        }

        /// <summary>
        /// PRINT_JSP, VIEW_JSP and COPY_JSP are separate strings with nothing linking them; setting
        /// one leaves the others untouched.
        /// </summary>
        private string _print_jsp;

        public string PRINT_JSP
        {
            get { return _print_jsp; }
            set { _print_jsp = value; }
        }

        private string _view_jsp;

        public string VIEW_JSP
        {
            get { return _view_jsp; }
            set { _view_jsp = value; }
        }

        private string _copy_bz;

        public string COPY_BZ
        {
            get { return _copy_bz; }
            set { _copy_bz = value; }
        }

        private string _copy_jsp;

        public string COPY_JSP
        {
            get { return _copy_jsp; }
            set { _copy_jsp = value; }
        }


        private string _cysxbz;

        public string CYSXBZ
        {
            get { return _cysxbz; }
            set { _cysxbz = value; }
        }

        private string _slswsx_dm;
        public string SLSWSX_DM
        {
            get { return _slswsx_dm; }
            set { _slswsx_dm = value; }
        }

        private string _ljdz;
        public string LJDZ
        {
            get { return _ljdz; }
            set { _ljdz = value; }
        }

        private string _yshbz;
        public string YSHBZ
        {
            get { return _yshbz; }
            set { _yshbz = value; }
        }

        private string _jsbz;
        public string JSBZ
        {
            get { return _jsbz; }
            set { _jsbz = value; }
        }

        private string _xsd_id;
        public string XSD_ID
        {
            get { return _xsd_id; }
            set { _xsd_id = value; }
        }

        private string _zddr;
        public string ZDDR
        {
            get { return _zddr; }
            set { _zddr = value; }
        }

        private string _drry;
        public string DRRY
        {
            get { return _drry; }
            set { _drry = value; }
        }

        private string _zg_xtgndm;
        public string ZG_XTGNDM
        {
            get { return _zg_xtgndm; }
            set { _zg_xtgndm = value; }
        }

        private string _zg_xtgnmc;
        public string ZG_XTGNMC
        {
            get { return _zg_xtgnmc; }
            set { _zg_xtgnmc = value; }
        }

        private string _wsbz;
        public string WSBZ
        {
            get { return _wsbz; }
            set { _wsbz = value; }
        }

        private string _cftj;
        public string CFTJ
        {
            get { return _cftj; }
            set { _cftj = value; }
        }

        /// <summary>
        /// Stored as given; nothing here checks or escapes it.
        /// </summary>
        private string _table_name;
        public string TABLE_NAME
        {
            get { return _table_name; }
            set { _table_name = value; }
        }

        private string _app_view;
        public string APP_VIEW
        {
            get { return _app_view; }
            set { _app_view = value; }
        }

        private string _tsdxbz;
        public string TSDXBZ
        {
            get { return _tsdxbz; }
            set { _tsdxbz = value; }
        }
    }
}
