/*
 * Saves and reloads the service's configuration file in a temporary data folder, and checks value
 * rules of the energy saver and software monitor data. The static constructor points the
 * application data path at a new folder before the first ServiceData use, and Dispose deletes that
 * folder after each test, so each test's first Load makes a new file. The profile test takes a
 * software list through an exported settings profile and reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Xunit;
using HealthTaskData = Intel.EVLEVIA.PCHealthCenter.Common.TaskData;
using EnergySaverTaskData = Intel.EVLEVIA.EnergySaver.Common.TaskData;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The service's configuration file, written to a temporary data folder: ServiceData takes its
    /// file name from the data folder the first time it is used.
    /// </summary>
    public class ServiceDataTests : IDisposable
    {
        /// <summary>
        /// A new folder name per run, ending in a separator so the StartsWith check below matches
        /// only files inside it, not a sibling folder with the same prefix.
        /// </summary>
        private static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "ServiceDataTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        /// <summary>
        /// A static constructor runs before the first instance is created, so the path is set
        /// before any test method calls ServiceData.
        /// </summary>
        static ServiceDataTests()
        {
            GlobalApplicationInfo.ApplicationDataPath = DataFolder;
        }

        /// <summary>
        /// xUnit creates a class instance for each test and disposes it afterwards, so the folder
        /// and everything Save wrote in it are gone before the next test.
        /// </summary>
        public void Dispose()
        {
            // The check keeps Dispose from throwing after a test that never created the folder.
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }

        /// <summary>
        /// Each test must start with no file: Load then creates one and reports NewFileCreated, and
        /// the assert fails if a file remained.
        /// </summary>
        private static ServiceData NewFile()
        {
            var data = ServiceData.Load();
            Assert.Equal(ConfigurationFileLoadStatus.NewFileCreated, data.FileLoadStatus);
            return data;
        }

        [Fact]
        public void EverySectionIsSavedAndLoadedBack()
        {
            var data = NewFile();
            // The file name comes from the data folder set in the static constructor.
            Assert.StartsWith(DataFolder, ServiceData.Filename);
            // One value is set in each section here, so the reload below shows each of these
            // sections is written and read.
            data.UsbBlockingData.UsbBlockerConfigured = true;
            data.EnrollmentData.LastKnownCulture = "de-DE";
            data.WindowsPowerManagementData.PowerSchemeSettings = new PowerSchemeSettings { SleepAfterOnAC = 600 };
            data.MessagesConfigurationData.SeverityStateBookkeeper.Add(new DataItem("app", new EventState { SeverityLevel = SeverityLevel.Warning }));
            data.SoftwareMonitorData.Timeout = 45;
            data.HealthCenterData.TasksData.Add(new HealthTaskData { Name = "Disk cleanup" });
            data.BackupRecoverData.BackupPartition = 'E';
            data.SmtpData.Hostname = "mail.example.com";
            data.MailConfigData.ComputerName = "PC-1";
            data.UpdateData.UpdateAvailable = true;
            // EnergySaverData is replaced by a new object before a task is added to it, so the
            // saved file holds that new object.
            data.EnergySaverData = new EnergySaverData { ConfigurationStatus = ConfigurationStatus.Configured };
            // 1080 minutes after midnight is 18:00.
            data.EnergySaverData.TasksData.Add(new EnergySaverDataItem { DayOfWeek = DayOfWeek.Friday, SleepTimeOfDayInMinutes = 1080 });
            data.IsvHealthCenterData.TasksData.Add(new IsvTaskData { Name = "Vendor task" });
            data.IsvSwMonitorData.IsvSoftwareData.Add(new IsvSoftwareData { ApplicationName = "Vendor app" });
            data.IsvCarouselData.CarouselApplications.Add(new IsvUIApplication { ApplicationName = "Vendor tile" });
            data.ExportImportData.ExportedVersion = 4;
            data.AssociateData.IsAuthenticationMessageValid = true;
            data.LockerData.DataItems.Add(new LockDataItem { Key1 = "user", Counter = 2 });
            data.CarouselApplicationsData.UserAcceptedUnsignedApplications = true;
            // The UI settings are kept per culture as XML text.
            data.AllUiSettingsData.AllLocalizedUiSettingsData["en-US"] = "<UiSettingsData />";
            data.AllResellerUiSettingsData.AllLocalizedUiSettingsData["fr-FR"] = "<ResellerUiSettingsData />";
            // Save writes the file to disk, and Load below builds a new object from it.
            data.Save();

            var loaded = ServiceData.Load();

            // OK rather than NewFileCreated shows the file saved above was found.
            Assert.Equal(ConfigurationFileLoadStatus.OK, loaded.FileLoadStatus);
            Assert.True(loaded.UsbBlockingData.UsbBlockerConfigured);
            Assert.Equal("de-DE", loaded.EnrollmentData.LastKnownCulture);
            // The literals 600UL and 2U give ulong and uint arguments, so Assert.Equal compares
            // values of the same type.
            Assert.Equal(600UL, loaded.WindowsPowerManagementData.PowerSchemeSettings.SleepAfterOnAC);
            Assert.Equal(SeverityLevel.Warning, loaded.MessagesConfigurationData.SeverityStateBookkeeper.Single(i => i.Key == "app").Value.SeverityLevel);
            Assert.Equal(45, loaded.SoftwareMonitorData.Timeout);
            Assert.Equal("Disk cleanup", loaded.HealthCenterData.TasksData.Single().Name);
            Assert.Equal('E', loaded.BackupRecoverData.BackupPartition);
            Assert.Equal("mail.example.com", loaded.SmtpData.Hostname);
            Assert.Equal("PC-1", loaded.MailConfigData.ComputerName);
            Assert.True(loaded.UpdateData.UpdateAvailable);
            Assert.Equal(ConfigurationStatus.Configured, loaded.EnergySaverData.ConfigurationStatus);
            Assert.Equal(1080, loaded.EnergySaverData.TasksData.Single(t => t.DayOfWeek == DayOfWeek.Friday).SleepTimeOfDayInMinutes);
            Assert.Equal("Vendor task", loaded.IsvHealthCenterData.TasksData.Single().Name);
            Assert.Equal("Vendor app", loaded.IsvSwMonitorData.IsvSoftwareData.Single().ApplicationName);
            Assert.Equal("Vendor tile", loaded.IsvCarouselData.CarouselApplications.Single().ApplicationName);
            Assert.Equal(4, loaded.ExportImportData.ExportedVersion);
            Assert.True(loaded.AssociateData.IsAuthenticationMessageValid);
            Assert.Equal(2U, loaded.LockerData.DataItems.Single(i => i.Key1 == "user").Counter);
            Assert.True(loaded.CarouselApplicationsData.UserAcceptedUnsignedApplications);
            Assert.Equal("<UiSettingsData />", loaded.AllUiSettingsData.AllLocalizedUiSettingsData["en-US"]);
            Assert.Equal("<ResellerUiSettingsData />", loaded.AllResellerUiSettingsData.AllLocalizedUiSettingsData["fr-FR"]);
        }

        [Fact]
        public void ADamagedFileIsReadFromTheBackupThatSaveWrites()
        {
            // Save here also writes the backup copy that the load falls back on.
            var data = NewFile();
            data.MailConfigData.ComputerName = "PC-2";
            data.Save();
            // Overwriting the main file with text that is not XML forces the fallback.
            File.WriteAllText(ServiceData.Filename, "damaged");

            var loaded = ServiceData.Load();

            // The load still reports OK and gives the saved name, so the values came from the
            // backup.
            Assert.Equal(ConfigurationFileLoadStatus.OK, loaded.FileLoadStatus);
            Assert.Equal("PC-2", loaded.MailConfigData.ComputerName);
        }
    }

    public class EnergySaverDataTests
    {
        [Fact]
        public void ATaskForADayOutsideTheWeekIsRefused()
        {
            // Saturday is the last valid value, 6, counting from Sunday as 0.
            var task = new EnergySaverTaskData { DayOfWeek = DayOfWeek.Saturday };

            // 7 lies outside the week: the setter throws and the earlier value stays.
            Assert.Throws<ArgumentOutOfRangeException>(() => task.DayOfWeek = (DayOfWeek)7);
            Assert.Equal(DayOfWeek.Saturday, task.DayOfWeek);
        }
    }

    public class SoftwareMonitorDataTests
    {
        /// <summary>
        /// The Software Monitor exports its list of software into the settings profile, and an
        /// import reads it back from there.
        /// </summary>
        [Fact]
        public void MonitoredSoftwareTravelsThroughAnExportedProfile()
        {
            // Version and BuildVersion travel with the profile, and Version is checked at the end.
            var profile = new EvleviaProfile { BuildVersion = "1.0.0.0", Version = 3 };
            // ExecutableName is filled by a collection initializer, which adds to the list the
            // object already holds.
            var software = new List<SoftwareData>
            {
                new SoftwareData { ApplicationName = "Antivirus", ExecutableName = { "av.exe", "avsvc.exe" }, ExecutableType = SoftwareType.Service, Guid = Guid.NewGuid(), Pid = 1234 },
                new SoftwareData { ApplicationName = "Backup", ExecutableName = { "backup.exe" }, IsIntelApp = true }
            };
            // AddApp stores the list under the software monitor's id, together with a name and a
            // flag.
            profile.AddApp(GlobalApplicationInfo.SwMonitorGuid, "Software Monitor", true, software);

            var xml = EvleviaProfile.Serialize(profile);
            // DeSerialize must give the app data back as its own list type, not as raw XML, which
            // the IsType check below requires.
            var imported = EvleviaProfile.DeSerialize(xml);

            var app = imported.Apps.Single();
            Assert.Equal(GlobalApplicationInfo.SwMonitorGuid, app._appID);
            var list = Assert.IsType<List<SoftwareData>>(app._appData);
            Assert.Equal(new[] { "av.exe", "avsvc.exe" }, list[0].ExecutableName);
            Assert.Equal(SoftwareType.Service, list[0].ExecutableType);
            Assert.Equal(software[0].Guid, list[0].Guid);
            Assert.Equal(1234, list[0].Pid);
            // The boolean flag stays false where it was not set.
            Assert.False(list[0].IsIntelApp);
            // The second entry never set Pid and reads back -1, while the XML holds no
            // <PID>-1</PID>, so that default is not written out as such.
            Assert.Equal(-1, list[1].Pid);
            Assert.True(list[1].IsIntelApp);
            Assert.DoesNotContain("<PID>-1</PID>", xml);
            Assert.Equal(3, imported.Version);
        }
    }
}
