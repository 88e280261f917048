/*
 * Drives one shared update service over HTTP, so every test rewrites the center tables it relies
 * on and calls version/update to reload them before checking answers. Helpers build the syncconfig
 * form and read a dbserver row back as one pipe-joined string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    public class UpdateServiceTests : IClassFixture<UpdateServiceFixture>
    {
        private readonly UpdateServiceFixture _service;

        public UpdateServiceTests(UpdateServiceFixture service)
        {
            _service = service;
        }

        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private string SyncConfig(string cs, string unitId, string unitName)
        {
            // The connection string is DES-encrypted, then Base64 of its UTF-8 bytes, then
            // URL-encoded; unit_id goes as is, and unit_name is Base64 of UTF-8 so names such as
            // 一号大厅 survive.
            string form = "cs=" + HttpUtility.UrlEncode(Base64(EncryptHelper.DesEncrypt(cs)));
            if (unitId != null) form += "&unit_id=" + unitId;
            if (unitName != null) form += "&unit_name=" + HttpUtility.UrlEncode(Base64(unitName));
            return (string)_service.Post("version/syncconfig", form)["retdesc"];
        }

        private object Row(string unitCode)
        {
            var ds = _service.Center.Query("select unit_name || '|' || server || '|' || dbname || '|' || dbuser || '|' || dbpass from dbserver where unit_code='" + unitCode + "'");
            // Null when the unit has no row, otherwise unit name, server, database, user and
            // password joined by '|'.
            return ds.Tables[0].Rows.Count == 0 ? null : ds.Tables[0].Rows[0][0];
        }

        [Fact]
        public void SyncConfigStoresThenUpdatesTheTenantServer()
        {
            Assert.Equal("OK", SyncConfig("Data Source=db1;Initial Catalog=qs_a;User ID=sa;Password=p1", "unit-a", "一号大厅"));
            Assert.Equal("一号大厅|db1|qs_a|sa|p1", Row("unit-a"));

            // No unit_name is sent, so the row keeps 一号大厅 while the four connection fields change
            // to the db2 values.
            SyncConfig("Data Source=db2;Initial Catalog=qs_a2;User ID=u2;Password=p2", "unit-a", null);
            Assert.Equal("一号大厅|db2|qs_a2|u2|p2", Row("unit-a"));

            // Without unit_id the service answers this message and writes nothing, so no row with
            // server db3 exists.
            Assert.Equal("unit_id 为空", SyncConfig("Data Source=db3;Initial Catalog=qs_b", null, "x"));
            Assert.Equal(0, _service.Center.Query("select * from dbserver where server='db3'").Tables[0].Rows.Count);
        }

        [Fact]
        public void VersionAnswersTheTenantsPackageOrFallsBackToCommon()
        {
            // common gives callclient 1.0 and tvclient 2.0; t1 overrides callclient with 1.1,
            // leaves tvclient empty and adds ticketclient 3.0, which has no package row.
            _service.Center.ExecuteSql("delete from qsc_versions; delete from qsc_versions_package;" +
                "insert into qsc_versions(unit_code,callclient_ver,tvclient_ver) values('common','1.0','2.0');" +
                "insert into qsc_versions(unit_code,callclient_ver,tvclient_ver,ticketclient_ver) values('t1','1.1','','3.0');" +
                "insert into qsc_versions_package values('callclient','1.0','c10.zip','c'),('callclient','1.1','c11.zip','t1'),('tvclient','2.0','tv20.zip','c');");
            _service.Get("version/update");

            // The client name matches regardless of case: t1's own 1.1 selects c11.zip.
            Assert.Equal("c11.zip", (string)_service.Get("version/CallClient/t1")["versionpack"]["path"]);
            // t2 has no versions row, so common's 1.0 selects c10.zip.
            Assert.Equal("c10.zip", (string)_service.Get("version/callclient/t2")["versionpack"]["path"]);
            // t1's empty tvclient falls back to common's 2.0.
            Assert.Equal("tv20.zip", (string)_service.Get("version/tvclient/t1")["versionpack"]["path"]);

            // An unknown client, and a version with no package, both answer retcode -1 without
            // versionpack.
            foreach (string path in new[] { "version/nosuchclient/t1", "version/ticketclient/t1" })
            {
                var answer = _service.Get(path);
                Assert.Equal(-1, (int)answer["retcode"]);
                Assert.Null(answer["versionpack"]);
            }

            // Once the common row is gone and reloaded, even t1's callclient, which has its own
            // version and package, answers -1.
            _service.Center.ExecuteSql("delete from qsc_versions where unit_code='common'");
            _service.Get("version/update");
            Assert.Equal(-1, (int)_service.Get("version/callclient/t1")["retcode"]);
        }

        [Fact]
        public void UpdateReloadsTheCachedTables()
        {
            _service.Center.ExecuteSql("delete from qsc_versions; delete from qsc_versions_package;" +
                "insert into qsc_versions(unit_code,dataservice_ver) values('common','5.0');" +
                "insert into qsc_versions_package values('dataservice','5.0','d50.zip',null),('dataservice','5.1','d51.zip',null);");
            _service.Get("version/update");
            Assert.Equal("d50.zip", (string)_service.Get("version/dataservice/t1")["versionpack"]["path"]);

            _service.Center.ExecuteSql("update qsc_versions set dataservice_ver='5.1'");
            // The database already says 5.1, but the cached tables still answer d50.zip until
            // version/update succeeds with retcode 0.
            Assert.Equal("d50.zip", (string)_service.Get("version/dataservice/t1")["versionpack"]["path"]);
            Assert.Equal(0, (int)_service.Get("version/update")["retcode"]);
            Assert.Equal("d51.zip", (string)_service.Get("version/dataservice/t1")["versionpack"]["path"]);
        }

        [Fact]
        public void AStartWhoseHostCannotListenFails()
        {
            using (Process second = _service.StartAgain())
            {
                try
                {
                    // The second instance finds the port held by the fixture and must exit
                    // non-zero within 60 seconds; finally kills it if it is still running.
                    Assert.True(second.WaitForExit(60000));
                    Assert.NotEqual(0, second.ExitCode);
                }
                finally
                {
                    if (!second.HasExited) second.Kill();
                }
            }
        }

        [Fact]
        public void StartingWritesTheVersionFileIntoConfig()
        {
            string ver = Path.Combine(_service.Root, "Config", "QueuingSystem.UpdateService.ver");
            // Polls at most 100 times at 50 ms, about 5 seconds, until the file exists with
            // non-blank content.
            ProgramHost.WaitFor(() => File.Exists(ver) && File.ReadAllText(ver).Trim() != "");
            Assert.Equal("1.0.0.0", File.ReadAllText(ver).Trim());
        }
    }
}
