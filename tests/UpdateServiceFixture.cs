using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// The update service run by mono-service from a layout ROOT/Services/UpdateService/ with ROOT/Config/center.dbc
    /// pointing at a centre database on the SQL Server stand-in.
    /// </summary>
    public sealed class UpdateServiceFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "qs-update-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        public readonly DataBase Center;
        private readonly Process _process;

        public UpdateServiceFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string svc = Directory.CreateDirectory(Path.Combine(Root, "Services", "UpdateService")).FullName;
            Directory.CreateDirectory(Path.Combine(Root, "Config"));
            foreach (string file in new[] { "QueuingSystem.UpdateService.exe", "QueuingSystem.Common.dll", "Newtonsoft.Json.dll", "zxing.dll", "zxing.presentation.dll", "SqlServerStandIn.dll" })
            {
                File.Copy(Path.Combine(bin, file), Path.Combine(svc, file));
            }
            Url = string.Format("http://127.0.0.1:{0}/", FreePort());
            File.WriteAllText(Path.Combine(svc, "QueuingSystem.UpdateService.exe.config"),
                File.ReadAllText(Path.Combine(bin, "stand-in", "UpdateService.exe.config")).Replace("http://127.0.0.1:9600/", Url));

            Center = CreateDatabase(Path.Combine(Root, "Config", "center.db"), "center.sql");
            ConfigHelper.SaveConfig(Path.Combine(Root, "Config", "center.dbc"), Center.ConnectionString, true);

            var start = new ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(Root, "service.lock") + " QueuingSystem.UpdateService.exe")
            {
                WorkingDirectory = svc,
                UseShellExecute = false,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(start);
            for (int i = 0; i < 300; i++)
            {
                try { Get("version/update"); return; }
                catch (WebException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("the update service did not answer at " + Url);
        }

        public static DataBase CreateDatabase(string file, string schema)
        {
            var db = new DataBase { ConnectionString = "Data Source=" + file };
            db.ExecuteSql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", schema)));
            return db;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public JObject Get(string path)
        {
            using (var client = new WebClient())
            {
                return JObject.Parse(client.DownloadString(Url + path));
            }
        }

        public JObject Post(string path, string form)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return JObject.Parse(client.UploadString(Url + path, form));
            }
        }

        public void Dispose()
        {
            try { _process.Kill(); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
