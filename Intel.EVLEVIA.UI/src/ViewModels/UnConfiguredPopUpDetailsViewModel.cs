/*
 * Supplies the text and actions for the popup shown when setup is incomplete. The configure
 * command closes the given window with a true result. The never-remind choice is saved at once to
 * shared all-users GUI data.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Common;
    using Common.UI;
    using Utils;

    /// <summary>
    /// Details view model for the unconfigured popup.
    /// </summary>
    class UnConfiguredPopUpDetailsViewModel : ViewModelBase
    {
        public string NeverRemindMeMessage
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NeverRemindMe); }
        }

        public string EvleviaNotConfiguredMessage
        {
            get
            {
                // The localized message is a format string whose first placeholder receives the
                // product name.
                return string.Format(LocalizedMessages.GetMessage(MessagesId.EvleviaIsNotConfigured), ProductName);
            }
        }

        public string Configure
        {
            get { return LocalizedMessages.GetMessage(MessagesId.Configure_Now); }
        }

        public string NotNow
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotNow); }
        }

        public ICommand ConfigureCommand
        {
            // A null window makes the command do nothing; otherwise the window closes with
            // DialogResult true.
            get { return new RelayCommand<Window>(param =>{ if (param != null) {param.DialogResult = true; param.Close();} }); }
        }

        private bool _neverRemindMe;
        public bool NeverRemindMe
        {
            get { return _neverRemindMe; }
            set
            {
                // The field is set before saving, so the checkbox keeps the user's choice even
                // when saving fails.
                _neverRemindMe = value;
                try
                {
                    // Every change is written and saved immediately; a failed save is only logged.
                    AllUsersGuiData.Instance.NeverRemindEvleviaUnconfigured = _neverRemindMe;
                    AllUsersGuiData.Instance.Save();
                }
                catch (Exception ex)
                {
                    // warning only
                    EvleviaLogger.Instance.Error(ex);
                }
            }
        }
    }
}
