/*
 * Fetches and saves client information by forwarding each call to the data service through
 * ExecuteDataAccess under the ClientInfo model.
 */
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Utils;
using System;

namespace QueuingSystem.Common.Service.Model {
    public class ClientInfoService : LocalService {
        public static ClientInfo GetClientInfo(string data) {
            // Wrapping the argument as data makes the JSON payload's key match a remote parameter
            // named data.
            var request = new {
                data = data
            };
            return ExecuteDataAccess<ClientInfo>(CLIENTINFO_MODEL, "GetClientInfo", request);
        }

        public static bool UpdateClientInfo(ClientInfo data) {
            var request = new {
                data = data
            };
            return ExecuteDataAccess<Boolean>(CLIENTINFO_MODEL, "UpdateClientInfo", request);
        }
    }
}
