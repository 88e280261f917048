/*
 * Runs the update service as a Windows service: Main registers a last-chance handler for unhandled
 * exceptions, then passes one WCFService to ServiceBase.Run, which blocks until the service stops.
 */
using System;
using System.ServiceProcess;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.UpdateService
{
    static class Program
    {
        //日志源
        public const string SOURCE = "QueuingSystem.UpdateService";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            ServiceBase[] ServicesToRun = new ServiceBase[] { new WCFService() };
            ServiceBase.Run(ServicesToRun);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject need not be an Exception, so if this cast throws, the catch logs
                // the cast error and the handler itself does not throw.
                Exception ex = (Exception)e.ExceptionObject;
                Logger.Error(ex.InnerException != null ? ex.InnerException : ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
