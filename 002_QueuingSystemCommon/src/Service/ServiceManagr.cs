/*
 * Serves reflection-based remote calls. A request arrives as a form-encoded, usually encrypted
 * body or as a GET query and is parsed into a name-to-value dictionary. DynamicInvoke then
 * resolves a "Class.Method" string to a public method of a type in a given namespace and assembly.
 * Arguments are matched to parameters by name and converted, and the method runs only if it
 * carries AllowInvokeAttribute. Excute serves raw stream requests and HandleMessage serves
 * web-HTTP requests for one controller class; both turn failures into coded responses rather than
 * letting exceptions escape.
 */
using Newtonsoft.Json;
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Reflection;
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace QueuingSystem.Common.Service {
    public class ServiceManagr {
        public ServiceManagr() {
        }

        public static bool ValidateAccessToken(string token) {
           return CenterApplicationModel.ValidateAccessToken(token);
        }

        /// <summary>
        /// 通过request读取请求内容
        /// </summary>
        /// <param name="stream">请求流</param>
        /// <returns>stream流内容</returns>
        public static string ReadRequest(Stream stream) {
            try {
                // Disposing the reader also closes the underlying stream, so the stream cannot be
                // read again after this call.
                StreamReader reader = new StreamReader(stream);
                string data = reader.ReadToEnd();
                reader.Dispose();
                return data;
            }
            catch(Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// 解析http请求数据，分解成Dictionary型
        /// </summary>
        /// <param name="content">http请求数据(格式为：key1=value&key2=value)</param>
        /// <returns>Dictionary&lt;string, string>类型</returns>
        public static Dictionary<string, string> AnalysisHttpContent(string content) {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Null or empty content yields an empty dictionary rather than an error.
            if(string.IsNullOrEmpty(content)) {
                return data;
            }
            // ParseQueryString URL-decodes both keys and values, so "name=a%20b" arrives as "a b".
            NameValueCollection query = HttpUtility.ParseQueryString(content);
            return AnalysisHttpContent(query);
        }

        /// <summary>
        /// 解析http请求数据，分解成Dictionary型
        /// </summary>
        /// <param name="data">NameValueCollection类型</param>
        /// <returns>Dictionary&lt;string, string>类型</returns>
        public static Dictionary<string, string> AnalysisHttpContent(NameValueCollection data) {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach(string key in data.AllKeys) {
                // A segment without '=' comes under a null key, which a Dictionary cannot hold.
                if(key == null) {
                    continue;
                }
                // A key repeated in the input, as in "id=1&id=2", returns both values, which are
                // stored as the JSON array string of ["1","2"]; a single value is kept as plain
                // text.
                string[] values = data.GetValues(key);
                if(values == null) {
                    result.Add(key, null);
                    continue;
                }

                if(values.Length == 0) {
                    result.Add(key, null);
                    continue;
                }

                if(values.Length == 1) {
                    result.Add(key, values[0]);
                    continue;
                }

                if(values.Length > 1) {
                    result.Add(key, JsonUtils.JsonSerializer(values));
                    continue;
                }
            }
            return result;
        }

        /// <summary>
        /// 通用       
        /// </summary>
        /// <param name="stream">http请求数据流</param>
        /// <param name="nameSpace">命名空间</param>
        /// <param name="assembly">程序集对象</param>
        /// <returns>服务响应结果</returns>
        public static ServiceResponse Excute(Stream stream, string nameSpace = "QueuingSystem.Common.Database.Model", Assembly assembly = null) {
            try {
                // 解析数据
                string request = ReadRequest(stream);
                LogHelper.Trace(request);
                // The raw body is logged before decryption at trace level and the decrypted form
                // after it at debug level.
                request = EncryptHelper.DecryptRequest(request);
                LogHelper.Debug(request);
                Dictionary<string, string> hasRequest = AnalysisHttpContent(request);
                // - 解析完成

                // 执行
                ServiceResponse res = null;
                // Only requests with access set to invoke reach DynamicInvoke; anything else is
                // answered with code -3 and nothing runs.
                if(hasRequest.ContainsKey("access") && Convert.ToString(hasRequest["access"]) == "invoke") {
                    res = DynamicInvoke(hasRequest, nameSpace, assembly);
                }
                else {
                    res = new ServiceResponse(-3, "没有操作被执行!");
                }

                // - 执行结束
                return res;
            }
            catch(Exception ex) {
                LogHelper.Error(ex);
                // DynamicInvoke catches most of its own errors, so this mainly covers failures in
                // reading, decrypting or parsing, which come back as code 999.
                return ServiceResponse.GetSystemException(ex.Message);
            }
        }

        /// <summary>
        /// 动态调用函数
        /// </summary>
        /// <param name="hasRequest">请求参数</param>
        /// <param name="nameSpace">命名空间</param>
        /// <param name="assembly">程序集对象</param>
        /// <returns></returns>
        public static LocalServiceResponse<Object> DynamicInvoke(Dictionary<string, string> hasRequest, string nameSpace = "QueuingSystem.Common.Database.Model", Assembly assembly = null) {
            // 验证参数

            String className;
            String modelmethod;

            // 请求参数经过了JsonEncode处理，所以需要逆过程来解析出方法对象
            string method = Convert.ToString(hasRequest["method"]);
            if(string.IsNullOrEmpty(method)) {
                return new LocalServiceResponse<Object>(-1, "method参数的值是必须的!");
            }
            className = "unknown";
            modelmethod = "unknown";
            // "TicketModel.GetList" splits into class TicketModel and method GetList; a value with
            // no dot or with more than one dot gets code -1.
            string[] sp = method.Split('.');
            if(sp.Count() == 2) {
                className = sp[0];
                modelmethod = sp[1];
            }
            else {
                return new LocalServiceResponse<Object>(-1, "method参数的值不正确!");
            }

            // 验证参数结束
            try {

                // 解析数据

                // 类验证
                if(assembly == null) {
                    // Without an explicit assembly, types are looked up in the assembly containing
                    // this code.
                    assembly = Assembly.GetExecutingAssembly();
                }

                string fullClassName = string.Format("{0}.{1}", nameSpace, className);
                // GetType returns null when the assembly has no type by that namespace-qualified
                // name, which is reported just below.
                Type t = assembly.GetType(fullClassName);

                // 验证类
                if(t == null) {
                    throw new Exception(string.Format("不存在名称为({0})的类型!", className));
                }
                // 类验证结束

                // 生成默认参数
                List<Object> argsO = new List<Object>();

                // 函数验证参数
                // The first of the overloads by this name; an internal request picks among them below.
                MethodInfo catchMethod = t.GetMethods().FirstOrDefault(o => o.Name == modelmethod);

                // 函数验证
                if(catchMethod == null) {
                    throw new Exception(string.Format("不存在名称为({0})的函数!", modelmethod));
                }

                Dictionary<string, Object> passParams = new Dictionary<string, Object>();

                // 转发请求
                if(hasRequest.ContainsKey("appkey") && hasRequest["appkey"] == "internal" && hasRequest.ContainsKey("data")) {

                    string data = Convert.ToString(hasRequest["data"]);

                    if(!string.IsNullOrEmpty(data)) {
                        passParams = JsonUtils.JsonDeserialize(data);
                    }

                    List<MethodInfo> mis = t.GetMethods().Where(o => o.Name == modelmethod).ToList();
                    // With overloads, the first one whose range from required to total parameters
                    // holds the number of passed arguments wins; for example, two keys match an
                    // overload with one required and three total parameters but not one taking
                    // exactly one.
                    if(mis.Count > 1) {
                        foreach(MethodInfo mi in mis) {
                            int reqCount = mi.GetParameters().Where(o => !o.IsOptional).Count();
                            int paramCount = mi.GetParameters().Count();
                            if(passParams.Count <= paramCount && passParams.Count >= reqCount) {
                                catchMethod = mi;
                                break;
                            }
                        }
                    }
                }
                else {
                    foreach(string hasRequestKey in hasRequest.Keys) {
                        passParams.Add(hasRequestKey, hasRequest[hasRequestKey]);
                    }
                }

                // 根据函数的参数列表转换参数，传递调用参数，反射调用对象的函数
                ParameterInfo[] parameters = catchMethod.GetParameters();
                foreach(ParameterInfo pi in parameters) {
                    // Parameter names are compared in lower case, so a key of UserId fills a
                    // parameter named userid; extra keys with no matching parameter are ignored.
                    var finds = passParams.Where(o => o.Key.ToLower() == pi.Name.ToLower());
                    if(finds.Count() != 0) {
                        Object value = null; ;

                        // 参数名忽略大小写
                        try {
                            // Strings and value types go through Convert.ChangeType, so "5"
                            // becomes 5 for an int; any other type needs its value to be a JSON
                            // string, which is deserialized into that type.
                            if(pi.ParameterType.Name == "String") {
                                value = Convert.ChangeType(finds.FirstOrDefault().Value, pi.ParameterType);
                            }
                            else if(pi.ParameterType.IsValueType) {
                                value = Convert.ChangeType(finds.FirstOrDefault().Value, pi.ParameterType);
                            }
                            else {
                                value = JsonUtils.JsonDeserialize((string)finds.FirstOrDefault().Value, pi.ParameterType);
                            }
                        }
                        catch(Exception ex) {
                            LogHelper.Error(ex);
                            // Every conversion failure, whatever its cause, is reported with the
                            // parameter name and target type and ends up as code -9.
                            throw new Exception(string.Format("参数({0})的值不能被转换成目标类型:{1}", pi.Name, pi.ParameterType.Name));
                        }
                        argsO.Add(value);
                    }
                    else {
                        if(pi.IsOptional) {
                            // An absent optional parameter takes its declared default; an absent
                            // required one stops the call before anything runs.
                            argsO.Add(pi.DefaultValue);
                        }
                        else {
                            throw new Exception(string.Format("名称为({0})的参数是必须的!", pi.Name));
                        }
                    }
                }

                // 拦截：只允许执行标记了AllowInvoke的函数
                int allowInvokeCount = catchMethod.GetCustomAttributes(true).Where(o => o is AllowInvokeAttribute).Count();

                if(allowInvokeCount == 0) {
                    throw new Exception(string.Format("无法执行相应的函数({0})!", catchMethod.Name));
                }

                // 反射调用函数
                Object result = null;
                if(catchMethod.IsStatic) {
                    result = catchMethod.Invoke(null, argsO.ToArray());
                }
                else {
                    // Instance methods get a new object per call from CreateInstance, which needs
                    // a public parameterless constructor; no object is kept between calls.
                    dynamic classO = ((Assembly)assembly).CreateInstance(fullClassName);
                    result = catchMethod.Invoke(classO, argsO.ToArray());
                }
                // 反射调用函数完成
                return new LocalServiceResponse<Object>("success", result);
            }
            catch(System.Reflection.TargetInvocationException invokeErr) {
                // Reflection wraps exceptions thrown by the invoked method; unwrapping lets a
                // BizException keep its own code, while any other error becomes -10.
                Exception innerException = invokeErr;
                if(invokeErr.InnerException != null) {
                    innerException = invokeErr.InnerException;
                }
                LogHelper.Error(innerException);
                if(innerException is BizException) {
                    BizException be = innerException as BizException;
                    return new LocalServiceResponse<Object>(be.Code, be.Message);
                }
                return new LocalServiceResponse<Object>(-10, innerException.Message);
            }
            catch(Exception ex) {
                LogHelper.Error(ex);
                string message = ex.Message;
                if(ex.InnerException != null) {
                    message = ex.InnerException.Message;
                }
                // Errors raised outside the invoked method, such as a missing class, method or
                // argument, come back as -9.
                return new LocalServiceResponse<Object>(-9, message);
            }
        }

        /// <summary>
        /// 基于webhttp提交请求的方式
        /// </summary>
        /// <param name="stream">http请求数据流</param>
        /// <param name="controller">类名</param>
        /// <param name="namespaces">命名空间</param>
        /// <param name="ass">程序集</param>
        /// <returns>message</returns>
        public static Message HandleMessage(Stream stream, string controller, string namespaces, Assembly ass) {
            ServiceResponse response = null;
            string jsonpCallbackString = "";
            Dictionary<string, string> hasRequest = new Dictionary<string, string>();

            try {
                // 提取请求参数
                IncomingWebRequestContext request = WebOperationContext.Current.IncomingRequest;
                // GET requests take their parameters from the URI query without decryption; other
                // methods read and decrypt the body.
                if(request.Method == "GET") // 查询请求
                {
                    LogHelper.Trace(request.UriTemplateMatch.RequestUri.ToString());
                    hasRequest = AnalysisHttpContent(request.UriTemplateMatch.QueryParameters);
                }
                else {
                    // 解析数据
                    string entity = ReadRequest(stream);
                    entity = EncryptHelper.DecryptRequest(entity);
                    LogHelper.Trace(entity);
                    hasRequest = AnalysisHttpContent(entity);
                    // - 解析完成
                }

                // 动态调用
                hasRequest["method"] = string.Format("{0}.{1}", controller, hasRequest["method"]);
                response = DynamicInvoke(hasRequest, namespaces, ass);
            }
            catch(BizException ex) {
                LogHelper.Error(ex);
                response = new ServiceResponse(ex.Code, ex.Message);
            }
            catch(Exception ex) {
                LogHelper.Error(ex);
                response = ServiceResponse.GetSystemException(ex.Message);
            }

            // 应答
            string jsonResult = JsonUtils.JsonSerializer(response);
            if(!string.IsNullOrEmpty(jsonpCallbackString)) {
                // A nonempty callback name wraps the JSON as a JavaScript call, for example
                // cb({...});, served as text/javascript.
                jsonResult = string.Format("{0}({1});", jsonpCallbackString, jsonResult);
                return WebOperationContext.Current.CreateTextResponse(jsonResult, "text/javascript; charset=utf-8", Encoding.UTF8);
            }
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8", Encoding.UTF8);
        }
    }
}
