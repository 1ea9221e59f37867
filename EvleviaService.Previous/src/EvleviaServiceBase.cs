// <summary>
// Defines the <see cref="EvleviaServiceBase" />
// </summary>
namespace EvleviaService
{
    using System.ComponentModel;
    using System.ServiceProcess;

    /// <summary>
    /// Defines the <see cref="EvleviaServiceBase" />
    /// </summary>
    public class EvleviaServiceBase : ServiceBase
    {
        /// <summary>
        /// Defines the _serviceControl
        /// </summary>
        private readonly ServiceControl _serviceControl;

        /// <summary>
        /// Defines the components
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="EvleviaServiceBase"/> class.
        /// </summary>
        public EvleviaServiceBase()
        {
            this.InitializeComponent();
            // One ServiceControl is created per instance and shared by OnStart and OnStop, so the
            // hosts and plug-ins that Stop closes are the ones Start opened.
            this._serviceControl = new ServiceControl();
        }

        /// <summary>
        /// The OnStart
        /// </summary>
        /// <param name="args">The args<see cref="string[]"/></param>
        protected override void OnStart(string[] args)
        {
            // args are the start parameters passed by the service control manager;
            // Program.SetupForTesting turns them into the flag.
            _serviceControl.Start(Program.SetupForTesting(args));
        }

        /// <summary>
        /// The OnStop
        /// </summary>
        protected override void OnStop()
        {
            // Stops the plug-ins first, then closes the web hosts and the event socket.
            _serviceControl.Stop();
        }

        /// <summary>
        /// The OnPowerEvent
        /// </summary>
        /// <param name="powerStatus">The powerStatus<see cref="PowerBroadcastStatus"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // Whatever ServiceControl.PowerEvent returns is passed back to ServiceBase as the
            // answer to the power broadcast.
            return _serviceControl.PowerEvent(powerStatus);
        }

        /// <summary>
        /// The OnShutdown
        /// </summary>
        protected override void OnShutdown()
        {
            // System shutdown calls ServiceControl.Shutdown, which only writes a log line; it does
            // not call Stop.
            _serviceControl.Shutdown();
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                // _serviceControl is disposed only inside this check, so only when disposing is
                // true and components has been created by InitializeComponent.
                _serviceControl.Dispose();
            }

            // Base disposal runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "EvleviaServiceBase";
        }
    }
}
