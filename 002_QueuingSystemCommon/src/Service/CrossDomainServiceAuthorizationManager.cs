/*
 * Lets browser pages from any origin call the WCF service: every access check passes and adds CORS
 * headers to the outgoing HTTP response.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
namespace QueuingSystem.Common.Service {
    public class CrossDomainServiceAuthorizationManager : ServiceAuthorizationManager {
        protected override bool CheckAccessCore(OperationContext operationContext) {
            var responseProperty = new HttpResponseMessageProperty();
            responseProperty.Headers.Add("Access-Control-Allow-Origin", "*");
            responseProperty.Headers.Add("Access-Control-Allow-Methods", "POST, GET, OPTIONS");
            responseProperty.Headers.Add("Access-Control-Allow-Headers", "X-PINGOTHER, Content-Type");
            operationContext.OutgoingMessageProperties.Add(HttpResponseMessageProperty.Name, responseProperty);
            // Returning true grants access to every operation without further checks.
            return true;
        }
    }
}
