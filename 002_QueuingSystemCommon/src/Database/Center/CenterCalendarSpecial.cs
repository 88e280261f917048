/*
 * Carries one special calendar date as separate year, month and day integers plus an integer
 * status. Nothing here checks that the parts form a real date, and nothing limits the status
 * values.
 */
namespace QueuingSystem.Common.Database.Center
{
    public class CenterCalendarSpecial
    {
        private int _year;
        private int _month;
        private int _day;
        private int _status;

        public int year
        {
            get { return _year; }
            set { _year = value; }
        }
        public int month
        {
            get { return _month; }
            set { _month = value; }
        }
        public int day
        {
            get { return _day; }
            set { _day = value; }
        }
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        public CenterCalendarSpecial()
        { }
    }
}
