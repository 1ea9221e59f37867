/*
 * Turns application messages into alert emails. Each incoming message gets a send state from its
 * application's mail settings: it is either emailed at once or left pending for a daily digest. A
 * timer fires at noon every day and mails each application's pending messages as one plain-text
 * and HTML email with embedded severity icons. Outgoing mails wait in a queue, and only the head
 * is ever being sent; each send-completed callback retries the head up to three attempts and then
 * starts the next mail. The class also holds the SMTP and per-application recipient settings and
 * exports and imports them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security;
using System.Text;
using System.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Service.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using System.Drawing;
namespace Intel.EVLEVIA.ServiceManager.Service
{
    [Export(typeof(IExporterImporter)), Export(typeof(IAppMailSettings)), Export(typeof(IMailSetting)), Export(typeof(ServicePiece)), Export(typeof(IOnTimeChange))]
    internal class MailClient : ServicePiece, IMailClient, IMailSetting, IAppMailSettings, IOnTimeChange, IDisposable, IExporterImporter
    {
        /// <summary>
        /// One day in milliseconds, 1000 * 60 * 60 * 24 = 86,400,000, used as the timer's repeat
        /// period after the first noon run.
        /// </summary>
        private const int MailTimerPeriod = 1000 * 60 * 60 * 24;
        /// <summary>
        /// Per-send state passed to SendAsync as UserState, so the completion handler knows which
        /// mail, client and source messages finished. Retries counts the attempts left, not the
        /// attempts made.
        /// </summary>
        class AsyncMailContext
        {
            public SmtpClient SmtpClient { get; set; }
            public int Retries { get; set; }
            public IEnumerable<EvleviaMessage> Messages { get; set; }
            public MailMessage Mail { get; set; }
        }

        private readonly ILogger _logger;
        private readonly IServiceData _serviceData;
        private readonly MailConfigData _mailConfigData;
        private readonly IMessages _messages;
        private readonly SmtpData _smtpData;
        private Timer _onceADayTimer;
        /// <summary>
        /// Holds mails not yet fully handled, in send order. The head stays in the queue while it
        /// is in flight and is removed only on success or on its last failure. Every access is
        /// locked, because completion callbacks run on other threads.
        /// </summary>
        private readonly Queue<AsyncMailContext> _pendingMails = new Queue<AsyncMailContext>();
        /// <summary>
        /// Streams behind the embedded icon images. They are opened while a mail is built and
        /// closed in Dispose.
        /// </summary>
        private MemoryStream ms1, ms2, ms3;
        private byte[] _convertTo;  
        [ImportingConstructor]
        public MailClient(SmtpData smtpData, ILogger logger,
                          IMessages messages,
                          MailConfigData mailConfigData,
                          IServiceData serviceData)
        {
            _smtpData = smtpData;
            _logger = logger;
            _mailConfigData = mailConfigData;
            _serviceData = serviceData;
            _messages = messages;
        }

        private void SendMail(IEnumerable<EvleviaMessage> evleviaMessages)
        {
            // Count() enumerates the sequence; an empty or null input sends nothing.
            if (evleviaMessages == null || evleviaMessages.Count() == 0)
            {
                return;
            }
            // The recipient settings come from the first message's application id. The callers
            // pass messages of one application only: a single message, or one application's
            // pending list.
            var appMailSettings = _mailConfigData.AppMailSettings.Find(s => s.ApplicationId.CompareTo(evleviaMessages.First().ApplicationId) == 0);
            // Returns silently when there are no recipients or the SMTP host, login or password is
            // missing, so nothing is queued and the messages keep their current send state.
            if (appMailSettings == null || appMailSettings.RecipientMails == null ||
                appMailSettings.RecipientMails.Count == 0 || _smtpData == null ||
               string.IsNullOrEmpty(_smtpData.Hostname) || string.IsNullOrEmpty(_smtpData.Login) ||
                _smtpData.MailPassword == null || _smtpData.MailPassword.Length == 0)
            {
                return;
            }
            try
            {
                var firstMessage = evleviaMessages.First();
                // A single message picks the singular subject and body templates and a borderless
                // table; several messages pick the plural ones. Each template is formatted with
                // the application name and the computer name.
                var singleMessage = evleviaMessages.Count() == 1;
                var subject = new StringBuilder(GlobalApplicationInfo.ProductName);
                subject.Append(": ");

                string subjectMessage = LocalizedMessages.GetMessage(singleMessage ? MessagesId.TaskRunErrorSubject : MessagesId.TaskRunErrorsSubject);
                string bodyMessage = LocalizedMessages.GetMessage(singleMessage ? MessagesId.TaskRunErrorBody : MessagesId.TaskRunErrorsBody);

                subject.Append(string.Format(subjectMessage, firstMessage.ApplicationName, ComputerName));
                var messageText = new StringBuilder();
                // support images
                var messageHtml = new StringBuilder();
                
                messageText.Append(string.Format(bodyMessage, firstMessage.ApplicationName, ComputerName));
                messageText.AppendLine("");
                messageHtml.Append("<style>td {background:rgb(235,235,235);}</style>");
                messageHtml.Append("<b>");
                // The HTML body uses the same template as the text body, but with the computer
                // name in italics.
                messageHtml.Append(string.Format(bodyMessage, firstMessage.ApplicationName, "<i>" + ComputerName + "</i>"));
                messageHtml.Append("</b><br/><br/>");
                messageHtml.Append("<table cellspacing=2 cellpadding=10 width=95% ");
                if (singleMessage)
                {
                    messageHtml.Append("border=0 ");
                }
                messageHtml.Append(">");
                
                // These flags record which severities occur, so that only the icons the HTML
                // actually refers to are attached.
                bool includedErrorMessage = false, includedWarMessage = false, includedInfoMessage = false;
                foreach (var evleviaMessage in evleviaMessages)
                {
                    // IsIssuefixed is called only while building a digest of several messages, and
                    // only for messages above Info severity.
                    if (!singleMessage && evleviaMessage.EventSeverityLevel > SeverityLevel.Info)
                    {
                        _messages.IsIssuefixed(evleviaMessage);
                    }
                    messageText.Append(evleviaMessage.Timestamp);
                    messageText.Append(":\t ");
                    // The cid reference is completed in the switch below with Warning, Error or
                    // Message. Those words must match the ContentId values given to the linked
                    // images further down, or the icons will not render.
                    messageHtml.Append("<tr valign=middle><td width=40 align=center><img src=cid:");
                    switch (evleviaMessage.EventSeverityLevel)
                    {
                        case SeverityLevel.War:
                            messageText.Append(LocalizedMessages.GetMessage(MessagesId.WarningMessage));
                            messageHtml.Append("Warning");
                            includedWarMessage = true;
                            break;
                        case SeverityLevel.Error:
                            messageText.Append(LocalizedMessages.GetMessage(MessagesId.ErrorMessage));
                            messageHtml.Append("Error");
                            includedErrorMessage = true;
                            break;
                        // Any severity other than War or Error, Info included, is shown with the
                        // generic message label and the success icon.
                        default:
                            messageText.Append(LocalizedMessages.GetMessage(MessagesId.EVLEVIAMessage));
                            messageHtml.Append("Message");
                            includedInfoMessage = true;
                            break;
                    }
                    messageHtml.Append(" width=25 /></td><td width=150>");
                    messageHtml.Append(evleviaMessage.Timestamp);
                    messageText.Append(":\t ");
                    messageHtml.Append("</td><td>");
                    // Uses the message text when there is some, and otherwise falls back to the
                    // event title.
                    if (!string.IsNullOrEmpty(evleviaMessage.Message))
                    {
                        messageText.Append(evleviaMessage.Message);
                        messageHtml.Append(evleviaMessage.Message);
                    }
                    else
                    {
                        messageText.Append(evleviaMessage.EventTitle);
                        messageHtml.Append(evleviaMessage.EventTitle);
                    }
                    messageText.AppendLine("");
                    messageHtml.Append("</td></tr>");
                }
                messageHtml.Append("</table>");
                
                // The sender address is the SMTP login, which SetSmtpConfiguration checks is a
                // valid mail address.
                var mailMessage = new MailMessage { From = new MailAddress(_smtpData.Login), Subject = subject.ToString() };
                // Two alternative views are added, plain first and HTML last. Under MIME
                // multipart/alternative the last part is the preferred one, so capable clients
                // show the HTML table and others show the text.
                var plainView = AlternateView.CreateAlternateViewFromString(messageText.ToString(), null, "text/plain");
                var htmlView = AlternateView.CreateAlternateViewFromString(messageHtml.ToString(), null, "text/html");
                ImageConverter converter = new ImageConverter();

                if (includedWarMessage)
                {
                    _convertTo = (byte[])converter.ConvertTo(Resources.non_critical_small, typeof(byte[]));
                    ms1 = new MemoryStream(_convertTo);
                    LinkedResource theEmailImage = new LinkedResource(ms1, "image/png");
                    theEmailImage.ContentId = "Warning";
                    htmlView.LinkedResources.Add(theEmailImage);
                }
                if (includedErrorMessage)
                {
                    ms2 = new MemoryStream((byte[])converter.ConvertTo(Resources.critical_small, typeof(byte[])));
                    LinkedResource theEmailImage = new LinkedResource(ms2, "image/png");
                    theEmailImage.ContentId = "Error";
                    htmlView.LinkedResources.Add(theEmailImage);
                }
                if (includedInfoMessage)
                {
                    ms3 = new MemoryStream((byte[])converter.ConvertTo(Resources.successful_small, typeof(byte[])));
                    LinkedResource Resource = new LinkedResource(ms3, "image/png");
                    Resource.ContentId = "Message";
                    htmlView.LinkedResources.Add(Resource);
                }
                
				mailMessage.AlternateViews.Add(plainView);
				mailMessage.AlternateViews.Add(htmlView);
				
                foreach (var recipient in appMailSettings.RecipientMails)
                {
                    mailMessage.To.Add(recipient);
                }
                _logger.Verbose("SEND MAIL FROM: " + _smtpData.Login);
                mailMessage.To.ToList().ForEach(email => _logger.Verbose("SEND MAIL TO: " + email));
                _logger.Verbose("SEND MAIL SUBJECT: " + subject);
                _logger.Verbose("SEND MAIL BODY:\n" +
                                "================================================================================\n" +
                                messageText +
                                "================================================================================");
                // Each mail gets its own SmtpClient with the completion handler attached. The
                // client is disposed together with the mail once its final outcome is known.
                var smtpClient = InitializeSmtpClient(_smtpData);

                // Retries = 3 means three attempts in total: failures take it from 3 to 2 to 1 to
                // 0, and the mail is dropped at 0.
                var context = new AsyncMailContext
                {
                    Retries = 3,
                    Messages = evleviaMessages,
                    Mail = mailMessage,
                    SmtpClient = smtpClient
                };

                // The lock makes enqueueing and the "is anything in flight" check atomic with the
                // completion handler's dequeue and peek.
                lock (_pendingMails)
                {
                    _pendingMails.Enqueue(context);

                    // the mail queue was empty, process this one.
                    if (_pendingMails.Count == 1)
                    {
                        // A Count of 1 after enqueueing means no other mail is in flight, so this
                        // one starts now. With a longer queue the completion handler starts it
                        // later. A synchronous SendAsync exception goes through the completion
                        // handler as an error, so it shares the retry and dequeue logic.
                        try
                        {
                            smtpClient.SendAsync(mailMessage, context);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                            SmtpClientSendCompleted(context.SmtpClient, new AsyncCompletedEventArgs(ex, false, context));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }
       
        /// <summary>
        /// Sets the message's send state from its application's settings and persists it through
        /// _messages.Save(). With alerts off or no settings the state becomes Never. With the
        /// ImmediateSent frequency, errors and warnings are mailed now when the flag allows and are
        /// then left as PendingDaily, while Info messages become Never. Any other frequency is
        /// copied into the message state as is.
        /// </summary>
        public void SendMail(EvleviaMessage message, bool  shouldSendImmediateEmail)
        {
            _mailConfigData.AppMailSettings.ToList();
            var appMailSettings = _mailConfigData.AppMailSettings.Find(s => s.ApplicationId.CompareTo(message.ApplicationId) == 0);
            if (appMailSettings == null || !appMailSettings.SendAlerts)
            {
                message.SendMailState = SendMailFrequency.Never;
                return;
            }
            // if the message needs to be sent later, mark it as pending
            if (appMailSettings.SendMailFrequency == SendMailFrequency.ImmediateSent)
            {
                if (IsErrorOrWarning(message))
                {
                    if (shouldSendImmediateEmail)
                    {
                        message.SendMailState = SendMailFrequency.ImmediateSent;
                        SendMail(new List<EvleviaMessage> {message});
                    }
                    message.SendMailState = SendMailFrequency.PendingDaily;
                }
                else
                {
                    message.SendMailState = SendMailFrequency.Never;
                }
            }
            else
            {
                message.SendMailState = appMailSettings.SendMailFrequency;
            }
            _messages.Save();
        }

        /// <summary>
        /// War and Error are the only severities that trigger a mail. A digest containing only Info
        /// messages is never sent.
        /// </summary>
        private static bool IsErrorOrWarning(EvleviaMessage message)
        {
            return message.EventSeverityLevel.Equals(SeverityLevel.War) ||
                   message.EventSeverityLevel.Equals(SeverityLevel.Error);
        }

        /// <summary>
        /// Sends synchronously from the login address to itself and reports the outcome as a
        /// product message. A blank password is replaced with the stored one, so the settings can
        /// be tested without typing the password again.
        /// </summary>
        public void SendTestMail(SmtpData smtpSettings, string subject, string body)
        {
            if (smtpSettings.MailPassword == null || smtpSettings.MailPassword.Length == 0)
            {
                smtpSettings.MailPassword = (SerializedSecString)Password;
            }
            var smtpClient = InitializeSmtpClient(smtpSettings);
            var mailMessage = new MailMessage(smtpSettings.Login, smtpSettings.Login, subject, body);
            try
            {
                smtpClient.Send(mailMessage);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _messages.AddMessageWithProductNameAsTitle(MessagesId.MailSendTestFailed, MessagesId.MailClientErrorCouldNotSend, SeverityLevel.Error, SeverityLevel.Info);
                // The return in the catch still runs the finally block, so the mail and client are
                // disposed on failure too, and the success message is skipped.
                return;
            }
            finally
            {
                mailMessage.Dispose();
                smtpClient.Dispose();
            }
            _messages.AddMessageWithProductNameAsTitle(MessagesId.MailSendTestSuccessful, MessagesId.NoMessage, SeverityLevel.Info, SeverityLevel.Info);
        }

        /// <summary>
        /// The Timer is created with no schedule, and OnTimeChange sets the first due time. Stop
        /// disposes _onceADayTimer and so assumes Start has already created it.
        /// </summary>
        public override void Start()
        {
            _onceADayTimer = new Timer(PeriodicallyMailSender);
            OnTimeChange(null, null);
        }

        public override void Stop()
        {
            _logger.Verbose("MailService Stopping");
            _onceADayTimer.Dispose();
            _logger.Verbose("MailService Stopped");
        }

        /// <summary>
        /// Moves the timer so it next fires at local noon and then every 24 hours. Calling it again
        /// after a clock change reschedules it. Example: at 15:30, 12:00 − 15:30 = −3:30, which is
        /// past noon, so 24h is added and the timer fires in 20:30. At 09:00 it fires in 3:00.
        /// </summary>
        public void OnTimeChange(object sender, EventArgs e)
        {
            TimeSpan noon = new TimeSpan(12, 0, 0);
            TimeSpan now = DateTime.Now.TimeOfDay;
            TimeSpan dueTime = noon.Subtract(now);

            // Check is any past-event should be due
            if (now > noon)
            {
                dueTime = dueTime.Add(new TimeSpan(24, 0, 0));
            }
            _logger.Log(LoggingLevel.Verbose, "MailClient timer due in {0}", dueTime.ToString());

            // The due time is at most 24 hours, 86,400,000 ms, which fits in an int.
            int dueTimeMs = (int)dueTime.TotalMilliseconds;

            _onceADayTimer.Change(dueTimeMs, MailTimerPeriod);
        }

        /// <summary>
        /// Runs when a send finishes, or directly after a synchronous SendAsync failure. It decides
        /// the fate of the queue head and then starts whatever is now at the head.
        /// </summary>
        private void SmtpClientSendCompleted(object sender, AsyncCompletedEventArgs args)
        {
            AsyncMailContext context = args.UserState as AsyncMailContext;
            if (context == null)
            {
                _logger.Warning("SmtpClientSendCompleted was called with null or invalid UserState (not an AsyncMailContext)");
                return;
            }

            // Got an error
            if (args.Error != null)
            {
                // try again
                _logger.Error(string.Format("{0}: {1}", LocalizedMessages.GetUnlocalizedMessage(MessagesId.MailSendFailed), args.Error));
                // While attempts remain, the failed mail stays at the head of the queue, so the
                // peek below picks the same context and sends it again.
                context.Retries--;
                if (context.Retries == 0)
                {
                    // got up to max retries, give up and mark message as failed to send
                    lock (_pendingMails)
                    {
                        _pendingMails.Dequeue();
                    }
                    // On final failure the source messages keep their pending state, so the next
                    // daily run includes them again.
                    context.Mail.Dispose();
                    context.SmtpClient.Dispose();
                    _messages.AddMessageWithProductNameAsTitle(MessagesId.MailSendFailed, MessagesId.MailClientErrorCouldNotSendAlert, SeverityLevel.Error, SeverityLevel.Info);
                }
            }
            else
            {
                // message was succesfully sent, remove it from the queue
                lock (_pendingMails)
                {
                    _pendingMails.Dequeue();
                }
                context.Mail.Dispose();
                context.SmtpClient.Dispose();
                // State is cleared only after a successful send. The messages then become Never,
                // but _messages.Save() is not called here.
                MarkAllMessagesAsSent(context.Messages);
            }

            // if there are mails pending, start the next one
            AsyncMailContext nextContext = null;
            // The peek happens under the lock, but the send happens outside it, so a failure that
            // re-enters this handler can take the lock again without blocking on itself.
            lock (_pendingMails)
            {
                if (_pendingMails.Count > 0)
                {
                    nextContext = _pendingMails.Peek();
                }
            }
            if (nextContext != null)
            {
                try
                {
                    nextContext.SmtpClient.SendAsync(nextContext.Mail, nextContext);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    // A synchronous failure of the next send re-enters this method with an error,
                    // which counts down that mail's retries in the same way.
                    SmtpClientSendCompleted(nextContext.SmtpClient, new AsyncCompletedEventArgs(ex, false, nextContext));
                }
            }
        }

        private SmtpClient InitializeSmtpClient(SmtpData smtpData)
        {
            var smtpClient = new SmtpClient();

            smtpClient.UseDefaultCredentials = false;
            // The stored password is converted to a plain string only to build the
            // NetworkCredential.
            SecureString securedPassword = (SecureString)smtpData.MailPassword;
            smtpClient.Credentials = new NetworkCredential(smtpData.Login, SecurityUtils.ConvertToString(securedPassword));
            smtpClient.Host = smtpData.Hostname;
            smtpClient.Port = smtpData.Port;
            smtpClient.EnableSsl = smtpData.EnableSsl;
            smtpClient.SendCompleted += SmtpClientSendCompleted;
            return smtpClient;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It handles every application whose frequency is
        /// PendingDaily or ImmediateSent; the ImmediateSent ones are included because their errors
        /// and warnings were left as PendingDaily.
        /// </summary>
        void PeriodicallyMailSender(object state)
        {
            _logger.Verbose("Periodically sending mail");
            foreach (var app in _mailConfigData.AppMailSettings.Where(s => s.SendMailFrequency == SendMailFrequency.PendingDaily || s.SendMailFrequency == SendMailFrequency.ImmediateSent))
            {
                PeriodicallyMailSender(app);
            }
        }

        /// <summary>
        /// Collects the application's messages in the PendingDaily or ImmediateSent state. When at
        /// least one is an error or warning, the whole list, Info messages included, goes out as
        /// one digest. Otherwise the messages are marked Never without any mail.
        /// </summary>
        void PeriodicallyMailSender(AppMailSettings app)
        {
            var pendingMessages = _messages.EnumerateMessages().
                Where(msg => msg.ApplicationId.CompareTo(app.ApplicationId) == 0 
                    && (msg.SendMailState == SendMailFrequency.PendingDaily
                    || msg.SendMailState == SendMailFrequency.ImmediateSent)).ToList();
            if (pendingMessages.Any(IsErrorOrWarning))
            {
                SendMail(pendingMessages);
            }
            else
            {
                MarkAllMessagesAsSent(pendingMessages);
            }
        }

        /// <summary>
        /// Only changes states in memory; the callers decide whether and when the message store is
        /// saved.
        /// </summary>
        private static void MarkAllMessagesAsSent(IEnumerable<EvleviaMessage> pendingMessages)
        {
            foreach (var msg in pendingMessages)
            {
                msg.SendMailState = SendMailFrequency.Never;
            }
        }
        /// <summary>
        /// Disposes the timer and the last icon streams that were created.
        /// </summary>
        public void Dispose()
        {
            if (_onceADayTimer != null)
            {
                _onceADayTimer.Dispose();
            }
            if (ms1 != null)
            {
                ms1.Close();
                ms1.Dispose();
            }
            if (ms2 != null)
            {
                ms2.Close();
                ms2.Dispose();
            }
            if (ms3 != null)
            {
                ms3.Close();
                ms3.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        #region IMailSetting implementation
        /// <summary>
        /// An empty login clears every SMTP setting and sets authentication to None. Otherwise the
        /// values are copied into the shared SmtpData, and the service data is saved in both cases.
        /// </summary>
        public void SetSmtpConfiguration(SmtpData smtpData, string computerName)
        {
            if (string.IsNullOrEmpty(smtpData.Login))
            {
                HostName = null;
                Port = 0;
                Login = null;
                Password = null;
                ServerAuthentication = MailServerAuthentication.NoAuthentication;
                EnableSsl = false;
                ComputerName = null;
            }
            else
            {
                // The MailAddress constructor throws on a malformed login, so an invalid address
                // aborts before any setting changes.
                new MailAddress(smtpData.Login);
                HostName = smtpData.Hostname;
                Port = smtpData.Port;
                Login = smtpData.Login;
                // A blank incoming password leaves the stored one unchanged.
                if (smtpData.MailPassword != null && smtpData.MailPassword.Length != 0)
                {
                    Password = (SecureString)smtpData.MailPassword;
                }
                ServerAuthentication = smtpData.ServerAuthentication;
                EnableSsl = smtpData.EnableSsl;
                ComputerName = computerName;
            }
            _serviceData.Save();
            _logger.SupportInfo(MessagesId.MailSmtpSettingsSuccessful);
        }

        /// <summary>
        /// These properties read and write the injected SmtpData, or MailConfigData for
        /// ComputerName, directly. Changes persist only when _serviceData.Save() runs.
        /// </summary>
        public string HostName
        {
            get { return _smtpData.Hostname; }
            set { _smtpData.Hostname = value; }
        }

        public int Port
        {
            get { return _smtpData.Port; }
            set { _smtpData.Port = value; }
        }

        public string Login
        {
            get { return _smtpData.Login; }
            set { _smtpData.Login = value; }
        }

        /// <summary>
        /// The getter is private, so other code can set the password but not read it. Casts convert
        /// between SecureString and the serializable SerializedSecString form.
        /// </summary>
        public SecureString Password
        {
            private get { return (SecureString)_smtpData.MailPassword; }
            set { _smtpData.MailPassword = (SerializedSecString)value; }
        }

        public MailServerAuthentication ServerAuthentication
        {
            get { return _smtpData.ServerAuthentication; }
            set { _smtpData.ServerAuthentication = value; }
        }

        public bool EnableSsl
        {
            get { return _smtpData.EnableSsl; }
            set { _smtpData.EnableSsl = value; }
        }

        public string ComputerName
        {
            get { return _mailConfigData.ComputerName; }
            set { _mailConfigData.ComputerName = value; }
        }

        #endregion

        #region IAppMailSettings implementation
        /// <summary>
        /// Stores one application's recipient settings and saves them, first forcing the frequency
        /// to Never when alerts are off.
        /// </summary>
        public void SetRecipientMailSettingConfiguration(AppMailSettings appMailSettings)
        {
            if (!appMailSettings.SendAlerts)
            {
                appMailSettings.SendMailFrequency = SendMailFrequency.Never;
            }
            var existedMailSetting = _mailConfigData.AppMailSettings.Find(s => s.ApplicationId.CompareTo(appMailSettings.ApplicationId) == 0);
            // The new entry is added before the old one is removed. Remove works on the old
            // reference, so only the previous entry for this application disappears.
            _mailConfigData.AppMailSettings.Add(appMailSettings);
            if (existedMailSetting != null)
            {
                _mailConfigData.AppMailSettings.Remove(existedMailSetting);
                // Leaving PendingDaily discards pending states when switching to Never, and
                // flushes the pending messages at once when switching to ImmediateSent. Other
                // transitions leave message states as they are.
                if (existedMailSetting.SendMailFrequency.Equals(SendMailFrequency.PendingDaily))
                {
                    if (appMailSettings.SendMailFrequency.Equals(SendMailFrequency.Never))
                    {
                        MarkAllMessagesAsSent(_messages.EnumerateMessages().Where(msg => msg.ApplicationId.Equals(appMailSettings.ApplicationId)));
                    }
                    if (appMailSettings.SendMailFrequency.Equals(SendMailFrequency.ImmediateSent))
                    {
                        PeriodicallyMailSender(appMailSettings);
                    }
                }
            }
            _serviceData.Save();
            _logger.SupportInfo(SupportInfo.AppEmailSettingsSuccess);
        }

        /// <summary>
        /// Returns the live settings list, not a copy.
        /// </summary>
        public IEnumerable<AppMailSettings> EnumerateAppMailSettings()
        {
            return _mailConfigData.AppMailSettings;
        }
        private bool isSmtpConfigured(SmtpData smtpData)
        {
            return !StringUtils.IsNullOrEmpty(smtpData.Login);
        }
        #endregion
        #region IExportImporter implementation
        /// <summary>
        /// Fixed id under which the mail settings appear in export and import.
        /// </summary>
        public Guid ApplicationId
        {
            get { return GlobalApplicationInfo.MailSettingsGuid; }
        }

        public string Name
        {
            get { return "Mail Client"; }
        }

        /// <summary>
        /// Counts as configured when a non-empty SMTP login is stored.
        /// </summary>
        public ExpImpAppStatus StatusDetails
        {
            get {
                var result = new ExpImpAppStatus { 
                    Name = Name,
                    IsConfigured = (_smtpData != null) && isSmtpConfigured(_smtpData),
                };
                return result;
            }
        }

        public object ExportData()
        {
           // The export object holds references to the live settings objects.
           MailConfigFullData cfg = new MailConfigFullData {smtpData = _smtpData, mailConfigData = _mailConfigData};
           return cfg;
        }

        /// <summary>
        /// Returns an empty string for null input, wrong types and success alike. SMTP settings are
        /// applied only when the imported login is set. Each imported application setting then
        /// replaces any existing one for the same application.
        /// </summary>
        public string ImportData(object data, SecureString key, string[] currentData)
        {
            if (data == null)
            {
                _logger.Warning("Import Mail Data - data is null");
                return string.Empty;
            }
            MailConfigFullData cfg = data as MailConfigFullData;
            if (cfg == null)
            {
                return string.Empty;
            }
            if (cfg.smtpData != null && isSmtpConfigured(cfg.smtpData))
            {
                // The computer name always comes from the local settings, falling back to
                // Environment.MachineName when blank; no computer name is read from the imported
                // data.
                var computerName = _mailConfigData.ComputerName;
                // backwards compatibility, if the import file does not contain a computer name, take ours
                if (StringUtils.IsNullOrEmpty(_mailConfigData.ComputerName))
                    computerName = Environment.MachineName;
                SetSmtpConfiguration(cfg.smtpData, computerName);
            }
            if (cfg.mailConfigData != null && cfg.mailConfigData.AppMailSettings != null
                && cfg.mailConfigData.AppMailSettings.Count > 0)
            {
                foreach (var appMailSetting in cfg.mailConfigData.AppMailSettings)
                {
                    SetRecipientMailSettingConfiguration(appMailSetting);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Every input is accepted: the result is always an empty string.
        /// </summary>
        public string CanImportData(object data)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reports email-alert settings only when the data carries an SMTP login. Data holding only
        /// application recipient settings reports Default.
        /// </summary>
        public ExpImpProfileStatus CheckData(object data)
        {
            if (data == null)
            {
                _logger.Warning("Import Mail Data - data is null");
                return ExpImpProfileStatus.Default;
            }
            MailConfigFullData cfg = data as MailConfigFullData;
            if (cfg != null && cfg.smtpData != null && isSmtpConfigured(cfg.smtpData))
            {
                 return ExpImpProfileStatus.EmailAlertSettings;
            }
            return ExpImpProfileStatus.Default;
        }
        #endregion
    }
}
