/*
 * Calls remote service methods in two ways. ExecuteMetod and the ExecuteMethod<T> overloads build
 * a WCF channel for a contract T and invoke a method found by name through reflection.
 * ExecuteMethod<TResponse>(url, method, request) posts an encrypted form request over HTTP and
 * unpacks a LocalServiceResponse. A comma in the URL turns a call into a parallel broadcast to
 * each listed http endpoint, and only one result comes back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using QueuingSystem.Common.Reflection;
using System.Threading.Tasks;
using QueuingSystem.Common.Exceptions;

namespace QueuingSystem.Common.Utils
{
    [Serializable]
    public class WcfResult
    {
        /// <summary>
        /// Result holder with status, message and exception; nothing in this class fills it.
        /// </summary>
        public int success;
        public string message;
        public Exception exception;
    }

    public class WcfHelper
    {
        public WcfHelper()
        { }

        /// <summary>
        /// Uses WSHttpBinding, while ExecuteMethod&lt;T&gt; uses BasicHttpBinding. Any exception
        /// aborts the channel and is rethrown as it is, so an error from the remote call arrives
        /// wrapped in TargetInvocationException.
        /// </summary>
        public static object ExecuteMetod<T>(string uri, string methodName, params object[] args)
        {
            var binding = new WSHttpBinding();
            var endpointAddr = new EndpointAddress(uri);
            using (ChannelFactory<T> channelFactory = new ChannelFactory<T>(binding, endpointAddr))
            {
                var obj = channelFactory.CreateChannel();
                using (obj as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        // An unknown name makes GetMethod return null, and the Invoke call then
                        // throws, which aborts the channel like any other error.
                        var method = type.GetMethod(methodName);
                        return method.Invoke(obj, args);
                    }
                    catch (TimeoutException)
                    {
                        (obj as ICommunicationObject).Abort();
                        throw;
                    }
                    catch (CommunicationException)
                    {
                        (obj as ICommunicationObject).Abort();
                        throw;
                    }
                    catch (Exception)
                    {
                        (obj as ICommunicationObject).Abort();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 同时向多个端点发起同一个请求
        /// </summary>
        /// 
        /// <typeparam name="T">
        /// 典型类型。如：ISocketService
        /// </typeparam>
        /// 
        /// <param name="pUrl">
        /// 资源集合URL类似：http://localhost:9501/SocketService.svc,http://localhost:9502/SocketService.svc
        /// </param>
        /// 
        /// <param name="pMethodName">
        /// 接口方法名
        /// </param>
        /// 
        /// <param name="pParams">
        /// 方法实参
        /// </param>
        public static object ExecuteMethod<T>(List<string> pUrl, string pMethodName, params object[] pParams)
        {
            object result = null;

            // Each URL is called from a Parallel.For iteration, and result is overwritten by each
            // call that returns, so the value returned comes from whichever call assigns last. An
            // empty list returns null. Exceptions from the calls are collected by Parallel.For
            // into an AggregateException.
            Parallel.For(0 , pUrl.Count , index =>
            {
                // With an object[] as the third argument, this binds to the overload with params
                // object[], which is the WCF path, not the HTTP one.
                result = ExecuteMethod<T>(pUrl[index], pMethodName, pParams);
            });

            return result;
        }

        /// <summary>
        /// 通过动态代理执行服务方法
        /// </summary>
        /// 
        /// <typeparam name="T">
        /// 典型类型。如：ISocketService
        /// </typeparam>
        /// 
        /// <param name="pUrl">
        /// 资源URL类似：http://localhost:9501/SocketService.svc
        /// 
        /// pUrl支持用逗号拼接多个端点
        /// 如：http://localhost:9501/SocketService.svc,http://localhost:9502/SocketService.svc
        /// </param>
        /// 
        /// <param name="pMethodName">
        /// 接口方法名
        /// </param>
        /// 
        /// <param name="pParams">
        /// 方法实参
        /// </param>
        public static object ExecuteMethod<T>(string pUrl, string pMethodName, params object[] pParams)
        {
            // A null or empty URL returns null without making any call.
            if (string.IsNullOrEmpty(pUrl)) return null;

            // 支持多端点
            if (pUrl.Contains(","))
            {
                List<string> broadcast = new List<string>();
                var urls = pUrl.Split(",".ToCharArray());
                foreach (var url in urls)
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (url.StartsWith("http"))
                        {
                            broadcast.Add(url);
                        }
                    }
                }

                // 将所有端点公布出去
                return ExecuteMethod<T>(broadcast, pMethodName, pParams);
            }

            var endpointAddr = new EndpointAddress(pUrl);

            System.ServiceModel.Channels.Binding binding = null;
            // Caps a received message at 20971520 bytes, which is 20 × 1024 × 1024.
            binding = new BasicHttpBinding()
            {
                MaxReceivedMessageSize = 20971520
            };

            // 获取数据结果
            using (ChannelFactory<T> channelFactory = new ChannelFactory<T>(binding, endpointAddr))
            {
                var obj = channelFactory.CreateChannel();
                using (obj as IDisposable)
                {
                    try
                    {
                        Type type = typeof(T);
                        var method = type.GetMethod(pMethodName);
                        return method.Invoke(obj, pParams);
                    }
                    catch (TimeoutException)
                    {
                        (obj as ICommunicationObject).Abort();
                        throw;
                    }
                    catch (CommunicationException)
                    {
                        (obj as ICommunicationObject).Abort();
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Reflection wraps the call's own error (a timeout, a fault, an unreachable
                        // endpoint): the channel is aborted and that error is thrown unwrapped.
                        (obj as ICommunicationObject).Abort();
                        if (ex is TargetInvocationException && ex.InnerException != null)
                        {
                            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 【客户通用调用本地服务接口】的入口
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="pUrl">
        /// 实际使用的时候对上述方法进行了封装
        /// 请调用
        /// public static object InvokeLocalMethod<TResponse>(string url, string method, object request = null)
        ///  Common.Service.LocalService 完成调用
        /// 
        /// 
        /// pUrl支持用逗号拼接多个端点
        /// 如：http://localhost:9501/SocketService.svc,http://localhost:9502/SocketService.svc
        /// </param>
        /// <param name="method"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public static object ExecuteMethod<TResponse>(string pUrl , string method, object request = null)
        {
            if (string.IsNullOrEmpty(pUrl)) return null;

            // 支持多端点
            if (pUrl.Contains(","))
            {
                List<string> broadcast = new List<string>();
                var urls = pUrl.Split(",".ToCharArray());
                foreach (var url in urls)
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (url.StartsWith("http"))
                        {
                            broadcast.Add(url);
                        }
                    }
                }

                object broadcastResult = null;
                // This is the same broadcast as the WCF overload, but each endpoint goes through
                // this method again, because an object argument binds to this overload over the
                // params one. The value returned comes from whichever call assigns last.
                Parallel.For(0 , broadcast.Count , index => 
                {
                    broadcastResult = ExecuteMethod<TResponse>(broadcast[index], method, request);
                });

                return broadcastResult;
            }
            
            #region Invoke

            // access and appkey are fixed, and data is the request as JSON or null. ip comes from
            // IPHelper, unit_code and sign are empty, and timestamp is local time as 17 digits
            // from year down to milliseconds.
            Dictionary<string, string> queryParams = new Dictionary<string, string>();
            queryParams.Add("access", "invoke");
            queryParams.Add("appkey", "internal");
            queryParams.Add("method", method);
            queryParams.Add("data", request == null ? null : JsonUtils.JsonSerializer(request));
            queryParams.Add("ip", IPHelper.GetLocalIP());
            queryParams.Add("unit_code", "");
            queryParams.Add("timestamp", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            queryParams.Add("sign", "");


            // The query string from HttpUtils.buildQuery is passed through
            // EncryptHelper.EncryptRequest, and that result is the POST body sent as form data.
            string postData = EncryptHelper.EncryptRequest(HttpUtils.buildQuery(queryParams, null));

            string result = HttpUtils.PostSync(pUrl, postData, "application/x-www-form-urlencoded", null);

            var rsp = JsonUtils.JsonDeserialize<Service.LocalServiceResponse<TResponse>>(result);

            // Code 0 means success and returns data. Any other code becomes a BizException with
            // the server's code and message, so callers see failures as exceptions rather than as
            // a null result.
            if (rsp.code == 0)
            {
                return rsp.data;
            }
            else
            {
                throw new BizException(rsp.code, rsp.message);
            }

            #endregion
        }
    }
}
