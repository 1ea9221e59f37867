/*
 * The UI's sign-in to the service. The password of a signed-in session is kept for the whole
 * process, so every view model that creates a LoginService shares it, and the static events tell
 * the main window when the session starts and ends. A password is checked by the service, whose
 * session locker locks the password out after repeated wrong tries; the lock comes back as a
 * status, and the user is shown the matching lock message.
 */
using System;
using System.Security;
using System.Windows;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI
{
    public class LoginService
    {
        #region Static Members

        private static readonly object SessionLock = new object();

        /// <summary>
        /// The password of the signed-in session, null while nobody is signed in.
        /// </summary>
        private static SecureString _sessionPassword;

        /// <summary>
        /// Asks the service whether a password is the configured one.
        /// </summary>
        internal static Func<SecureString, bool> PasswordCheck =
            password => new ServiceManager.Common.ServiceManager().IsServicePasswordOk(password);

        public static event EventHandler LogInEvent;

        public static event EventHandler LogOutEvent;

        #endregion

        #region Properties

        public bool IsLoggedIn
        {
            get
            {
                lock (SessionLock)
                {
                    return _sessionPassword != null;
                }
            }
        }

        #endregion

        #region Static Methods

        public static bool CheckServiceConfigured()
        {
            try
            {
                return new ServiceManager.Common.ServiceManager().IsServiceConfigured();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// True when the configured password is empty. The service does not count an empty
        /// password as a wrong try.
        /// </summary>
        public static bool CheckEmptyPassword()
        {
            try
            {
                return PasswordCheck(new SecureString());
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks a password with the service. A wrong password gives the wrong-password message, a
        /// locked password the lock message of the status the service answers.
        /// </summary>
        public static bool CheckPassword(SecureString password, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                if (PasswordCheck(password))
                {
                    return true;
                }

                errorMessage = LocalizedMessages.GetMessage(MessagesId.WrongPassword);
            }
            catch (CommunicationLayerException ex)
            {
                MessagesId messageId;
                if (!ViewModelBase.MapStatusToMessage.TryGetValue(ex.Status, out messageId))
                {
                    messageId = MessagesId.IPC_ProcedureFailed;
                }

                errorMessage = string.Format(LocalizedMessages.GetMessage(messageId), GlobalApplicationInfo.ProductName);
                EvleviaLogger.Instance.SupportInfo(string.Format(LocalizedMessages.GetUnlocalizedMessage(messageId), GlobalApplicationInfo.NonLocalizedProductName));
            }

            return false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The session's password; when nobody is signed in, an empty configured password signs in
        /// at once and otherwise the user is asked for the password. False when the service is not
        /// configured or the user cancels.
        /// </summary>
        public bool GetPassword(out SecureString password)
        {
            if (GetPasswordWithNoLogin(out password))
            {
                return true;
            }

            if (!CheckServiceConfigured())
            {
                return false;
            }

            if (CheckEmptyPassword())
            {
                password = new SecureString();
                SimpleLogIn(password, true);
                return true;
            }

            password = AskPassword();
            if (password == null)
            {
                return false;
            }

            SimpleLogIn(password, false);
            return true;
        }

        /// <summary>
        /// The session's password without asking the user; false while nobody is signed in.
        /// </summary>
        public bool GetPasswordWithNoLogin(out SecureString password)
        {
            lock (SessionLock)
            {
                password = _sessionPassword == null ? null : _sessionPassword.Copy();
                return password != null;
            }
        }

        public bool LogIn()
        {
            SecureString password;
            return GetPassword(out password);
        }

        /// <summary>
        /// Starts a session with a password that is already checked.
        /// </summary>
        public void SimpleLogIn(SecureString password, bool isEmptyPassword)
        {
            lock (SessionLock)
            {
                _sessionPassword = isEmptyPassword || password == null ? new SecureString() : password.Copy();
                _sessionPassword.MakeReadOnly();
            }

            var handler = LogInEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void LogOut()
        {
            lock (SessionLock)
            {
                if (_sessionPassword != null)
                {
                    _sessionPassword.Dispose();
                    _sessionPassword = null;
                }
            }

            var handler = LogOutEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the login window on the UI thread; null when the user cancels it.
        /// </summary>
        private static SecureString AskPassword()
        {
            Func<SecureString> ask = () =>
            {
                var viewModel = new PasswordCheckViewModel(null);
                var loginView = new LoginView { DataContext = viewModel };
                if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                {
                    loginView.Owner = Application.Current.MainWindow;
                }

                return loginView.ShowDialog() == true ? viewModel.Password : null;
            };

            return Application.Current.Dispatcher.CheckAccess() ? ask() : Application.Current.Dispatcher.Invoke(ask);
        }

        #endregion
    }
}
