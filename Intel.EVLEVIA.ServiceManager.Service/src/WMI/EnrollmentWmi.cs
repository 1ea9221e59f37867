using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    /// <summary>
    /// Publishes the WMI classes of this assembly when the service host registers its providers.
    /// </summary>
    [Export(typeof(IWmiProvider))]
    internal class EnrollmentWmi : WmiProviderBase
    {
        public override string Name
        {
            get { return "EnrollmentWmi"; }
        }
    }
}
