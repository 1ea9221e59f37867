/*
 * Exposes the SMTP mail settings as one readable WMI instance and offers two tasks.
 * SetSmtpConfiguration stores a new configuration and requires the service password. SendTestMail
 * sends a message with caller-supplied settings and passes no password. Enumerate copies the
 * current values from Imports.MailSetting into a single instance keyed by version 1. If reading
 * them throws, the error is logged and nothing is yielded.
 */
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_MailSetting", Singleton = false)]
    public class EVLEVIA_MailSetting : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// The only key value Enumerate produces.
        /// </summary>
        private static readonly int MailSettingsVersion = 1;
        [ManagementBind]
        public EVLEVIA_MailSetting([ManagementName("Version")] int version)
        {
            Version = version;
        }

        [ManagementKey]
        public int Version { get; set; }

        [ManagementProbe]
        public string Host { get; set; }

        [ManagementProbe]
        public int Port { get; set; }

        [ManagementProbe]
        public string Login { get; set; }

        [ManagementProbe]
        public int ServerAuthentication { get; set; }

        [ManagementProbe]
        public bool EnableSsl { get; set; }

        [ManagementProbe]
        public string ComputerName { get; set; }

        [ManagementTask]
        public static int SetSmtpConfiguration(char[] servicePassword, string hostName, int port, string login, string password, int serverAuthentication, bool enableSsl, string ComputerName)
        {
            // An undefined authentication value returns InvalidParameter before the service
            // password is checked.
            if (!Enum.IsDefined(typeof(MailServerAuthentication), serverAuthentication))
            {
                return (int)Status.InvalidParameter;
            }

            // SmtpData is built inside the lambda, so password conversion and the setter call both
            // run within the wrapper. A null mail password stays null rather than being converted.
            return SafeRunWmiTask(() => Imports.MailSetting.SetSmtpConfiguration(new SmtpData
            {
                Hostname = hostName,
                Port = port,
                Login = login,
                MailPassword = password == null ? null : Utils.SecurityUtils.ConvertToSecureString(password),
                ServerAuthentication = (MailServerAuthentication)serverAuthentication,
                EnableSsl = enableSsl
            }, ComputerName),servicePassword.ConvertToSecureString(),true, true, true);
        }

        [ManagementTask]
        public static int SendTestMail( string subject, string body, string hostName, int port, string login, string emailPassword, bool enableSsl, int serverAuthentication)
        {
            // Same enum check as SetSmtpConfiguration, so an undefined value never reaches the
            // mail client.
            if (!Enum.IsDefined(typeof(MailServerAuthentication), serverAuthentication))
            {
                return (int)Status.InvalidParameter;
            }

            return SafeRunWmiTask(() =>
            {
                var smtpData = new SmtpData
                {
                    Hostname = hostName,
                    Port = port,
                    Login = login,
                    MailPassword = emailPassword == null ? null : Utils.SecurityUtils.ConvertToSecureString(emailPassword),
                    EnableSsl = enableSsl,
                    ServerAuthentication = (MailServerAuthentication)serverAuthentication,
                };

                Imports.MailClient.SendTestMail(smtpData, subject, body);
            }, (SecureString)null, false, false, false);
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_MailSetting> Enumerate()
        {
            // C# does not allow a yield return inside a try block that has a catch clause, so the
            // item is built inside the try and yielded afterwards.
            EVLEVIA_MailSetting newItem = null;
            try
            {
                newItem = new EVLEVIA_MailSetting(MailSettingsVersion)
                {
                    Host = Imports.MailSetting.HostName,
                    Port = Imports.MailSetting.Port,
                    Login = Imports.MailSetting.Login,
                    EnableSsl = Imports.MailSetting.EnableSsl,
                    ServerAuthentication = (int)Imports.MailSetting.ServerAuthentication,
                    ComputerName = Imports.MailSetting.ComputerName,
                    Version = MailSettingsVersion
                };
            }
            catch(Exception ex)
            {
                Imports.Logger.Error(ex);
            }

            // When reading the settings failed, the enumeration ends with no instances.
            if (newItem != null)
                yield return newItem;
        }
    }
}
