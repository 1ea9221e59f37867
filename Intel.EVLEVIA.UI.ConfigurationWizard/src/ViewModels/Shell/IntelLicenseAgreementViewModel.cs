/*
 * The licence agreement the wizard shows before it starts: the agreement's text and the user's
 * acceptance, which closes the dialog with a true result; declining closes it without.
 */
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels.Shell
{
    public class IntelLicenseAgreementViewModel : ConfigurationWizardViewModelBase
    {
        private bool _isAccepted;

        public string LicenseAgreement
        {
            get { return LocalizedMessages.GetMessage(MessagesId.EulaDefaultText); }
        }

        public bool IsAccepted
        {
            get { return _isAccepted; }
            set
            {
                _isAccepted = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Enabled once the user ticks the acceptance.
        /// </summary>
        public ICommand AcceptCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    EvleviaLogger.Instance.Info("The license agreement was accepted");
                    window.DialogResult = true;
                }, window => IsAccepted);
            }
        }
    }
}
