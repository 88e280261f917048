using System.Diagnostics;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using QueuingSystem.Common.Database;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// The update service run by mono-service, its centre database on the stand-in.
    /// </summary>
    public sealed class UpdateServiceFixture : ProgramHost
    {
        public readonly string Url;
        public readonly DataBase Center;

        public UpdateServiceFixture() : base("UpdateService", "QueuingSystem.UpdateService.exe")
        {
            Url = string.Format("http://127.0.0.1:{0}/", Port);
            File.WriteAllText(Path.Combine(Folder, "QueuingSystem.UpdateService.exe.config"),
                File.ReadAllText(Path.Combine(Bin, "stand-in", "UpdateService.exe.config")).Replace("http://127.0.0.1:9600/", Url));
            // Written to Config/center.db with its encrypted center.dbc before the service is
            // started.
            Center = CreateDatabase("center");
            Start("mono-service", "--no-daemon -l:" + Path.Combine(Root, "service.lock") + " QueuingSystem.UpdateService.exe");
        }

        /// <summary>
        /// Starts the service a second time from the same folder, on the port the first one holds.
        /// </summary>
        public Process StartAgain()
        {
            // A second lock file is used, so the two instances differ in lock but share folder,
            // config and therefore port.
            return Run("mono-service", "--no-daemon -l:" + Path.Combine(Root, "again.lock") + " QueuingSystem.UpdateService.exe", Folder);
        }

        public JObject Get(string path)
        {
            using (var client = new WebClient())
            {
                // WebClient throws WebException on an error status, and JObject.Parse throws if
                // the body is not a JSON object.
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
    }
}
