/*
 * Maps a remote URL to a local file in the Cache folder and downloads that file in the background
 * when asked. The file name is EncryptHelper.MD5 of the whole URL, followed by the extension of
 * the URL's path. Cache returns the local path once the file exists. Until then it starts a
 * download and returns the URL itself, so the caller can use the remote source in the meantime. A
 * static concurrent map of in-flight URLs stops concurrent callers from starting a second download
 * of the same URL.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace QueuingSystem.Common.Utils
{
    public class FileCacheHelper
    {
        private static ConcurrentDictionary<string, bool> _downloading = new ConcurrentDictionary<string, bool>();

        //文件保存在cache目录中
        private static string GetPath()
        {
            return Utils.ConfigHelper.CheckPath("Cache");
        }

        //根据文件URL，获取文件保存的位置
        private static string GetFileCachePath(string url)
        {
            //获取文件扩展名
            var fileInfo = new FileInfo(new Uri(url).AbsolutePath);

            // A URL whose path ends in "/img/logo.png" maps to Cache\<hash>.png. A path with no
            // extension gives a bare hash name. new Uri throws on a relative URL.
            return $"{GetPath()}\\{EncryptHelper.MD5(url, 32)}{fileInfo.Extension}";
        }

        //文件是否已缓存
        public static bool IsCached(string url)
        {
            string path = GetFileCachePath(url);

            if (File.Exists(path))
            {
                return true;
            }

            return false;
        }

        public static void CacheFile(string url)
        {
            //多次调用只做一次，如果正在下载则直接返回，下载结束（成功或失败）后移除标记
            if (!_downloading.TryAdd(url, true))
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    HttpUtils.Download(url, GetFileCachePath(url));
                }
                finally
                {
                    bool result = false;
                    // Removing the mark in finally means a failed download leaves the URL free to
                    // be retried by the next call.
                    _downloading.TryRemove(url, out result);
                }
            });
        }

        public static string Cache(string url)
        {
            //如果文件已经缓存了
            if (IsCached(url))
            {
                return GetFileCachePath(url);
            }

            CacheFile(url);
            // Callers keep getting the remote URL until the background download has produced the
            // file; only then do they get the local path.
            return url;
        }
    }
}
