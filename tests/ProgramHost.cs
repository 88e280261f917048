using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Utils;
using Xunit;

// The tests share the library's process-wide state (settings, database cache, thread pool) and start programs: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QueuingSystem.Tests
{
    /// <summary>
    /// A program of the product run under Mono from a layout ROOT/Services/NAME/ with ROOT/Config/, on a free port of
    /// 127.0.0.1, its databases on the SQL Server stand-in.
    /// </summary>
    public abstract class ProgramHost : IDisposable
    {
        protected static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "qs-host-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = FreePort();
        protected readonly string Folder;
        private Process _process;

        protected ProgramHost(string name, params string[] files)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Root, "Services", name)).FullName;
            Directory.CreateDirectory(Path.Combine(Root, "Config"));
            foreach (string file in new[] { "QueuingSystem.Common.dll", "Newtonsoft.Json.dll", "zxing.dll", "zxing.presentation.dll", "SqlServerStandIn.dll" })
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(Folder, file));
            }
            foreach (string file in files)
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(Folder, file));
            }
        }

        /// <summary>
        /// Creates ROOT/Config/FILE.db from the schema and writes its connection string, encrypted, to ROOT/Config/FILE.dbc.
        /// </summary>
        protected DataBase CreateDatabase(string name)
        {
            DataBase db = CreateDatabase(Path.Combine(Root, "Config", name + ".db"), name + ".sql");
            ConfigHelper.SaveConfig(Path.Combine(Root, "Config", name + ".dbc"), db.ConnectionString, true);
            return db;
        }

        public static DataBase CreateDatabase(string file, string schema)
        {
            File.Delete(file);
            var db = new DataBase { ConnectionString = "Data Source=" + file };
            db.ExecuteSql(File.ReadAllText(Path.Combine(Bin, "sql", schema)));
            return db;
        }

        protected void Start(string command, string arguments)
        {
            _process = Run(command, arguments, Folder);
            if (!WaitFor(Listening, 600))
            {
                throw new TimeoutException(command + " " + arguments + " did not listen on port " + Port);
            }
        }

        private bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port)) return true;
            }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Starts a program as this machine runs the project's programs (MONO_IOMAP=all; TMPDIR when given).
        /// </summary>
        public static Process Run(string command, string arguments, string folder, string tmp = null)
        {
            var start = new ProcessStartInfo(command, arguments) { WorkingDirectory = folder, UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (tmp != null) start.EnvironmentVariables["TMPDIR"] = tmp;
            return Process.Start(start);
        }

        /// <summary>
        /// Polls every 50 ms, at most the given number of times, until the condition holds.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int tries = 100)
        {
            for (int i = 0; i < tries && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            try { _process.Kill(); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
