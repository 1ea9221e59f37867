/*
 * Client of the service's EVLEVIA_AppMailSettings WMI class (root\SynoLor): the mail alert settings
 * of each application.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Wraps one EVLEVIA_AppMailSettings instance: the properties read values by name through the
    /// base indexer, and the static members call the class through StaticScope.
    /// </summary>
    public class AppMailSettings : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_AppMailSettings";

        public AppMailSettings(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Each static call in this class uses this property. It is separate from the same-named
        /// property in each sibling wrapper, so every wrapper's scope must be set on its own.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        public string[] RecipientMails
        {
            // A missing value becomes an empty array instead of null, so callers can loop over it
            // at once. A value that is not a string[] throws InvalidCastException.
            get { return (string[])this["RecipientMails"] ?? new string[0]; }
        }

        public bool SendAlert
        {
            // Convert.ToBoolean turns a null value into false.
            get { return Convert.ToBoolean(this["SendAlert"]); }
        }

        public int SendMailFrequency
        {
            get { return Convert.ToInt32(this["SendMailFrequency"]); }
        }

        public static AppMailSettingsCollection GetInstances(string condition)
        {
            // condition goes to the base query unchanged, while the other wrappers' GetInstances
            // pass null.
            return new AppMailSettingsCollection(GetInstances(StaticScope, CreatedClassName, condition));
        }

        /// <summary>
        /// The arguments go in alternating order, name first and then value; the int returned is
        /// whatever ReturnValue takes from the output.
        /// </summary>
        public static int SetAppMailSettings(string applicationId, string[] recipientMails, bool sendAlert, int sendMailFrequency, char[] servicePassword)
        {
            return ReturnValue(InvokeStaticMethod(StaticScope, CreatedClassName, "SetAppMailSettings", "applicationId", applicationId,
                "recipientMails", recipientMails, "sendAlert", sendAlert, "sendMailFrequency", sendMailFrequency,
                "servicePassword", servicePassword));
        }

        public class AppMailSettingsCollection : WmiClassCollection<AppMailSettings>
        {
            public AppMailSettingsCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new AppMailSettings(obj))
            {
            }
        }
    }
}
