/*
 * Forwards remote access operations to a RemoteAccessWSMAN created for each manager, so every call
 * here goes over WS-Management. The CreateTrigger overloads differ only in the kind of trigger and
 * in how the servers are given. An address string is first resolved to an MPS through
 * GetMPSDetails, which is another query to the device, and an overload with one server passes null
 * as the second. Local builds its host side manager on first use.
 */
namespace Intel.Manageability.Impl
{
    using System.Collections.Generic;
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.RemoteAccess;

    /// <summary>
    /// Remote access of an AMT instance: the triggers that open a connection to a management
    /// presence server (MPS) and the servers themselves; Local gives the host side.
    /// </summary>
    internal class RemoteAccessManager : BaseImpl, IRemoteAccess
    {
        private readonly IRemoteAccessInternal remoteAccess;
        private RemoteAccessLocalManager local;

        public RemoteAccessManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            // This is the only backend of the class; no version check picks another one.
            remoteAccess = new RemoteAccessWSMAN(amtInstance);
        }

        public void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, MPS mpsDetails) { remoteAccess.CreateTrigger(userInitiatedTrigger, mpsDetails, null); }
        /// <summary>
        /// The address is looked up before the trigger call, so the lookup happens before any
        /// trigger is written.
        /// </summary>
        public void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, string mpsAddress) { remoteAccess.CreateTrigger(userInitiatedTrigger, GetMPSDetails(mpsAddress), null); }
        public void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails) { remoteAccess.CreateTrigger(userInitiatedTrigger, primaryMPSDetails, seconderyMPSDetails); }
        /// <summary>
        /// Both addresses are resolved, primary first, before the trigger call.
        /// </summary>
        public void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, string primaryMPSAddress, string seconderyMPSAddress) { remoteAccess.CreateTrigger(userInitiatedTrigger, GetMPSDetails(primaryMPSAddress), GetMPSDetails(seconderyMPSAddress)); }
        public void CreateTrigger(PeriodicTrigger periodicTrigger, MPS mpsDetails) { remoteAccess.CreateTrigger(periodicTrigger, mpsDetails, null); }
        public void CreateTrigger(PeriodicTrigger periodicTrigger, string mpsAddress) { remoteAccess.CreateTrigger(periodicTrigger, GetMPSDetails(mpsAddress), null); }
        public void CreateTrigger(PeriodicTrigger periodicTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails) { remoteAccess.CreateTrigger(periodicTrigger, primaryMPSDetails, seconderyMPSDetails); }
        public void CreateTrigger(PeriodicTrigger periodicTrigger, string primaryMPSAddress, string seconderyMPSAddress) { remoteAccess.CreateTrigger(periodicTrigger, GetMPSDetails(primaryMPSAddress), GetMPSDetails(seconderyMPSAddress)); }
        public void CreateTrigger(AlertTrigger alertTrigger, MPS mpsDetails) { remoteAccess.CreateTrigger(alertTrigger, mpsDetails, null); }
        public void CreateTrigger(AlertTrigger alertTrigger, string mpsAddress) { remoteAccess.CreateTrigger(alertTrigger, GetMPSDetails(mpsAddress), null); }
        public void CreateTrigger(AlertTrigger alertTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails) { remoteAccess.CreateTrigger(alertTrigger, primaryMPSDetails, seconderyMPSDetails); }
        public void CreateTrigger(AlertTrigger alertTrigger, string primaryMPSAddress, string seconderyMPSAddress) { remoteAccess.CreateTrigger(alertTrigger, GetMPSDetails(primaryMPSAddress), GetMPSDetails(seconderyMPSAddress)); }

        public List<Trigger> GetAllTriggersDetails()
        {
            return remoteAccess.GetAllTriggersDetails();
        }

        public void GetTriggerDetails(out AlertTrigger alertTrigger)
        {
            // GetTriggerDetalis returns the base Trigger. The cast throws InvalidCastException if
            // the object is of another kind, and null passes through as null.
            alertTrigger = (AlertTrigger)remoteAccess.GetTriggerDetalis(TriggerType.Alert);
        }

        public void GetTriggerDetails(out PeriodicTrigger periodicTrigger)
        {
            periodicTrigger = (PeriodicTrigger)remoteAccess.GetTriggerDetalis(TriggerType.Periodic);
        }

        public void GetTriggerDetails(out UserInitiatedTrigger userInitiatedTrigger)
        {
            userInitiatedTrigger = (UserInitiatedTrigger)remoteAccess.GetTriggerDetalis(TriggerType.UserInitiated);
        }

        public void RemoveTrigger(TriggerType triggerType)
        {
            remoteAccess.RemoveTrigger(triggerType);
        }

        public void RemoveAllTriggers()
        {
            // Reads the list once, then removes by each trigger's type; two triggers of one type
            // lead to two RemoveTrigger calls with that type.
            foreach (Trigger trigger in remoteAccess.GetAllTriggersDetails())
                remoteAccess.RemoveTrigger(trigger.TriggerType);
        }

        public MPS GetMPSDetails(string mpsAddress)
        {
            // The lookup is by address; the string CreateTrigger overloads reuse this method.
            return remoteAccess.GetSelectedMPSDetails(mpsAddress);
        }

        public List<MPS> GetAllMPSsDetails()
        {
            return remoteAccess.GetAllMPSsDetails();
        }

        public void UpdateMPS(MPS mps)
        {
            remoteAccess.UpdateMPS(mps);
        }

        public void CloseRemoteAccessConnection()
        {
            remoteAccess.CloseRemoteAccessConnection();
        }

        public IRemoteAccessLocal Local
        {
            // Created on the first read and returned as the same instance after that, using the
            // AMTInstance of the base class.
            get { return local ?? (local = new RemoteAccessLocalManager(AMTInstance)); }
        }
    }
}
