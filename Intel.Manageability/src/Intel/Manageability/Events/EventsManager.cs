/*
 * Gathers an AMT instance's event features behind one object. The WS-Management events, PET events
 * and event log objects are each created on first access and then reused. Subscribe and
 * UnSubscribe send each part of a GeneralSubscription to the matching manager. EnableCILA sets the
 * state of the user initiated connection service directly over WS-Management.
 */
using System;
using HLAPI.Events.WSEvents;
using Intel.Management.Wsman;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Events of an AMT instance: WS-Management and PET subscriptions, the event log and the
    /// fast call for help setting.
    /// </summary>
    internal class EventsManager : BaseImpl, IEvents, IDisposable
    {
        private const string USER_INITIATED_SQL = "SELECT * FROM AMT_UserInitiatedConnectionService WHERE Name='Intel(r) AMT User Initiated Connection Service'";

        /// <summary>
        /// Null until the matching property is first read.
        /// </summary>
        private WSEventsManager wsEvents;
        private PETEventManager petEvents;
        private EventLogWSMAN log;

        public EventsManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
        }

        public IWSEvents WSEvents
        {
            get { return wsEvents ?? (wsEvents = new WSEventsManager(AMTInstance)); }
        }

        public IPETEvents PETEvents
        {
            get { return petEvents ?? (petEvents = new PETEventManager(AMTInstance)); }
        }

        public IEventLog Log
        {
            get { return log ?? (log = new EventLogWSMAN(AMTInstance)); }
        }

        /// <summary>
        /// Either part may be null and is then skipped; the WS-Management part goes first, so if it
        /// throws, the PET part is not attempted.
        /// </summary>
        public void Subscribe(GeneralSubscription subscription)
        {
            if (subscription.WSSubscription != null)
                WSEvents.Subscribe(subscription.WSSubscription);
            if (subscription.PETSubscription != null)
                PETEvents.Subscribe(subscription.PETSubscription);
        }

        public void UnSubscribe(GeneralSubscription subscription)
        {
            if (subscription.WSSubscription != null)
                WSEvents.UnSubscribe(subscription.WSSubscription);
            if (subscription.PETSubscription != null)
                PETEvents.UnSubscribe(subscription.PETSubscription);
        }

        public void UnSubscribeAll()
        {
            // If clearing the WS-Management subscriptions throws, the PET subscriptions are left
            // in place.
            WSEvents.UnSubscribeAll();
            PETEvents.UnSubscribeAll();
        }

        /// <summary>
        /// Sets which interfaces may open a user initiated connection.
        /// </summary>
        public void EnableCILA(FastCallForHelp flag)
        {
            try
            {
                IManagedReference service = AMTInstance.WsManConnection.NewReference(USER_INITIATED_SQL);
                IManagedInstance input = service.CreateMethodInput("RequestStateChange");
                // The enum's numeric value is sent as the requested state.
                input.SetProperty("RequestedState", ((ushort)flag).ToString());
                IManagedInstance output = service.InvokeMethod(input);
                // The return value is compared as text, so only the exact string "0" counts as
                // success.
                if (output.GetProperty("ReturnValue").ToString() != "0")
                    throw new EventsManageabilityException("RequestStateChange returned " + output.GetProperty("ReturnValue"), "EnableCILA", MachineAddress, EventsFailures.GeneralError, string.Empty);
            }
            catch (EventsManageabilityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new EventsManageabilityException("Failed to set fast call for help: " + e.Message, "EnableCILA", MachineAddress, EventsFailures.GeneralError, string.Empty, e);
            }
        }

        public void Dispose()
        {
            // Only the PET manager is disposed, and only when it was created.
            if (petEvents != null)
                petEvents.Dispose();
        }
    }
}
