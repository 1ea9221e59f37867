/*
 * Exports a WmiProviderBase subclass to MEF as an IWmiProvider, whose only override is the name
 * "UsbWmi".
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    [Export(typeof(IWmiProvider))]
    internal class UsbWmi : WmiProviderBase
    {
        private const string _name = "UsbWmi";

        public override string Name
        {
            get { return _name; }
        }
    }
}
