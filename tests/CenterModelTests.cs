/*
 * Exercises the centre-side models against the centre database that LocalDatabases creates:
 * application access tokens, the things table, links from a business to things, and a tenant SQL
 * patch run through UpdateModel. Each test instance takes a fresh 12-character suffix for its ids,
 * appids and tokens, so that tests sharing the one database do not collide on keys. Every refusal
 * is checked by one helper that expects a BizException with code 403. The patch test registers a
 * tenant server, sets the ambient tenant id, runs an encrypted statement, resets the id and then
 * reads the tenant file directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Model;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// The centre models on the test process's centre database (Config/center.dbc) on the stand-in.
    /// </summary>
    public class CenterModelTests
    {
        /// <summary>
        /// Twelve hex characters of a new GUID, new for each test instance.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 12);

        public CenterModelTests()
        {
            // Reading Center creates the database and writes center.dbc on first use, so the
            // models below find their connection.
            Assert.NotNull(LocalDatabases.Center);
        }

        private static void Refused(Action call)
        {
            // A refusal is a BizException with Code 403; any other exception type or code fails
            // the test.
            Assert.Equal(403, Assert.Throws<BizException>(call).Code);
        }

        [Fact]
        public void AccessTokenIsIssuedForTheSecretAndRefusedWhenUnknownOrExpired()
        {
            CenterApplicationModel.Add(new CenterApplication { Appid = "app" + _id, SecretKey = "s3cret" });

            CenterApplication app = CenterApplicationModel.GetAccessToken("app" + _id, "s3cret");
            // Only the length of the issued token is pinned. It must also be accepted by both
            // validators and be the value stored in ACCESS_TOKEN.
            Assert.Equal(64, app.AccessToken.Length);
            Assert.True(CenterApplicationModel.ValidateAccessToken(app.AccessToken));
            Assert.True(ServiceManagr.ValidateAccessToken(app.AccessToken));
            Assert.Equal(app.AccessToken, LocalDatabases.Center.GetSingle("select ACCESS_TOKEN from APPLICATION where APPID='app" + _id + "'"));

            Refused(() => CenterApplicationModel.GetAccessToken("app" + _id, "wrong"));
            Refused(() => CenterApplicationModel.GetAccessToken("none" + _id, "s3cret"));
            Refused(() => CenterApplicationModel.ValidateAccessToken("unknown" + _id));
            // An empty token gets the same 403 as an unknown one.
            Refused(() => CenterApplicationModel.ValidateAccessToken(""));

            // ExpireDate is stored as text in yyyy-MM-dd HH:mm:ss form. One minute in the past
            // makes this token known but expired, and both validators must refuse it.
            CenterApplicationModel.Add(new CenterApplication { Appid = "old" + _id, SecretKey = "s", AccessToken = "expired" + _id,
                ExpireDate = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss") });
            Refused(() => CenterApplicationModel.ValidateAccessToken("expired" + _id));
            Refused(() => ServiceManagr.ValidateAccessToken("expired" + _id));
        }

        [Fact]
        public void ThingsAreAddedReadUpdatedPagedAndDeleted()
        {
            // The table is emptied first so that the page query below sees only the four rows
            // added here.
            LocalDatabases.Center.ExecuteSql("delete from things");
            // The value GetMaxId returns is used directly as the new row's UID. It is asked again
            // before each later Add, so D1 to D4 get ascending UIDs.
            int uid = CenterThingsModel.GetMaxId();
            Assert.True(CenterThingsModel.Add(new CenterThings { UID = uid, SWSX_DM = "D1", SWSX_MC = "登记" }));
            for (int i = 1; i <= 3; i++)
            {
                CenterThingsModel.Add(new CenterThings { UID = CenterThingsModel.GetMaxId(), SWSX_DM = "D" + (i + 1) });
            }

            CenterThings thing = CenterThingsModel.GetModel(uid);
            Assert.Equal("登记", thing.SWSX_MC);
            thing.SWSX_MC = "变更登记";
            Assert.True(CenterThingsModel.Update(thing));
            Assert.Equal("变更登记", CenterThingsModel.GetModel(uid).SWSX_MC);

            // The where clause is empty, the rows are ordered by UID, and the bounds are 2 and 3.
            // With rows D1..D4 this must return exactly D2 and D3, so the bounds count from 1 and
            // include both ends.
            var page = CenterThingsModel.GetListByPage("", "UID asc", 2, 3).Tables[0].Rows.Cast<System.Data.DataRow>();
            Assert.Equal(new[] { "D2", "D3" }, page.Select(o => o["SWSX_DM"].ToString()));

            // After Delete, Exists is false and GetModel answers null rather than throwing.
            Assert.True(CenterThingsModel.Delete(uid));
            Assert.False(CenterThingsModel.Exists(uid));
            Assert.Null(CenterThingsModel.GetModel(uid));
        }

        [Fact]
        public void BusinessLinksAreFoundByIdMatterCodeAndMatter()
        {
            int uid = CenterThingsModel.GetMaxId();
            CenterThingsModel.Add(new CenterThings { UID = uid, SWSX_DM = "M" + _id });
            // The link's ID is the test suffix, and it ties the new thing to business 5.
            Assert.True(CenterBizThingsModel.Add(new CenterBizThings { ID = _id, THINGS_UID = uid, BUSINESS_UID = 5 }));

            Assert.Equal(5, CenterBizThingsModel.Get(_id).BUSINESS_UID);
            // Lookup by id and matter code goes through the linked thing's SWSX_DM. A code that no
            // linked thing has yields null.
            Assert.Equal(uid, CenterBizThingsModel.Get(_id, "M" + _id).THINGS_UID);
            Assert.Null(CenterBizThingsModel.Get(_id, "other"));
            // This overload matches on the thing's UID; uid + 1 is not linked under this id.
            Assert.NotNull(CenterBizThingsModel.Get(_id, uid));
            Assert.Null(CenterBizThingsModel.Get(_id, uid + 1));
        }

        /// <summary>
        /// A SQL patch as its producer encrypts it: DES keyed by the tenant id.
        /// </summary>
        private static string EncryptPatch(string sql, string tenantId)
        {
            // DES needs an 8-byte key, so the tenant id is padded with spaces or cut to 8
            // characters before UTF-8 encoding. Here the tenant is "t" plus 12 characters, so only
            // its first 8 characters form the key.
            byte[] key = Encoding.UTF8.GetBytes(tenantId.PadRight(8).Substring(0, 8));
            using (var des = new DESCryptoServiceProvider())
            {
                byte[] data = Encoding.UTF8.GetBytes(sql);
                // The same 8 bytes serve as both key and IV, and the ciphertext goes out as Base64
                // text.
                return Convert.ToBase64String(des.CreateEncryptor(key, key).TransformFinalBlock(data, 0, data.Length));
            }
        }

        [Fact]
        public void UpdateModelRunsAPatchEncryptedWithTheTenantId()
        {
            string tenant = "t" + _id;
            // The tenant's database file is named after the tenant and sits in the config folder.
            string file = Path.Combine(ConfigHelper.getConfigPath(), tenant + ".db");
            var tenantDb = ProgramHost.CreateDatabase(file, "tenant.sql");
            // The registered server value is the path of the file just created.
            CenterDBServerModel.Add(new CenterDBServer { unit_code = tenant, server = file, dbname = tenant, dbuser = "sa", dbpass = "pw" }, "test");

            // UpdateModel acts on the tenant that TenantId.Value names, and the same id is what
            // decrypts the patch.
            TenantDB.TenantId.Value = tenant;
            try
            {
                // One inserted row gives one affected row.
                Assert.Equal(1, UpdateModel.ExecuteSql(EncryptPatch("insert into [system]([KEY],VALUE) values('PATCH','2')", tenant)));
            }
            finally
            {
                // Cleared in finally, so that a failing patch does not leave later calls running
                // against this tenant.
                TenantDB.TenantId.Value = "";
            }
            // Read straight from the tenant file, bypassing the models, to show that the patch
            // landed there.
            Assert.Equal("2", tenantDb.GetSingle("select VALUE from [system] where [KEY]='PATCH'"));
        }
    }
}
