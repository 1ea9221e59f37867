/*
 * Asks for the password of an exported profile. Given the profile data, the password is right
 * when it decrypts the data; given none, it is this computer's service password. A profile check
 * that already found the password wrong (bit 1 of its status) opens the dialog with the
 * wrong-password text shown.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class DecryptPasswordViewModel : ViewModelBase
    {
        private const int PasswordErrorStatus = 1;

        private readonly byte[] _profileData;
        private SecureString _password = new SecureString();
        private string _errorString;
        private bool _errorVisable;

        public DecryptPasswordViewModel(byte[] profileData) : this(profileData, 0)
        {
        }

        public DecryptPasswordViewModel(byte[] profileData, int profileDataStatus)
        {
            _profileData = profileData;
            if ((profileDataStatus & PasswordErrorStatus) == PasswordErrorStatus)
            {
                _errorString = LocalizedMessages.GetMessage(MessagesId.WrongPassword);
                _errorVisable = true;
            }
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
        /// Closes the dialog with a positive result once the password is right.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    string errorMessage;
                    if (IsPasswordRight(out errorMessage))
                    {
                        if (window != null)
                        {
                            window.DialogResult = true;
                        }
                        return;
                    }

                    ErrorString = errorMessage;
                    ErrorVisable = true;
                });
            }
        }

        private bool IsPasswordRight(out string errorMessage)
        {
            if (_profileData == null)
            {
                return LoginService.CheckPassword(Password, out errorMessage);
            }

            errorMessage = LocalizedMessages.GetMessage(MessagesId.WrongPassword);
            try
            {
                return !StringUtils.IsNullOrEmpty(Encryption.GetDecryptedData(_profileData, Password));
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, SupportInfo.InvalidPassword);
                return false;
            }
        }
    }
}
