/*
 * Turns text into Base64 DES ciphertext and back. It also offers an MD5 hex digest, a Base64
 * decoder and random alphanumeric tokens. Encryption always uses the built-in key, while
 * decryption accepts another one. EncryptRequest and DecryptRequest are the same calls under
 * request names, so both ends use the default key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// 加密辅助类：配置文件与请求使用DES加密，密文为Base64文本
    /// </summary>
    public static class EncryptHelper
    {
        //默认DES密钥（8字节）
        private const string DES_KEY = "QSysDes8";

        /// <summary>
        /// Keys are cut or space-padded to eight characters before UTF-8 encoding, so "abc" becomes
        /// "abc" plus five spaces and "abcdefghij" becomes "abcdefgh"; null or empty selects the
        /// default.
        /// </summary>
        private static byte[] DesKey(string key)
        {
            if (string.IsNullOrEmpty(key)) key = DES_KEY;
            return Encoding.UTF8.GetBytes(key.PadRight(8).Substring(0, 8));
        }

        public static string DesEncrypt(string text)
        {
            byte[] key = DesKey(null);
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                // The key bytes also serve as the IV, and the CryptoStream must be disposed before
                // ms.ToArray so the final padded block is written.
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(key, key), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <param name="key">密钥，为空时使用默认密钥</param>
        public static string DesDecrypt(string text, string key = default)
        {
            byte[] k = DesKey(key);
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(k, k), CryptoStreamMode.Write))
                {
                    // Text that is not Base64 throws FormatException, and a wrong key usually
                    // throws CryptographicException on bad padding when the stream closes.
                    byte[] data = Convert.FromBase64String(text);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static string DecodeBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        /// <param name="length">32位或16位（32位的中间16位）</param>
        public static string MD5(string text, int length)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                string hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
                // BitConverter gives uppercase hex; a length of 16 keeps characters 8 through 23
                // of the 32, and any other length returns all 32.
                return length == 16 ? hash.Substring(8, 16) : hash;
            }
        }

        /// <summary>
        /// 生成指定长度的随机令牌（字母和数字）
        /// </summary>
        public static string CreateToken(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var sb = new StringBuilder(length);
            foreach (byte b in bytes)
            {
                // Each random byte picks a character by remainder, so byte 200 gives 200 % 62 =
                // 14, the letter O; a length of 0 gives an empty string.
                sb.Append(chars[b % chars.Length]);
            }
            return sb.ToString();
        }

        public static string EncryptRequest(string request)
        {
            return DesEncrypt(request);
        }

        public static string DecryptRequest(string request)
        {
            return DesDecrypt(request);
        }
    }
}
