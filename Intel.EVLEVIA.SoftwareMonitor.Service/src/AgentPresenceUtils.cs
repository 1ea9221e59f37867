/*
 * Registers, starts, stops and deletes firmware-manager agents for monitored applications and for
 * the service itself under the fixed name SynoLor. Each operation that reaches the firmware
 * manager first reads IntegrationStateValid and gives up when the integration mode is purged or
 * none. Plain names go through GetHashString with a limit of 16 before any manager call, and the
 * self-monitoring agent is recognised by comparing against that converted name.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    using System.Collections.Generic;
    using System.Linq;

    using Intel.EVLEVIA.ServiceManager.Common.Contracts;
    using SynoLor;
    using Intel.EVLEVIA.Utils;
    using Intel.EVLEVIA.ServiceManager.Common;

    using Agent = SynoLor.Agent;
    using Status = SynoLor.Status;

    class AgentPresenceUtils
    {
        /// <summary>
        /// Supplies both the integration mode checked before each call and the firmware credentials
        /// passed to every manager call.
        /// </summary>
        private readonly IServiceCredentials _credentials;
        /// <summary>
        /// Passed as both timeout arguments of each Agent this class creates.
        /// </summary>
        private readonly ushort _timeout;
        private const string SelfMonitoringApplicationName = "SynoLor";
        private const int MaxAgentNameLength = 16;
        /// <summary>
        /// Shared by all instances and taken from the factory once, when the class is first used.
        /// </summary>
        private static readonly IEvleviaFwManager EvleviaFwManager = EvleviaFwManagerFactory.Instance;

        /// <summary>
        /// Recomputed on each read, so the self-monitoring agent is found and shut down under the
        /// same converted name that StartSelfMonitoring registers it with.
        /// </summary>
        public string SelfMonitoringApplicationNameHashString { get {  return SelfMonitoringApplicationName.GetHashString(MaxAgentNameLength); } }
        public AgentPresenceUtils(IServiceCredentials serviceCredentials, ushort timeout)
        {
            _credentials = serviceCredentials;
            _timeout = timeout;
        }

        /// <summary>
        /// Returns true only when the definition is created or updated and presence then starts. If
        /// starting presence fails, the definition already written is left in place. The
        /// selfmonitoring flag is forwarded unchanged to CreateOrUpdateAgentDefinition.
        /// </summary>
        public bool CreateAndRegisterAndHeratbeatAgentPresence(string name,bool selfmonitoring)
        {

            if (!IntegrationStateValid)
            {
                return false;
            }

            var agent = new Agent(name.GetHashString(MaxAgentNameLength),_timeout,_timeout);

            var status = EvleviaFwManager.CreateOrUpdateAgentDefinition(_credentials.Credentials.FwCredentials, agent, selfmonitoring);
            if (status != Status.Success)
            {
                return false;
            }

            // Pauses one second between a successful definition and starting presence, so every
            // call that gets this far blocks its caller for at least that long.
            System.Threading.Thread.Sleep(1000);

            status = EvleviaFwManager.StartPresence(_credentials.Credentials.FwCredentials, agent.ApplicationName);
            if (status != Status.Success)
            {
                return false;
            }

            return true;
        }

        public void StartSelfMonitoring()
        {
            CreateAndRegisterAndHeratbeatAgentPresence(SelfMonitoringApplicationName, true);
        }
        
        internal bool ShutdownSelfMonitoringService() 
        {
            if (!IntegrationStateValid)
            {
                return false;
            }
            return EvleviaFwManager.ShutdownPresence(_credentials.Credentials.FwCredentials, SelfMonitoringApplicationNameHashString) == Status.Success;

        }

        /// <summary>
        /// Logs a warning on every failing read.
        /// </summary>
        internal bool IntegrationStateValid
        {
            get
            {
                if ((_credentials.IntegrationMode==IntegrationMode.PurgedIntegration)||
                    (_credentials.IntegrationMode==IntegrationMode.NoIntegration))
                {
                    EvleviaLogger.Instance.Warning("invalid integration mode " + _credentials.IntegrationMode);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Removes every agent the manager lists, including the self-monitoring one. It stops at
        /// the first failed delete; agents already deleted stay gone and the rest remain.
        /// </summary>
        internal bool DeleteAllAgents()
        {

            if (!IntegrationStateValid)
            {
                return false;
            }

            List<Agent> agentCollection;
            var status = EvleviaFwManager.GetAllAgents(_credentials.Credentials.FwCredentials, out agentCollection);

            if (status != Status.Success)
            {
                return false;
            }

            foreach (var agent in agentCollection)
            {
                status = EvleviaFwManager.DeleteAgent(_credentials.Credentials.FwCredentials, agent.ApplicationName);
                if (status != Status.Success)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Skips the agent named SelfMonitoringApplicationNameHashString and waits one second after
        /// each successful delete, so removing five agents takes at least five seconds.
        /// </summary>
        internal bool DeleteAgentsForMonitoredApplications()
        {
            if (!IntegrationStateValid)
            {
                return false;
            }

            var agentCollection = new List<Agent>();
            var status = EvleviaFwManager.GetAllAgents(_credentials.Credentials.FwCredentials, out agentCollection);

            if (status != Status.Success)
            {
                return false;
            }

            var monitoredApplications = agentCollection.Where(agent=>agent.ApplicationName!=SelfMonitoringApplicationNameHashString);
            foreach (var agent in monitoredApplications)
            {
                status = EvleviaFwManager.DeleteAgent(_credentials.Credentials.FwCredentials, agent.ApplicationName);
                if (status != Status.Success)
                {
                    return false;
                }

                System.Threading.Thread.Sleep(1000);

            }
            return true;

        }

        /// <summary>
        /// An invalid integration mode yields Status.InvalidParameter without contacting the
        /// manager; otherwise the manager's own status is returned.
        /// </summary>
        internal Status ShutdownPresence(string name)
        {
            if (!IntegrationStateValid)
            {
                return Status.InvalidParameter;
            }

            return EvleviaFwManager.ShutdownPresence(_credentials.Credentials.FwCredentials , name.GetHashString(MaxAgentNameLength));
        }

        internal Status StartPresence(string name)
        {
            if (!IntegrationStateValid)
            {
                return Status.InvalidParameter;
            }

            return EvleviaFwManager.StartPresence(_credentials.Credentials.FwCredentials, name.GetHashString(MaxAgentNameLength));

        }
    }


}
