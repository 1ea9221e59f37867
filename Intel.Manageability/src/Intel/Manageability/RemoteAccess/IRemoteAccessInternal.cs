/*
 * Declares internal remote-access operations: creating triggers with optional primary and
 * secondary MPS entries, setting user permissions, removing triggers, updating and listing MPS
 * entries, and closing the connection.
 */
using System;
using System.Collections.Generic;

namespace Intel.Manageability.RemoteAccess
{
    internal interface IRemoteAccessInternal
    {
        /// <summary>
        /// Nullable lets either MPS argument be omitted.
        /// </summary>
        void CreateTrigger(Trigger trigger, Nullable<MPS> primaryMPS, Nullable<MPS> seconderyMPS);
        void SetUserPermissions(UserInitiatedPermission permissions);
        void UpdateMPS(MPS mps);
        void RemoveTrigger(TriggerType triggerType);
        List<MPS> GetAllMPSsDetails();
        List<Trigger> GetAllTriggersDetails();
        MPS GetSelectedMPSDetails(string mpsAddress);
        Trigger GetTriggerDetalis(TriggerType triggerType);
        void CloseRemoteAccessConnection();
    }
}
