/*
 * Asks an update URL for a required version and launches a copied AutoUpdater.exe when that
 * version differs from the running one. CheckUpdateStatus fetches on a background task, unwraps a
 * response envelope in which code 0 means success, and hands the data to StartUpdate. StartUpdate
 * copies the updater into Update\<MD5> under the app folder and ends any running AutoUpdater
 * processes. It then starts the copy with the update details passed as Base64 arguments. The
 * properties give the entry executable's name, product version and folder.
 */
using QueuingSystem.Common.Service;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace QueuingSystem.Common.Utils
{
    public class UpdateHelper
    {
        private static string _callExeName;
        public static bool UpdateFinished = false;

        public static void CheckUpdateStatus(string update_url, string action = "update")
        {
            Task.Factory.StartNew(() =>
           {
               try
               {
                   // Exceptions, including those thrown from StartUpdate, are only logged, because
                   // nothing awaits this task.
                   var response = HttpUtils.Get($"{update_url}", "");

                   if (!string.IsNullOrEmpty(response))
                   {
                       StartUpdate(GetUpdateInfo(response), action);
                   }
               }
               catch (Exception exp)
               {
                   LogHelper.Error(exp);
               }
           });
        }

        public static UpdateInfo GetUpdateInfo(string response)
        {
            var result = JsonUtils.JsonDeserialize<LocalServiceResponse<UpdateInfo>>(response);

            if (result == null)
            {
                LogHelper.Info("未获取到版本信息。");
                return null;
            }

            // A non-zero code returns null, which StartUpdate treats as nothing to update.
            if (result.code == 0)
            {
                return result.data;
            }
            return null;
        }

        public static void StartUpdate(UpdateInfo updateInfo, string action = "update")
        {
            if (updateInfo == null)
            {
                return;
            }
            else
            {
                LogHelper.Info("当前版本:{0},要求版本:{1}", VersionHelper.EntryAssemblyVersion, updateInfo.AppVersion.ToString());

                if (CurrentVersion == updateInfo.AppVersion)
                {
                    LogHelper.Info("当前版本是最新的。");
                    return;
                }
            }

            string currentDirectory = Path.Combine(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf(System.IO.Path.DirectorySeparatorChar)));
            string tempupdatepath = Path.Combine(currentDirectory, "Update");
            if (!Directory.Exists(tempupdatepath)) Directory.CreateDirectory(tempupdatepath);
            // Each required MD5 value gets its own folder, so updater copies for different targets
            // do not collide.
            tempupdatepath = Path.Combine(tempupdatepath, updateInfo.MD5.ToString());
            if (!Directory.Exists(tempupdatepath)) Directory.CreateDirectory(tempupdatepath);

            string tempFileName = Path.Combine(tempupdatepath, "AutoUpdater.exe");

            // Overwrites any earlier copy. If AutoUpdater.exe is missing beside the app, File.Copy
            // throws and the update stops.
            File.Copy(Path.Combine(currentDirectory, "AutoUpdater.exe"), tempFileName, true);
            string callAppName = "";
            if (action == "updateservice")
            {
                // For the service action the exe name gets this prefix; a CallExeName of "Client"
                // becomes "QueuingSystem.Client".
                callAppName = "QueuingSystem.";
            }

            ProcessStartInfo updaterInfo = new ProcessStartInfo(tempFileName);

            updaterInfo.UseShellExecute = true;
            updaterInfo.WorkingDirectory = tempFileName.Substring(0, tempFileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

            updateInfo.Desc = updateInfo.Desc;
            // Arguments in order are: action, exe name, update folder, app folder, app name,
            // version, download URL, must-update flag, then the optional description. Base64
            // contains no spaces, so paths with spaces still arrive as single arguments.
            updaterInfo.Arguments = action + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(callAppName + CallExeName)) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(tempupdatepath)) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(currentDirectory)) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.AppName)) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.AppVersion.ToString())) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.DownloadUrl.ToString())) + " "
                                          + Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.MustUpdate.ToString())) + " "
                                          + (string.IsNullOrEmpty(updateInfo.Desc) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.Desc)));
            LogHelper.Debug(updaterInfo.Arguments);
            // GetProcessesByName returns an empty array when none match. A process that cannot be
            // killed is ignored.
            var processes = Process.GetProcessesByName("AutoUpdater");

            if (processes != null)
            {
                foreach (var pp in processes)
                {
                    try
                    {
                        pp.Kill();
                    }
                    catch { }
                }
            }

            var p = Process.Start(updaterInfo);
            LogHelper.Info("启动更新进程：{0}。", p.Id);
        }

        public static string CallExeName
        {
            get
            {
                if (string.IsNullOrEmpty(_callExeName))
                {
                    // Strips the folder and every ".exe" occurrence, so C:\App\Client.exe gives
                    // "Client". The value is computed once and then reused.
                    _callExeName = Assembly.GetEntryAssembly().Location.Substring(Assembly.GetEntryAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar) + 1).Replace(".exe", "");
                }
                return _callExeName;
            }
        }

        //当前版本
        public static Version CurrentVersion
        {
            get
            {
                // ProductVersion must parse as a Version; a value such as "1.2-beta" throws
                // FormatException.
                return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion);
            }
        }
        public static string CurrentApplicationDirectory
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }
    }
}
