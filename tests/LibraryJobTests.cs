/*
 * Tests library helpers one at a time: socket server and client, log writing from two processes,
 * the file cache and remote image loader against a loopback HTTP server, the scheduled task
 * manager, the serialization helpers, layout blocks and show areas, ID card field decoding and GPS
 * distance. Asynchronous effects are awaited by polling with ProgramHost.WaitFor, and fixed sleeps
 * appear where a test must show that something did not happen or had time to finish. Ticket is the
 * data contract that the serialization round trips use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using QueuingSystem.Common.Driver;
using QueuingSystem.Common.Entity;
using QueuingSystem.Common.SocketHelper;
using QueuingSystem.Common.Utils;
using Xunit;

namespace QueuingSystem.Tests
{
    [DataContract]
    public class Ticket
    {
        [DataMember] public string Code { get; set; }
        [DataMember] public List<int> Windows { get; set; }
    }

    public class LibraryJobTests
    {
        [Fact]
        public void ServerAndClientExchangeMessagesAndADroppedClientIsRemoved()
        {
            int port = ProgramHost.FreePort();
            var server = new SocketServer("127.0.0.1", port);
            var client = new SocketClient("127.0.0.1", port);
            // Set on socket callback threads and read by the polling waits.
            string atServer = null, atClient = null;
            int disconnects = 0;
            server.ReceiveMessage += (s, msg, length, socket) => atServer = Encoding.UTF8.GetString(msg, 0, length);
            client.ReceiveMessage += (s, msg, length, socket) => atClient = Encoding.UTF8.GetString(msg, 0, length);
            // Counted with Interlocked because Disconnect may be raised on different threads.
            server.Disconnect += (s, socket) => Interlocked.Increment(ref disconnects);
            server.Start();
            try
            {
                client.Connect();
                // Registration at the server is waited for rather than assumed once Connect
                // returns.
                Assert.True(ProgramHost.WaitFor(() => server.Clients.Count == 1));

                client.SendMessage(Encoding.UTF8.GetBytes("call A001"));
                Assert.True(ProgramHost.WaitFor(() => atServer == "call A001"));
                // A client is addressed by its local IP and port joined with a colon.
                server.SendMessageTo(Encoding.UTF8.GetBytes("ok"), client.LocalIP + ":" + client.LocalPort);
                Assert.True(ProgramHost.WaitFor(() => atClient == "ok"));
                server.Broadcast(Encoding.UTF8.GetBytes("to all"));
                Assert.True(ProgramHost.WaitFor(() => atClient == "to all"));

                // A peer that just closes its end is dropped too.
                using (new System.Net.Sockets.TcpClient("127.0.0.1", port))
                {
                    // The raw TcpClient is accepted as a second client. Disposing it closes its
                    // end, after which the server must drop it and be back to one client.
                    Assert.True(ProgramHost.WaitFor(() => server.Clients.Count == 2));
                }
                Assert.True(ProgramHost.WaitFor(() => server.Clients.Count == 1));

                client.Dispose();
                Assert.True(ProgramHost.WaitFor(() => server.Clients.Count == 0));
                // The pause lets a late Disconnect event land. Two drops, the raw peer and the
                // disposed client, make the count 2.
                Thread.Sleep(200);
                Assert.Equal(2, disconnects);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LogLinesOfTwoProcessesWritingAtOnceAllLand()
        {
            // Range locks (FileStream.Lock) order the writers of different processes; on Linux they are
            // POSIX record locks, which the threads of one process share, so the writers are processes.
            string root = Path.Combine(Path.GetTempPath(), "qs-log-" + Guid.NewGuid().ToString("N"));
            // The program runs from root/Clients/Client, and LogHelper's log is expected under
            // root/Log/Client.
            string folder = Directory.CreateDirectory(Path.Combine(root, "Clients", "Client")).FullName;
            foreach (string file in new[] { "Client.exe", "QueuingSystem.Common.dll", "Newtonsoft.Json.dll" })
            {
                // Client.exe and the libraries it loads are copied here, so that both writers run
                // from this folder.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            }
            string marker = Guid.NewGuid().ToString("N");
            // Each of the two processes writes 300 lines through both loggers, with a marker
            // ending in its index, 0 or 1.
            var writers = Enumerable.Range(0, 2).Select(n => ProgramHost.Run("mono", "Client.exe log " + marker + n + " 300", folder)).ToList();
            writers.ForEach(p => Assert.True(p.WaitForExit(60000)));

            // Both logs are named by the current day, as yyyyMMdd-Info.log.
            string day = DateTime.Now.ToString("yyyyMMdd");
            string helperLog = File.ReadAllText(Path.Combine(root, "Log", "Client", day + "-Info.log"));
            // Logger writes under the machine-wide application data folder, apart from LogHelper's
            // folder.
            string loggerLog = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QueuingSystem", "Client", "Log", day + "-Info.log"));
            foreach (string log in new[] { helperLog, loggerLog })
            {
                for (int n = 0; n < 2; n++)
                {
                    // Each line carries the marker between spaces, as "{0} {1}" formats it.
                    // Exactly 300 lines per writer in each log shows that no line was lost or
                    // merged.
                    Assert.Equal(300, log.Split('\n').Count(line => line.Contains(" " + marker + n + " ")));
                }
            }
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileCacheDownloadsOnceAndThenServesTheCachedFile()
        {
            using (var server = new LoopbackServer(Encoding.UTF8.GetBytes("poster")))
            {
                string url = server.Url + "poster-" + Guid.NewGuid().ToString("N") + ".png";

                // The first call starts the download and answers the original URL while the file
                // is not yet cached.
                Assert.Equal(url, FileCacheHelper.Cache(url));
                Assert.True(ProgramHost.WaitFor(() => FileCacheHelper.IsCached(url)));
                // Once the file is cached, the call answers a local path instead of the URL.
                string cached = FileCacheHelper.Cache(url);

                Assert.NotEqual(url, cached);
                Assert.Equal("poster", File.ReadAllText(cached));
                Assert.Equal("poster", HttpUtils.Get(url, ""));
                // Two requests means one download by the cache plus the direct Get; the second
                // Cache call fetched nothing.
                Assert.Equal(2, server.Requests);
            }

            // A download that fails leaves the address free to be fetched again.
            string baseUrl;
            // Disposing the server frees its address, so a download from it fails.
            using (var gone = new LoopbackServer(new byte[0]))
            {
                baseUrl = gone.Url;
            }
            string later = baseUrl + "later-" + Guid.NewGuid().ToString("N") + ".png";
            FileCacheHelper.Cache(later);
            // Gives the failing download time to finish before a server answers at the same
            // address.
            Thread.Sleep(1000);
            using (new LoopbackServer(Encoding.UTF8.GetBytes("later"), baseUrl))
            {
                // A later call must succeed, so the earlier failure was not recorded as a finished
                // download.
                Assert.True(ProgramHost.WaitFor(() => FileCacheHelper.Cache(later) != later));
            }
        }

        [Fact]
        public void RemoteImageThatFailedToLoadIsFetchedAgain()
        {
            var png = new MemoryStream();
            // A real 20 by 10 PNG, so the loaded image's width can be checked.
            new System.Drawing.Bitmap(20, 10).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            using (var server = new LoopbackServer(png.ToArray()))
            {
                string name = Guid.NewGuid().ToString("N") + ".png";
                // Nothing listens on the free port, so loading gives null. Loading the same name
                // from the server then works, so the failure was not kept under that name.
                Assert.Null(ResourceHelper.LoadRemoteResources("http://127.0.0.1:" + ProgramHost.FreePort() + "/" + name, name, false));
                Assert.Equal(20, ResourceHelper.LoadRemoteResources(server.Url + name, name, false).Width);
            }
        }

        [Fact]
        public void ScheduledTaskRunsOnItsIntervalUntilStopped()
        {
            // Mono runs the log's asynchronous FileStream writes on the thread pool, which the timer's
            // callbacks share; enough threads keep the two from waiting on each other here.
            ThreadPool.SetMinThreads(16, 16);
            int runs = 0;
            // Registered before Start. Since no run is counted in the first 150 ms, the first run
            // waits an interval instead of firing on Start.
            ScheduledTaskManager.Add("tick", 0.005, () => Interlocked.Increment(ref runs));
            ScheduledTaskManager.Start();
            Thread.Sleep(150);
            Assert.Equal(0, runs);
            Assert.True(ProgramHost.WaitFor(() => runs >= 2));
            // After Stop, no further run may arrive during the next 700 ms.
            ScheduledTaskManager.Stop();
            int stopped = runs;
            Thread.Sleep(700);
            Assert.Equal(stopped, runs);
        }

        [Fact]
        public void SerializationHelpersRoundTrip()
        {
            var ticket = new Ticket { Code = "A001", Windows = new List<int> { 1, 3 } };

            Ticket json = JsonUtils.JsonDeserialize<Ticket>(JsonUtils.JsonSerializer(ticket));
            Ticket xml = (Ticket)SerializeHelper.XmlDeserialize(typeof(Ticket), SerializeHelper.XmlSerializer(ticket));
            Ticket contract = SerializeHelper.Desrialize<Ticket>(SerializeHelper.Serialize(ticket));
            Ticket clone = ReflectionHelper.Clone(ticket);

            foreach (Ticket copy in new[] { json, xml, contract, clone })
            {
                Assert.NotSame(ticket, copy);
                Assert.Equal("A001", copy.Code);
                Assert.Equal(new[] { 1, 3 }, copy.Windows);
            }
            // Clone must copy the list too, not share it with the source.
            Assert.NotSame(ticket.Windows, clone.Windows);
        }

        [Fact]
        public void LayoutBlocksNotifyTextAndWindowsCloneWithTheirBlocks()
        {
            var block = new VirtualWindowBlock(0, 0, 40, 40);
            var changed = new List<string>();
            ((INotifyPropertyChanged)block).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            block.Text = "A001";
            // Setting Text raises Text and then HasText, in that order.
            Assert.Equal(new[] { "Text", "HasText" }, changed);
            Assert.True(block.HasText);
            block.Text = "  ";
            // Text that is only whitespace counts as no text.
            Assert.False(block.HasText);

            var window = new VirtualWindow();
            window.WindowIdBlock.ShowText = "1";
            VirtualWindow copy = window.Clone();
            // Clone copies the blocks themselves, not the references to them.
            Assert.NotSame(window.WindowIdBlock, copy.WindowIdBlock);
            Assert.Equal("1", copy.WindowIdBlock.ShowText);
            Assert.Equal(window.WindowStatusBlock.Size, copy.WindowStatusBlock.Size);

            // A show area draws its text inside its own rectangle, from 40% of its width.
            using (var screen = new System.Drawing.Bitmap(300, 80))
            using (var g = System.Drawing.Graphics.FromImage(screen))
            {
                // The rectangle spans x 150 to 299, and 40% of its 150-pixel width is 60, so the
                // text should start near x=210; the check allows down to 200.
                new ShowArea(null, new System.Drawing.Rectangle(150, 0, 150, 80)) { text = "8888" }.Draw(g);
                // A new 32-bit ARGB bitmap is fully transparent, so the only columns that count
                // are those with drawn text.
                var lit = Enumerable.Range(0, 300).Where(x => Enumerable.Range(0, 80).Any(y => screen.GetPixel(x, y).A > 0)).ToList();
                Assert.NotEmpty(lit);
                Assert.True(lit.Min() >= 200, "text starts at x=" + lit.Min());
            }
        }

        [Fact]
        public void IDCardDecodesItsGb2312Base64Fields()
        {
            // The trailing = padding is stripped, so Base64Decode must accept unpadded input and
            // read the bytes as GB2312.
            string field = Convert.ToBase64String(Encoding.GetEncoding("gb2312").GetBytes("张三")).TrimEnd('=');

            Assert.Equal("张三", IDCard.Base64Decode(field));
        }

        [Fact]
        public void GpsDistanceIsTheGreatCircleInMetres()
        {
            // One degree of latitude at equal longitude is 6378137 m × π / 180, about 111319.49 m,
            // compared to the nearest metre.
            Assert.Equal(111319.49, GPSHelper.GetDistance(30.0, 120.0, 31.0, 120.0), 0);
            // The overload taking decimals and strings answers -1 for a first latitude of -1 and,
            // below, for a latitude that is not a number.
            Assert.Equal(-1, GPSHelper.GetDistance(-1m, 120m, "31", "120"));
            Assert.Equal(-1, GPSHelper.GetDistance(30m, 120m, "north", "120"));
        }
    }
}
