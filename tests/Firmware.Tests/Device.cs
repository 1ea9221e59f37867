using Intel.EVLEVIA.Utils;
using Intel.Manageability;

namespace Firmware.Tests
{
    /// <summary>
    /// Connections to the device stand-in: each test uses its own host name, so it gets a device of
    /// its own in the state the device leaves the factory in.
    /// </summary>
    internal static class Device
    {
        public static IAMTInstance Connect(string host)
        {
            var info = new ConnectionInfoEX(host, "admin", SecurityUtils.ConvertToSecureString("P@ssw0rd"), false, string.Empty, ConnectionInfoEX.AuthMethod.Digest);
            return AMTInstanceFactory.CreateEX(info);
        }


        public static AmtDevice.Device At(string host)
        {
            return AmtDevice.Device.At(host);
        }
    }
}
