using System.Security;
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
            var info = new ConnectionInfoEX(host, "admin", Secure("P@ssw0rd"), false, string.Empty, ConnectionInfoEX.AuthMethod.Digest);
            return AMTInstanceFactory.CreateEX(info);
        }

        public static SecureString Secure(string text)
        {
            var result = new SecureString();
            foreach (var c in text)
                result.AppendChar(c);
            result.MakeReadOnly();
            return result;
        }

        public static AmtDevice.Device At(string host)
        {
            return AmtDevice.Device.At(host);
        }
    }
}
