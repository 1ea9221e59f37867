using System;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The service's alerts (036 Messages). The WMI message event that each alert also fires has
    /// no consumer under Mono, and the alert mails (their icons are resources of an assembly that
    /// carries a WMI attribute Mono can't load) go out on Windows only.
    /// </summary>
    [Collection(ServiceManagerCollection.Name)]
    public class MessagesTests
    {
        [Fact]
        public void AnAlertIsListedWaitsForTheDailyMailAndStaysAnIssueUntilCleared()
        {
            using (var parts = new ServiceManagerParts())
            {
                var application = Guid.NewGuid();
                var mailSettings = new AppMailSettings { ApplicationId = application, SendAlerts = true, SendMailFrequency = SendMailFrequency.OnceAday };
                mailSettings.RecipientMails.Add("admin@localhost");
                parts.MailConfig.AppMailSettings.Add(mailSettings);
                var messages = parts.Get<IMessages>();
                var alert = new EvleviaMessage
                {
                    ApplicationId = application,
                    ApplicationName = "Disk monitor",
                    EventId = 7,
                    EventTitle = "Disk space",
                    Message = "Drive C: is almost full",
                    EventSeverityLevel = SeverityLevel.Warning,
                    ApplicationSeverityLevel = SeverityLevel.Warning,
                    Timestamp = DateTime.Now
                };

                messages.AddMessage(alert);

                Assert.Contains(messages.EnumerateMessages(), m => m.ApplicationId == application && m.Message == alert.Message);
                Assert.Equal(SendMailFrequency.PendingDaily, alert.SendMailState);
                Assert.Contains("Drive C: is almost full", messages.GetAlerts(application.ToString()));
                Assert.False(messages.IsIssuefixed(alert));

                messages.ClearAllMessagesOfType(application, (MessagesId)alert.EventId);
                Assert.True(messages.IsIssuefixed(alert));
            }
        }
    }
}
