/*
 * Backs the password box of the login window and of the USB unblock windows: it holds the typed
 * password, checks it with the service on ValidatePassword and shows the reason when the check
 * fails (a wrong password or the lock the service reports).
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class PasswordCheckViewModel : ViewModelBase
    {
        private SecureString _password;
        private string _errorString;
        private bool _errorVisable;

        /// <summary>
        /// A null password starts the box empty.
        /// </summary>
        public PasswordCheckViewModel(SecureString password)
        {
            _password = password ?? new SecureString();
        }

        public SecureString Password
        {
            get { return _password; }
            set
            {
                _password = value ?? new SecureString();
                NotifyPropertyChanged("Password");
            }
        }

        public string ErrorString
        {
            get { return _errorString; }
            set
            {
                _errorString = value;
                NotifyPropertyChanged("ErrorString");
            }
        }

        public bool ErrorVisable
        {
            get { return _errorVisable; }
            set
            {
                _errorVisable = value;
                NotifyPropertyChanged("ErrorVisable");
            }
        }

        /// <summary>
        /// Checks the password with the service; on failure the error text says why and shows.
        /// </summary>
        public bool ValidatePassword()
        {
            string errorMessage;
            try
            {
                if (LoginService.CheckPassword(Password, out errorMessage))
                {
                    ErrorVisable = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                errorMessage = string.Format(LocalizedMessages.GetMessage(MessagesId.IPC_ProcedureFailed), GlobalApplicationInfo.ProductName);
            }

            ErrorString = errorMessage;
            ErrorVisable = true;
            return false;
        }

        /// <summary>
        /// Closes the login window with a positive result once the password checks out.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    if (ValidatePassword() && window != null)
                    {
                        window.DialogResult = true;
                    }
                });
            }
        }
    }
}
