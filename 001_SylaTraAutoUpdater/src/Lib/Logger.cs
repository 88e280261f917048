/*
 * Writes timestamped text entries to per-day, per-level files under a Log folder found by walking
 * up from the entry assembly's directory, and can also post entries to the Windows event log.
 * Every level method funnels into Write, which first lets CleanUp delete old files in the
 * background and then appends one line. Each append reserves its byte range with a file lock plus
 * a process-wide table of reserved ranges, so concurrent writers get successive offsets. The root
 * path is computed once and cached, while the log folder is recomputed and created on each access.
 * All state is static and shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Threading;

namespace SylaTra.AutoUpdater.Lib
{
    public class Logger
    {
        /// <summary>
        /// Name of the event log that LogEvent writes to, and the prefix of its event source name.
        /// </summary>
        public const string EVENT_SOURCE_LOGNAME = "QueuingSystem";
        #region Method
        /// <summary>
        /// Retention window in days, measured back from the newest log file rather than from the
        /// current time; it is read each time a cleanup runs.
        /// </summary>
        public static int StoreDays = 7;
        /// <summary>
        /// Byte ranges reserved by in-flight writes, keyed "path|offset" with the reserved length
        /// as value; shared by all threads and guarded by locking the dictionary itself.
        /// </summary>
        private static Dictionary<string, long> lockDic = new Dictionary<string, long>();
        /// <summary>
        /// Serializes deletion so two background cleanups do not walk the same files at once.
        /// </summary>
        private static object cleanlock = new object();

        /// <summary>
        /// Time of the most recent Write; it starts at MinValue, so the first write of the process
        /// triggers a cleanup, and later writes trigger one on the first write of a new calendar
        /// day.
        /// </summary>
        private static DateTime LatestOutput = DateTime.MinValue;
        /// <summary>
        /// Cached result of getRootPath; once set it is reused for the life of the process.
        /// </summary>
        private static string _rootpath;

        /// <summary>
        /// Starts in the entry assembly's directory and climbs parent by parent until a directory
        /// has a child named Clients or Services; if none qualifies, the loop ends at the topmost
        /// directory, which is then used without being tested itself.
        /// </summary>
        public static string getRootPath()
        {
            if (string.IsNullOrEmpty(_rootpath))
            {
                // CodeBase is a file URI; UriBuilder plus UnescapeDataString turn it into a local
                // path with escapes such as %20 restored.
                var ss = Assembly.GetEntryAssembly().CodeBase;
                var uri = new UriBuilder(ss);
                var path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                var d = new DirectoryInfo(path);
                while (d.Parent != null)
                {

                    if (d.GetDirectories().Where(o => o.Name == "Clients" || o.Name == "Services").Count() > 0)
                    {
                        break;
                    }
                    d = d.Parent;
                }
                _rootpath = d.FullName;
            }
            return _rootpath;
        }

        public static string LogPath
        {
            get
            {
                // GetFullPath normalizes the forward slash in "Log/"; for an entry assembly named
                // App the folder is <root>\Log\App.
                string ret = Path.GetFullPath(Path.Combine(getRootPath(), "Log/" + ModuleName));
                // The folder is created on demand, so callers never need to create it first.
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }
        }

        public static string ModuleName
        {
            get
            {
                var name = "unknown";
                // Falls back to "unknown" when the process has no managed entry assembly.
                if (Assembly.GetEntryAssembly() != null && !string.IsNullOrEmpty(Assembly.GetEntryAssembly().FullName))
                {
                    name = Assembly.GetEntryAssembly().FullName;
                    name = name.Split(',')[0];
                }

                return name;
            }
        }

        /// <summary>
        /// 清除N天之前的日志
        /// </summary>
        private static void CleanUp()
        {
            // Comparing yyyyMMdd strings checks only the calendar day, so the usual case of
            // several writes on the same day skips cleanup entirely.
            if (LatestOutput.ToString("yyyyMMdd") == DateTime.Now.ToString("yyyyMMdd"))
            {
                return;
            }
            // Deletion runs on a separate task so the triggering write is not delayed; errors
            // inside the task are not seen by Write.
            var task = new Task(() =>
            {
                var folder = new DirectoryInfo(LogPath);
                var files = folder.GetFiles("*.log");
                if (files != null && files.Count() > 0)
                {
                    // The cutoff is relative to the newest file, not to now: if the newest log was
                    // created at time T and StoreDays is 7, every .log file created before T minus
                    // 7 days is deleted, so a process that has been idle for weeks keeps its last
                    // week of files.
                    var date = files.OrderByDescending(o => o.CreationTime).FirstOrDefault().CreationTime;
                    DateTime timeline = date.AddDays(-StoreDays);
                    // delfiles is a lazy query, so the filter is evaluated inside the lock.
                    var delfiles = files.Where(f => f.CreationTime < timeline);
                    lock (cleanlock)
                    {
                        if (delfiles.Count() > 0)
                        {
                            foreach (var file in delfiles)
                            {
                                try
                                {
                                    // A file that cannot be deleted, for example one still open by
                                    // a writer, is skipped silently and considered again on a
                                    // later cleanup.
                                    file.Delete();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            });
            task.Start();
        }

        /// <summary>
        /// Returns every file in the log folder regardless of extension, or an empty list if the
        /// folder cannot be read.
        /// </summary>
        public static List<FileInfo> ListLogFile()
        {
            List<FileInfo> result = new List<FileInfo>();
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(LogPath);
                result = dinfo.GetFiles().ToList();
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// date must be in yyyyMMdd form and logLevel a level name such as "Info", matching the
        /// names Write produces. Nothing is thrown: a missing file yields a short not-exist message
        /// and any other failure yields the exception text, returned in place of the content.
        /// </summary>
        public static string ReadLogFile(string logLevel, string date)
        {
            string result = string.Empty;
            try
            {
                result = File.ReadAllText(string.Format("{0}\\{1}-{2}.log", LogPath, date, logLevel));
            }
            catch (FileNotFoundException)
            {
                result = string.Format("{0}-{1}.log is not exist.", date, logLevel);
            }
            catch (Exception ex)
            {
                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Appends one line of the form "yyyy/MM/dd HH:mm:ss:fff [Thread-N] content" to
        /// &lt;LogPath&gt;\&lt;yyyyMMdd&gt;-&lt;level&gt;.log. Any failure, including a bad path,
        /// is swallowed so logging never throws into the caller.
        /// </summary>
        private static void Write(string content, string logLevel, bool reportToServer = true)
        {
            try
            {
                CleanUp();
                LatestOutput = DateTime.Now;
                string file = string.Format("{0}\\{1}-{2}.log", LogPath, DateTime.Now.ToString("yyyyMMdd"), logLevel);
                var now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff");
                var tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                // FileShare.ReadWrite lets other threads and processes hold the same file open;
                // exclusivity comes only from the byte-range locks below.
                using (var fstream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 8, FileOptions.Asynchronous))
                {
                    var msg = string.Format("{0} [Thread-{1}] {2}{3}", now, tid, content, Environment.NewLine);
                    var data = System.Text.Encoding.UTF8.GetBytes(msg);
                    var locked = true;
                    long index = data.Length;
                    long pos = 0;
                    // Finds a free region at or past the end of the file. Worked case: length 100
                    // and a 40-byte message; pos 0 is below the length, so pos becomes 100, then
                    // Lock reserves bytes 100 to 139 and records "file|100" = 40. A second thread
                    // that still sees length 100 fails to lock at 100, finds "file|100", moves to
                    // 140 and on its next pass locks 140 to 179.
                    while (locked)
                    {
                        try
                        {
                            if (pos >= fstream.Length)
                            {
                                // Locking beyond the current end is allowed, so the range acts as
                                // a reservation before any byte is written.
                                fstream.Lock(pos, index);
                                lock (lockDic) { lockDic[file + "|" + pos] = index; }
                                locked = false;
                            }
                            else
                            {
                                pos = fstream.Length; //如果锁范围之后的区域写入
                            }

                        }
                        catch (Exception)
                        {
                            // Lock failed because another writer holds this range: hop over each
                            // reservation chained from pos in this process. With no entry at pos,
                            // the loop retries the same offset.
                            lock (lockDic)
                            {
                                while (lockDic.ContainsKey(file + "|" + pos))
                                {
                                    pos = pos + lockDic[file + "|" + pos];
                                }
                            }
                        }
                    }
                    fstream.Seek(pos, SeekOrigin.Begin);
                    fstream.Write(data, 0, data.Length);
                    // Closing the stream releases the byte-range lock; the reservation entry is
                    // removed only afterwards.
                    fstream.Close();
                    lock (lockDic) { lockDic.Remove(file + "|" + pos); }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Debug(string content)
        {
            Write(content, "Debug");
        }

        /// <summary>
        /// The formatted overloads call string.Format before Write, so a malformed format string or
        /// a stray brace in content throws to the caller instead of being swallowed; the same holds
        /// for every params overload below.
        /// </summary>
        public static void Debug(string content, params object[] args)
        {
            Write(string.Format(content, args), "Debug");
        }

        public static void Info(string content)
        {
            Write(content, "Info");
        }

        public static void Info(string content, params object[] args)
        {
            Write(string.Format(content, args), "Info");
        }

        public static void Error(string content)
        {
            Write(content, "Error");
        }

        public static void Error(string content, params object[] args)
        {
            Write(string.Format(content, args), "Error");
        }

        /// <summary>
        /// Writes up to four entries: the message and full text of the exception, then of its
        /// direct inner exception; deeper levels appear only inside the ToString output.
        /// </summary>
        public static void Error(Exception exception)
        {
            Write(exception.Message, "Error");
            Write(exception.ToString(), "Error");
            if (exception.InnerException != null)
            {
                Write(exception.InnerException.Message, "Error");
                Write(exception.InnerException.ToString(), "Error");
            }
        }

        public static void Trace(string content)
        {
            Write(content, "Trace");
        }

        public static void Trace(string content, params object[] args)
        {
            Write(string.Format(content, args), "Trace");
        }

        public static void TraceSql(string content)
        {
            Write(content, "TraceSql");
        }

        public static void TraceSql(string content, params object[] args)
        {
            Write(string.Format(content, args), "TraceSql");
        }

        /// <summary>
        /// Posts to the local machine's event log under source "QueuingSystem.&lt;ModuleName&gt;".
        /// If that source is registered to a different log, the source and that whole log are
        /// deleted, with failures ignored, so the source can be registered under QueuingSystem.
        /// </summary>
        public static void LogEvent(string content, EventLogEntryType type = EventLogEntryType.Error, int eventid = 0)
        {
            string source = string.Format("{0}.{1}", EVENT_SOURCE_LOGNAME, ModuleName);
            if (EventLog.SourceExists(source))
            {
                string logName = EventLog.LogNameFromSourceName(source, ".");
                if (logName != EVENT_SOURCE_LOGNAME)
                {
                    try
                    {
                        EventLog.DeleteEventSource(source);
                        EventLog.Delete(logName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Checked again after the possible deletion above; the source is created only when it
            // is absent.
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, EVENT_SOURCE_LOGNAME);
            }
            EventLog log = new EventLog(EVENT_SOURCE_LOGNAME, ".", source);
            log.Source = source;
            log.WriteEntry(content, type, eventid);
        }

        #endregion
    }
}
