/*
 * Performs the same package update for a Windows service, with no window and entirely on the
 * calling thread. DoUpdate stops the service named callExeName, runs UpdateProcess, and in its
 * finally block starts the service again whether or not the update succeeded. UpdateProcess blocks
 * on the download, saves the zip, extracts it to a temp folder under updateFileDir, copies it over
 * appDir and deletes the folders beside updateFileDir. Any failure ends that chain and is logged
 * by DoUpdate. Progress goes to the log instead of a bar.
 */
using System;
using System.IO;
using System.Text;
using SylaTra.AutoUpdater.Lib;
using System.ServiceProcess;
using System.Net;
using System.Windows;

namespace SylaTra.AutoUpdater.UI
  {
    public class ServiceUpdater
      {
        string updateFileDir;
        string callExeName;
        string appDir;
        string appName;
        string appVersion;
        string downloadUrl;
        string mustUpdate;
        string desc;
        /// <summary>
        /// Arguments are Base64 of UTF-8 text, as for the window updater, and an invalid one throws
        /// FormatException; the description is kept without the heading the window adds.
        /// </summary>
        public ServiceUpdater(string callExeName, string updateFileDir, string appDir, string appName, string appVersion, string url, string MustUpdate, string desc)
          {
            this.callExeName= Encoding.UTF8.GetString(Convert.FromBase64String(callExeName));
            this.updateFileDir= Encoding.UTF8.GetString(Convert.FromBase64String(updateFileDir));
            this.appDir= Encoding.UTF8.GetString(Convert.FromBase64String(appDir));
            this.appName= Encoding.UTF8.GetString(Convert.FromBase64String(appName));
            this.appVersion= Encoding.UTF8.GetString(Convert.FromBase64String(appVersion));
            this.downloadUrl= Encoding.UTF8.GetString(Convert.FromBase64String(url));
            this.mustUpdate= Encoding.UTF8.GetString(Convert.FromBase64String(MustUpdate));
            var updDesc = Encoding.UTF8.GetString(Convert.FromBase64String(desc));
            if (updDesc.ToLower().Equals("null"))
                {
                this.desc= "";
                }
            else
                {
                this.desc= updDesc;
                }
            Logger.Info("开始更新：{0},应用目录:{1},目标版本：{2},下载地址：{3}", this.callExeName, this.appDir, this.appVersion, this.downloadUrl);
            Logger.Info("更新内容:{0}", this.desc);
          }



        /// <summary>
        /// Wraps the update in a stop and start of the service; the service is started afterwards
        /// even if it was already stopped before, and even when the update failed.
        /// </summary>
        public void DoUpdate()
          {
            Logger.Info("启动更新：{0},目标版本：{1}", callExeName, appVersion);
            // Declared outside try so finally can restart the service after a failure during stop
            // or update.
            ServiceController ss = null;
            try
              {
                // For a missing service, reading Status throws; ss is already set, so finally then
                // tries Start, which fails and is logged.
                ss=new ServiceController(callExeName);
                if(ss.Status!=ServiceControllerStatus.Stopped)
                  {
                    Logger.Info("正在停止服务：{0}", callExeName);
                    ss.Stop();
                    // Waits with no timeout, so a service that never stops blocks the update
                    // indefinitely.
                    ss.WaitForStatus(ServiceControllerStatus.Stopped);
                    Logger.Info("已停止服务：{0}", callExeName);
                  }

                UpdateProcess();

              }
            catch (Exception ex)
              {
                Logger.Error(ex);
              }
            finally
              {
                if(ss!=null)
                  {
                    try
                      {
                        Logger.Info("正在启动服务：{0}", callExeName);
                        ss.Start();
                        ss.WaitForStatus(ServiceControllerStatus.Running);
                        Logger.Info("已启动服务：{0}", callExeName);
                      }
                    catch (Exception ex)
                      {
                        Logger.Error(ex);
                      }
                  }
                Logger.Info("结束执行更新：{0}", callExeName);
              }
          }

        public void UpdateProcess()
          {
            // Blocking on Result means a failed download surfaces as an AggregateException in
            // DoUpdate's catch before anything is saved or copied.
            Logger.Info("将从以下地址下载更新包：{0}", downloadUrl);
            var zipFileName = string.Format("update.{0}.zip", appVersion);
            var zipFilePath = Path.Combine(updateFileDir, zipFileName);
            Logger.Info("将保存到以下目录：{0}", zipFilePath);
            WebClient wc = new WebClient();
            wc.DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs e) =>
              {
                UpdateProcess(e.BytesReceived, e.TotalBytesToReceive);
              };
            // Progress is raised only for an asynchronous download.
            byte[] bs = wc.DownloadDataTaskAsync(new Uri(downloadUrl)).Result;

            Logger.Info("更新包下载完成");
            SaveZipFile(bs, zipFilePath);
            Logger.Info("开始更新程序...");
            var temp = Path.Combine(updateFileDir, "temp");
            if(!Directory.Exists(temp))
              {
                Directory.CreateDirectory(temp);
              }
            Logger.Info("创建临时目录：{0}", temp);
            Logger.Info("解压：{0}到临时目录{1}", zipFilePath, temp);
            UnZipFile(zipFilePath, temp);
            Logger.Info("开始移动文件/目录：从{0}到{1}", temp, appDir);
            CopyDirectory(temp, appDir);
            Logger.Info("移动文件/目录完成");
            Logger.Info("清空缓存文件夹");
            // Deletes every folder beside updateFileDir except updateFileDir itself, compared
            // case-insensitively; an error here reaches DoUpdate's catch after the files have
            // already been copied.
            var patch=updateFileDir.Substring(0, updateFileDir.LastIndexOf(Path.DirectorySeparatorChar));
            var ls=Directory.EnumerateDirectories(patch);
            foreach(var item in ls)
              {
                if(!item.ToLower().Equals(updateFileDir.ToLower()))
                  {
                    Directory.Delete(item, true);
                  }
              }
          }

        static void SaveZipFile(byte[] data, string filepath)
          {
            Logger.Info("保存文件流到磁盘：{0}", filepath);
            // OpenOrCreate does not truncate, so the old file is deleted first; otherwise a
            // shorter new package would keep the tail bytes of the old one.
            if(File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            var fs = new BinaryWriter(new FileStream(filepath, FileMode.OpenOrCreate));
            fs.Write(data);
            fs.Flush();
            fs.Close();
          }
        static void UnZipFile(string zipFilePath, string targetDir)
          {
            ICSharpCode.SharpZipLib.Zip.FastZipEvents events = new ICSharpCode.SharpZipLib.Zip.FastZipEvents();
            var fz = new ICSharpCode.SharpZipLib.Zip.FastZip(events);
            fz.ExtractZip(zipFilePath, targetDir, string.Empty);
          }

        /// <summary>
        /// Logs one line per progress event as a whole percent: 1536 of 2048 bytes logs 75%, and
        /// consecutive events often repeat the same value.
        /// </summary>
        public void UpdateProcess(long current, long total)
          {
            var size = (int)((float)current * 100 / total);
            Logger.Info("更新包已下载：{0}", size +"%");
          }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sourceDirName">源目录名</param>
        /// <param name="destDirName">目标目录名</param>
        public void CopyDirectory(string sourceDirName, string destDirName)
          {
            // Recursive copy as in the window updater, except that the original exception is
            // logged and rethrown unchanged.
            try
              {
                //复制所有文件
                if(!Directory.Exists(destDirName))
                  {
                    Directory.CreateDirectory(destDirName);
                    // Only newly created folders receive the source folder's attributes; existing
                    // ones keep theirs.
                    File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
                  }

                if(destDirName[destDirName.Length-1]!=Path.DirectorySeparatorChar)
                    destDirName=destDirName+Path.DirectorySeparatorChar;

                string[] files = Directory.GetFiles(sourceDirName);

                foreach(string file in files)
                  {
                    File.Copy(file, destDirName+Path.GetFileName(file), true);
                    // Each copied file is reset to Normal attributes, which clears read-only flags
                    // carried in the package.
                    File.SetAttributes(destDirName + Path.GetFileName(file), FileAttributes.Normal);
                  }
                //复制所有目录
                string[] dirs = Directory.GetDirectories(sourceDirName);
                foreach(string dir in dirs)
                  {
                    CopyDirectory(dir, destDirName+Path.GetFileName(dir));
                  }
              }
            catch(Exception e)
              {
                Logger.Error(e);
                // A half-done copy must not be reported as an update, nor clear the cache.
                throw;
              }
          }

      }
  }
