/*
 * Implements the power realm over WS-Management. GetSystemPowerState reads
 * CIM_AssociatedPowerManagementService and maps its numeric power state through a fixed table.
 * ApplyPowerTransition invokes RequestPowerStateChange on the power management service, passing
 * the transition's numeric value and a reference to the managed computer system. When that call
 * returns a status other than success or internal error, the current state is read again and
 * checked against PowerCommonImpl's allowed transitions. That check uses the major and minor
 * version captured by the constructor and decides between a not-allowed message and a generic
 * failure.
 */
namespace Intel.Manageability.CimFrameworkSPIImpl
{
    using System;

    using Intel.Management.Wsman;
    using Intel.Manageability;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.ErrorCodes;
    using Intel.Manageability.Impl;
    using Intel.Manageability.InternalSPI.Realms;
    using Intel.Manageability.Cim.Typed;
    using Intel.Manageability.Cim;
    using Intel.Manageability.Cim.Untyped;
    using Intel.Manageability.Cim.Untyped.CimObject;
    using Intel.Manageability.Power;
    using HLAPI.Implementation;

    internal class CimPowerImpl : CimFrameworkBase, IPowerRealm
    {
        private const string RESOURCE_URI_PREFIX_CIM = "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/";

        #region // private arrangements
        /// <summary>
        /// Message thrown when a failed transition is not in the allowed list for the state just
        /// read.
        /// </summary>
        private static string EX_POWER_ERROR = "Requested operation is not allowed in AMT system's current state.";
        private static string CIM_COMPUTER_SYSTEM = "CIM_ComputerSystem";
        private static string POWER_MANAGEMENT_NAMESPACE = RESOURCE_URI_PREFIX_CIM + "CIM_PowerManagementService";

        /// <summary>
        /// Indexed by the service's numeric PowerState: 0 gives Unknown, 2 and 3 give On, 4 gives
        /// S3, 7 gives Hibernate, 8 gives Off, and the other indexes up to 11 give Unexpected. A
        /// value past 11 makes the indexing throw, which GetSystemPowerState wraps in
        /// ManageabilityException.
        /// </summary>
        private static PowerState[] table = {
                                                PowerState.Unknown,
                                                PowerState.Unexpected,
                                                PowerState.On,
                                                PowerState.On,
                                                PowerState.S3,
                                                PowerState.Unexpected,
                                                PowerState.Unexpected,
                                                PowerState.Hibernate,
                                                PowerState.Off,
                                                PowerState.Unexpected,
                                                PowerState.Unexpected,
                                                PowerState.Unexpected
                                            };
        #endregion

        #region //Members

        /// <summary>
        /// Set once in the constructor and joined as major.minor for the version check in
        /// PowerCommonImpl; for example, 5 and 1 give 5.1.
        /// </summary>
        private int majorVersion;
        private int minorVersion;

        #endregion

        #region IPowerRealm Members
        /// <summary>
        /// Returns allowed transition requests for a given current system state. 
        /// </summary>
        /// <param name="currentState">Current power state.</param>
        /// <param name="transitions">Allowed transitions.</param>
        public void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions)
        {
            // With major 4 and minor 0 the text is 4.0, so from S3 only PowerUp and PowerCycle are
            // returned.
            PowerCommonImpl.AllowedTransitions(currentState, out transitions,
                                               majorVersion.ToString() + "." + minorVersion.ToString());
        }

        /// <summary>Returns the current system state.
        /// </summary>
        /// <param name="state">Current power state.</param>
        public void GetSystemPowerState(out PowerState state)
        {
            try
            {
                // AMT based query.
                CIM_AssociatedPowerManagementService service = new CIM_AssociatedPowerManagementService(Client);

                // Each call is a fresh round trip, and any failure, including a state outside the
                // table, is rewrapped with the host address.
                service.Get();  // Fetch its info.
                state = table[(int)service.PowerState];
            }
            catch (Exception e)
            {
                throw new ManageabilityException("Could not obtain power state for " + Client.Connection.HostUri, e);
            }
        }

        /// <summary>Attempts to do the given power transition.
        /// </summary> <param name="transition">Action to be done or attempted.</param>
        /// <exception cref="ManageabilityException" />
        public void ApplyPowerTransition(PowerTransition transition)
        {
            // ManagedElement is an endpoint reference to the computer system selected by Name
            // ManagedSystem, serialized into the parameters below.
            CimKeys keys = new CimKeys();
            keys.SetOrAddKey("Name", "ManagedSystem");

            ReferenceParameters refParam = new ReferenceParameters(RESOURCE_URI_PREFIX_CIM + CIM_COMPUTER_SYSTEM, keys.cimKeys);
            CimReference reference = new CimReference("EndpointReference", RESOURCE_URI_PREFIX_CIM + CIM_COMPUTER_SYSTEM, "http://schemas.xmlsoap.org/ws/2004/08/addressing", refParam);

            // Selector keys naming the power management service instance that receives the method
            // call.
            CimKeys key = new CimKeys();
            key.cimKeys.Add(new Key("CreationClassName", "CIM_PowerManagementService"));
            key.cimKeys.Add(new Key("Name", "Intel(r) AMT Power Management Service"));
            key.cimKeys.Add(new Key("SystemCreationClassName", "CIM_ComputerSystem"));
            key.cimKeys.Add(new Key("SystemName", "Intel(r) AMT"));


            CimObject target = new CimObject("CIM_PowerManagementService", POWER_MANAGEMENT_NAMESPACE, Client);
            CimParams parameters = new CimParams(POWER_MANAGEMENT_NAMESPACE);
            // PowerState carries the numeric value of the transition enum, so changing those enum
            // numbers changes what is requested.
            parameters.SetOrAddField("PowerState", ((ushort)transition).ToString());
            parameters.SetOrAddField("ManagedElement", reference.Serialize(false));

            CimParams result;
            PT_STATUS cim_status;
            try
            {
                // Transport or invoke errors are wrapped here; a returned status is handled below.
                cim_status = (PT_STATUS)target.Invoke("RequestPowerStateChange", key, parameters, out result);
            }
            catch (Exception e)
            {
                throw new ManageabilityException(String.Format("Fail to perform power transition: {0}.", transition), e);
            }

            // Internal error is reported directly with its status. Any other non-success status
            // triggers IsCommandAllowed, which reads the power state again, so a failure there
            // surfaces as its own ManageabilityException instead.
            if (cim_status != PT_STATUS.PT_STATUS_SUCCESS)
            {
                if (cim_status == PT_STATUS.PT_STATUS_INTERNAL_ERROR)
                {
                    throw new ManageabilityException(String.Format("Fail to perform power transition: {0}. RequestPowerStateChange returned {1}",
                        transition, StatusCodes.ToString(cim_status)));
                }
                //The cim_status is not PT_STATUS_SUCCESS nor PT_STATUS_INTERNAL_ERROR, then check whether it is beected by the constraint of AMT 5.0  
                //this check is based on the GetSystemPowerState();
                if (!IsCommandAllowed(transition))
                {
                    throw new ManageabilityException(EX_POWER_ERROR);
                }
                throw new ManageabilityException(String.Format("Fail to perform power transition: {0}. RequestPowerStateChange returned {1} ",
                    transition, StatusCodes.ToString(cim_status)));

            }
        }

        #endregion

        #region //Object lifetime.

        /// <summary>Constructor.
        /// </summary>
        /// <param name="context">AMTInstanceManager.</param>
        internal CimPowerImpl(AMTInstanceManager context)
        {
            // Client and the version numbers are fixed here, and every other method relies on
            // them.
            Client = context.WsManClient;
            majorVersion = context.MajorVersion;
            minorVersion = context.MinorVersion;
        }
        #endregion
        /// <summary>Is the power command applicable
        /// </summary> <param name="action">The power action will be done.</param>
        private bool IsCommandAllowed(PowerTransition action)
        {
            // Returns true only when the transition appears in the list allowed for the state just
            // read; a null list, as for Unknown or Unexpected, gives false.
            PowerTransition[] transitions;
            PowerState state;
            GetSystemPowerState(out state);
            AllowedTransitions(state, out transitions);
            // AMT failed or the transitions are not allowed.
            if (transitions == null)
            {
                return false;
            }
            //If PowerTransition is allowed, return true else return false
            foreach (PowerTransition item in transitions)
            {
                if (item == action)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
