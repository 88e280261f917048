using System.IO;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// The example data service, its tenant database on the stand-in; the tests' own Config/DataServiceAddress.ini
    /// points the proxies at it.
    /// </summary>
    public sealed class DataServiceFixture : ProgramHost
    {
        public readonly DataBase Tenant;

        public DataServiceFixture() : base("DataService", "DataService.exe", "DataService.exe.config")
        {
            string address = "http://127.0.0.1:" + Port;
            ConfigHelper.SaveConfig(Path.Combine(Root, "Config", "DataServiceAddress.ini"), address, true);
            ConfigHelper.SaveConfig("DataServiceAddress.ini", address);
            Tenant = CreateDatabase("tenant");
            Start("mono", "DataService.exe");
        }
    }
}
