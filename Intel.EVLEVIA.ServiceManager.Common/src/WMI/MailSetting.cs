/*
 * Client of the service's EVLEVIA_MailSetting WMI class (root\SynoLor): the SMTP settings of the
 * mail alerts.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Read-only view of the EVLEVIA_MailSetting instances plus two static calls: one sends a test
    /// mail with the settings passed in, the other passes settings to SetSmtpConfiguration together
    /// with the service password.
    /// </summary>
    public class MailSetting : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_MailSetting";

        public MailSetting(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ComputerName
        {
            get { return (string)this["ComputerName"]; }
        }

        public bool EnableSsl
        {
            // An unset EnableSsl reads as false, since Convert.ToBoolean maps null to false.
            get { return Convert.ToBoolean(this["EnableSsl"]); }
        }

        public string Host
        {
            get { return (string)this["Host"]; }
        }

        public string Login
        {
            get { return (string)this["Login"]; }
        }

        public int Port
        {
            // Port and ServerAuthentication read 0 when unset, because Convert.ToInt32 maps null
            // to 0.
            get { return Convert.ToInt32(this["Port"]); }
        }

        public int ServerAuthentication
        {
            get { return Convert.ToInt32(this["ServerAuthentication"]); }
        }

        public static MailSettingCollection GetInstances()
        {
            return new MailSettingCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public static int SendTestMail(string body, string emailPassword, bool enableSsl, string hostName, string login, int port, int serverAuthentication, string subject)
        {
            // Every argument is sent as an in-parameter under its own name, in name-value pairs;
            // only the status code comes back, and no other out-parameter is read.
            return ReturnValue(InvokeStaticMethod(StaticScope, CreatedClassName, "SendTestMail", "body", body, "emailPassword", emailPassword,
                "enableSsl", enableSsl, "hostName", hostName, "login", login, "port", port,
                "serverAuthentication", serverAuthentication, "subject", subject));
        }

        public static int SetSmtpConfiguration(string ComputerName, bool enableSsl, string hostName, string login, string password, int port, int serverAuthentication, char[] servicePassword)
        {
            // The service password goes as a char array while the SMTP password goes as a string;
            // both become in-parameters by name, and only the status code returns.
            return ReturnValue(InvokeStaticMethod(StaticScope, CreatedClassName, "SetSmtpConfiguration", "ComputerName", ComputerName,
                "enableSsl", enableSsl, "hostName", hostName, "login", login, "password", password, "port", port,
                "serverAuthentication", serverAuthentication, "servicePassword", servicePassword));
        }

        public class MailSettingCollection : WmiClassCollection<MailSetting>
        {
            /// <summary>
            /// Wraps each queried object in a MailSetting as it is enumerated.
            /// </summary>
            public MailSettingCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new MailSetting(obj))
            {
            }
        }
    }
}
