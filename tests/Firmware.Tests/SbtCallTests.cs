/*
 * Sets a power package through the connection the factory makes to the local endpoint. It then
 * checks the device's active power scheme and the package and timeout read back through the API.
 */
using System.Linq;
using Intel.Manageability.PowerPackages;
using Xunit;

namespace Firmware.Tests
{
    public class SbtCallTests
    {
        [Fact]
        public void PowerPackageSetThroughTheFactoryReachesTheDevice()
        {
            // The SBT firmware manager's own connection: the local endpoint, digest authentication.
            var amt = Device.Connect("127.0.0.1");

            amt.PowerPackages.SetPowerPackage(new PowerPackageDetails(600, SupportedSetPowerPackage.MEisActiveInS0_AndCanWakeupFromS3_S4_S5));

            // Single throws unless exactly one scheme is marked active; that scheme's GUID is
            // compared in its stored base64 form.
            var active = Device.At("127.0.0.1").Find(new AmtDevice.ObjRef("AMT_SystemPowerScheme")).Single(s => s.Str("IsActive") == "true");
            Assert.Equal("cyJzRiPcQy+pihPTeYLYVQ==", active.Str("SchemeGUID"));
            var read = amt.PowerPackages.GetPowerPackage();
            Assert.Equal(SupportedGetPowerPackages.MEisActiveInS0_AndCanWakeupFromS3_S4_S5, read.PowerPackage);
            // The inactivity timeout of 600 comes back unchanged.
            Assert.Equal(600u, read.InactivityTimeout);
        }
    }
}
