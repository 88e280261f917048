/*
 * Checks that ConfigHelper stores settings encrypted and reads them back plain, that typed
 * settings come back from JSON, and that a request encrypted by EncryptHelper survives decryption
 * and ServiceManagr's form parsing with its special characters intact.
 */
using System.Collections.Generic;
using System.IO;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SavedSettingIsEncryptedOnDiskAndPlainWhenRead()
        {
            ConfigHelper.SaveConfig("test.dbc", "Data Source=db;Initial Catalog=q");

            string onDisk = File.ReadAllText(Path.Combine(ConfigHelper.getConfigPath(), "test.dbc"));
            // Only the absence of the plain text on disk is checked, not the cipher.
            Assert.DoesNotContain("Data Source", onDisk);
            Assert.Equal("Data Source=db;Initial Catalog=q", ConfigHelper.ReadConfig("test.dbc"));
        }

        [Fact]
        public void TypedSettingIsReadBackFromJson()
        {
            ConfigHelper.SaveConfig("typed.ini", JsonUtils.JsonSerializer(new Dictionary<string, int> { { "port", 8080 } }));

            Assert.Equal(8080, ConfigHelper.ReadConfig<Dictionary<string, int>>("typed.ini")["port"]);
        }

        [Fact]
        public void EncryptedRequestIsParsedByTheDispatcher()
        {
            // The & inside data must reach the parser as part of that value, not as a field
            // separator.
            string body = EncryptHelper.EncryptRequest(HttpUtils.buildQuery(new Dictionary<string, string> { { "method", "A.B" }, { "data", "{\"x\":\"1 & 2\"}" } }));

            var fields = ServiceManagr.AnalysisHttpContent(EncryptHelper.DecryptRequest(body));
            Assert.Equal("A.B", fields["method"]);
            Assert.Equal("{\"x\":\"1 & 2\"}", fields["data"]);
        }
    }
}
