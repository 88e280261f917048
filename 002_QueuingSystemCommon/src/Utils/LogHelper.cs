/*
 * Writes timestamped log lines to one file per day and level, in a folder named after the entry
 * assembly. It also reads those files back, lists them, prunes old ones and writes to the Windows
 * event log. Every level method (Debug, Info, Error, Trace, TraceSql) goes through Write. Write
 * calls CleanUp, updates LatestOutput, then appends one line to that day's file for the level.
 * Threads appending to the same file coordinate through byte-range locks on the file and the
 * static lockDic table. Write catches its own errors, so a failed log write does not reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Tenant;
using System.Linq;
namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 记录日志信息
    /// 记录日志内容到本机文件
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// EventLog来源
        /// </summary>
        public const string EVENT_SOURCE_LOGNAME = "QueuingSystem";

        /// <summary>
        /// 存储日志的时长
        /// </summary>
        public static int StoreDays = 7;

        /// <summary>
        /// 日志文件的存放路径
        /// </summary>
        public static string LogPath
        {
            get
            {
                // The path is resolved on every access as ConfigHelper.getRootPath() plus
                // Log/<ModuleName>, and the folder is created when missing, so callers can open
                // files in it without checking first.
                string logpath = Path.GetFullPath(Path.Combine(ConfigHelper.getRootPath(), "Log/" + ModuleName));
                if (!Directory.Exists(logpath))
                {
                    Directory.CreateDirectory(logpath);
                }
                return logpath;
            }
        }

        /// <summary>
        /// 当前租户ID
        /// </summary>
        public static string CurrentTenant
        {
            get
            {
                // IsUnderCenterModules treats any non-empty value here as running under a tenant.
                return TenantDB.TenantId.Value;
            }
        }

        /// <summary>
        /// 是否隶属于中心模块
        /// </summary>
        public static bool IsUnderCenterModules
        {
            get
            {
                return !string.IsNullOrEmpty(CurrentTenant);
            }
        }

        /// <summary>
        /// 当前模块名
        /// </summary>
        public static string ModuleName
        {
            get
            {
                string app_name = "unknown";
                // The entry assembly can be null, for example when the code is hosted by unmanaged
                // code; the name then stays unknown.
                if (Assembly.GetEntryAssembly() != null && !string.IsNullOrEmpty(Assembly.GetEntryAssembly().FullName))
                {
                    app_name = Assembly.GetEntryAssembly().FullName;
                    // A full assembly name has the form "Name, Version=..., Culture=...,
                    // PublicKeyToken=...", so the text before the first comma is the simple name
                    // used as the log folder.
                    app_name = app_name.Split(',')[0];
                }
                return app_name;
            }
        }

        /// <summary>
        /// 最近一次写入日志的时间
        /// </summary>
        static DateTime LatestOutput = DateTime.MinValue;
        /// <summary>
        /// Ranges this process has locked and not yet released, keyed by file and offset.
        /// </summary>
        private static Dictionary<string, long> lockDic = new Dictionary<string, long>();
        /// <summary>
        /// 清理日志的临时锁
        /// </summary>
        static object cleanlock = new object();
        /// <summary>
        /// 清理日志
        /// </summary>
        static void CleanUp()
        {
            // LatestOutput starts at DateTime.MinValue, so the first Write in a process always
            // triggers a cleanup; after that, only the first Write on each new calendar day does.
            if (LatestOutput.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))//跨天时进行清理，下一天第一次写日志时清理
            {
                // The scan and deletes run on a separately started task, so Write does not wait
                // for them.
                Task task = new Task(() =>
                    {
                        DirectoryInfo folder = new DirectoryInfo(LogPath);
                        FileInfo[] logfiles = folder.GetFiles("*.log");
                        if (logfiles != null && logfiles.Count() > 0)
                        {
                            // The cutoff counts back from the newest file, not from today: if the
                            // newest log was created on the 20th and StoreDays is 7, timeline is
                            // the 13th and only files created before it are deleted, so a long
                            // idle period does not erase every log.
                            var last = logfiles.OrderByDescending(o => o.CreationTime).FirstOrDefault();
                            DateTime timeline = last.CreationTime.AddDays(-StoreDays);
                            // This is a deferred query, evaluated inside the lock, once by Count
                            // and again by the foreach.
                            var needDel = from f in logfiles where f.CreationTime < timeline select f;
                            lock (cleanlock)//在一台机器的不同进程中，此锁无效
                            {
                                if (needDel.Count() > 0)
                                {
                                    foreach (var log in needDel)
                                    {
                                        try
                                        {
                                            // A file that cannot be deleted is skipped; it is
                                            // still older than the cutoff and is considered again
                                            // at the next cleanup.
                                            log.Delete();
                                        }
                                        catch (Exception ex)
                                        { }
                                    }
                                }
                            }
                        }
                    });
                task.Start();
            }
        }
        /// <summary>
        /// 将日志内容上报到服务端
        /// </summary>
        /// <param name="timestamp">时间戳</param>
        /// <param name="threadid">线程ID</param>
        /// <param name="content">日志详情</param>
        /// <param name="module">模块</param>
        /// <param name="level">日志级别</param>
        /// <param name="unitcode">单位编码</param>
        static void ReportToServer(DateTime timestamp, int threadid, string content, string module = "unknown", string level = "info", string unitcode = "0")
        {
            try
            {
                bool reportToCenter = false;
                // The tenant check runs before the task starts, so the task reads only the
                // captured flag and never CurrentTenant itself.
                if (IsUnderCenterModules)//租户模块
                {
                    reportToCenter = true;
                }
                // When no tenant is set, the task fills a SystemLog with the content, module and
                // level.
                Task task = new Task(() =>
                {
                    if (!reportToCenter)
                    {
                        SystemLog log = new SystemLog();
                        log.log_content = content;
                        log.log_type = "";
                        log.log_module = module;
                        log.log_level = level;
                    }
                });
                task.Start();
            }
            catch (Exception ex)
            {
                Write(ex.Message, "Error", false);//避免循环上报
                Write(ex.ToString(), "Error", false);//避免循环上报
            }
        }

        #region 日志文件浏览

        /// <summary>
        /// 获取日志文件
        /// </summary>
        /// <returns></returns>
        public static List<FileInfo> ListLogFile()
        {
            List<FileInfo> files = new List<FileInfo>();
            try
            {
                DirectoryInfo folder = new DirectoryInfo(LogPath);
                // GetFiles with no pattern returns every file in the folder, not only .log files;
                // any error leaves the empty list created above.
                files = folder.GetFiles().ToList();
            }
            catch (Exception ex)
            {

            }
            return files;
        }

        /// <summary>
        /// 读取日志记录
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ReadLogFile(string logLevel, string date)
        {
            string str = String.Empty;
            try
            {
                // This builds the same path as Write, so date must be in yyyyMMdd form and
                // logLevel must match a level name Write uses, such as Info or TraceSql.
                string filename = string.Format(@"{0}\{1}-{2}.log", LogPath, date, logLevel);
                str = File.ReadAllText(filename);

            }
            catch (FileNotFoundException fx)
            {
                // A missing file or any other failure comes back as the returned text, so callers
                // always get a string and never an exception.
                str = string.Format("{0}-{1}.log is not exist.", date, logLevel);
            }
            catch (Exception ex)
            {
                str = ex.ToString();
            }
            return str;
        }

        #endregion

        /// <summary>
        /// 记录日志记录
        /// </summary>
        /// <param name="content">日志内容</param>
        /// <param name="logLevel">日志级别</param>
        /// <param name="reportToServer">是否上报服务器</param>
        static void Write(string content, string logLevel, bool reportToServer = true)
        {
            try
            {
                // CleanUp must run before LatestOutput is updated, because it compares the
                // previous write time with today to detect a new day.
                CleanUp();
                LatestOutput = DateTime.Now;
                // The file name is the local date and the level, e.g. yyyyMMdd-Error.log inside
                // LogPath.
                string filepath = string.Format(@"{0}\{1}-{2}.log", LogPath, DateTime.Now.ToString("yyyyMMdd"), logLevel);
                string timestr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff");
                int threadid = Thread.CurrentThread.ManagedThreadId;
                // OpenOrCreate with FileShare.ReadWrite lets other threads and processes keep the
                // same file open, while each writer claims its own byte range with Lock.
                using (FileStream fs = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 8, FileOptions.Asynchronous))
                {//使用网络模式可实现共享文件多进程操作不冲突，[中心与租户间]
                    string log = string.Format(@"{0} [Thread-{1}] {2}{3}", timestr, threadid, content, Environment.NewLine);
                    byte[] buffer = Encoding.UTF8.GetBytes(log);

                    //这部分代码为保证文件锁定成功：会造成额外的IO操作，但会作用较小
                    bool lockOk = true;
                    // The UTF-8 byte count, not the character count, sets the size of the locked
                    // range and of the lockDic entry.
                    long length = buffer.Length;
                    long index = 0;
                    while (lockOk)
                    {
                        try
                        {
                            // A lock is tried only at or past the current end of file; otherwise
                            // index jumps to the end and the loop runs again.
                            if (index >= fs.Length)//目前文件为空，不锁定，说明目前没有线程在写入（严格来讲目前文件大小不为0不能说明没有线程写入，但当前可以实现else条件中发现写入锁进行锁定，更安全）
                            {
                                // FileStream.Lock throws when the range overlaps one already
                                // locked through another handle, which sends control to the catch
                                // below.
                                fs.Lock(index, length);//这里不会冲突：有写入锁将触发异常，index==fs.length时可提前锁
                                // The key is file path plus offset and the value is the locked
                                // length, so other threads in this process can skip past this
                                // claimed but unwritten range.
                                lock (lockDic) { lockDic[filepath + "|" + index] = length; }//让之后的线程进行标记
                                lockOk = false;
                            }
                            else
                            {
                                index = fs.Length;
                            }
                        }
                        catch (Exception ex)//锁定标记位失败，说明有进程在写入，需要将位置调整到下一线程写入的文件位置
                        {
                            // For example, thread A has locked 40 bytes at offset 100 and recorded
                            // path|100=40, while the file is still 100 bytes long. Thread B fails
                            // at 100, finds that key, moves to 140, and locks 140 onward on the
                            // next pass. If no entry matches, as when another process holds the
                            // lock, index stays put and the loop retries the same offset.
                            lock (lockDic) { while (lockDic.ContainsKey(filepath + "|" + index)) { index += lockDic[filepath + "|" + index]; } }//这样顺序执行，最终大家会确定一个最优的顺序
                        }//到index，又回到开头
                    }

                    // A later writer can finish first and extend the file past a range that is
                    // locked but not yet written; the earlier writer then fills that gap at its
                    // own offset.
                    fs.Seek(index, SeekOrigin.Begin);
                    fs.Write(buffer, 0, buffer.Length);
                    // Closing the stream releases the range lock. The lockDic entry is removed
                    // only after that, so until then other threads still skip this range.
                    fs.Close();
                    lock (lockDic) { lockDic.Remove(filepath + "|" + index); }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="content"></param>
        public static void Debug(string content)
        {
            Write(content, "Debug");
        }

        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Debug(string content, params object[] args)
        {
            // Formatting happens before Write, so a malformed format string throws FormatException
            // to the caller instead of being caught.
            Write(string.Format(content, args), "Debug");
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="content"></param>
        public static void Info(string content)
        {
            Write(content, "Info");
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Info(string content, params object[] args)
        {
            Write(string.Format(content, args), "Info");
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="content"></param>
        public static void Error(string content)
        {
            Write(content, "Error");
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Error(string content, params object[] args)
        {
            Write(string.Format(content, args), "Error");
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="exception"></param>
        public static void Error(Exception exception)
        {
            // Each exception produces two lines, the message and then the full text with stack
            // trace. This is repeated for one level of InnerException; deeper inner exceptions
            // appear only within the ToString text.
            Write(exception.Message, "Error");
            Write(exception.ToString(), "Error");
            if (exception.InnerException != null)
            {
                Write(exception.InnerException.Message, "Error");
                Write(exception.InnerException.ToString(), "Error");
            }
        }

        /// <summary>
        /// 记录跟踪日志
        /// </summary>
        /// <param name="content"></param>
        public static void Trace(string content)
        {
            Write(content, "Trace");
        }

        /// <summary>
        /// 记录跟踪日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void Trace(string content, params object[] args)
        {
            Write(string.Format(content, args), "Trace");
        }

        /// <summary>
        /// 记录Sql调试日志
        /// </summary>
        /// <param name="content"></param>
        public static void TraceSql(string content)
        {
            Write(content, "TraceSql");
        }
        /// <summary>
        /// 记录Sql调试日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="args"></param>
        public static void TraceSql(string content, params object[] args)
        {
            Write(string.Format(content, args), "TraceSql");
        }

        /// <summary>
        /// 记录事件日志
        /// </summary>
        /// <param name="content"></param>
        /// <param name="type"></param>
        /// <param name="eventid"></param>
        public static void LogEvent(string content, EventLogEntryType type = EventLogEntryType.Error, int eventid = 0)
        {
            // Each entry assembly gets its own source, named QueuingSystem.<ModuleName>, inside
            // the shared QueuingSystem log.
            string MossEventSource = string.Format("{0}.{1}", EVENT_SOURCE_LOGNAME, ModuleName);
            if (EventLog.SourceExists(MossEventSource))
            {
                //判断来源是否在日志EVENT_SOURCE_LOGNAME里
                string sourcelog = EventLog.LogNameFromSourceName(MossEventSource, ".");
                // A source registered under a different log is removed together with that whole
                // log, so it can be recreated under EVENT_SOURCE_LOGNAME; errors during removal
                // are ignored.
                if (sourcelog != EVENT_SOURCE_LOGNAME)
                {
                    try
                    {
                        EventLog.DeleteEventSource(MossEventSource);
                        EventLog.Delete(sourcelog);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            // Only the removal step is guarded; errors from SourceExists, CreateEventSource or
            // WriteEntry, such as lacking rights to register a source, reach the caller.
            if (!EventLog.SourceExists(MossEventSource))
            {
                EventLog.CreateEventSource(MossEventSource, EVENT_SOURCE_LOGNAME);
            }

            EventLog MossEventLog = new EventLog(EVENT_SOURCE_LOGNAME, ".", MossEventSource);
            MossEventLog.Source = MossEventSource;
            MossEventLog.WriteEntry(content, type, eventid);
        }
    }
}
