/*
 * Registers the service and GUI event log sources, and the dashboard source when the platform is
 * CloverTrail, all under the one log name from NonLocalizedMessagesId.EventLogLogName. The
 * constructor builds one EventLogInstaller per source and adds each as a child installer. Install
 * then deletes any existing registration of those sources and makes sure the log's registry key
 * exists. Only after that does it let the base installer run the children.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using Microsoft.Win32;

namespace Intel.EVLEVIA.Utils
{
	/// <summary>
	/// RunInstaller(true) lets the installation tools find and run this installer.
	/// </summary>
	[RunInstaller(true)]
	public class LoggerInstaller : Installer
	{
        private readonly EventLogInstaller _guiEventLogInstaller;
        private readonly EventLogInstaller _serviceEventLogInstaller;
        /// <summary>
        /// Stays null on every platform except CloverTrail, and every use of it is guarded by the
        /// same platform check.
        /// </summary>
        private readonly EventLogInstaller _dashboardEventLogInstaller;

		/// <summary>
		/// CTOR.
		/// </summary>
		public LoggerInstaller()
		{
			// The source and log names come from the en-US resources, so they are the same
			// whatever the machine's UI language is.
			_serviceEventLogInstaller = new EventLogInstaller
			{
				CategoryCount = 0,
				CategoryResourceFile = null,
                Log = LocalizedMessages.GetMessage(NonLocalizedMessagesId.EventLogLogName),
				MessageResourceFile = null,
				ParameterResourceFile = null,
                Source = LocalizedMessages.GetMessage(NonLocalizedMessagesId.ServiceEventLogName),
			};
            _guiEventLogInstaller = new EventLogInstaller()
            {
                CategoryCount = 0,
                CategoryResourceFile = null,
                Log = LocalizedMessages.GetMessage(NonLocalizedMessagesId.EventLogLogName), 
                MessageResourceFile = null,
                ParameterResourceFile = null,
                Source = LocalizedMessages.GetMessage(NonLocalizedMessagesId.GuiEventLogName),
            };
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.CloverTrail)
		    {
                _dashboardEventLogInstaller = new EventLogInstaller
                {
                    CategoryCount = 0,
                    CategoryResourceFile = null,
                    Log = LocalizedMessages.GetMessage(NonLocalizedMessagesId.EventLogLogName),
                    MessageResourceFile = null,
                    ParameterResourceFile = null,
                    Source = LocalizedMessages.GetMessage(NonLocalizedMessagesId.DashboardEventLogName),
                };
            }
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.CloverTrail)
            {
                // The base Install runs the child installers in this array order.
                Installers.AddRange(new Installer[] { _serviceEventLogInstaller, _guiEventLogInstaller, _dashboardEventLogInstaller });
            }
            else
            {
                Installers.AddRange(new Installer[] {_serviceEventLogInstaller, _guiEventLogInstaller});
            }
		}

		public override void Install(IDictionary stateSaver)
		{
            // Deleting sources that already exist lets the child installers register them afresh
            // under the configured log, whatever log they were tied to before.
            RemoveSource(_serviceEventLogInstaller.Source);
            RemoveSource(_guiEventLogInstaller.Source);
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.CloverTrail)
            {
                RemoveSource(_dashboardEventLogInstaller.Source);
            }
            // CreateSubKey opens the key when it already exists, so this step does not fail on a
            // repeat install. It runs before base.Install adds the sources.
            using (Registry.LocalMachine.CreateSubKey(string.Format("SYSTEM\\CurrentControlSet\\services\\eventlog\\{0}", LocalizedMessages.GetMessage(NonLocalizedMessagesId.EventLogLogName)))) { }
			base.Install(stateSaver);
		}


		private static void RemoveSource(string source)
		{
			if (EventLog.SourceExists(source))
			{
				Console.WriteLine("Removing source '" + source + "'...");
				EventLog.DeleteEventSource(source);
			}
		}

	}
}
