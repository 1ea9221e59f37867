/*
 * On uninstall, deletes the EVLEVIA_MessageEvent WMI class from its namespace, then lets the base
 * installer undo its own registration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Management;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.ServiceManager.MessageEvent
{
    [RunInstaller(true)]
    public class WmiInstrumentationInstaller : DefaultManagementProjectInstaller
    {
        /// <summary>
        /// Uninstalls WMI class
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            // Each step has its own try block, so a failed class delete is printed to the console
            // and the base uninstall still runs.
            try 
            {
                var cls = new ManagementClass("root\\SynoLor:EVLEVIA_MessageEvent");
                cls.Delete();
            }
            catch(Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            try 
            {
                // Errors from the base uninstall are also only printed, so neither step passes an
                // exception to the caller.
                base.Uninstall(savedState);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.ToString());
            }

        }
    }
}
