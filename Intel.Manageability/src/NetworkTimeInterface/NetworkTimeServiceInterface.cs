using System.CodeDom.Compiler;
using Intel.Manageability.WmiBridge.Helpers;

namespace NetworkTimeInterface
{
    [URL(NetworkTimeConstants.NETWORK_ADMINISTRATION_PATH)]
    public partial class NetworkTime
    {
    }
}
