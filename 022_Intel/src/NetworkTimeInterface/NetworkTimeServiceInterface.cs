using System.CodeDom.Compiler;
using Intel.Manageability.WmiBridge.Helpers;

namespace NetworkTimeInterface
{
    [URL(NetworkTimeConstants.NETWORK_ADMINISTRATION_PATH)]
    public partial class NetworkTime
    {
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetLowAccuracyTimeSynchCompletedEventHandler(object sender, GetLowAccuracyTimeSynchCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetHighAccuracyTimeSynchCompletedEventHandler(object sender, SetHighAccuracyTimeSynchCompletedEventArgs e);
}
