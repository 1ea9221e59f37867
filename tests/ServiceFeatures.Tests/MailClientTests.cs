/*
 * Tests the service's SMTP settings and its test mail against a local SMTP receiver. The first
 * test stores settings with a password, then sends a test mail without one and expects the stored
 * password to be used. The second sends to a port with no listener and expects exactly one more
 * failure message. The mail client, mail settings and messages all come from one
 * ServiceManagerParts instance per test.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The SMTP settings of the service (036 MailClient) and its test mail, sent to a local mail
    /// server.
    /// </summary>
    [Collection(ServiceManagerCollection.Name)]
    public class MailClientTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port, which is read and then
        /// released. Nothing listens there afterwards, so the send cannot connect.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void StoredSettingsAreUsedForTheTestMail()
        {
            using (var server = new SmtpReceiver())
            using (var parts = new ServiceManagerParts())
            {
                var mailSetting = parts.Get<IMailSetting>();
                mailSetting.SetSmtpConfiguration(new SmtpData
                {
                    Hostname = "localhost",
                    Port = server.Port,
                    Login = "office@localhost",
                    MailPassword = (SerializedSecString)ServiceManagerParts.Secure("Mail#2")
                }, "PC-1");

                Assert.Equal("localhost", parts.Smtp.Hostname);
                // The port and computer name read back through the settings interface as stored.
                Assert.Equal(server.Port, mailSetting.Port);
                Assert.Equal("PC-1", mailSetting.ComputerName);

                // The settings page sends the test mail without the password, which the service keeps.
                parts.Get<IMailClient>().SendTestMail(new SmtpData { Hostname = "localhost", Port = server.Port, Login = "office@localhost" }, "Test mail", "It works");

                var mail = server.Next();
                Assert.NotNull(mail);
                Assert.Equal("office@localhost", mail.User);
                // The receiver saw the stored password, showing the service filled in the one the
                // caller left out.
                Assert.Equal("Mail#2", mail.Password);
                // The recipient is the login address in angle brackets.
                Assert.Equal(new[] { "<office@localhost>" }, mail.To);
                Assert.Contains("Subject: Test mail", mail.Data);
                Assert.Contains(parts.Get<IMessages>().EnumerateMessages(), m => m.EventId == (int)MessagesId.MailSendTestSuccessful);
            }
        }

        [Fact]
        public void ATestMailThatCannotBeSentIsReported()
        {
            using (var parts = new ServiceManagerParts())
            {
                var messages = parts.Get<IMessages>();
                // Counting before and after makes the check independent of failure messages
                // already stored.
                int before = messages.EnumerateMessages().Count(m => m.EventId == (int)MessagesId.MailSendTestFailed);

                // The settings are complete except for a reachable server, so the failure comes
                // from the connection.
                parts.Get<IMailClient>().SendTestMail(new SmtpData
                {
                    Hostname = "localhost",
                    Port = FreePort(),
                    Login = "office@localhost",
                    MailPassword = (SerializedSecString)ServiceManagerParts.Secure("Mail#2")
                }, "Test mail", "It works");

                Assert.Equal(before + 1, messages.EnumerateMessages().Count(m => m.EventId == (int)MessagesId.MailSendTestFailed));
            }
        }
    }
}
