/*
 * Locates an application root directory by walking up from the running assembly, and keeps
 * configuration files in its Config subfolder. Values are written as one line, passed through
 * EncryptHelper.DesEncrypt unless told otherwise. They are read back trimmed and decrypted, and
 * ReadConfig<T> then turns the text into an object, either as JSON or through SerializeHelper. The
 * root is found once and cached, so CheckPath, getConfigPath, SaveConfig and ReadConfig all
 * resolve against the same directory. Tenant database settings are stored the same way, as a
 * formatted connection string.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;

using System.Data;
using QueuingSystem.Common.Enum;

namespace QueuingSystem.Common.Utils
{
    public class ConfigHelper
    {
        /// <summary>
        /// 配置文件模式
        /// </summary>
        public enum ConfigType { WEB = 1, APP = 2, WCF = 3 }


        /// <summary>
        /// Cached root. Once set, later calls reuse it even if the folder layout changes.
        /// </summary>
        private static string _rootpath;
        public static string FileName;

        /// <summary>
        /// 通过相对路径文件夹名来确保该文件夹存在，返回绝对路径
        /// 会先匹配最近的父级文件夹中存在指定子级文件夹的路径作为根路径。
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static String CheckPath(String folder)
        {
            String fullPath = Path.Combine(getRootPath(), folder);

            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
            return fullPath;
        }

        /// <summary>
        /// 通过搜索最近的父级文件夹中存在Services或者Clients子级文件夹的路径作为根路径。
        /// </summary>
        /// <returns></returns>
        public static String getRootPath()
        {
            if (string.IsNullOrEmpty(_rootpath))
            {
                // GetEntryAssembly is null when no managed executable started the process, so the
                // executing assembly is used instead.
                Assembly asm = Assembly.GetEntryAssembly() == null ? Assembly.GetExecutingAssembly() : Assembly.GetEntryAssembly();
                string codeBase = asm.CodeBase;//正常运行一般都是Client，找寻的是该文件夹位置
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

                DirectoryInfo floder = new DirectoryInfo(path);
                // Walks upward until a folder has a child named Clients or Services. For example,
                // starting from D:\App\Clients\Win\bin, the checks fail at bin, Win and Clients
                // and stop at D:\App. With no match, the loop ends at the drive root, which then
                // becomes the root path.
                while (floder.Parent != null)
                {
                    if (floder.GetDirectories().Where(o => (o.Name == "Clients" || o.Name == "Services")).Count() > 0)
                        break;
                    floder = floder.Parent;
                }
                _rootpath = floder.FullName;
            }
            return _rootpath;
        }
        /// <summary>
        /// 配置文档夹完整路径
        /// </summary>
        /// <returns></returns>
        public static String getConfigPath()
        {
            string floder = Path.GetFullPath(Path.Combine(getRootPath(), "Config"));
            if (!Directory.Exists(floder))
            {
                Directory.CreateDirectory(floder);
            }
            return floder;
        }

        public static string GetConnectionString(String DataSource, String DataBase, String UserName, String Password)
        {
            String connectString = "Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3}";
            return string.Format(connectString, DataSource, DataBase, UserName, Password);
        }
        /// <summary>
        /// 保存租户配置
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="DataBase"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static bool SaveTenantConfig(String DataSource, String DataBase, String UserName, String Password)
        {
            try
            {
                // The connection string is encrypted by SaveConfig's default and replaces any
                // existing tenant.dbc. Any exception is logged and reported as false.
                SaveConfig("tenant.dbc", GetConnectionString(DataSource, DataBase, UserName, Password));
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                LogHelper.Error(ex);
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// 保存消息到门店的默认配置文件
        /// </summary>
        /// <param name="value"></param>
        public static void SaveConfig(string fileName, String value, bool absolute = false, bool encode = true)
        {
            string floder = getConfigPath();
            String filePath = string.Empty;
            // With absolute set, fileName is used as the full path, and the Config folder is only
            // ensured to exist.
            if (absolute) { filePath = fileName; }
            else { filePath = Path.Combine(getConfigPath(), fileName); }
            if (!Directory.Exists(floder))
            {
                Directory.CreateDirectory(floder);
            }
            // The existing file is deleted first, although FileMode.Create would also truncate it.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(fs);
            // WriteLine adds a newline after the value, which ReadConfig removes with Trim before
            // decrypting.
            if (encode)
                sw.WriteLine(EncryptHelper.DesEncrypt(value));
            else
                sw.WriteLine(value);
            sw.Close();
        }
        /// <summary>
        /// 读取T类型的配置文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns>默认值或者T</returns>
        public static T ReadConfig<T>(string fileName)
        {
            string retStr = ReadConfig(fileName);
            if (string.IsNullOrEmpty(retStr))
                return default(T);
            else if (retStr.StartsWith("{")||retStr.StartsWith("["))
                return JsonUtils.JsonDeserialize<T>(retStr);
            else
                return SerializeHelper.Desrialize<T>(retStr);
        }
        public static string ReadConfig(string fileName, bool decode = true)
        {
            string value = string.Empty;
            try
            {
                var path = getConfigPath();
                path = path.TrimEnd('/', '\\');
                // Joined with a backslash rather than Path.Combine, and always under the Config
                // folder; there is no absolute option as in SaveConfig.
                path = path + "\\" + fileName;
                if (File.Exists(path))
                {
                    value = File.ReadAllText(path);
                
                }
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Trim();
                    if (decode)
                    {
                        // If decryption throws, the catch logs it and the trimmed, still-encrypted
                        // text already held in value is returned. A missing file returns the empty
                        // string.
                        value = EncryptHelper.DesDecrypt(value);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return value;
        }
        public static bool ClientStartingCheck()
        {
            return true;
        }
    }
}
