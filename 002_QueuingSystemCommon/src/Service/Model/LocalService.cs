/*
 * Builds, encrypts and posts invoke requests to two HTTP services and unwraps their replies. The
 * service addresses are read lazily from ini files and cached in static fields. ExecuteDataAccess
 * targets the local data service and names a model method. ExecuteCenterApiGeneric targets the
 * central API and names a business type plus a unit code. Both return the reply's data when its
 * code is 0 and throw BizException otherwise.
 */
using QueuingSystem.Common.Exceptions;
using QueuingSystem.Common.Utils;
using System;
using System.Collections.Generic;

namespace QueuingSystem.Common.Service.Model {
    public class LocalService {
        public const string BUSINESS_MODEL = "Business";
        public const string EMPLOYEE_MODEL = "Employee";
        public const string WINDOWINFO_MODEL = "WindowInfo";
        public const string SYSTEMCONFIG_MODEL = "SystemConfig";
        public const string SYSTEMLOG_MODEL = "SystemLog";
        public const string WINDOWSTATUS_MODEL = "WindowStatus";
        public const string TICKET_MODEL = "Ticket";
        public const string TICKETVERIFY_MODEL = "TicketVerify";
        public const string CLIENTINFO_MODEL = "ClientInfo";

        /// <summary>
        /// Cached across calls; a null or empty value sends the next read back to the ini file, so
        /// a missing setting is retried on each access.
        /// </summary>
        static string _LocalServieAddress;
        public static string LocalServieAddress {
            get {
                if(string.IsNullOrEmpty(_LocalServieAddress)) {
                    _LocalServieAddress = ConfigHelper.ReadConfig("DataServiceAddress.ini", true);
                }
                if(string.IsNullOrEmpty(_LocalServieAddress)) {
                    // Throwing here stops every data-service call early with a clear message
                    // instead of posting to a bare path.
                    throw new BizException("请先确认服务地址是否正确。");
                }
                return _LocalServieAddress;
            }
        }

        static string _CenterApiServiceAddress;
        public static string CenterApiServiceAddress {
            get {
                if (string.IsNullOrEmpty(_CenterApiServiceAddress)) {
                    // Unlike LocalServieAddress this never throws: a missing setting leaves the
                    // value empty, and requests then go to just "/generic".
                    _CenterApiServiceAddress = ConfigHelper.ReadConfig("CenterApiServiceAddress.ini",true);
                }
                return _CenterApiServiceAddress;
            }
        }

        public static string UpdateClientAddress {
            get {
                return LocalServieAddress + "/UpdateInfo/" + LogHelper.ModuleName;
            }
        }

        public static TResponse ExecuteDataAccess<TResponse>(string model, string method, object request = null) {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("access", "invoke");
            data.Add("appkey", "internal");
            // For model ClientInfo and method GetClientInfo this gives
            // "ClientInfoModel.GetClientInfo", the class-dot-method form that DynamicInvoke splits
            // apart.
            data.Add("method", string.Format("{0}Model.{1}", model, method));
            data.Add("data", request == null ? null : JsonUtils.JsonSerializer(request));
            data.Add("ip", IPHelper.GetLocalIP());
            data.Add("unit_code", "");
            // The format yields 17 digits, down to milliseconds; unit_code and sign are sent empty
            // for the data service.
            data.Add("timestamp", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            data.Add("sign", "");
            string reqData = EncryptHelper.EncryptRequest(HttpUtils.buildQuery(data));

            string jsonResponse = HttpUtils.PostSync(LocalServieAddress + "/DataAccess", reqData);

            LocalServiceResponse<TResponse> response = JsonUtils.JsonDeserialize<LocalServiceResponse<TResponse>>(jsonResponse);

            // Any nonzero code, including the negative ones DynamicInvoke produces, becomes a
            // BizException carrying that code and message.
            if(response.code == 0) {
                return response.data;
            }
            else {
                throw new BizException(response.code, response.message);
            }
        }

        public static TResponse ExecuteCenterApiGeneric<TResponse>(String unit_code, string method, object request = null) {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("access", "invoke");
            data.Add("appkey", "internal");
            data.Add("biztype", method);
            // Uses the same envelope as ExecuteDataAccess, except that biztype names the target
            // instead of method and unit_code carries the caller's value.
            data.Add("data", request == null ? null : JsonUtils.JsonSerializer(request));
            data.Add("ip", IPHelper.GetLocalIP());
            data.Add("unit_code", unit_code);
            data.Add("timestamp", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            data.Add("sign", "");
            string reqData = EncryptHelper.EncryptRequest(HttpUtils.buildQuery(data));

            string jsonResponse = HttpUtils.PostSync(CenterApiServiceAddress + "/generic", reqData);

            LocalServiceResponse<TResponse> response = JsonUtils.JsonDeserialize<LocalServiceResponse<TResponse>>(jsonResponse);

            if(response.code == 0) {
                return response.data;
            }
            else {
                throw new BizException(response.code, response.message);
            }
        }
    }
}
