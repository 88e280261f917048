/*
 * Drives the data-service proxies against the tenant database of DataServiceFixture, one instance
 * of which is shared by every test in the class. Each test seeds tables directly through the
 * fixture's Tenant handle, then calls a proxy service and checks its answer, so seeding and
 * reading go by different paths. Settings in [system] are replaced through one helper that deletes
 * the key before inserting it.
 */
using System;
using System.Linq;
using QueuingSystem.Common.Service.Model;
using Xunit;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// Proxy -> example data service -> ServiceManagr -> model -> tenant database on the stand-in.
    /// </summary>
    public class DataAccessTests : IClassFixture<DataServiceFixture>
    {
        private readonly DataServiceFixture _service;

        public DataAccessTests(DataServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// A null value only deletes the key, which is how a test makes a setting absent. Key and
        /// value are pasted into the SQL text, so neither may contain a quote.
        /// </summary>
        private void Setting(string key, string value)
        {
            _service.Tenant.ExecuteSql("delete from [system] where [KEY]='" + key + "'");
            if (value != null)
            {
                _service.Tenant.ExecuteSql("insert into [system]([KEY],VALUE,MEMO) values('" + key + "','" + value + "','')");
            }
        }

        [Fact]
        public void SystemConfigServiceReadsTheTenantsSettings()
        {
            Setting("HALL_NAME", "一号大厅");

            Assert.Equal("一号大厅", SystemConfigService.GetValue("HALL_NAME"));
            // A missing key yields the given default, or null when no default is given.
            Assert.Equal("none", SystemConfigService.GetValue("NO_SUCH_KEY", "none"));
            Assert.Null(SystemConfigService.GetValue("NO_SUCH_KEY"));
            Assert.Contains(SystemConfigService.GetAllValue(), o => o.KEY == "HALL_NAME" && o.VALUE == "一号大厅");
        }

        [Fact]
        public void CheckAviableFollowsTicketEnabledTime()
        {
            // Twelve hours ahead wraps past midnight: at 15:xx this gives 03, and the range
            // 03:00:00-03:59:59 cannot contain the current time.
            int later = (DateTime.Now.Hour + 12) % 24;
            string outside = string.Format("{0:00}:00:00-{0:00}:59:59", later);

            // With no TICKET_ENABLED_TIME row, ticketing counts as available.
            Setting("TICKET_ENABLED_TIME", null);
            Assert.True(SystemConfigService.CheckAviable());
            Setting("TICKET_ENABLED_TIME", outside);
            Assert.False(SystemConfigService.CheckAviable());
            // Ranges are joined by "|", and one range covering the whole day makes ticketing
            // available again.
            Setting("TICKET_ENABLED_TIME", outside + "|00:00:00-23:59:59");
            Assert.True(SystemConfigService.CheckAviable());
        }

        [Fact]
        public void WindowInfoServiceReadsWindowsAndTheirBusinessesInPriorityOrder()
        {
            // Window 2 is disabled. Window 1 links to businesses 10, 11 and 12 with priorities 3,
            // 1 and 2.
            _service.Tenant.ExecuteSql("delete from [window]; delete from [business]; delete from [window_business];" +
                "insert into [window](UID,NAME,LED_ADDRESS,LED_TEXT,ENABLED) values(1,'窗口1','1','',1),(2,'窗口2','2','',0),(3,'窗口3','3','',1);" +
                "insert into [business](UID) values(10),(11),(12);" +
                "insert into [window_business](WIN_UID,BIZ_UID,PRIORITY) values(1,10,3),(1,11,1),(1,12,2),(3,10,1);");

            // The order of the enabled list is not pinned, so it is sorted before comparing.
            Assert.Equal(new[] { 1, 3 }, WindowInfoService.GetEnabledList().Select(o => o.UID).OrderBy(o => o));
            Assert.Equal("窗口2", WindowInfoService.Get(2).NAME);
            Assert.Null(WindowInfoService.Get(9));
            // Businesses come back by ascending PRIORITY: 11 (1), 12 (2), 10 (3).
            Assert.Equal(new[] { 11, 12, 10 }, WindowInfoService.GetBusinessListByWinUid(1).Select(o => o.UID));
        }

        [Fact]
        public void WindowStatusReportAddsThenUpdatesTheWindowsRow()
        {
            _service.Tenant.ExecuteSql("delete from window_status");

            // The second report for window 5 must update the row the first one added, not add
            // another.
            Assert.True(WindowStatusService.Report(5, 7, 1));
            Assert.True(WindowStatusService.Report(5, 8, 2));

            var rows = _service.Tenant.Query("select EMP_UID, STATUS, CLIENT_VER, UPDATE_TIME from window_status where WIN_UID=5").Tables[0].Rows;
            Assert.Equal(1, rows.Count);
            Assert.Equal(8, Convert.ToInt32(rows[0]["EMP_UID"]));
            Assert.Equal(2, Convert.ToInt32(rows[0]["STATUS"]));
            // CLIENT_VER is filled in without being passed to Report.
            Assert.Equal("1.0.0.0", rows[0]["CLIENT_VER"]);
            // UPDATE_TIME is only required to lie within five minutes of now.
            Assert.True(Math.Abs((Convert.ToDateTime(rows[0]["UPDATE_TIME"]) - DateTime.Now).TotalMinutes) < 5);
        }
    }
}
