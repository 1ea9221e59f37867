using System.Collections.Generic;

namespace Intel.Manageability.RemoteAccess
{
    /// <summary>
    /// Provides methods for working with remote access triggers and MPS servers.
    /// </summary>
    public interface IRemoteAccess
    {
        void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, MPS mpsDetails);
        void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, string mpsAddress);
        void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails);
        void CreateTrigger(UserInitiatedTrigger userInitiatedTrigger, string primaryMPSAddress, string seconderyMPSAddress);
        void CreateTrigger(PeriodicTrigger periodicTrigger, MPS mpsDetails);
        void CreateTrigger(PeriodicTrigger periodicTrigger, string mpsAddress);
        void CreateTrigger(PeriodicTrigger periodicTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails);
        void CreateTrigger(PeriodicTrigger periodicTrigger, string primaryMPSAddress, string seconderyMPSAddress);
        void CreateTrigger(AlertTrigger alertTrigger, MPS mpsDetails);
        void CreateTrigger(AlertTrigger alertTrigger, string mpsAddress);
        void CreateTrigger(AlertTrigger alertTrigger, MPS primaryMPSDetails, MPS seconderyMPSDetails);
        void CreateTrigger(AlertTrigger alertTrigger, string primaryMPSAddress, string seconderyMPSAddress);

        /// <summary>
        /// Gets the details of all the triggers.
        /// </summary>
        List<Trigger> GetAllTriggersDetails();

        void GetTriggerDetails(out AlertTrigger alertTrigger);
        void GetTriggerDetails(out PeriodicTrigger periodicTrigger);
        void GetTriggerDetails(out UserInitiatedTrigger userInitiatedTrigger);

        /// <summary>
        /// Removes the trigger of the given type.
        /// </summary>
        void RemoveTrigger(TriggerType triggerType);

        /// <summary>
        /// Removes all the triggers.
        /// </summary>
        void RemoveAllTriggers();

        /// <summary>
        /// Gets the details of the MPS with the given address.
        /// </summary>
        MPS GetMPSDetails(string mpsAddress);

        /// <summary>
        /// Gets the details of all the MPSs.
        /// </summary>
        List<MPS> GetAllMPSsDetails();

        /// <summary>
        /// Updates the MPS details.
        /// </summary>
        void UpdateMPS(MPS mps);

        /// <summary>
        /// Closes the remote access connection.
        /// </summary>
        void CloseRemoteAccessConnection();

        /// <summary>
        /// Gets an object that allows working with the local remote access operations.
        /// </summary>
        IRemoteAccessLocal Local { get; }
    }
}
