/*
 * Writes timestamped lines to one text file per day and level under the common application data
 * folder, with an optional console echo, and can also list or read those files and post entries to
 * the Windows event log. Each level method hands its text to Write. Write builds the file name
 * from the date and level, starts a background cleanup at most once a day, then appends by locking
 * a byte range at the file's end so concurrent writers do not interleave. The lock dictionary,
 * cleanup day and cached root path are static and shared by all threads. Exceptions inside Write
 * are swallowed, so a failed write is lost silently.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 日志记录
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Maps each log file and start offset of a byte range this process has locked and not yet
        /// released to that range's length; Write uses it to step past ranges already claimed by
        /// other writers.
        /// </summary>
        private static Dictionary<string, long> lockDic = new Dictionary<string, long>();
        /// <summary>
        /// Serializes file deletion when more than one cleanup task runs at the same time.
        /// </summary>
        private static object cleanlock = new object();
        /// <summary>
        /// 日志存储天数
        /// </summary>
        public static int StoreDays = 7;
        /// <summary>
        /// 是否输出到控制台
        /// </summary>
        public static bool OutputConsole { set; get; }
        /// <summary>
        /// 获取根目录（Windows日志路径）
        /// </summary>
        public static string RootPath
        {
            get
            {
                // The root is computed and its directory created only on first access, then cached
                // in _rootpath.
                if (string.IsNullOrEmpty(_rootpath))
                {
                    _rootpath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), EVENT_SOURCE_LOGNAME);
                    if (!System.IO.Directory.Exists(_rootpath))
                        System.IO.Directory.CreateDirectory(_rootpath);
                }
                return _rootpath;
            }
        }

        /// <summary>
        /// 获取日志路径
        /// </summary>
        public static string LogPath
        {
            get
            {
                // Evaluated on every access, so each Write rechecks and if needed recreates the
                // folder. For an entry assembly named App the result is RootPath\App\Log.
                var tmp = System.IO.Path.GetFullPath(System.IO.Path.Combine(RootPath, ModuleName + "/Log"));
                if (!Directory.Exists(tmp))
                    System.IO.Directory.CreateDirectory(tmp);
                return tmp;
            }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        public static string ModuleName
        {
            get
            {
                string name = "unknown";
                // FullName has the form "Name, Version=..., Culture=..., PublicKeyToken=...", and
                // the text before the first comma is the simple name. Without an entry assembly,
                // logs go under "unknown".
                if (Assembly.GetEntryAssembly() != null && !string.IsNullOrEmpty(Assembly.GetEntryAssembly().FullName))
                {
                    name = Assembly.GetEntryAssembly().FullName;
                    name = name.Split(',')[0];
                }
                return name;
            }
        }
        /// <summary>
        /// Compared as yyyyMMdd text, so the check is per calendar day. It is set inside the task
        /// rather than before starting it, so calls made before the task runs can start more
        /// cleanups, and cleanlock keeps their deletions apart.
        /// </summary>
        private static DateTime LastCleanDay = DateTime.MinValue;
        private static void CleanUp()
        {
            if (LastCleanDay.ToString("yyyyMMdd") == DateTime.Now.ToString("yyyyMMdd")) return;
            System.Threading.Tasks.Task tClean = new Task(() =>
            {
                LastCleanDay = DateTime.Now;
                DirectoryInfo TheFolder = new DirectoryInfo(LogPath);
                FileInfo[] finfo = TheFolder.GetFiles("*.log");
                if (finfo != null && finfo.Count() > 0)
                {
                    // The cutoff counts back from the newest file's creation time, not from now.
                    // If the newest file was created on day 20 at 09:00 and StoreDays is 7, files
                    // created before day 13 at 09:00 are deleted.
                    DateTime day = finfo.OrderByDescending(o => o.CreationTime).FirstOrDefault().CreationTime;
                    DateTime timeline = day.AddDays(-StoreDays);
                    var olds = finfo.Where(f => f.CreationTime < timeline);
                    lock (cleanlock)
                    {
                        if (olds.Count() > 0)
                        {
                            foreach (var of in olds)
                            {
                                // A file that cannot be deleted, for example one still open
                                // elsewhere, is skipped and tried again at a later cleanup.
                                try { of.Delete(); }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            });
            tClean.Start();
        }

        /// <summary>
        /// 枚举日志文件
        /// </summary>
        /// <returns></returns>
        public static List<FileInfo> ListLogFile()
        {
            List<FileInfo> lstFiles = new List<FileInfo>();
            try
            {
                DirectoryInfo root = new DirectoryInfo(LogPath);
                // Lists every file in the folder, not only .log files. Any error yields an empty
                // list.
                lstFiles = root.GetFiles().ToList();
            }
            catch (Exception) { }
            return lstFiles;
        }

        /// <summary>
        /// 读取日志文件
        /// </summary>
        /// <returns></returns>
        public static string ReadLogFile(string logLevel, string date)
        {
            string message = string.Empty;
            try
            {
                // Uses the same name pattern as Write, for example LogPath\yyyyMMdd-Error.log.
                // Errors come back as message text rather than exceptions, so the return value may
                // be either file content or an error description.
                message = System.IO.File.ReadAllText(string.Format(@"{0}\{1}-{2}.log", LogPath, date, logLevel));
            }
            catch (FileNotFoundException)
            {
                message = string.Format(@"{0}-{1}.log is not exist.", date, logLevel);
            }
            catch (Exception ex)
            {
                message = ex.ToString();
            }

            return message;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content"></param>
        private static void Write(string content, string logLevel, bool reportToServer = true)
        {
            try
            {
                // CleanUp only starts a task, so the write below does not wait for old files to be
                // deleted.
                CleanUp();
                string date = DateTime.Now.ToString("yyyyMMdd");
                string path = string.Format(@"{0}\{1}-{2}.log", LogPath, date, logLevel);
                string threadid = Thread.CurrentThread.ManagedThreadId.ToString();
                string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff");
                // FileShare.ReadWrite lets many writers hold the file open together. Exclusion
                // comes from the byte-range locks below, not from the open mode.
                using (var fs = new System.IO.FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 8, true))
                {
                    // The line has the form "yyyy/MM/dd HH:mm:ss:fff [Thread-5] text" plus a
                    // newline. The console echo therefore ends with an extra blank line.
                    string msg = string.Format(@"{0} [Thread-{1}] {2}{3}", time, threadid, content, Environment.NewLine);
                    if (OutputConsole)
                    {
                        System.Console.WriteLine(msg);
                    }

                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(msg);
                    long start = 0;
                    long length = bytes.Length;

                    bool IsLocked = true;
                    long startPos = 0;
                    // Finds a free range at or after the end of the file. Example: the file is 100
                    // bytes long and another thread holds 100..160, recorded in lockDic with
                    // length 60. startPos first jumps from 0 to 100, Lock(100) throws, the catch
                    // steps to 160, and the next pass locks 160. If the holder is another process
                    // there is no lockDic entry, so the loop retries the same position until the
                    // lock is released or the file grows.
                    while (IsLocked)
                    {
                        try
                        {
                            if (startPos >= fs.Length)
                            {
                                fs.Lock(startPos, length);
                                // Recording the range lets other threads in this process step over
                                // it instead of retrying the same start.
                                lock (lockDic) { lockDic[path + "|" + startPos] = length; }
                                IsLocked = false;
                            }
                            else
                            {
                                startPos = fs.Length;
                            }
                        }
                        catch (Exception)
                        {
                            lock (lockDic) { while (lockDic.ContainsKey(path + "|" + startPos)) startPos += lockDic[path + "|" + startPos]; }
                        }
                    }
                    start = startPos;
                    // Seeking past the current end is allowed. The gap before start belongs to the
                    // writer that locked it.
                    fs.Seek(start, SeekOrigin.Begin);
                    fs.Write(bytes, 0, bytes.Length);
                    // Close releases the byte-range lock. The dictionary entry is removed
                    // afterwards so other threads stop skipping that range.
                    fs.Close();
                    lock (lockDic) { lockDic.Remove(path + "|" + start); }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 调试级别
        /// </summary>
        /// <param name="content"></param>
        public static void Debug(string content)
        {
            Write(content, "Debug");
        }
        /// <summary>
        /// 调试级别
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Debug(string content, params object[] args)
        {
            Write(string.Format(content, args), "Debug");
        }
        /// <summary>
        /// 通知级别
        /// </summary>
        /// <param name="content"></param>
        public static void Info(string content)
        {
            Write(content, "Info");
        }
        /// <summary>
        /// 通知级别
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Info(string content, params object[] args)
        {
            Write(string.Format(content, args), "Info");
        }
        /// <summary>
        /// 错误级别
        /// </summary>
        /// <param name="content"></param>
        public static void Error(string content)
        {
            Write(content, "Error");
        }
        /// <summary>
        /// 错误级别
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Error(string content, params object[] args)
        {
            Write(string.Format(content, args), "Error");
        }

        /// <summary>
        /// 打印方法异常
        /// </summary>
        /// <param name="exception"></param>
        public static void Error(Exception exception)
        {
            // Writes the message and full text of the exception and of its first inner exception
            // only, giving two or four separate Error entries. Deeper inner exceptions appear only
            // inside ToString.
            Write(exception.Message, "Error");
            Write(exception.ToString(), "Error");
            if (exception.InnerException != null)
            {
                Write(exception.InnerException.Message, "Error");
                Write(exception.InnerException.ToString(), "Error");
            }
        }
        /// <summary>
        /// 跟踪日志
        /// </summary>
        /// <param name="content"></param>
        public static void Trace(string content)
        {
            Write(content, "Trace");
        }

        public static void log(object content)
        {
            // Serializes any object to JSON and writes it to the Trace file. The script-facing
            // console.log calls this.
            Write(JsonUtils.JsonSerializer(content), "Trace");
        }
        /// <summary>
        /// 跟踪日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Trace(string content, params object[] args)
        {
            Write(string.Format(content, args), "Trace");
        }
        /// <summary>
        /// 跟踪数据库（SQL语句）
        /// </summary>
        /// <param name="content"></param>
        public static void TraceSql(string content)
        {
            // SQL text goes to its own file, yyyyMMdd-TraceSql.log, apart from the Trace file.
            Write(content, "TraceSql");
        }
        /// <summary>
        /// 跟踪数据库（SQL语句）
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void TraceSql(string content, params object[] args)
        {
            Write(string.Format(content, args), "TraceSql");
        }

        /// <summary>
        /// 事件源标识
        /// </summary>
        public const string EVENT_SOURCE_LOGNAME = "QueuingSystem";
        private static string _rootpath;

        /// <summary>
        /// 记录事件
        /// </summary>
        /// <remarks>
        /// 注意：调用次方法需要在Admin权限下执行
        /// </remarks>
        /// <param name="content"></param>
        public static void LogEvent(string content, EventLogEntryType type = EventLogEntryType.Error, int eventid = 0)
        {
            // The source name is QueuingSystem.<module>, for example QueuingSystem.App, so each
            // program gets its own source within the one log.
            string source = string.Format("{0}.{1}", EVENT_SOURCE_LOGNAME, ModuleName);
            //如果事件已注册，则检查是否注册在QueuingSystem日志下，如果不是则先取消，再重新注册
            if (EventLog.SourceExists(source))
            {
                string log = EventLog.LogNameFromSourceName(source, ".");
                // A source registered under some other log is deleted so it can be re-created
                // under QueuingSystem. A failed delete is ignored.
                if (log != EVENT_SOURCE_LOGNAME)
                {
                    try
                    {
                        EventLog.DeleteEventSource(source);
                    }
                    catch (Exception) { }
                }
            }

            //如果事件未注册，则注册源
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, EVENT_SOURCE_LOGNAME);
            }
            var log_ = new EventLog(EVENT_SOURCE_LOGNAME, ".", source);
            log_.Source = source;
            // The entry type defaults to Error and the event id to 0.
            log_.WriteEntry(content, type, eventid);
        }
    }
}
