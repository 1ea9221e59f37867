/*
 * Exports a WMI provider through MEF under the name "MessageEvent"; all other behaviour comes from
 * WmiProviderBase.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.ServiceManager.MessageEvent
{
    [Export(typeof (IWmiProvider))]
    public class MessageEventWmi : WmiProviderBase
    {
        public override string Name
        {
            get { return "MessageEvent"; }
        }

    }
}
