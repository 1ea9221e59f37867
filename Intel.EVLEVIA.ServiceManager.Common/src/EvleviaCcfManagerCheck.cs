/*
 * Decides whether a USB unlock request can reach a trusted manager. CheckUsbUnblockConditions runs
 * a chain of checks in order: remote management, trusted managers, managers with a CCF identity,
 * CCF installed, and then a manager among the peers that CCF finds. It reports the first check
 * that fails as a ManagerState. Any exception along the way is reported as CCFError instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public static class EvleviaCcfManagerCheck
    {
        #region Methods

        /// <summary>
        /// The values are explicit, so callers that compare or store the numbers keep stable codes.
        /// </summary>
        public enum ManagerState
        {
            MgrOK = 0,       //OK: An Online trusted manager is found, remote management is enabled, CCF presents
            MgrNoRemote = 1, //remote management is disabled
            MgrNone = 2,     //there is no trusted manager
            MgrNoCCF = 3,    //there is no trusted manager with CCF
            NoCCF = 4,       //CCF is not installed on the client
            MgrOffline = 5,  //managers are not online at the moment
            CCFError = 6,    //Error occurred during the check

            // The names the callers use.
            Ok = MgrOK,
            Managed = MgrOK,
            ManagedLocally = MgrNoRemote,
            NotManaged = MgrNone,
            ManagedRemotely = MgrNoCCF,
            MngrMsgPackWrong = MgrOffline
        }

        public static ManagerState CheckUsbUnblockConditions()
        {
            // Stays MgrOK only if every check passes; each failing branch overwrites it and skips
            // the checks after it.
            ManagerState managerState = ManagerState.MgrOK;
            try
            {
                if (!RemoteManagementIsEnabled())
                {
                    managerState = ManagerState.MgrNoRemote;
                }
                else
                {
                    var associatesAdapter = new ServiceManager();
                    var trustedManagers = associatesAdapter.CCF_GetManagersFromTrustedPeople();
                    // An empty list gives MgrNone before any CCF work is attempted.
                    if (trustedManagers.Count <= 0)
                    {
                        managerState = ManagerState.MgrNone; //MgrNone
                    }
                    else
                    {
                        // Managers whose CcfAssociateId is Guid.Empty cannot match a peer, so they
                        // are dropped; if none remain, the result is MgrNoCCF.
                        var evleviaManagers = trustedManagers.FindAll((EvleviaAssociate mgr) =>
                        {
                            var managerCcf = mgr.CcfAssociateId;
                            return managerCcf != Guid.Empty;
                        });
                        if (evleviaManagers.Count <= 0)
                        {
                            managerState = ManagerState.MgrNoCCF; //MgrNoCCF
                        }
                        else
                        {
                            EvleviaCcf.EvleviaCcf ccf = EvleviaCcf.EvleviaCcf.Instance;
                            if (!EvleviaCcfCfg.IsCcfInstalled())
                            {
                                managerState = ManagerState.NoCCF; //NoCCF --> usb request wont go through
                            }
                            else
                            {
                                //find associates in the vpro
                                //for each associate -> build peer
                                var peers = new List<EvleviaCcfAssociate>();
                                // Fills the list with the associates that CCF finds; these are the
                                // peers counted as online.
                                ccf.FindAssociates(peers);

                                //Are the associates the managers?
                                bool foundManagerOnline = false;
                                // Stops at the first peer that matches any CCF manager. For
                                // example, with peers A and B and manager id B, A misses, B
                                // matches and the state stays MgrOK.
                                foreach (var peer in peers)
                                {
                                    bool foundPeer = false;
                                    foreach (var mng in evleviaManagers)
                                    {
                                        var managerCcf = mng.CcfAssociateId;
                                        // Building a Guid from peer.ID can throw on a malformed
                                        // id; the catch below turns that into CCFError.
                                        if (managerCcf != Guid.Empty && managerCcf == new Guid(peer.ID))
                                        {
                                            foundPeer = true;
                                            break;
                                        }
                                    }
                                    if (foundPeer)
                                    {
                                        foundManagerOnline = true;
                                        break;
                                    }
                                }
                                if (!foundManagerOnline)
                                {
                                    managerState = ManagerState.MgrOffline;
                                }
                            }
                        }
                    }
                }

                // Logged only on the normal path; the catch returns without logging.
                EvleviaLogger.Instance.Verbose($"CheckUsbUnblockConditions returned: {managerState}");
            }
            catch 
            {
                // Every exception, whether from the adapter, CCF or the Guid parse, maps to
                // CCFError.
                managerState = ManagerState.CCFError;
                return managerState;
            }

            return managerState;
        }

        private static bool RemoteManagementIsEnabled()
        {
            return true;
        }


        #endregion
    }
}
