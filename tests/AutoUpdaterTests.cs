/*
 * Tests the updater end to end under mono. Each test gets a fresh temp root with an app folder
 * holding a.txt "1.0" and a zip package served by a loopback HTTP server. In the package, a.txt
 * reads "2.0" and sub/b.txt is added. Service updates are checked through the state lines written
 * under the tmp folder, and Dispose stops the server and deletes the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    public class AutoUpdaterTests : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder from a fresh
        /// GUID.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "qs-updater-" + Guid.NewGuid().ToString("N"));
        private readonly string _app;
        private readonly string _tmp;
        private readonly LoopbackServer _package;

        public AutoUpdaterTests()
        {
            _app = Directory.CreateDirectory(Path.Combine(_root, "Clients", "App")).FullName;
            _tmp = Directory.CreateDirectory(Path.Combine(_root, "tmp")).FullName;
            // Creating pkg/sub also creates pkg, and Parent yields pkg itself.
            string pkg = Directory.CreateDirectory(Path.Combine(_root, "pkg", "sub")).Parent.FullName;
            File.WriteAllText(Path.Combine(pkg, "a.txt"), "2.0");
            File.WriteAllText(Path.Combine(pkg, "sub", "b.txt"), "b");
            // The zip's entries are a.txt and sub/b.txt, without the pkg folder name.
            ZipFile.CreateFromDirectory(pkg, Path.Combine(_root, "pkg.zip"));
            _package = new LoopbackServer(File.ReadAllBytes(Path.Combine(_root, "pkg.zip")));
            File.WriteAllText(Path.Combine(_app, "a.txt"), "1.0");
        }

        public void Dispose()
        {
            _package.Dispose();
            Directory.Delete(_root, true);
        }

        private static string B64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private void Mono(string exe, string args)
        {
            // The exe path is quoted, the working folder is the exe's own, and _tmp is handed on;
            // the tests then look for the service-control files under _tmp.
            using (Process p = ProgramHost.Run("mono", "\"" + exe + "\" " + args, Path.GetDirectoryName(exe), _tmp))
            {
                // Fails the test when the process is still running after 60 seconds.
                Assert.True(p.WaitForExit(60000));
            }
        }

        private string[] ServiceStates(string name)
        {
            return File.ReadAllLines(Path.Combine(_tmp, "service-control", name));
        }

        /// <summary>
        /// Runs the updater's updateservice from Update/m1, beside an older cache folder Update/old, for the running
        /// service QueuingSystem.Demo; returns the folder Update/m1.
        /// </summary>
        private string UpdateService()
        {
            string update = Directory.CreateDirectory(Path.Combine(_app, "Update", "m1")).FullName;
            Directory.CreateDirectory(Path.Combine(_app, "Update", "old"));
            File.Copy(Path.Combine(Bin, "AutoUpdater.exe"), Path.Combine(update, "AutoUpdater.exe"));
            Directory.CreateDirectory(Path.Combine(_tmp, "service-control"));
            // Seeds the first recorded state, so the service starts out running.
            File.WriteAllText(Path.Combine(_tmp, "service-control", "QueuingSystem.Demo"), "Running\n");

            // Arguments follow the updater's order: action, service, update folder, app folder,
            // name, version, URL, MustUpdate; with no ninth argument the description is empty.
            Mono(Path.Combine(update, "AutoUpdater.exe"), string.Join(" ", "updateservice", B64("QueuingSystem.Demo"), B64(update),
                B64(_app), B64("Demo"), B64("2.0"), B64(_package.Url + "pkg.zip"), B64("Y")));
            return update;
        }

        [Fact]
        public void UpdateServiceInstallsThePackageBetweenStopAndStart()
        {
            string update = UpdateService();

            Assert.Equal("2.0", File.ReadAllText(Path.Combine(_app, "a.txt")));
            Assert.True(File.Exists(Path.Combine(_app, "sub", "b.txt")));
            // The other cache folder is removed after a successful install, while the running
            // folder m1 stays.
            Assert.False(Directory.Exists(Path.Combine(_app, "Update", "old")));
            Assert.True(Directory.Exists(update));
            // The seeded Running line is followed by one Stopped and one Running appended by the
            // update.
            Assert.Equal(new[] { "Running", "Stopped", "Running" }, ServiceStates("QueuingSystem.Demo"));
        }

        [Fact]
        public void UpdateServiceThatCannotCopyKeepsTheCacheAndStartsTheServiceAgain()
        {
            // A file where the package has the folder "sub": the copy fails part way.
            File.WriteAllText(Path.Combine(_app, "sub"), "");

            UpdateService();

            // The failed copy leaves the old cache in place, yet the service is still started
            // again.
            Assert.True(Directory.Exists(Path.Combine(_app, "Update", "old")));
            Assert.Equal(new[] { "Running", "Stopped", "Running" }, ServiceStates("QueuingSystem.Demo"));
        }

        [Fact]
        public void GetUpdateInfoReadsTheAnswerOnlyWhenItsCodeIsZero()
        {
            UpdateInfo info = UpdateHelper.GetUpdateInfo("{\"code\":0,\"message\":\"\",\"data\":{\"AppVersion\":\"2.1.0.0\",\"MD5\":\"m\"," +
                "\"AppName\":\"Demo\",\"DownloadUrl\":\"http://127.0.0.1/p.zip\",\"MustUpdate\":\"Y\",\"Desc\":\"fixes\"}}");
            Assert.Equal(new Version(2, 1, 0, 0), info.AppVersion);
            Assert.Equal("Y", info.MustUpdate);
            Assert.Equal("http://127.0.0.1/p.zip", info.DownloadUrl);

            // A non-zero code gives null.
            Assert.Null(UpdateHelper.GetUpdateInfo("{\"code\":-1,\"message\":\"no version\"}"));
        }

        [Fact]
        public void StartUpdateRunsACopyOfTheUpdaterFromItsOwnFolder()
        {
            foreach (string file in new[] { "Client.exe", "QueuingSystem.Common.dll", "Newtonsoft.Json.dll", "AutoUpdater.exe" })
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(_app, file));
            }
            string response = Path.Combine(_root, "response.json");
            // Doubled braces are literal braces for string.Format, and {0} takes the version.
            string answer = "{{\"code\":0,\"data\":{{\"AppVersion\":\"{0}\",\"MD5\":\"m2\",\"AppName\":\"Demo\",\"DownloadUrl\":\"" + _package.Url + "pkg.zip\",\"MustUpdate\":\"N\"}}}}";

            File.WriteAllText(response, string.Format(answer, "1.0.0.0"));
            Mono(Path.Combine(_app, "Client.exe"), "update \"" + response + "\" updateservice");
            Assert.False(Directory.Exists(Path.Combine(_app, "Update")));

            File.WriteAllText(response, string.Format(answer, "2.0.0.0"));
            Mono(Path.Combine(_app, "Client.exe"), "update \"" + response + "\" updateservice");
            // The updater copy lands in Update/<MD5>, here the answer's "m2".
            Assert.True(File.Exists(Path.Combine(_app, "Update", "m2", "AutoUpdater.exe")));
            // Waits for the state file of QueuingSystem.Client to appear before checking the
            // installed files.
            ProgramHost.WaitFor(() => File.Exists(Path.Combine(_tmp, "service-control", "QueuingSystem.Client")), 600);
            Assert.Equal("2.0", File.ReadAllText(Path.Combine(_app, "a.txt")));
            // A single Running line means one start was recorded and no stop.
            Assert.Equal(new[] { "Running" }, ServiceStates("QueuingSystem.Client"));
        }
    }
}
