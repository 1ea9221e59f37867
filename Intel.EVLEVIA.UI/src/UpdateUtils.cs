/*
 * The product's software update as the update dialogs drive it: DownloadUpdate starts a download
 * session and reports its progress and end through the callback (event 2 carries a
 * DownloadProgressInfo, event 1 says the update is ready, any other event is an error);
 * InstallUpdate installs what the session downloaded and Cleanup releases the session. The
 * statuses are those of the update agent (TangoCreekBaseClass.CommandStatus). The update agent and
 * its update source are not part of this product's source (the service's update check has no
 * source either), so every request answers UpdateServiceNotInstalled, the agent's status for a
 * machine without it.
 */
using System;
using System.Runtime.InteropServices;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal class UpdateUtils : TangoCreekBaseClass
    {
        public delegate int SetEventCallback(int eventCode, IntPtr statusInformation, UInt32 dwFiles, IntPtr userData);

        public enum EvleviaUpdateStatus
        {
            Success = CommandStatus.OK,
            Unknown = CommandStatus.InternalError,
            Pending = 3,
            InProgress = 4,
            Ready = 5,
            UnknownServiceOffering = CommandStatus.UnknownServiceOffering,
            ServiceRequestError = CommandStatus.ServiceRequestError,
            RequestTimeout = CommandStatus.RequestTimeout,
            ServiceInternalError = CommandStatus.ServiceInternalError,
            UpdateServiceBusy = CommandStatus.UpdateServiceBusy,
            UpdateServiceNotInstalled = CommandStatus.UpdateServiceNotInstalled,
            ServiceProxyLoadError = CommandStatus.ServiceProxyLoadError,
            BadParameter = CommandStatus.BadParameter,
            NoAdminRight = CommandStatus.NoAdminRight,
            SafeModeNotInstalled = CommandStatus.SafeModeNotInstalled,
            DownloadError = CommandStatus.DownloadError,
            InstallError = CommandStatus.InstallError,
            Failure = CommandStatus.Error
        }

        /// <summary>
        /// The progress that event 2 points at.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class DownloadProgressInfo
        {
            public ulong currentBytes;
            public ulong totalByes;
        }

        public int DownloadUpdate(out IntPtr sessionId, out EvleviaUpdateStatus updateStatus, SetEventCallback setEvent)
        {
            sessionId = IntPtr.Zero;
            updateStatus = EvleviaUpdateStatus.Unknown;
            EvleviaLogger.Instance.SupportInfo(string.Format("Update offering {0}: no update agent is installed", EvleviaServiceOfferingId));
            return (int)EvleviaUpdateStatus.UpdateServiceNotInstalled;
        }

        public int InstallUpdate(IntPtr sessionId)
        {
            return (int)EvleviaUpdateStatus.UpdateServiceNotInstalled;
        }

        public void Cleanup(IntPtr sessionId)
        {
        }
    }
}
