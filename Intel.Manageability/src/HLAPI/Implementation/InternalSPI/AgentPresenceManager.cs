/*
 * Keeps agent presence for one AMT instance: remote agent definitions come from an object built at
 * construction, while local registrations go through a lazily created local interface and are
 * tracked here by application name. StartPresence registers with the firmware and starts a timer
 * that sends heartbeats on the firmware's interval. ShutdownPresence removes the entry, stops its
 * timer and then ends the firmware session. Dispose stops every timer. The registrations
 * dictionary is guarded by locking on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using HLAPI.AgentPresence;
using HLAPI.Implementation.CimFrameworkSPIImpl;
using HLAPI.Implementation.EOI_Implementation;
using Intel.Manageability.AgentPresence;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace HLAPI.Implementation.InternalSPI
{
    /// <summary>
    /// Agent presence of an AMT instance. Remote holds the agent definitions; Local registers
    /// agents of this host and keeps their heartbeats going until they shut down.
    /// </summary>
    internal class AgentPresenceManager : BaseImpl, IAgentPresence, IAgentPresenceLocal, IDisposable
    {
        private readonly AgentPresenceRemoteWSMAN remote;
        /// <summary>
        /// Created on first use through LocalInternal, so Dispose has to check it for null.
        /// </summary>
        private EOIAgentPresenceLocal local;
        /// <summary>
        /// Holds one entry per application name, and every read or write locks on this dictionary.
        /// </summary>
        private readonly Dictionary<string, Registration> registrations = new Dictionary<string, Registration>();

        /// <summary>
        /// Pairs the session details the firmware returned with the timer that keeps that session
        /// alive.
        /// </summary>
        private class Registration
        {
            public RegistrationDetails Details;
            public Timer Heartbeat;
        }

        public AgentPresenceManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            remote = new AgentPresenceRemoteWSMAN(amtInstance);
        }

        public IAgentPresenceRemote Remote
        {
            get { return remote; }
        }

        public IAgentPresenceLocal Local
        {
            // Returns this object, so calls made through Local pass through the registration
            // tracking below.
            get { return this; }
        }

        private IAgentPresenceLocalInternal LocalInternal
        {
            get
            {
                if (local == null)
                    local = new EOIAgentPresenceLocal(AMTInstance);
                return local;
            }
        }

        /// <summary>
        /// Registers the agent and sends a heartbeat every heartbeat interval the firmware gave.
        /// </summary>
        public void StartPresence(string applicationName)
        {
            RegistrationDetails details = LocalInternal.StartPresence(applicationName);
            // The period is the firmware's heartbeat time in seconds, raised to at least one, so a
            // HeartbeatTime of 0 gives a 1-second period rather than a zero period; the first
            // heartbeat comes one period after the start.
            TimeSpan period = TimeSpan.FromSeconds(Math.Max((ushort)1, details.HeartbeatTime));
            Registration registration = new Registration { Details = details };
            registration.Heartbeat = new Timer(state => SendHeartbeat(applicationName, details), null, period, period);
            lock (registrations)
            {
                Registration previous;
                // Registering a name again replaces its entry, and the old timer is disposed so
                // that only one timer beats per name.
                if (registrations.TryGetValue(applicationName, out previous))
                    previous.Heartbeat.Dispose();
                registrations[applicationName] = registration;
            }
        }

        public void ShutdownPresence(string applicationName)
        {
            Registration registration;
            lock (registrations)
            {
                // An unknown name throws with AgentDoesNotExist before any timer or firmware call
                // is made.
                if (!registrations.TryGetValue(applicationName, out registration))
                    throw new AgentPresenceManageabilityException("The agent " + applicationName + " is not registered.", "ShutdownPresence", MachineAddress, AgentPresenceFailure.AgentDoesNotExist, string.Empty);
                registrations.Remove(applicationName);
            }
            // The entry is removed under the lock, but the timer is disposed and the firmware is
            // called outside it, so the firmware call does not hold the lock.
            registration.Heartbeat.Dispose();
            LocalInternal.ShutdownPresence(applicationName, registration.Details.deviceId, registration.Details.SessionNumber);
        }

        private void SendHeartbeat(string applicationName, RegistrationDetails details)
        {
            try
            {
                // Runs on a thread pool thread once per period, and only
                // AgentPresenceManageabilityException is caught here.
                LocalInternal.SendHeartbeat(details.SessionNumber, applicationName, details.deviceId);
            }
            catch (AgentPresenceManageabilityException)
            {
                // A missed heartbeat lets the firmware's watchdog expire, which is what it reports.
            }
        }

        public void Dispose()
        {
            lock (registrations)
            {
                foreach (Registration registration in registrations.Values)
                    registration.Heartbeat.Dispose();
                registrations.Clear();
            }
            // The local interface is disposed only if LocalInternal ever created it.
            if (local != null)
                local.Dispose();
        }
    }
}
