/*
 * Tests the shared sign-in and the alerts page view model with no service behind them:
 * LoginService's static PasswordCheck is swapped for a comparison with one fixed password, and the
 * alerts page gets a fresh id. Each login test instance sets the check in its constructor, then
 * logs out and puts the old check back in Dispose, so neither the static session nor the check
 * carries over into the next test.
 */
using System;
using System.Security;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The sign-in as the screens use it. The service's answer to a password check is put in
    /// LoginService's place for it, as the service's WMI provider gives it: true or false, or the
    /// status of the exception the service threw.
    /// </summary>
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// The check that was in place before the test, kept so that Dispose can restore it.
        /// </summary>
        private readonly Func<SecureString, bool> _serviceCheck = LoginService.PasswordCheck;
        private readonly SecureString _configured = "Secret#1".ConvertToSecureString();

        public LoginTests()
        {
            // Stands in for the service: a password passes only when it equals Secret#1.
            LoginService.PasswordCheck = password => SecurityUtilsUnsafe.SecureStringEqual(password, _configured);
        }

        public void Dispose()
        {
            // Logging out clears the session that every LoginService instance shares, so a test
            // that logged in leaves none behind.
            new LoginService().LogOut();
            LoginService.PasswordCheck = _serviceCheck;
        }

        private static Func<SecureString, bool> ServiceThrowing(Exception serviceException)
        {
            // The returned check turns the exception into a communication-layer status and throws
            // through ThrowOnError, as a failing service call would; the false after it is reached
            // only if that status raises nothing.
            return password =>
            {
                ((Status)serviceException.ToIntCommunicationLayerStatus()).ThrowOnError();
                return false;
            };
        }

        [Fact]
        public void PasswordCheckTellsAWrongPasswordFromALockedOne()
        {
            string error;
            Assert.True(LoginService.CheckPassword("Secret#1".ConvertToSecureString(), out error));
            Assert.Null(error);

            Assert.False(LoginService.CheckPassword("Secret#2".ConvertToSecureString(), out error));
            // A plain false answer from the check is reported as the wrong-password message.
            Assert.Equal(LocalizedMessages.GetMessage(MessagesId.WrongPassword), error);

            // A password the service's session lock has locked out gets the lock message.
            LoginService.PasswordCheck = ServiceThrowing(new EVLEVIAException(MessagesId.MessagePasswordLock));
            Assert.False(LoginService.CheckPassword("Secret#1".ConvertToSecureString(), out error));
            // The lock message is a format string, filled in with the product name.
            Assert.Equal(string.Format(LocalizedMessages.GetMessage(MessagesId.MessagePasswordLock), GlobalApplicationInfo.ProductName), error);

            // Any other failure of the service is reported as a failed call.
            LoginService.PasswordCheck = ServiceThrowing(new System.IO.IOException());
            Assert.False(LoginService.CheckPassword("Secret#1".ConvertToSecureString(), out error));
            Assert.Equal(string.Format(LocalizedMessages.GetMessage(MessagesId.IPC_ProcedureFailed), GlobalApplicationInfo.ProductName), error);
        }

        [Fact]
        public void EveryLoginServiceSharesTheSessionUntilLogOut()
        {
            int logIns = 0, logOuts = 0;
            // Counters on the static events; finally removes them so that later tests do not keep
            // counting.
            EventHandler countLogIn = (sender, e) => logIns++;
            EventHandler countLogOut = (sender, e) => logOuts++;
            LoginService.LogInEvent += countLogIn;
            LoginService.LogOutEvent += countLogOut;
            try
            {
                new LoginService().SimpleLogIn(_configured, false);

                // Another screen's service gets the password without asking the user.
                var screen = new LoginService();
                SecureString password;
                Assert.True(screen.IsLoggedIn);
                Assert.True(screen.GetPassword(out password));
                Assert.True(SecurityUtilsUnsafe.SecureStringEqual(_configured, password));

                screen.LogOut();
                // After logout a new instance has no password to hand out, and each event fired
                // exactly once, for one login and one logout.
                Assert.False(new LoginService().GetPasswordWithNoLogin(out password));
                Assert.Null(password);
                Assert.Equal(1, logIns);
                Assert.Equal(1, logOuts);
            }
            finally
            {
                LoginService.LogInEvent -= countLogIn;
                LoginService.LogOutEvent -= countLogOut;
            }
        }

        [Fact]
        public void PasswordBoxShowsWhyThePasswordFailedUntilItIsRight()
        {
            // The view model is given null for its constructor argument; ValidatePassword runs
            // through the same PasswordCheck that the constructor set.
            var box = new PasswordCheckViewModel(null) { Password = "Secret#2".ConvertToSecureString() };

            Assert.False(box.ValidatePassword());
            Assert.True(box.ErrorVisable);
            Assert.Equal(LocalizedMessages.GetMessage(MessagesId.WrongPassword), box.ErrorString);

            box.Password = "Secret#1".ConvertToSecureString();
            Assert.True(box.ValidatePassword());
            Assert.False(box.ErrorVisable);
        }
    }

    /// <summary>
    /// Drives the alerts page view model directly, checking the validation of the recipient list
    /// and when the mail server settings command can run.
    /// </summary>
    public class AlertsPageTests
    {
        /// <summary>
        /// No service answers here, so the page starts from its defaults.
        /// </summary>
        private static AlertsViewModel NewAlertsPage()
        {
            return new AlertsViewModel(Guid.NewGuid());
        }

        [Fact]
        public void RecipientsAreCheckedOnceTheFieldsAreValidated()
        {
            var alerts = NewAlertsPage();
            alerts.SendAlerts = true;
            // One valid and one invalid address, separated by a semicolon, make the whole list
            // invalid once alerts are switched on.
            alerts.Recipients = "owner@example.com; not an address";

            // The page is invalid, but the field shows no error before validation is switched on.
            Assert.False(alerts.IsValid);
            Assert.Null(alerts["Recipients"]);

            string changed = null;
            alerts.PropertyChanged += (sender, e) => changed = e.PropertyName;
            alerts.InvalidateFields();
            // InvalidateFields raises PropertyChanged with an empty name, which binding reads as
            // every property changed, and from then on the indexer reports field errors.
            Assert.Equal(string.Empty, changed);
            Assert.Equal(Resources.EmailSettingsInvalidField, alerts["Recipients"]);

            alerts.Recipients = " ; ";
            // A list of nothing but separators and spaces counts as empty, so the required-field
            // message replaces the invalid-field one.
            Assert.Equal(Resources.EmailSettingsRequiredField, alerts["Recipients"]);

            alerts.Recipients = "owner@example.com;admin@example.com";
            Assert.True(alerts.IsValid);
            Assert.Null(alerts["Recipients"]);

            // Without alerts the recipients are not needed.
            alerts.Recipients = string.Empty;
            alerts.SendAlerts = false;
            Assert.True(alerts.IsValid);
        }

        [Fact]
        public void MailServerSettingsOpenOnlyWhereTheProgramOffersThem()
        {
            var alerts = NewAlertsPage();
            // With no GenerateNewApplicationSettingsView callback set, the settings command cannot
            // run.
            Assert.False(alerts.EmailSettingsCommand.CanExecute(null));

            var opened = 0;
            alerts.GenerateNewApplicationSettingsView = () => opened++;
            // The command is fetched after the callback is set; CanExecute then turns true, and
            // Execute calls the callback once.
            var command = alerts.EmailSettingsCommand;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, opened);
        }
    }
}
