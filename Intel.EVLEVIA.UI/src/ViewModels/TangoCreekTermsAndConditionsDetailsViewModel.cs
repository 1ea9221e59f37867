/*
 * Handles accepting the agreement dialog and can start a software update check. The accept command
 * takes the dialog window as its parameter. If the user chose to be notified, it starts
 * CheckForUpdates on a separate thread, then closes the window with a true dialog result. Two
 * complementary boolean properties share one field so the view can bind them like a pair of radio
 * buttons. Failures to start the check or to close the window are logged and do not stop each
 * other.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using Common.UI;
    using ServiceManager.Common;
    using Utils;

    /// <summary>
    /// TangoCreekTermsAndConditions Details model implementation
    /// </summary>
    class TangoCreekTermsAndConditionsDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Defaults to true, so the update check runs unless the user picks the opposite option.
        /// </summary>
        bool _notifyOnSoftwareUpdate;

        /// <summary>
        /// Constructor
        /// </summary>
        public TangoCreekTermsAndConditionsDetailsViewModel()
        {
            _notifyOnSoftwareUpdate = true;
        }

        /// <summary>
        /// AcceptanceCommand
        /// </summary>
        public ICommand AcceptanceCommand
        {
            get
            {
                return new RelayCommand<Window>(
                    param =>
                        {
                            // fire and forget, SWUpdate notification is not so critical
                            try
                            {
                                // The check runs on its own thread so closing the dialog does not
                                // wait for it; a new Thread is a foreground thread and keeps
                                // running after the dialog is gone.
                                if (NotifyOnSoftwreUpdate)
                                {
                                    var worker = new Thread(CheckForUpdates)
                                                     {
                                                         Name = "CheckForUpdatesThread"
                                                     };
                                    worker.Start();    
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure to start the thread is logged, and the dialog is still
                                // closed by the next block.
                                EvleviaLogger.Instance.Error(ex, SupportInfo.CheckForSWUpdateFails);
                            }

                            // set as accepted
                            try
                            {
                                // With no window passed in, nothing is closed and the agreement is
                                // not marked as accepted.
                                if (param != null)
                                {
                                        param.DialogResult = true;
                                        param.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                EvleviaLogger.Instance.Error(ex);
                            }
                        });
            }
        }

        /// <summary>
        /// NotifyOnSoftwreUpdate
        /// </summary>
        public bool NotifyOnSoftwreUpdate
        {
            get { return _notifyOnSoftwareUpdate; }
            set
            {
                // Only true is acted on; assigning false leaves the field unchanged, because the
                // paired DoNotNotifyOnSoftwreUpdate property is what clears it.
                if (value)
                {
                    _notifyOnSoftwareUpdate = true;
                }
                // Both names are raised so the two bound options always show opposite states.
                NotifyPropertyChanged("NotifyOnSoftwreUpdate");
                NotifyPropertyChanged("DoNotNotifyOnSoftwreUpdate");
            }
        }

        /// <summary>
        /// DoNotNotifyOnSoftwreUpdate
        /// </summary>
        public bool DoNotNotifyOnSoftwreUpdate
        {
            get { return !_notifyOnSoftwareUpdate; }
            set
            {
                // A true value here clears the shared field, which turns NotifyOnSoftwreUpdate
                // off; false is ignored.
                if (value)
                {
                    _notifyOnSoftwareUpdate = false;
                }
                NotifyPropertyChanged("NotifyOnSoftwreUpdate");
                NotifyPropertyChanged("DoNotNotifyOnSoftwreUpdate");
            }
        }


        /// <summary>
        /// TangoCreekAgreement
        /// </summary>
        public string TangoCreekAgreement
        {
            get { return LocalizedMessages.GetMessage(MessagesId.TangoCreek_Agreement); }
        }

        /// <summary>
        /// CancelButtonText
        /// </summary>
        public string CancelButtonText
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotNow); }
        }

        /// <summary>
        /// CheckForUpdates
        /// </summary>
        void CheckForUpdates()
        {
            // Runs on the worker thread, so every exception is caught and logged here; an
            // unhandled exception on that thread would end the process.
            try
            {
                var serviceManager = new ServiceManager();
                serviceManager.CheckForAvailableUpdate();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.CheckForSWUpdateFails);
            }
        }

    }
}
