/*
 * Exercises shared utilities: message texts looked up by id, the process-wide logger and its level
 * filter, password-based encryption, XML string serialisation, the mapping between exceptions and
 * communication status codes, and Windows Task Scheduler registration. The logger and scheduler
 * tests touch real machine state, a log file under the common application data folder and a
 * registered task, and remove it afterwards. The logger test also restores the level it changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using TaskScheduler;
using Xunit;

namespace Foundation.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void ExceptionMessageIsLookedUpByIdAndFilledWithArguments()
        {
            // The id selects a format text and 42 fills its placeholder, giving the full sentence
            // checked below, while EventId keeps the id.
            var exception = new EVLEVIAException(MessagesId.GeneralWSManError, 42);

            Assert.Equal(MessagesId.GeneralWSManError, exception.EventId);
            Assert.Equal("General WS-Man error: 42.", exception.Message);
        }

        [Fact]
        public void EveryMessageIdHasAText()
        {
            // Collects the names of ids without a text: a MessagesId counts as missing only when
            // its unlocalized text is null, a NonLocalizedMessagesId when GetMessage gives null or
            // empty.
            var missing = Enum.GetNames(typeof(MessagesId))
                              .Where(name => LocalizedMessages.GetUnlocalizedMessage((MessagesId)Enum.Parse(typeof(MessagesId), name)) == null)
                              .Concat(Enum.GetNames(typeof(NonLocalizedMessagesId))
                                          .Where(name => string.IsNullOrEmpty(LocalizedMessages.GetMessage((NonLocalizedMessagesId)Enum.Parse(typeof(NonLocalizedMessagesId), name)))))
                              .ToList();

            // Any enum member added without a text makes this list non-empty and shows its name in
            // the failure output.
            Assert.Empty(missing);
        }

        [Fact]
        public void AnUndefinedIdGivesAnEmptyText()
        {
            // int.MaxValue is no defined member, and the lookup returns an empty string rather
            // than null or an exception.
            Assert.Equal(string.Empty, LocalizedMessages.GetMessage((MessagesId)int.MaxValue));
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void WritesAtAndAboveItsLevelOnly()
        {
            // Instance is one logger for the whole process, so the test saves its level and
            // restores it in finally.
            var logger = EvleviaLogger.Instance;
            // A unique name gives a log file of its own, so earlier runs and other tests cannot
            // add lines to the text read below.
            var name = "FoundationTests_" + Guid.NewGuid().ToString("N");
            var previousLevel = logger.Level;
            // Init comes before the level is set and before any write, and its name is what the
            // path below rebuilds.
            logger.Init(name);
            // Warning is the threshold: Verbose and Info fall below it and must be dropped.
            logger.Level = LoggingLevel.Warning;
            try
            {
                logger.Verbose("verbose-line");
                logger.Info("info-line");
                logger.Warning("warning-line");
                logger.Log(LoggingLevel.Error, "error-line {0}", 7);
                // Critical takes an exception; only its message text is checked in the file.
                logger.Critical(new InvalidOperationException("critical-line"));
            }
            finally
            {
                // The file is read only after Dispose has run.
                logger.Dispose();
                logger.Level = previousLevel;
            }

            // The log lives in the common application data folder, under a fixed product
            // subfolder, as the name plus ".log".
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    "Intel", "EVLEVIA", "Logs", name + ".log");
            var text = File.ReadAllText(path);
            // The file is deleted before the asserts, so a failing assert still leaves no file
            // behind.
            File.Delete(path);

            Assert.DoesNotContain("verbose-line", text);
            Assert.DoesNotContain("info-line", text);
            Assert.Contains("[Warning] warning-line", text);
            Assert.Contains("[Error] error-line 7", text);
            Assert.Contains("critical-line", text);
        }

        [Fact]
        public void ServicePiecesImportTheOneLoggerThroughMef()
        {
            // The catalog holds only the logger type, and the ILogger export must be the same
            // object as Instance, not a new one.
            using (var container = new CompositionContainer(new TypeCatalog(typeof(EvleviaLogger))))
            {
                Assert.Same(EvleviaLogger.Instance, container.GetExportedValue<ILogger>());
            }
        }
    }

    public class EncryptionTests
    {

        [Fact]
        public void SaltedEncryptionRoundTripsAndRefusesAWrongPassword()
        {
            // Two ids in a list: the decrypted value must come back as an equal List<Guid>.
            var ids = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };

            var first = Encryption.EncryptWithSalt(SecurityUtils.ConvertToSecureString("Service#Pass1"), ids);
            var second = Encryption.EncryptWithSalt(SecurityUtils.ConvertToSecureString("Service#Pass1"), ids);

            // Two encryptions of the same password and data must differ, so equal data cannot be
            // spotted by comparing stored values.
            Assert.NotEqual(first, second);
            Assert.Equal(ids, Encryption.DecryptWithSalt<List<Guid>>(SecurityUtils.ConvertToSecureString("Service#Pass1"), first));
            // A wrong password fails with CryptographicException rather than returning wrong data.
            Assert.Throws<CryptographicException>(() => Encryption.DecryptWithSalt<List<Guid>>(SecurityUtils.ConvertToSecureString("Service#Pass2"), first));
        }

        [Fact]
        public void ProfileDataDecryptsToItsTextOrToEmptyWithAWrongPassword()
        {
            // The non-ASCII character checks that StrToByteArray and GetDecryptedData agree on the
            // text encoding.
            var profile = Encryption.Encrypt(SecurityUtils.ConvertToSecureString("Profile#1"), SecurityUtils.StrToByteArray("<Profile>ü</Profile>"));

            Assert.Equal("<Profile>ü</Profile>", Encryption.GetDecryptedData(profile, SecurityUtils.ConvertToSecureString("Profile#1")));
            // Unlike the salted decryption, a wrong password here gives an empty string instead of
            // an exception, and a change of case alone makes it wrong.
            Assert.Equal(string.Empty, Encryption.GetDecryptedData(profile, SecurityUtils.ConvertToSecureString("profile#1")));
            // Cutting off the last byte damages the data, which also yields an empty string.
            Assert.Equal(string.Empty, Encryption.GetDecryptedData(profile.Take(profile.Length - 1).ToArray(), SecurityUtils.ConvertToSecureString("Profile#1")));
        }
    }

    public class StringSerializerTests
    {
        [Fact]
        public void ObjectRoundTripsThroughItsXmlText()
        {
            // The message text holds the XML special characters <, & and double quotes, which
            // serialisation must escape and restore.
            var message = new EvleviaMessage
            {
                ApplicationId = Guid.NewGuid(),
                EventId = (int)MessagesId.MonitoredSwNotRunning,
                Message = "a < b & \"c\"",
                EventSeverityLevel = SeverityLevel.Critical,
                AlertDestination = AlertDestination.Tray
            };

            var xml = StringSerializer.SerializeObject(message);
            var copy = StringSerializer.DeserializeObject<EvleviaMessage>(xml);

            // The copy is a new object, so this relies on EvleviaMessage's equality; the next line
            // compares the text itself.
            Assert.Equal(message, copy);
            Assert.Equal(message.Message, copy.Message);
            // Severity and destination are expected to read back as Error and NotificationIcon,
            // not as the Critical and Tray assigned above.
            Assert.Equal(SeverityLevel.Error, copy.EventSeverityLevel);
            Assert.Equal(AlertDestination.NotificationIcon, copy.AlertDestination);
        }

        [Fact]
        public void VersionIsAddedToTheRootOfTheDocument()
        {
            // A one-item int list serialises with the root element ArrayOfInt, and the version
            // attribute is added to that root.
            var xml = StringSerializer.GetXmlDocumentWithVersionString(StringSerializer.SerializeObject(new List<int> { 1 }), "2.1.0.5");

            Assert.Contains("<ArrayOfInt", xml);
            Assert.Contains("Version=\"2.1.0.5\"", xml);
        }
    }

    public class CommunicationLayerStatusTests
    {
        [Fact]
        public void ServiceNotReadyTravelsAsItsStatusAndBack()
        {
            // Each exception maps to an int status; casting it back to Status and calling
            // ThrowOnError raises the matching exception.
            var code = new ServiceNotReadyException().ToIntCommunicationLayerStatus();

            Assert.Equal((int)Status.ServiceNotReady, code);
            Assert.Throws<ServiceNotReadyException>(() => ((Status)code).ThrowOnError());
        }

        [Fact]
        public void AdminControlModeComesBackAsProvisioningModeException()
        {
            // ProvisioningModeException gets its own status and comes back as the same exception
            // type.
            var code = new ProvisioningModeException().ToIntCommunicationLayerStatus();

            Assert.Throws<ProvisioningModeException>(() => ((Status)code).ThrowOnError());
        }

        [Fact]
        public void PasswordLockComesBackAsTheStatusTheUiChecks()
        {
            // A password-lock exception does not come back as its own type: it arrives as
            // CommunicationLayerException carrying the password-locked status, which callers read
            // through Status.
            var code = new EVLEVIAException(MessagesId.MessagePasswordLock).ToIntCommunicationLayerStatus();

            var exception = Assert.Throws<CommunicationLayerException>(() => ((Status)code).ThrowOnError());
            Assert.Equal(Status.EVLEVIA_E_PASSWORD_LOCKED, exception.Status);
            // The message starts with a fixed text followed by the status.
            Assert.StartsWith("Communication with the service failed with status ", exception.Message);
        }

        [Fact]
        public void PlainExceptionsMapByTypeAndSuccessThrowsNothing()
        {
            // Exceptions without a status of their own are mapped by type: access denied, bad
            // parameter, and a general failure for IOException.
            Assert.Equal((int)Status.FW_CommunicationFail_AccessDenied, new UnauthorizedAccessException().ToIntCommunicationLayerStatus());
            Assert.Equal((int)Status.TLK_CommunicationFail_BadParameter_Exception, new ArgumentNullException("x").ToIntCommunicationLayerStatus());
            Assert.Equal((int)Status.FW_CommunicationFail_Exception, new IOException().ToIntCommunicationLayerStatus());

            // Success returns normally; an exception here fails the test.
            Status.Success.ThrowOnError();
        }
    }

    public class TaskSchedulerUtilsTests
    {
        [Fact]
        public void ScheduledTaskIsRegisteredWithItsActionAndUnscheduled()
        {
            // A TaskFrequencyInDays of 3 must reappear as the daily trigger's DaysInterval, and
            // the unique name keeps runs from meeting a task of the same name.
            var task = new TaskDataBase
            {
                TaskName = "FoundationTests " + Guid.NewGuid().ToString("N"),
                ProductName = "EVLEVIA",
                ActionPath = @"C:\Program Files\EVLEVIA\Notifier.exe",
                Arguments = "-silent",
                TaskFrequencyInDays = 3,
                LogonType = _TASK_LOGON_TYPE.TASK_LOGON_GROUP,
                UserId = "Users"
            };

            // ScheduleTask registers the task in the real Task Scheduler, and the test reads it
            // back through the COM API.
            TaskSchedulerUtils.ScheduleTask(task);

            var scheduler = new TaskSchedulerClass();
            // Null arguments connect to the local scheduler as the current user.
            scheduler.Connect(null, null, null, null);
            // The task is looked up in the folder given by TaskFolderPath.
            var registered = scheduler.GetFolder(task.TaskFolderPath).GetTask(task.TaskName);
            // Single requires exactly one action and one trigger, and the casts require an exec
            // action and a daily trigger.
            var action = (IExecAction)registered.Definition.Actions.Cast<IAction>().Single();
            var trigger = (IDailyTrigger)registered.Definition.Triggers.Cast<ITrigger>().Single();
            Assert.Equal(task.ActionPath, action.Path);
            Assert.Equal("-silent", action.Arguments);
            Assert.Equal(3, trigger.DaysInterval);
            Assert.Equal("Task scheduled by EVLEVIA.", registered.Definition.RegistrationInfo.Description);
            // TaskExists must agree with what the scheduler shows.
            Assert.True(TaskSchedulerUtils.TaskExists(task));

            // After UnscheduleTask the scheduler no longer has the task, so TaskExists turns
            // false.
            TaskSchedulerUtils.UnscheduleTask(task);

            Assert.False(TaskSchedulerUtils.TaskExists(task));
        }
    }
}
