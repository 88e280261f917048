/*
 * Writes either a text message or an exception's message and stack trace to the Windows event log
 * under the given source, creating the source if it does not exist yet. Every failure, including
 * lacking the rights to create a source, is swallowed, so neither method throws.
 */
using System;
using System.Diagnostics;

namespace QueuingSystem.Common.Utils
{
    public static class SysAppEventWriter
    {
        //写入事件日志
        public static void WriteEvent(string Source, long EventId, string EventContent, EventLogEntryType EntryType)
        {
            try
            {
                if (!EventLog.SourceExists(Source))
                {
                    // An empty log name registers the source under the Application log.
                    EventLog.CreateEventSource(Source, "");
                }

                // Category 0. The content becomes the entry's single replacement string.
                EventInstance eventToWrite = new EventInstance(EventId, 0, EntryType);
                EventLog.WriteEvent(Source, eventToWrite, new object[] { EventContent });
            }
            catch { }
        }

        //写入异常事件日志
        public static void WriteEvent(string Source, long EventId, Exception ex, EventLogEntryType EntryType)
        {
            try
            {
                if (!EventLog.SourceExists(Source))
                {
                    EventLog.CreateEventSource(Source, "");
                }
                string ExceptionMessage = ex.Message + "\r\n详细：\r\n" + ex.StackTrace;
                EventInstance eventToWrite = new EventInstance(EventId, 0, EntryType);
                EventLog.WriteEvent(Source, eventToWrite, new object[] { ExceptionMessage });
            }
            catch { }
        }
    }
}
