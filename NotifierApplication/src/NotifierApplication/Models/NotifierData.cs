namespace NotifierApplication.Models
{
    using System;
    using System.Xml.Serialization;
    using Intel.EVLEVIA.Common;
    using Intel.EVLEVIA.Common.Configuration;
    using Microsoft.Win32;

    /// <summary>
    /// What the notifier keeps for the user between its runs: how many reminders it has shown and
    /// whether the user asked never to be reminded again. The file lies in the user's own data
    /// folder, since the notifier runs in each user's session without elevation; how many
    /// reminders there are comes from NotifierConfigurationData. Once ForceStoreOnSet is on,
    /// every change is written at once, because the notifier may end the process right after it.
    /// </summary>
    [XmlRoot("NotifierData")]
    public class NotifierData : XmlFile<NotifierData>
    {
        internal static string DataFileName = GlobalApplicationInfo.LocalApplicationDataPath + "NotifierData.xml";

        private int _reminders;

        private bool _neverRemindMeAgain;

        public int Reminders
        {
            get { return _reminders; }
            set
            {
                _reminders = value;
                Store();
            }
        }

        public bool NeverRemindMeAgain
        {
            get { return _neverRemindMeAgain; }
            set
            {
                _neverRemindMeAgain = value;
                Store();
            }
        }

        [XmlIgnore]
        public bool ForceStoreOnSet { get; set; }

        /// <summary>
        /// A reminder may be shown now.
        /// </summary>
        public bool HaveRemindersLeft
        {
            get { return !NeverRemindMeAgain && Reminders < GlobalApplicationInfo.NotificationsNumber; }
        }

        /// <summary>
        /// Another reminder may follow the one shown now, so "not yet" is still a choice.
        /// </summary>
        public bool WillHaveRemindersLeft
        {
            get { return !NeverRemindMeAgain && Reminders + 1 < GlobalApplicationInfo.NotificationsNumber; }
        }

        /// <summary>
        /// The program that configures the product, beside the notifier.
        /// </summary>
        public string ConfigExeName
        {
            get { return GlobalApplicationInfo.EvleviaExecutableName; }
        }

        /// <summary>
        /// Makes the program open its configuration (042 App: "-configure").
        /// </summary>
        public string ConfigParams
        {
            get { return "-configure"; }
        }

        /// <summary>
        /// The service reports its configuration as done.
        /// </summary>
        public static bool IsEvleviaConfigured
        {
            get { return new Intel.EVLEVIA.ServiceManager.Common.ServiceManager().IsServiceConfigured(); }
        }

        /// <summary>
        /// Windows has left its setup and audit modes, the test the service makes before it
        /// schedules the notifier.
        /// </summary>
        public static bool InUserMode
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\State"))
                {
                    return key != null && "IMAGE_STATE_COMPLETE".Equals(key.GetValue("ImageState") as string, StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }

        public void Load()
        {
            var stored = Load(DataFileName, XmlFileSecurity.None);
            _reminders = stored._reminders;
            _neverRemindMeAgain = stored._neverRemindMeAgain;
            FileName = DataFileName;
            Security = XmlFileSecurity.None;
        }

        public void IncreaseReminders()
        {
            Reminders = Reminders + 1;
        }

        private void Store()
        {
            if (ForceStoreOnSet)
            {
                Save();
            }
        }
    }
}
