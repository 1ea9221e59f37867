/*
 * Backs the dialog shown to a user without an identity, offering three choices. Unblock takes no
 * action itself: it raises WindowsHandler with UnblockWindow and leaves the response to the
 * subscriber. Create-an-ID launches the dashboard and then closes the window passed as the command
 * parameter, while Cancel only closes that window. CreateAnIdVisible queries the manager state on
 * every read.
 */
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    ///     Defines the <see cref="UsbUnblockRequesterMainNoIdViewModel" /> Class
    /// </summary>
    internal class UsbUnblockRequesterMainNoIdViewModel : ViewModelBase
    {
        #region EventHandlers

        /// <summary>
        /// Subscribers learn which window action the user chose; the view model holds no window
        /// reference for the unblock path.
        /// </summary>
        internal event ViewEventHandler WindowsHandler;
                   
		#endregion EventHandlers

		#region Constructor

		public UsbUnblockRequesterMainNoIdViewModel()
        {
            Init();
        }

        #endregion Constructor

        #region Private

        private void Init()
        {
            // Set through the property so bindings are notified and the dialog starts accepting
            // input.
            WindowEnabled = true;
        }

        private bool _windowEnabled;
        public bool WindowEnabled
        {
            get { return _windowEnabled; }
            set
            {
                _windowEnabled = value;
                // Raises the notification on every set, even when the value is unchanged.
                NotifyPropertyChanged("WindowEnabled");
            }
        }

        private void InvokeWindowEvent(WindowCommand windowsCommand)
        {
            // With no subscriber, the unblock request is silently dropped.
            if (WindowsHandler != null)
            {
                WindowsHandler(windowsCommand);
            }
        }      

        #endregion Private
        #region Public

        public bool CreateAnIdVisible
        {
            get
            {
                // Recomputed on each read with no change notification, so a binding keeps the
                // value it read. The button shows for any state other than the four listed.
                EvleviaCcfManagerCheck.ManagerState ret = EvleviaCcfManagerCheck.CheckUsbUnblockConditions();
                return ret != EvleviaCcfManagerCheck.ManagerState.Managed &&
                       ret != EvleviaCcfManagerCheck.ManagerState.NotManaged &&
                       ret != EvleviaCcfManagerCheck.ManagerState.ManagedLocally &&
                       ret != EvleviaCcfManagerCheck.ManagerState.ManagedRemotely;
            }
        }

        public ICommand UnblockCommand
        {
            get
            {
                return new RelayCommand(param => InvokeWindowEvent(WindowCommand.UnblockWindow));
            }
        }

        public ICommand CreateAnIdCommand
        {
            get
            {
                // The bound window arrives as the parameter; a null parameter still launches the
                // dashboard but closes nothing.
                return new RelayCommand<Window>(param =>
                                                    {
                                                        EvleviaCcfCfg.RunCcfDashboard(false);
                                                        if (param != null)
                                                            param.Close();
                                                    });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    // A null parameter makes Cancel do nothing.
                    if (param != null)
                        param.Close();
                });
            }
        }
        #endregion Public
    }
}
