using System;
using System.Management;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.BackupRecover.WmiEvent
{
    // EVLEVIA_PartitioningEvent - is the name of the WMI class used by event consumers to register
    // to receive events.
    [Export(typeof(IWmiProvider))]
    public class MessageEventWmi : WmiProviderBase
    {
        public override string Name
        {
            get
            {
                // Returned as the provider name under the IWmiProvider export.
                return "PartitioningEvent";
            }
        }

        // Empty constructor is required for installation of WMI provider.
    }

    /// <summary>
    /// Marking the class as an event lets Instrumentation.Fire publish each instance to WMI
    /// subscribers rather than store it.
    /// </summary>
    [InstrumentationClass(InstrumentationType.Event)]
    public class EVLEVIA_PartitioningEvent
    {
        public double Progress { get; set; }

        // The constructor for a managed object can be used to initialize managed
        // object properties.
        private EVLEVIA_PartitioningEvent(double progress)
        {
            Progress = progress;
        }

        // For each event class, define a method that uses the static
        // Fire method of the Instrumentation class to fire the event.
        public static void Fire(double progress)
        {
            EVLEVIA_PartitioningEvent e;
            e = new EVLEVIA_PartitioningEvent(progress);
            // Each call publishes one event carrying the given progress value; nothing is kept
            // after firing.
            Instrumentation.Fire(e);
        }

        // The empty constructor for an event class is generally not
        // required because events are not saved or loaded as instances.
    }
}
