/*
 * Defines the reply shape returned by the service calls: a numeric code and a message, plus a
 * typed data payload in LocalServiceResponse<T>. Code 0 means success; the helper factories fix
 * 999 for system exceptions, -1 for a bad parameter and 1 for a bad unit code.
 */
using System;

namespace QueuingSystem.Common.Service {
    /// <summary>
    /// WCF通用响应消息对象
    /// </summary>
    [Serializable]
    public class ServiceResponse {

        // 消息代码
        public int code { set; get; }
        // 消息文本
        public string message { set; get; }

        /// <summary>
        /// The parameterless constructors let instances be created empty and then filled through
        /// property setters, as deserialization does.
        /// </summary>
        public ServiceResponse() {
        }

        /// <summary>
        /// 通用的响应消息对象
        /// </summary>
        /// <param name="code">消息代码</param>
        /// <param name="msg">消息文本</param>
        public ServiceResponse(int code, string msg) {
            this.code = code;
            this.message = msg;
        }

        public static ServiceResponse GetSystemException(string msg) {
            // The detail message is appended to a fixed prefix, so callers see both the generic
            // notice and the cause.
            return new ServiceResponse(999, "系统异常，请联系管理员。详细：" + msg);
        }
        public static ServiceResponse GetParamErr(string paramName) {
            ServiceResponse res = new ServiceResponse(-1, string.Format("参数{0}不正确。", paramName));
            return res;
        }

        public static ServiceResponse GetUnitCodeErr() {
            ServiceResponse res = new ServiceResponse(1, "办税大厅序号不正确");
            return res;
        }
    }

    /// <summary>
    /// 带数据的服务响应对象，包括通用的响应对象。
    /// </summary>
    /// <typeparam name="T">响应数据的目标对象类型</typeparam>
    public class LocalServiceResponse<T> : ServiceResponse {
        // 响应的数据
        public T data { set; get; }

        public LocalServiceResponse() {
        }

        /// <summary>
        /// 代码为0的响应对象
        /// </summary>
        /// <param name="msg">响应消息文本</param>
        public LocalServiceResponse(string msg) {
            // Leaves data at its default, which is null for reference types.
            this.code = 0;
            this.message = msg;
        }

        /// <summary>
        /// 代码为0的响应对象（附加数据）
        /// </summary>
        /// <param name="msg">响应消息文本</param>
        /// <param name="dat">响应数据</param>
        public LocalServiceResponse(string msg, T dat) {
            this.code = 0;
            this.message = msg;
            this.data = dat;
        }

        /// <summary>
        /// 通用的响应消息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        public LocalServiceResponse(int code, string msg) {
            // Unlike the string-only constructors, this one sets any code and leaves data at its
            // default; DynamicInvoke uses it for all of its error replies.
            this.code = code;
            this.message = msg;
        }
    }
}
