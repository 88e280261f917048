/*
 * Starts the updater that runs from its own Update/<MD5> cache folder. Main hooks assembly
 * resolution to embedded resources first. Run then checks that at least eight arguments came in
 * and dispatches on the first: "updateservice" hands the rest to ServiceUpdater with no window,
 * and "update" opens ClientUpdater in a WPF Application. An optional ninth argument is the
 * description, which is empty when absent.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using SylaTra.AutoUpdater.Lib;
using SylaTra.AutoUpdater.UI;

namespace SylaTra.AutoUpdater
{
    static class Program
    {
        /// <summary>
        /// UpdateHelper.StartUpdate 启动：action b64(callExeName) b64(updateFileDir) b64(appDir) b64(appName)
        /// b64(appVersion) b64(url) b64(MustUpdate) [b64(desc)]
        /// action：update 客户端升级（窗口）；updateservice 服务升级（无窗口）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // 本程序单独运行在 Update/<MD5>/ 中，引用的程序集从嵌入资源加载，不占用应用目录中要替换的DLL
            AppDomain.CurrentDomain.AssemblyResolve += LoadEmbeddedAssembly;
            Run(args);
        }

        private static Assembly LoadEmbeddedAssembly(object sender, ResolveEventArgs e)
        {
            // Looks up a resource named after the simple assembly name, so a request for
            // "Newtonsoft.Json, Version=..." reads "Newtonsoft.Json.dll"; with no such resource it
            // returns null and the load fails as usual.
            using (Stream stream = typeof(Program).Assembly.GetManifestResourceStream(new AssemblyName(e.Name).Name + ".dll"))
            {
                if (stream == null) return null;
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return Assembly.Load(data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Run(string[] args)
        {
            if (args.Length < 8)
            {
                Logger.Error("参数不正确：{0}", string.Join(" ", args));
                return;
            }
            string desc = args.Length > 8 ? args[8] : "";
            // Arguments are passed on as given, and any other action is only logged.
            switch (args[0])
            {
                case "updateservice":
                    new ServiceUpdater(args[1], args[2], args[3], args[4], args[5], args[6], args[7], desc).DoUpdate();
                    break;
                case "update":
                    ShowClientUpdater(args, desc);
                    break;
                default:
                    Logger.Error("未知的操作：{0}", args[0]);
                    break;
            }
        }

        //WPF 只在客户端升级时加载
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ShowClientUpdater(string[] args, string desc)
        {
            new Application().Run(new ClientUpdater(args[1], args[2], args[3], args[4], args[5], args[6], args[7], desc));
        }
    }
}
