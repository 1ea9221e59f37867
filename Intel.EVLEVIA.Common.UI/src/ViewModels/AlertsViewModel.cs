/*
 * The alerts page of an applet's setup window: whether the service mails the applet's alerts,
 * to which addresses (separated by semicolons) and how often. The settings are read from the
 * service when the page is made and written back by Save. With alerts on, at least one
 * recipient is required and each must be a mail address; the page is valid when they are. The
 * mail server itself is set in the application settings window, which the page can open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class AlertsViewModel : ViewModelBase
    {
        private const char RecipientSeparator = ';';

        private readonly Guid _applicationId;
        private bool _sendAlerts;
        private string _recipients = string.Empty;
        private SendMailFrequency _sendMailFrequency = SendMailFrequency.Immediately;

        public AlertsViewModel(Guid applicationId)
        {
            _applicationId = applicationId;
            try
            {
                var settings = new ServiceManager.Common.ServiceManager().GetAppMailSettings(applicationId);
                if (settings != null)
                {
                    _sendAlerts = settings.SendAlerts;
                    _recipients = string.Join(RecipientSeparator.ToString(), settings.RecipientMails);
                    if (settings.SendMailFrequency != SendMailFrequency.None)
                    {
                        _sendMailFrequency = settings.SendMailFrequency;
                    }
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        #region Properties

        public bool SendAlerts
        {
            get { return _sendAlerts; }
            set
            {
                _sendAlerts = value;
                NotifyPropertyChanged("SendAlerts");
                NotifyPropertyChanged("Recipients");
            }
        }

        public string Recipients
        {
            get { return _recipients; }
            set
            {
                _recipients = value ?? string.Empty;
                NotifyPropertyChanged("Recipients");
            }
        }

        public SendMailFrequency SendMailFrequency
        {
            get { return _sendMailFrequency; }
            set
            {
                _sendMailFrequency = value;
                NotifyPropertyChanged("SendMailFrequency");
            }
        }

        public IEnumerable<SendMailFrequency> Frequencies
        {
            get { return new[] { SendMailFrequency.Immediately, SendMailFrequency.OnceAday }; }
        }

        /// <summary>
        /// Opens a new application settings window, where the mail server is set.
        /// </summary>
        public Action GenerateNewApplicationSettingsView { get; set; }

        public ICommand EmailSettingsCommand
        {
            get
            {
                return new RelayCommand(param => GenerateNewApplicationSettingsView(),
                                        param => GenerateNewApplicationSettingsView != null);
            }
        }

        public bool IsValid
        {
            get { return RecipientsError == null; }
        }

        #endregion

        #region Validation

        public override string this[string columnName]
        {
            get
            {
                if (!NeedToValidateFields)
                {
                    return null;
                }

                return columnName == "Recipients" ? RecipientsError : null;
            }
        }

        private IEnumerable<string> RecipientMails
        {
            get
            {
                return _recipients.Split(RecipientSeparator).Select(mail => mail.Trim()).Where(mail => mail.Length > 0);
            }
        }

        private string RecipientsError
        {
            get
            {
                if (!SendAlerts)
                {
                    return null;
                }

                if (!RecipientMails.Any())
                {
                    return Resources.EmailSettingsRequiredField;
                }

                return RecipientMails.All(IsMailAddress) ? null : Resources.EmailSettingsInvalidField;
            }
        }

        private static bool IsMailAddress(string mail)
        {
            try
            {
                return new MailAddress(mail).Address == mail;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Writes the settings to the service, authorised by the service password.
        /// </summary>
        public void Save(SecureString password)
        {
            var settings = new AppMailSettings
            {
                ApplicationId = _applicationId,
                SendAlerts = SendAlerts,
                SendMailFrequency = SendMailFrequency
            };
            settings.RecipientMails.AddRange(RecipientMails);
            new ServiceManager.Common.ServiceManager().SetAppMailSettings(password, settings);
        }
    }
}
