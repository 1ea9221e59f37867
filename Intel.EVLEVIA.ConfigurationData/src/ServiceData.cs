/*
 * Gathers the configuration sections of the services into one XML document, backed by a file in
 * the application data folder. The constructor calls Clear, so the sections start as fresh default
 * objects. Load reads the file through the inherited LoadOrClear with local DPAPI protection, and
 * Save writes a DPAPI backup before the inherited save. MEF exports the class and each section, so
 * other parts can import the whole store as IServiceData or a single section by its type.
 * ConvertWhenUpgrade moves older SMTP password data into the secure field and saves.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ConfigurationData
{
    [Export(typeof(IServiceData))]
    [XmlRoot("ServiceData")]
    public sealed class ServiceData : XmlFile<ServiceData>, IServiceData
    {
        [XmlElement("UsbBlockingData")]
        [Export]
        public UsbBlockingData UsbBlockingData { get; set; }

        [Export]
        [XmlElement("EnrollmentData")]
        public EnrollmentData EnrollmentData { get; set; }

        [Export]
        [XmlElement("WindowsPowerManagementData")]
        public WindowsPowerManagementData WindowsPowerManagementData { get; set; }

        [XmlElement("MessagesConfigurationData")]
        [Export]
        public MessagesConfigurationData MessagesConfigurationData { get; set; }

        [XmlElement("SoftwareMonitorData")]
        [Export]
        public SoftwareMonitorData SoftwareMonitorData { get; set; }

        [Export]
        [XmlElement("HealthCenterData")]
        public HealthCenterData HealthCenterData { get; set; }

        [Export]
        [XmlElement("BackupRecoverData")]
        public BackupRecoverData BackupRecoverData { get; set; }

        [XmlElement("SmptData")]
        [Export]
        public SmtpData SmtpData { get; set; }

        [Export]
        [XmlElement("MailConfigData")]
        public MailConfigData MailConfigData { get; set; }

        [Export]
        [XmlElement("UpdateData")]
        public UpdateData UpdateData { get; set; }

        [Export]
        [XmlElement("EnergySaver")]
        public EnergySaverData EnergySaverData { get; set; }

        [Export]
        [XmlElement("IsvHealthCenterData")]
        public IsvHealthCenterData IsvHealthCenterData { get; set; }

        [Export]
        [XmlElement("IsvSwMonitorData")]
        public IsvSwMonitorData IsvSwMonitorData { get; set; }

        [Export]
        [XmlElement("Carousel")]
        public IsvCarouselData IsvCarouselData { get; set; }

        [Export]
        [XmlElement("ExportImportData")]
        public ExportImportData ExportImportData { get; set; }

        [Export]
        [XmlElement("AssociateData")]
        public AssociateData AssociateData { get; set; }

        [XmlElement("LockerData")]
        [Export]
        public LockerData LockerData { get; set; }

        [Export]
        [XmlElement("CarouselApplicationsData")]
        public CarouselApplicationsData CarouselApplicationsData { get; set; }

        [Export]
        [XmlElement("AllUiSettingsData")]
        public AllUiSettingsData AllUiSettingsData { get; set; }

        [XmlElement("AllResellerUiSettingsData")]
        [Export]
        public AllResellerUiSettingsData AllResellerUiSettingsData { get; set; }


        /// <summary>
        /// Computed once, when the type is first used, by appending a looked-up file name to the
        /// application data path.
        /// </summary>
        public static readonly string Filename =
            GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.EVLEVIA_OPS_CFG_FILENAME);

        /// <summary>
        /// Fills every section except EnergySaverData, which is set only on platforms with that
        /// feature.
        /// </summary>
        public ServiceData()
        {
            Clear();
        }

        public void Clear()
        {
            SoftwareMonitorData = new SoftwareMonitorData();
            UsbBlockingData = new UsbBlockingData(new UsbPolicy(), new System.Collections.Generic.List<Intel.EVLEVIA.UsbBlocker.Common.UsbDevice>(), false);

            EnrollmentData = new EnrollmentData();

            MessagesConfigurationData = new MessagesConfigurationData();
            HealthCenterData = new HealthCenterData();
            SmtpData = new SmtpData();
            MailConfigData = new MailConfigData();
            BackupRecoverData = new BackupRecoverData();
            UpdateData = new UpdateData();
            // Without the energy checker feature, this section stays as it was: null on a new
            // instance, or its earlier value when Clear resets an existing one.
            if(PlatformFeatureManager.Instance.HasFeature(PlatformFeature.IntelEnergyChecker))
                 EnergySaverData = new EnergySaverData();
            WindowsPowerManagementData = new WindowsPowerManagementData();
            IsvHealthCenterData = new IsvHealthCenterData();
            IsvSwMonitorData = new IsvSwMonitorData();
            IsvCarouselData = new IsvCarouselData();
            ExportImportData = new ExportImportData();
            CarouselApplicationsData = new CarouselApplicationsData();
            AllUiSettingsData = new AllUiSettingsData();
            AllResellerUiSettingsData = new AllResellerUiSettingsData();
            AssociateData = new AssociateData();
            LockerData = new LockerData();
        }

        public static ServiceData Load()
        {
            // Passes local DPAPI protection together with the fixed file path. LoadOrClear decides
            // what happens with a missing or unreadable file.
            XmlFileSecurity protectionLevel = XmlFileSecurity.DPAPI_Local;

            return LoadOrClear(Filename, protectionLevel);
        }

        /// <summary>
        /// Explicit implementation that forwards to the inherited property, so the interface member
        /// and the base class share one value.
        /// </summary>
        ConfigurationFileLoadStatus IServiceData.FileLoadStatus
        {
            get { return base.FileLoadStatus; }
            set { base.FileLoadStatus = value; }
        }

        //Save active file and reference file
        public new void Save()
        {
            // The backup is written under the shared lock, and base.Save runs after the lock is
            // released. Save hides the base method rather than overriding it, so a call through an
            // XmlFile<ServiceData> reference skips the backup.
            lock (_syncObject)
            {
                SaveDpApiBackup(Filename);
            }
            base.Save();
        }

        public static void ConvertWhenUpgrade(ServiceData serviceData, Version upgradedFromVersion)
        {
            // Example: upgrading from 2.2 or from 2.1.0 returns at once without saving, because a
            // Version with a build part compares greater than "2.1". Upgrading from exactly "2.1"
            // skips the password step but still saves.
            if (upgradedFromVersion.CompareTo(new Version("2.1")) > 0)
            {
                    return;
            }
            // From 2.0, a non-empty plain Password is converted into the secure MailPassword.
            // Password is set to null in either case, so the plain value is dropped.
            if (upgradedFromVersion.CompareTo(new Version("2.1")) < 0)
            {
                //changes in SMTP classes 
                if (!string.IsNullOrEmpty(serviceData.SmtpData.Password))
                {
                    serviceData.SmtpData.MailPassword = (SerializedSecString)SecurityUtils.ConvertToSecureString(serviceData.SmtpData.Password);

                }
                serviceData.SmtpData.Password = null;
            }
            // Goes through this class's Save, so the backup is written too.
            serviceData.Save();
        }
    }
}
