/*
 * Registers, heartbeats and shuts down agents through a local watchdog SOAP service proxy, and
 * wraps every failure in an AgentPresenceManageabilityException that names the connection address
 * as its origin. The constructor builds and initializes the proxy before any call can use it.
 * StartPresence returns a session number, heartbeat time and device id. Callers pass the session
 * number and device id back to SendHeartbeat and ShutdownPresence. Dispose releases the proxy
 * once.
 */
using System;
using System.Text;
using System.Threading;
using HLAPI.AgentPresence;
using HLAPI.Implementation.EOI_Implementation;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.Utils;
using Intel.Manageability;
using Intel.Manageability.ErrorCodes;
using HLAPI.General;

namespace HLAPI.Implementation.EOI_Implementation
{
    /// <summary>
    /// This class is responsible for interacting with Agent Watchdog local service
    /// </summary>
    internal class EOIAgentPresenceLocal : SharedFunctions, IAgentPresenceLocalInternal, IDisposable
    {
        /// <summary>
        /// Number of retries to do when sending the heatbeat
        /// </summary>
        private const int RetryTimes = 3;
        #region private members
        /// <summary>
        /// Created in the constructor, shared by all three watchdog calls, and disposed only
        /// through Dispose(true).
        /// </summary>
        private AgentWatchdogLocalInterface.AgentWatchdogLocalService agentLocalService;
        /// <summary>
        /// Address of the WsMan connection, passed as the origin argument of every exception this
        /// class throws.
        /// </summary>
        private string machineOrigin;
        #endregion

        #region ctor
        //Constructor
        public EOIAgentPresenceLocal(AMTInstanceManager context)
        {
            agentLocalService =  new AgentWatchdogLocalInterface.AgentWatchdogLocalService();
            // The proxy is prepared from context.ConnectionInfoEX here, so every later watchdog
            // call depends on this step having run.
            SOAPConnection.SOAPServiceInit(agentLocalService, context.ConnectionInfoEX);
            machineOrigin = context.WsManConnection.Address;
        }
        #endregion
        #region IAgentPresenceInternal
        /// <summary>
        /// This function regsiters an agent with a given name
        /// </summary>
        /// <param name="applicationName">The agent's name</param>
        /// <returns>Registration details of the new registered agent</returns>
        public RegistrationDetails StartPresence(string applicationName)
        {
            // These bytes are sent to the register call and are later decoded into the returned
            // deviceId.
            byte[] name = ConvertApplicationNameToByteArray(applicationName);
            RegistrationDetails result = new RegistrationDetails();
            uint sessionNumber;
            ushort heartbeatTime;
            try
            {
                // Session number and heartbeat time come back only through the out parameters;
                // they are copied into the result after the try block succeeds.
                uint ret = agentLocalService.AgentWatchdogRegister(name, null, out sessionNumber, out heartbeatTime);
                if (ret != (uint)PT_STATUS.PT_STATUS_SUCCESS)
                {
                    // Only PT_STATUS_APPLICATION_DOES_NOT_EXIST maps to AgentDoesNotExist; every
                    // other non-success status maps to GeneralError.
                    if (ret == (uint)PT_STATUS.PT_STATUS_APPLICATION_DOES_NOT_EXIST)
                    {
                        throw new AgentPresenceManageabilityException("PT_STATUS = " + (PT_STATUS)ret, "StartPresence", machineOrigin, AgentPresenceFailure.AgentDoesNotExist, string.Empty);
                    }
                    else
                    {
                        throw new AgentPresenceManageabilityException("PT_STATUS = " + (PT_STATUS)ret, "StartPresence", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty);
                    }
                }                
            }
            catch (AgentPresenceManageabilityException exp)
            {
                // Catches the status exceptions thrown just above and rewraps them with the agent
                // name, keeping their Failure value; any other exception from the call becomes
                // GeneralError below.
                throw new AgentPresenceManageabilityException("Cannot register an agent with name: " + applicationName, "StartPresence", machineOrigin, exp.Failure, string.Empty, exp);
            }
            catch (Exception exp)
            {
                throw new AgentPresenceManageabilityException("Cannot register an agent with name: " + applicationName, "StartPresence", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, exp);
            }

            result.HeartbeatTime = heartbeatTime;
            result.SessionNumber = sessionNumber;
            // deviceId is the UTF-8 decoding of the registered name bytes; ShutdownPresence and
            // SendHeartbeat encode it back with UTF-8 before calling the service.
            result.deviceId = Encoding.UTF8.GetString(name);
            return result;
        }

        /// <summary>
        /// This function unregisters an agent with a given name
        /// </summary>
        /// <param name="applicationName">The agent's name</param>
        public void ShutdownPresence(string applicationName, string deviceId, uint sessionNumber)
        {
            try
            {
                uint ret = agentLocalService.AgentWatchdogShutdown(Encoding.UTF8.GetBytes(deviceId), sessionNumber, null);
                if (ret != (uint)PT_STATUS.PT_STATUS_SUCCESS)
                {
                    // The raw status is stored in the exception so the wrapper below can copy it
                    // through exp.PT_STATUS.
                    throw new AgentPresenceManageabilityException("PT_STATUS = " + (PT_STATUS)ret, "ShutdownPresence", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, ret);
                }
            }
            catch (AgentPresenceManageabilityException exp)
            {
                throw new AgentPresenceManageabilityException("Failed to shut down agent that is named: " + applicationName + ", this agent is not registered.",
                "ShutdownPresence", machineOrigin, exp.Failure, exp.Tip, exp.PT_STATUS, exp);
            }
            catch (Exception exp)
            {
                throw new AgentPresenceManageabilityException("Failed to shut down agent that is named: " + applicationName + ", this agent is not registered.",
                "ShutdownPresence", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, exp);
            }
        }

        /// <summary>
        /// This function sends a heartbeat for a given agent
        /// </summary>
        /// <param name="sessionNumber">A unique identifier for a session received after a successful registration</param>
        /// <param name="applicationName">The agent's name</param>
        /// <returns>whether a heartbeat has been sent</returns>
        public bool SendHeartbeat(uint sessionNumber, string applicationName, string deviceId)
        {
            bool heartBeatSent = false;
            // Makes up to RetryTimes (3) attempts and stops as soon as one succeeds. For example,
            // failure, failure, success sleeps twice for 1000 ms and then exits the loop.
            for (int tries = 1; tries <= RetryTimes && !heartBeatSent; tries++)
            {
                try
                {
                    uint ret = agentLocalService.AgentWatchdogHeartbeat(Encoding.UTF8.GetBytes(deviceId), sessionNumber, null);
                    if (ret == (uint)PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        heartBeatSent = true;
                    }
                    else
                    {
                        // Example: three failing statuses sleep after try 1 and try 2 (about 2
                        // seconds in total), then throw on try 3.
                        if (tries < RetryTimes)//if this is not the last try
                        {
                            Thread.Sleep(1000);
                        }
                        else//if in the last try failed again, throw exception
                        {
                            throw new AgentPresenceManageabilityException("PT_STATUS = " + (PT_STATUS)ret, "SendHeartbeat", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, ret);
                        }
                    }
                }
                catch (AgentPresenceManageabilityException exp)
                {
                    // Also catches the exception thrown on the last try above and rethrows it at
                    // once, ending the loop with the status and Failure preserved.
                    throw new AgentPresenceManageabilityException("Failed to send a heartbeat, " + exp.Message,
                    "SendHeartbeat", machineOrigin, exp.Failure, exp.Tip, exp.PT_STATUS, exp);
                }
                catch (Exception exp)
                {
                    // Exceptions other than status failures, such as those raised by the service
                    // call itself, are retried on the same schedule; only the third one is wrapped
                    // as GeneralError.
                    if (tries < RetryTimes)//if this is not the last try
                    {
                        Thread.Sleep(1000);
                    }
                    else//if in the last try failed again, throw exception
                    {
                        throw new AgentPresenceManageabilityException("Failed to send a heartbeat, " + exp.Message, 
                        "SendHeartbeat", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, exp);
                    }
                }
            }
            // Each failed last attempt throws, so the loop only ends normally after a success, and
            // the method never returns false.
            return true;//if reached here, heartBeatSent is true
        }
        #endregion

        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (_disposed)
            {
                return;
            }

            // The proxy is released only on the explicit Dispose path, where disposing is true.
            if (disposing)
            {
                this.agentLocalService.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the proxy, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
