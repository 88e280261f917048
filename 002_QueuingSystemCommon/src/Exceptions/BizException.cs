/*
 * Exception that carries a numeric Code with its message; WcfHelper throws it with the code from a
 * failed local-service response.
 */
using System;

namespace QueuingSystem.Common.Exceptions
{
    /// <summary>
    /// 调用本地服务，产生业务异常抛出此异常
    /// </summary>

    [Serializable]
    public class BizException : Exception
    {
        public int Code { get; set; }

        /// <summary>
        /// With only a message given, Code is -9.
        /// </summary>
        public BizException(string msg) : base(msg)
        {
            Code = -9;
        }
        public BizException(int code, string msg) : base(msg)
        {
            Code = code;
        }
        public BizException(int code, string msg, Exception innerException) : base(msg, innerException)
        {
            Code = code;
        }
    }
}
