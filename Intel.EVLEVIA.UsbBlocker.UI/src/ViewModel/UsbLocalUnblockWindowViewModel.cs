/*
 * Backs the dialog that unblocks one USB device, by id, either once or always. At construction it
 * decides whether to ask for a password. An empty configured password gives an empty SecureString,
 * and a password readable without login is used directly; otherwise the password prompt is shown.
 * Both allow commands check the login state and validate the password before calling the service,
 * then close the window.
 */
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.UsbBlocker.Common;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public class UsbLocalUnblockWindowViewModel : ViewModelBase
    {
        #region Private fields

        LoginService _loginService = new LoginService();
        /// <summary>
        /// Each dialog creates its own login service and USB blocker service instance.
        /// </summary>
        IUsbBlocker _service = new UsbBlockerImpl();
        bool _showPasswordRequest;
        PasswordCheckViewModel _passwordCheckViewModel;
        readonly string _deviceName;
        readonly string _deviceId;

        #endregion

        #region Constructor

        public UsbLocalUnblockWindowViewModel(string deviceName, string deviceId)
        {
            PasswordCheckViewModel = new PasswordCheckViewModel(null);
            _deviceName = deviceName;
            _deviceId = deviceId;
            SetDefault();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Set default settings
        /// </summary>
        private void SetDefault()
        {
            // The empty-password check comes first, so an empty password is never looked up in
            // storage.
            if (LoginService.CheckEmptyPassword())
            {
                PasswordCheckViewModel.Password = new SecureString();
                ShowPasswordRequest = false;
                return;
            }
            SecureString password;
            if (_loginService.GetPasswordWithNoLogin(out password))
            {
                PasswordCheckViewModel.Password = password;
                ShowPasswordRequest = false;
                return;
            }
            ShowPasswordRequest = true;
        }

        public bool ShowPasswordRequest
        {
            get { return _showPasswordRequest; }
            set
            {
                _showPasswordRequest = value;
                NotifyPropertyChanged("ShowPasswordRequest");
                // LocalUnblockText depends on ShowPasswordRequest, so both are announced together.
                NotifyPropertyChanged("LocalUnblockText");
            }
        }

        public string LocalUnblockText
        {
            get
            {
                return (ShowPasswordRequest
                            ? Resources.CcfUnblock_UnblockWithPassword
                            : Resources.CcfUnblock_UnblockWithNoPassword);
            }
        }

        public PasswordCheckViewModel PasswordCheckViewModel
        {
            get { return _passwordCheckViewModel; }
            set
            {
                _passwordCheckViewModel = value;
                NotifyPropertyChanged("PasswordCheckViewModel");
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    if (param != null)
                    {
                        param.Close();
                    }
                });
            }
        }

        public ICommand AllowOnceCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    // Fails when the user is not logged in and the prompt is hidden, or when the
                    // password does not validate. In that case the password is cleared and the
                    // prompt shown, so the next click uses the typed password.
                    if (((!_loginService.IsLoggedIn) && (!ShowPasswordRequest)) || (!PasswordCheckViewModel.ValidatePassword()))
                    {
                        PasswordCheckViewModel.Password = new SecureString();
                        ShowPasswordRequest = true;
                        return;
                    }

                    // Reached only with a validated password; the window closes after the call.
                    _service.AllowUsbOnce(PasswordCheckViewModel.Password, _deviceId);
                    if (param != null)
                    {
                        param.Close();
                    }
                });
            }
        }


        public ICommand AllowAlwaysCommand
        {
            get
            {
                return new RelayCommand<Window>(param =>
                {
                    // Same gate as AllowOnceCommand, so a failed check clears the password and
                    // shows the prompt without calling the service.
                    if (((!_loginService.IsLoggedIn) && (!ShowPasswordRequest)) || (!PasswordCheckViewModel.ValidatePassword()))
                    {
                        PasswordCheckViewModel.Password = new SecureString();
                        ShowPasswordRequest = true;
                        return;
                    }

                    _service.AllowUsbAlways(PasswordCheckViewModel.Password, _deviceId);
                    if (param != null)
                    {
                        param.Close();
                    }
                });
            }
        }

        #endregion
    }
}
