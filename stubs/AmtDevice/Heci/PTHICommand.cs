// Stand-in for the HECI/PTHI host interface library (Intel.Manageability.Heci.PTHICommand): the
// local commands this machine sends to its own firmware, answered by the in-memory device of the
// local host.
using System.Linq;
using AmtDevice;

namespace Intel.Manageability.Heci
{
    public class PTHICommand
    {
        public enum NetworkConnectionType
        {
            Wired,
            Wireless,
            Unknown
        }

        public enum ConnectionStatus
        {
            NotConnected,
            Connecting,
            Connected
        }

        public enum ConnectionTrigger
        {
            UserInitiated,
            Alert,
            Periodic,
            Provisioning
        }

        private Device device;

        /// <summary>
        /// Opens the host interface to this machine's firmware.
        /// </summary>
        public void Init()
        {
            device = Device.At("127.0.0.1");
        }

        /// <summary>
        /// Asks the firmware to connect to its management presence server; there must be one.
        /// </summary>
        public bool OpenUserinitiatedConnection()
        {
            lock (device.Sync)
            {
                if (!device.Find(new ObjRef("AMT_ManagementPresenceRemoteSAP")).Any())
                    return false;
                device.UserInitiatedConnection = true;
                return true;
            }
        }

        public bool CloseUserInitiatedConnection()
        {
            lock (device.Sync)
            {
                bool wasOpen = device.UserInitiatedConnection;
                device.UserInitiatedConnection = false;
                return wasOpen;
            }
        }

        public bool GetRemoteAccessConnectionStatus(out NetworkConnectionType networkType, out ConnectionStatus status, out ConnectionTrigger trigger, out string mpsHostName)
        {
            lock (device.Sync)
            {
                var mps = device.Find(new ObjRef("AMT_ManagementPresenceRemoteSAP")).FirstOrDefault();
                networkType = NetworkConnectionType.Wired;
                status = device.UserInitiatedConnection ? ConnectionStatus.Connected : ConnectionStatus.NotConnected;
                trigger = ConnectionTrigger.UserInitiated;
                mpsHostName = device.UserInitiatedConnection && mps != null ? mps.Str("AccessInfo") : string.Empty;
                return true;
            }
        }
    }
}
