using System;
using System.Collections;
using System.ComponentModel;
using System.Management;
using System.Management.Instrumentation;

using Intel.EVLEVIA.Common.Contracts;
using System.ComponentModel.Composition;

// The WMI Instrumentation installer class. This class must have the
// RunInstaller attribute attached that is set to true, and it must
// derive from the DefaultManagementProjectInstaller class.

namespace Intel.EVLEVIA.BackupRecover.WmiEvent
{
    [RunInstaller(true)]
    public class WmiInstrumentationInstaller : DefaultManagementProjectInstaller
    {
        public override void Uninstall(IDictionary savedState)
        {
            // delete the classes we installed.
            try
            {
                // The path names the root\SynoLor namespace and the event class registered for
                // EVLEVIA_PartitioningEvent; it must match that class name or the delete misses it.
                ManagementClass mc1 = new ManagementClass("root\\SynoLor:EVLEVIA_PartitioningEvent");
                mc1.Delete();
            }
            catch (Exception e)
            {
                // Errors are only written to the console, so uninstall continues even if the class
                // is already gone.
                System.Console.WriteLine(e.ToString());
            }
            // call the base to finish the remaining uninstall work.
            try
            {
                // Runs in its own try so a failed class delete above still lets the base installer
                // finish its uninstall work.
                base.Uninstall(savedState);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }
    }

}
