// The library's example: the host of the data service's endpoint, and no more. It answers POST <address>/DataAccess,
// the encrypted form that the proxies (Service/Model/*Service -> LocalService.ExecuteDataAccess) post, by handing the
// body to ServiceManagr.Excute, which calls the [AllowInvoke] method of a Database.Model.*Model on the tenant database
// (Config/tenant.dbc). Its address is the one the proxies read: Config/DataServiceAddress.ini.
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Service.Model;
using QueuingSystem.Common.Utils;

namespace DataService
{
    [ServiceContract(Namespace = "")]
    public class DataService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DataAccess")]
        public Message DataAccess(Stream stream)
        {
            string json = JsonUtils.JsonSerializer(ServiceManagr.Excute(stream));
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8", Encoding.UTF8);
        }
    }

    static class Program
    {
        static void Main()
        {
            var host = new WebServiceHost(typeof(DataService), new Uri(LocalService.LocalServieAddress));
            host.Open();
            Console.WriteLine("DataAccess: {0}/DataAccess", LocalService.LocalServieAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
