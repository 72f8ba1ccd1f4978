/*
 * The UI's client of the RT's two WCF services, over NetTcpBinding without security at the
 * addresses the RT serves them on (Torrozo.Hestia.RT/App.config): Invoker sends operations, Query
 * reads data and history.
 */
using System.Linq;
using System.ServiceModel;
using Torrozo.Hestia.Common.Interface;

namespace Torrozo.Hestia.UI.Wcf
{
    public class WcfClient
    {
        public IInvokeService Invoker { get; private set; }

        public IQueryDataService Query { get; private set; }

        public WcfClient()
        {
            // the RT's binding "rt": replies up to 64 MB
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = 67108864 };
            Invoker = ChannelFactory<IInvokeService>.CreateChannel(binding, new EndpointAddress("net.tcp://127.0.0.1:8760/InvokeService"));
            Query = ChannelFactory<IQueryDataService>.CreateChannel(binding, new EndpointAddress("net.tcp://127.0.0.1:8761/QueryDataService"));
        }

        public void InvokeService_DoOperation(string operation, params object[] args)
        {
            // sent as a new object[]: a string[] passed as args cannot be sent as the object[] parameter
            Invoker.DoOperation(operation, args.ToArray<object>());
        }
    }
}
