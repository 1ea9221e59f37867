/*
 * Provides the WMI namespace constant and an installer base whose uninstall step removes WMI
 * classes before it runs the default management uninstall. The classes are found by reflection on
 * ManagementEntityAttribute and deleted from the namespace by name. Each of the two phases catches
 * and prints its own exceptions, so a failed deletion does not stop the base uninstall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using System.Reflection;

namespace Intel.EVLEVIA.Common
{
    public class WmiRoot
    {
        /// <summary>
        /// Joined with ':' and a class name to build WMI class paths, as the uninstall step does.
        /// </summary>
        public const string WmiNamespace = @"root\SynoLor";
    }


    /// <summary>
    /// RunInstaller(true) lets installer tooling such as InstallUtil find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class WmiExtensionInstallerBase : DefaultManagementInstaller
    {
        /// <summary>
        /// Called upon uninstallation, deletes the common data classes.
        /// </summary>
        /// <param name="savedState">The saved state.</param>
        public override void Uninstall(IDictionary savedState)
        {
            // A single try covers the whole loop, so the first deletion that throws skips the
            // classes still left.
            try
            {
                // Iterate through all the WMI entity classes defined in this assembly and delete them.
                var instances = Assembly.GetExecutingAssembly().GetTypes().Select(t => t.GetCustomAttributes(typeof(ManagementEntityAttribute), false)).Where(s => s.Length > 0).ToArray();
                foreach (object[] instance in instances)
                {
                    // Uses the first ManagementEntityAttribute of each type; its Name gives a path
                    // of the form namespace:Name.
                    ManagementEntityAttribute att = instance[0] as ManagementEntityAttribute;
                    ManagementClass wmiClass = new ManagementClass(WmiRoot.WmiNamespace + ":" + att.Name);
                    wmiClass.Delete();
                }
            }
            catch (Exception e)
            {
                // The error is only written to the console, and control moves on to the base
                // uninstall.
                Console.WriteLine(e.ToString());
            }

            try
            {
                // Runs after the class deletions, and its own failures are caught separately, so
                // they are reported but not rethrown.
                base.Uninstall(savedState);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
    }
}
