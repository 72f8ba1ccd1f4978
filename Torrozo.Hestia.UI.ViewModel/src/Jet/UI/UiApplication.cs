/*
 * The UI application: it holds the connection to the RT (WCF) and, once created, lets the view
 * models poll their subscribed data through the query service.
 */
using Torrozo.Core.UI.MVVM;
using Torrozo.Core.Util;
using Torrozo.Hestia.UI.Wcf;

namespace Torrozo.Jet.UI
{
    public class UiApplication
    {
        public WcfClient WCF
        {
            get { return Singleton<WcfClient>.Instance; }
        }

        public UiApplication()
        {
            UIViewModelBase.PollData = keys => WCF.Query.PollData(keys);
        }
    }
}
