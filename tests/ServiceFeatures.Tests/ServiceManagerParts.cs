/*
 * Sets up the shared ground for the service manager tests. An xunit collection fixture points the
 * application data path at a unique temporary folder, fixes the message culture to en-US, and
 * deletes the folder after the collection's last test. A helper builds a MEF container from a
 * fixed catalog of part types plus hand-made data objects, one of which holds configured service
 * credentials, and hands parts out by contract. Tests create the helper inside the collection, so
 * the data path and culture are already set when parts are composed.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Security;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Service;
using Intel.EVLEVIA.ServiceManager.Service.WMI;
using Intel.EVLEVIA.UsbBlocker.Service;
using Intel.EVLEVIA.Utils;
using Moq;
using SynoLor;
using Xunit;
using ServiceManagerPiece = Intel.EVLEVIA.ServiceManager.Service.ServiceManager;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The tests of the service manager's pieces run after the others, one at a time, with the
    /// product's data folder pointed at a temporary folder of their own.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ServiceManagerCollection : ICollectionFixture<ServiceManagerCollection.DataFolder>
    {
        /// <summary>
        /// The same string must appear in each test class's [Collection] attribute, or that class
        /// runs outside this fixture and its serial ordering.
        /// </summary>
        public const string Name = "Service manager";

        /// <summary>
        /// xunit creates one instance before the first test of the collection and disposes it after
        /// the last.
        /// </summary>
        public sealed class DataFolder : IDisposable
        {
            /// <summary>
            /// A 32-hex-digit "N" GUID makes the folder unique per run. The separator is appended
            /// after Combine, so the value ends with it.
            /// </summary>
            private readonly string _path = Path.Combine(Path.GetTempPath(), "ServiceManagerTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

            public DataFolder()
            {
                // This is a static, process-wide setting, which is why the collection turns
                // parallel execution off.
                GlobalApplicationInfo.ApplicationDataPath = _path;
                // The service host sets the language of the messages before it composes the parts.
                LocalizedMessages.Culture = new CultureInfo("en-US");
            }

            public void Dispose()
            {
                // The folder exists only if some part wrote to it, so the check avoids a
                // DirectoryNotFoundException; true deletes its contents too.
                if (Directory.Exists(_path))
                {
                    Directory.Delete(_path, true);
                }
            }
        }
    }

    /// <summary>
    /// The service manager's pieces (036) composed as the service host composes them, over service
    /// data sections of their own that hold an enrolled service (password Password), on the STUB
    /// firmware platform (App.config). Only the USB blocker is a stand-in.
    /// </summary>
    internal sealed class ServiceManagerParts : IDisposable
    {
        /// <summary>
        /// Same value as the secure password given to ServiceCredentials below, so tests can pass
        /// it back and expect a match.
        /// </summary>
        public const string Password = "Service#1";

        /// <summary>
        /// These data objects are public fields so a test can read or change the very instances the
        /// container hands to the parts.
        /// </summary>
        public readonly EnrollmentData Enrollment = new EnrollmentData();
        public readonly SmtpData Smtp = new SmtpData();
        public readonly MailConfigData MailConfig = new MailConfigData();
        public readonly ExportImportData ExportImport = new ExportImportData();
        public readonly LockerData Locker = new LockerData();
        public readonly CompositionContainer Container;

        public ServiceManagerParts()
        {
            // Set before the object is exported at 79.
            Enrollment.ServiceConfigured = true;
            Enrollment.ServiceCredentials = new ServiceCredentials(new Credentials("SBAAMTUser", Secure("Fw#123456")), Secure(Password), "Pet?", Secure("Rex"), true, "PC-1");

            // Only these types are discovered as parts. Every other import must be met by a value
            // exported below, or GetExportedValue throws a composition error. The alias
            // ServiceManagerPiece separates the type from the namespace of the same name.
            Container = new CompositionContainer(new TypeCatalog(
                typeof(ServiceManagerPiece), typeof(Messages), typeof(MailClient), typeof(ExportImportManager),
                typeof(IsvSdkManager), typeof(CcfOperationsManager), typeof(ActionLocker), typeof(ApplicationConfigurationManager),
                typeof(UiSettingsConfigurationManager), typeof(ResellerUiSettingsConfigurationManager), typeof(WindowsPowerManagement),
                typeof(EnrollmentWmiImports)));
            Container.ComposeExportedValue(Enrollment);
            Container.ComposeExportedValue(Smtp);
            Container.ComposeExportedValue(MailConfig);
            Container.ComposeExportedValue(ExportImport);
            Container.ComposeExportedValue(Locker);
            // Data that no test inspects is exported as fresh default instances.
            Container.ComposeExportedValue(new UpdateData());
            Container.ComposeExportedValue(new MessagesConfigurationData());
            Container.ComposeExportedValue(new IsvHealthCenterData());
            Container.ComposeExportedValue(new IsvCarouselData());
            Container.ComposeExportedValue(new IsvSwMonitorData());
            Container.ComposeExportedValue(new AssociateData());
            Container.ComposeExportedValue(new CarouselApplicationsData());
            Container.ComposeExportedValue(new AllUiSettingsData());
            Container.ComposeExportedValue(new AllResellerUiSettingsData());
            Container.ComposeExportedValue(new WindowsPowerManagementData());
            // The explicit type argument registers the logger under the ILogger contract rather
            // than its concrete type's.
            Container.ComposeExportedValue<ILogger>(EvleviaLogger.Instance);
            // Loose mocks: every member returns its default value and records the call.
            Container.ComposeExportedValue(new Mock<IServiceData>().Object);
            Container.ComposeExportedValue(new Mock<IUsbBlocker>().Object);
        }

        /// <summary>
        /// Throws if no export, or more than one, matches T. MEF creates the part on first request.
        /// </summary>
        public T Get<T>()
        {
            return Container.GetExportedValue<T>();
        }

        public static SecureString Secure(string text)
        {
            return SecurityUtils.ConvertToSecureString(text);
        }

        /// <summary>
        /// Disposes the container and the parts it created. The exported values are still owned by
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Container.Dispose();
        }
    }
}
