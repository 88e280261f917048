/*
 * WCF contract with three operations, each taking a string name and returning an int; Send also
 * takes a list of LedClient, which crosses the wire through its DataContract members.
 */
using QueuingSystem.Common.Control;
using System.Collections.Generic;
using System.ServiceModel;

namespace QueuingSystem.Common.Interface
{
    [ServiceContract]
    public interface IWCFService
    {
        [OperationContract]
        int Read(string name);

        [OperationContract]
        int ReadAsync(string name);

        [OperationContract]
        int Send(List<LedClient> clients, string name);
    }
}
