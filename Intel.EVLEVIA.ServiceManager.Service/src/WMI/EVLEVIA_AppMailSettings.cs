/*
 * Exposes each application's mail alert settings as WMI instances keyed by application id.
 * Enumerate reads the settings without authentication and converts each one into an instance.
 * SetAppMailSettings checks the frequency, builds an AppMailSettings, and stores it through the
 * imports inside SafeRunWmiTask, which is given the caller's service password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    /// <summary>
    /// The mail alert settings of each application over WMI.
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_AppMailSettings", Singleton = false)]
    public class EVLEVIA_AppMailSettings : WmiImportedBase<EnrollmentWmiImports>
    {
        [ManagementBind]
        public EVLEVIA_AppMailSettings([ManagementName("ApplicationId")] string applicationId)
        {
            ApplicationId = applicationId;
        }

        [ManagementKey]
        public string ApplicationId { get; set; }

        [ManagementProbe]
        public string[] RecipientMails { get; set; }

        [ManagementProbe]
        public bool SendAlert { get; set; }

        [ManagementProbe]
        public int SendMailFrequency { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_AppMailSettings> Enumerate()
        {
            List<AppMailSettings> appMailSettings;
            // A nonzero result from SafeRunWmiTaskNoAuthRequired means the read failed.
            // Enumeration then yields no instances instead of throwing.
            if (SafeRunWmiTaskNoAuthRequired(() => Imports.AppMailSetting.EnumerateAppMailSettings().ToList(), out appMailSettings) != 0)
            {
                appMailSettings = new List<AppMailSettings>();
            }

            foreach (var settings in appMailSettings)
            {
                // The Guid id becomes its string form for the WMI key, and the frequency enum is
                // exposed as its integer value.
                yield return new EVLEVIA_AppMailSettings(settings.ApplicationId.ToString())
                {
                    RecipientMails = settings.RecipientMails.ToArray(),
                    SendAlert = settings.SendAlerts,
                    SendMailFrequency = (int)settings.SendMailFrequency
                };
            }
        }

        [ManagementTask]
        public static int SetAppMailSettings(string applicationId, string[] recipientMails, bool sendAlert, int sendMailFrequency, char[] servicePassword)
        {
            // Enum.IsDefined accepts only integers that are declared members of SendMailFrequency.
            // Any other number returns InvalidParameter before the password is used.
            if (!Enum.IsDefined(typeof(SendMailFrequency), sendMailFrequency))
            {
                return (int)Status.InvalidParameter;
            }

            return SafeRunWmiTask(() =>
            {
                // The id string is parsed as a Guid inside the task, so a malformed id fails
                // within SafeRunWmiTask.
                var appMailSettings = new AppMailSettings
                {
                    ApplicationId = new Guid(applicationId),
                    SendAlerts = sendAlert,
                    SendMailFrequency = (SendMailFrequency)sendMailFrequency
                };
                // A null recipient array adds no recipients.
                appMailSettings.RecipientMails.AddRange(recipientMails ?? new string[0]);

                Imports.AppMailSetting.SetRecipientMailSettingConfiguration(appMailSettings);
            }, servicePassword.ConvertToSecureString(), true, true, true);
        }
    }
}
