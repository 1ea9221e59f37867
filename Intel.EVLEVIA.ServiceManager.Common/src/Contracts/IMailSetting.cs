/*
 * Declares SMTP connection settings, plus a call that sets them from SmtpData and a computer name.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System.Security;

    public interface IMailSetting
    {
        string HostName { get; set; }

        int Port { get; set; }

        string Login { get; set; }

        MailServerAuthentication ServerAuthentication { get; set; }

        bool EnableSsl { get; set; }

        string ComputerName { get; set; }

        /// <summary>
        /// The password is write-only, so it cannot be read back through this interface.
        /// </summary>
        SecureString Password { set; }

        void SetSmtpConfiguration(SmtpData smtpData, string computerName);
    }
}
