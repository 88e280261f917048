/*
 * Synchronous HTTP helpers: a GET that returns the body as text, two blocking POST overloads over
 * HttpClient, and a file download. They also cover building and parsing query strings, and URL
 * encoding one character at a time with upper-case escapes. buildQuery relies on UrlEncode for its
 * values, and AnalysisHttpContent goes the other way, turning a query string into a Hashtable. The
 * class holds no fields, so nothing is kept between calls.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace QueuingSystem.Common.Utils
{
    public class HttpUtils
    {
        public static string Get(string Url, string postDataStr)
        {
            // A "?" is added only for a non-empty postDataStr: "/api" with "a=1" gives "/api?a=1",
            // while a null postDataStr still adds the "?" with nothing after it.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";
            // GetResponse throws WebException for error statuses, so only successful bodies reach
            // the reader.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
          
            // The body is decoded as UTF-8 whatever charset the server declares.
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
           
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }

        #region 请求
        /// <summary>
        /// Defaults to form-urlencoded, unlike the json default of the overload it forwards to, and
        /// drops the status code.
        /// </summary>
        public static string PostSync(string host, string strContent, string strMediatype = "application/x-www-form-urlencoded", System.Collections.Generic.Dictionary<string, string> header = null)
        {
            try
            {
                HttpStatusCode statuscode;
                return PostSync(host, strContent, out statuscode, strMediatype, header);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static string PostSync(string host, string strContent, out HttpStatusCode statuscode, string strMediatype = "application/json", System.Collections.Generic.Dictionary<string, string> header = null)
        {
            // A new HttpClient is made for each call and disposed in finally together with the
            // response and content.
            var httpClient = new HttpClient();

            HttpResponseMessage httpResponseMessage = null;
            HttpContent HttpContent = null;
            try
            {
                // With empty content a null body is posted; the one-minute timeout and the custom
                // headers apply either way.
                httpClient.Timeout = TimeSpan.FromMinutes(1);
                if (header != null)
                {
                    foreach (string key in header.Keys)
                    {
                        // DefaultRequestHeaders.Add refuses content headers such as Content-Type,
                        // so the body type must come through strMediatype.
                        httpClient.DefaultRequestHeaders.Add(key, header[key]);
                    }
                }
                if (!string.IsNullOrEmpty(strContent))
                {
                    HttpContent = new StringContent(strContent);
                    HttpContent.Headers.ContentType = new MediaTypeHeaderValue(strMediatype);
                }

                // Blocking on Result turns failures and the timeout into an AggregateException; a
                // non-success status is not an error here, so its body is returned and statuscode
                // reports it.
                httpResponseMessage = httpClient.PostAsync(host, HttpContent).Result;
                if (httpResponseMessage != null)
                {
                    statuscode = httpResponseMessage.StatusCode;

                    var taskReadString = httpResponseMessage.Content.ReadAsStringAsync();
                    string result = taskReadString.Result;
                    return result;
                }
                else
                {
                    // Reached only if PostAsync yields no response object; statuscode is then
                    // NotFound and the body is empty.
                    statuscode = HttpStatusCode.NotFound;
                    return string.Empty;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (httpResponseMessage != null)
                    httpResponseMessage.Dispose();

                if (HttpContent != null)
                    HttpContent.Dispose();

                httpClient.Dispose();

                httpResponseMessage = null;
                httpClient = null;
            }
        }
        #endregion

        public static string buildQuery(System.Collections.Generic.Dictionary<string, string> dicParams, Encoding encoding = null)
        {
            // Returns null for a missing or empty dictionary, but an empty string when every pair
            // is skipped.
            if (dicParams == null || dicParams.Count == 0)
            {
                return null;
            }
            if (encoding == null) { encoding = Encoding.UTF8; }
            var query = new StringBuilder();
            var hasParam = false;

            foreach (var dics in dicParams)
            {
                var name = dics.Key;
                var value = dics.Value;
                // 忽略参数名或参数值为空的参数
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    if (hasParam)
                    {
                        query.Append("&");
                    }
                    else
                    {
                        hasParam = true;
                    }

                    // Names go in as they are and values go through UrlEncode: {a:"x y", b:""}
                    // gives "a=x+y", with b skipped for its empty value.
                    query.Append(name).Append("=").Append(UrlEncode(value, encoding));
                }
            }

            return query.ToString();
        }

        public static System.Collections.Hashtable AnalysisHttpContent(string content)
        {
            //HttpUtility类 
            NameValueCollection coll = HttpUtility.ParseQueryString(content);//实例化NameValueCollection 对象

            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            // ParseQueryString URL-decodes keys and values, and a key repeated in the input comes
            // back once with all its values.
            foreach (string key in coll.AllKeys)
            {
                // A segment without '=' comes under a null key, which a Hashtable cannot hold.
                if (key == null)
                {
                    continue;
                }
                string[] values = coll.GetValues(key);
                if (values == null)
                {
                    ht.Add(key, null);
                }
                else if (values.Length == 0)
                {
                    ht.Add(key, null);
                }
                else if (values.Length == 1)
                {
                    ht.Add(key, values[0]);
                }
                else if (values.Length > 1)
                {
                    // Repeated keys map to a string array and single ones to a plain string:
                    // "a=1&a=2&b=3" gives a as {"1","2"} and b as "3".
                    ht.Add(key, values);
                }
            }
            return ht;
        }

        public static string UrlEncode(string str, Encoding encoding)
        {
            StringBuilder sb = new StringBuilder();
            // Encodes one char at a time and upper-cases only the chars that changed, so "é" in
            // UTF-8 becomes "%C3%A9" while a space becomes "+".
            for (int i = 0; i < str.Length; i++)
            {
                string tStr = str[i].ToString();
                string t = HttpUtility.UrlEncode(tStr, encoding);
                if (tStr == t)
                {
                    sb.Append(tStr);
                }
                else
                {
                    sb.Append(t.ToUpper());
                }
            }
            return sb.ToString();
        }
        public static void Download(string url, string path)
        {
            // The download goes to path plus ".tmp" first and is copied over only after it
            // finishes, so a failed download leaves path untouched.
            var tempPath = string.Format("{0}.tmp", path);
            using (var Client = new WebClient())
            {
                try
                {
                    Client.DownloadFile(new Uri(url), tempPath);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    throw;
                }
            }
            // File.Copy without overwrite throws if path already exists, and the .tmp file then
            // stays on disk.
            File.Copy(tempPath, path);
            File.Delete(tempPath);
            LogHelper.Info("文件下载成功:{0}", path);
        }
    }
}
