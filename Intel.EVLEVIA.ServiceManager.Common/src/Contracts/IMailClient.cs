/*
 * Declares mailing an EvleviaMessage and sending a test mail with given SMTP settings.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    public interface IMailClient
    {
        void SendMail(EvleviaMessage message, bool shouldSendImmediateEmail);

        void SendTestMail(SmtpData smtpSettings, string subject, string body);
    }
}
