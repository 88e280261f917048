/*
 * A WPF window that offers an update for a desktop program, downloads the package, unpacks it over
 * the program's directory and starts the program again. The constructor decodes its Base64
 * arguments; Loaded wires the buttons and, for a forced update, starts a countdown that clicks Yes
 * by itself. DoUpdate kills running instances and starts an asynchronous download. The completion
 * handler saves the zip, then a pool thread extracts it to a temp folder and copies it into the
 * program directory. Finally the UI thread clears the folders beside the update folder, launches
 * the program and closes the window.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Input;
using System.Timers;
using System.Net;
using System.Diagnostics;
using System.ServiceProcess;
using SylaTra.AutoUpdater.Lib;
using QueuingSystem.Common.View;

namespace SylaTra.AutoUpdater.UI
{
    /// <summary>
    /// ClientUpdater.xaml 的交互逻辑
    /// </summary>
    public partial class ClientUpdater : WindowBase
    {
        /// <summary>
        /// Folder that receives the zip and its temp extraction folder; the folders beside it are
        /// deleted after a successful update.
        /// </summary>
        string updateFileDir;
        /// <summary>
        /// Process name without extension, used to find running instances and, with .exe appended,
        /// to relaunch from appDir.
        /// </summary>
        string callExeName;
        string appDir;
        string appName;
        string appVersion;
        string downloadUrl;
        /// <summary>
        /// Only the exact value "Y" forces the countdown update; any other value leaves the choice
        /// to the user.
        /// </summary>
        string mustUpdate;
        string desc;
        /// <summary>
        /// Countdown length in seconds for a forced update.
        /// </summary>
        int updSecond = 3;
        /// <summary>
        /// 客户端升级
        /// </summary>
        /// <param name="callExeName">启动升级的应用程序</param>
        /// <param name="updateFileDir">升级文件存储目录</param>
        /// <param name="appDir">升级的程序所在目录</param>
        /// <param name="appName">升级的应用程序</param>
        /// <param name="appVersion">目标版本</param>
        /// <param name="url">升级包地址</param>
        /// <param name="MustUpdate">升级方式</param>
        /// <param name="desc">更新说明</param>
        public ClientUpdater(string callExeName, string updateFileDir, string appDir, string appName, string appVersion, string url, string MustUpdate, string desc)
        {
            // InitializeComponent must run before txtDes is assigned below, since it creates the
            // controls.
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.ClientUpdater_Loaded);
            // Every argument must be Base64 of UTF-8 text; an invalid one throws FormatException
            // here and the window is never shown.
            this.callExeName = Encoding.UTF8.GetString(Convert.FromBase64String(callExeName));
            this.updateFileDir = Encoding.UTF8.GetString(Convert.FromBase64String(updateFileDir));
            this.appDir = Encoding.UTF8.GetString(Convert.FromBase64String(appDir));
            this.appName = Encoding.UTF8.GetString(Convert.FromBase64String(appName));
            this.appVersion = Encoding.UTF8.GetString(Convert.FromBase64String(appVersion));
            this.downloadUrl = Encoding.UTF8.GetString(Convert.FromBase64String(url));
            this.mustUpdate = Encoding.UTF8.GetString(Convert.FromBase64String(MustUpdate));
            var updDesc = Encoding.UTF8.GetString(Convert.FromBase64String(desc));
            // A description of "null" in any letter case means no description and shows an empty
            // box.
            if (updDesc.ToLower().Equals("null"))
            {
                this.desc = "";
            }
            else
            {
                this.desc = "更新内容如下:\r\n" + updDesc;
            }
            txtDes.Text = this.desc;
            Logger.Info("开始更新：{0},应用目录:{1},目标版本：{2},下载地址：{3}", this.callExeName, this.appDir, this.appVersion, this.downloadUrl);
            Logger.Info("更新内容:{0}", this.desc);
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DoUpdate();
        }

        private void ClientUpdater_Loaded(object sender, RoutedEventArgs e)
        {
            YesButton.Click += new RoutedEventHandler(YesButton_Click);
            NoButton.Click += new RoutedEventHandler(NoButton_Click);
            // Forced update: the No button is hidden and a one-second timer counts down, then
            // raises Click on YesButton, which runs DoUpdate exactly as a manual click would.
            if (this.mustUpdate == "Y")
            {
                txtProcess.Text = string.Format("{0}秒后启动更新..", updSecond);
                this.YesButton.Content = "立即更新(" + updSecond + ")";
                this.NoButton.Content = "暂不更新";
                this.NoButton.Visibility = Visibility.Collapsed;
                // Elapsed runs on a pool thread, so each control change goes through
                // Dispatcher.Invoke. Trace with updSecond 3: the label shows 3 at load, then ticks
                // show 3, 2, 1 and 0 while ts drops to 2, 1, 0 and -1; on the fourth tick
                // TotalSeconds is below zero, the timer stops and the click is raised, about four
                // seconds after load.
                var ts = new TimeSpan(0, 0, updSecond);
                var t = new System.Timers.Timer();
                t.Interval = 1000;
                t.Elapsed += (object o, ElapsedEventArgs ev) =>
                {
                    var act = new System.Action(() =>
                        {
                            YesButton.Content = "立即更新(" + ts.Seconds.ToString() + ")";
                            txtProcess.Text = string.Format("{0}秒后启动更新..", ts.Seconds.ToString());
                        }
                    );
                    Dispatcher.Invoke(act);
                    ts = ts.Subtract(new TimeSpan(0, 0, 1));
                    if (ts.TotalSeconds < 0)
                    {
                        t.Stop();
                        act = new System.Action(() =>
                        {
                            var mouse = new RoutedEventArgs();
                            mouse.RoutedEvent = Button.ClickEvent;
                            // A RoutedEventArgs carrying Button.ClickEvent invokes the
                            // YesButton_Click handler attached above.
                            YesButton.RaiseEvent(mouse);
                        });
                        Dispatcher.Invoke(act);
                    }
                };
                t.Start();
            }
            else
            {
                this.YesButton.Content = "立即更新";
                this.NoButton.Content = "暂不更新";
                txtProcess.Text = string.Format("<{0}> 发现新的版本({1}),是否现在更新?", appName, appVersion);
            }
        }

        /// <summary>
        /// Kills every running process named callExeName so its files can be replaced, then starts
        /// the download. UpdateProcess returns as soon as the download is queued, so the finally
        /// log marks the start of the background work, not the end of the update; later failures
        /// are logged by the handlers themselves.
        /// </summary>
        void DoUpdate()
        {
            Logger.Info("启动更新：{0},目标版本：{1}", callExeName, appVersion);
            try
            {

                // Process names are matched without the .exe extension, the same form used later
                // to build the launch path.
                var ps = Process.GetProcessesByName(callExeName);
                if (ps.Length > 0)
                {
                    foreach (var item in ps)
                    {
                        item.Kill();
                        Logger.Info("关闭进程:{0}-{1}", item.Id, item.ProcessName);
                    }

                }
                UpdateProcess();
                
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                Logger.Info("结束执行更新：{0}", callExeName);
            }
        }

        public void UpdateProcess()
        {
            Logger.Info("将从以下地址下载更新包：{0}", downloadUrl);
            var zipFileName = string.Format("update.{0}.zip", appVersion);
            var zipFilePath = Path.Combine(updateFileDir, zipFileName);
            Logger.Info("将保存到以下目录：{0}", zipFilePath);
            WebClient wc = new WebClient();
            // WebClient raises its async events through the synchronization context captured when
            // the download starts, so when started from a click this handler runs on the UI thread
            // and may touch controls directly.
            wc.DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs e) =>
            {
                UpdateProcess(e.BytesReceived, e.TotalBytesToReceive);
            };
            wc.DownloadDataCompleted += (object sender, DownloadDataCompletedEventArgs e) =>
            {
                // On failure nothing is saved or extracted, the window stays open with the
                // message, and the processes killed earlier are not restarted.
                if (e.Error != null) {//下载文件出错了
                    Logger.Info("文件下载失败:{0}", e.Error.Message);
                    Logger.Error(e.Error);
                    var h=new System.Action(()=>{
                        txtProcess.Text="文件下载失败...";
                    });
                    Dispatcher.Invoke(h);
                    return;
                }
                Logger.Info("更新包下载完成");
                // The whole package is held in memory until this write.
                SaveZipFile(e.Result, zipFilePath);
                Logger.Info("开始更新程序...");
                // Extraction and copying run on a pool thread so the window keeps repainting; each
                // UI change is marshalled back with Dispatcher.Invoke.
                ThreadPool.QueueUserWorkItem(s =>
                {
                    var h=new System.Action(()=>{
                        txtProcess.Text="开始更新程序...";
                    });
                    Dispatcher.Invoke(h);
                    // The temp folder is reused as it is; whatever it already holds is copied
                    // along with the newly extracted files.
                    var temp = Path.Combine(updateFileDir, "temp");
                    if (!Directory.Exists(temp))
                    {
                        Directory.CreateDirectory(temp);
                    }
                    Logger.Info("创建临时目录：{0}", temp);
                    try
                    {
                        Logger.Info("解压：{0}到临时目录{1}", zipFilePath, temp);
                        UnZipFile(zipFilePath, temp);
                        Logger.Info("开始移动文件/目录：从{0}到{1}", temp, appDir);
                        // Same-named files in appDir are overwritten; files in appDir that the
                        // package lacks stay in place.
                        CopyDirectory(temp, appDir);
                        Logger.Info("移动文件/目录完成");
                    }
                    catch (Exception ex)
                    {
                        // On a pool thread an escaping error would end the process: report it like a failed download.
                        Logger.Error(ex);
                        h = new System.Action(() => {
                            txtProcess.Text = "程序更新失败...";
                        });
                        Dispatcher.Invoke(h);
                        return;
                    }
                    // Runs on the UI thread after a successful copy and deletes every directory
                    // beside updateFileDir, sparing updateFileDir itself by case-insensitive
                    // comparison. Example: for C:\Upd\2.1 the parent C:\Upd is scanned and
                    // C:\Upd\2.0 is deleted. A path with no separator makes Substring throw, which
                    // is only logged; a trailing separator makes updateFileDir its own parent, so
                    // its subfolders such as temp are deleted.
                    var y = new System.Action(() =>
                    {
                        txtProcess.Text = "更新完成!";
                        try
                        {
                            Logger.Info("清空缓存文件夹");
                            var patch=updateFileDir.Substring(0,updateFileDir.LastIndexOf(Path.DirectorySeparatorChar));
                            var ls=Directory.EnumerateDirectories(patch);
                            foreach (var item in ls)
                            {
                                if(!item.ToLower().Equals(updateFileDir.ToLower()))
                                {
                                    Directory.Delete(item, true);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    });
                    Dispatcher.Invoke(y);
                    try
                    {
                        // Starts <appDir>\<callExeName>.exe through the shell with appDir as
                        // working directory, then closes the window. An exception inside the
                        // delegate comes back through Dispatcher.Invoke and is logged below, and
                        // the window then stays open.
                        y = new System.Action(() =>
                        {
                            var callExe = Path.Combine(appDir, this.callExeName + ".exe");
                            Logger.Info("正在启动应用：{0}", callExe);

                            ProcessStartInfo p = new ProcessStartInfo(callExe);
                            p.UseShellExecute = true;
                            p.WorkingDirectory = appDir;
                            Process.Start(p);
                            Logger.Info("已启动应用：{0}", callExe);
                            Close();
                        });
                        Dispatcher.Invoke(y);                        
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                });
            };
            wc.DownloadDataAsync(new Uri(downloadUrl));
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, so a leftover zip of the same name is
        /// replaced entirely.
        /// </summary>
        static void SaveZipFile(byte[] data, string filepath)
        {
            var fs = new BinaryWriter(new FileStream(filepath, FileMode.Create));
            fs.Write(data);
            fs.Flush();
            fs.Close();
        }
        /// <summary>
        /// Extracts the zip into targetDir with SharpZipLib's FastZip; exceptions reach the
        /// caller's catch.
        /// </summary>
        static void UnZipFile(string zipFilePath, string targetDir)
        {
            ICSharpCode.SharpZipLib.Zip.FastZipEvents events = new ICSharpCode.SharpZipLib.Zip.FastZipEvents();
            var fz = new ICSharpCode.SharpZipLib.Zip.FastZip(events);
            fz.ExtractZip(zipFilePath, targetDir, string.Empty);
        }

        /// <summary>
        /// Maps download progress to the label and bar: 512 of 2048 bytes gives 25% and a bar one
        /// quarter of bProcess's current width. Needs a known positive total, and must run on the
        /// UI thread since it touches controls.
        /// </summary>
        public void UpdateProcess(long current, long total)
        {
            var size = string.Format("{0}%", (int)((float)current * 100 / total));
            txtProcess.Text = size;
            this.rectProcess.Width = (float)current / total * bProcess.ActualWidth;

        }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sourceDirName">源目录名</param>
        /// <param name="destDirName">目标目录名</param>
        public void CopyDirectory(string sourceDirName, string destDirName)
        {
            // Recursively copies sourceDirName into destDirName, creating missing folders with the
            // source folder's attributes and overwriting files. On any failure the message goes to
            // the console and a generic exception is thrown, so the caller sees neither the
            // original type nor the failing path.
            try
            {
                //复制所有文件
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                    File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
                }

                // A trailing separator is ensured so file and folder names can be appended by
                // plain concatenation.
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                    destDirName = destDirName + Path.DirectorySeparatorChar;

                string[] files = Directory.GetFiles(sourceDirName);

                foreach (string file in files)
                {
                    File.Copy(file, destDirName + Path.GetFileName(file), true);
                    // Each copied file is reset to Normal attributes, which clears read-only flags
                    // carried in the package.
                    File.SetAttributes(destDirName + Path.GetFileName(file), FileAttributes.Normal);
                }
                //复制所有目录
                string[] dirs = Directory.GetDirectories(sourceDirName);
                foreach (string dir in dirs)
                {
                    CopyDirectory(dir, destDirName + Path.GetFileName(dir));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw new Exception("复制文件错误");
            }
        }

        /// <summary>
        /// Makes the window borderless, fixed-size, in normal state and always on top.
        /// </summary>
        private void w_Loaded(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;
        }



    }
}
