/*
 * Holds the UI answers that apply to every user of the computer; the first read of Instance loads
 * them from AllUsersGuiData.xml under the GUI data path, and every later read shares that one
 * object.
 */
using System.Xml.Serialization;
using Intel.EVLEVIA.Common.Configuration;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// The UI's answers that hold for every user of the computer.
    /// </summary>
    [XmlRoot("AllUsersGuiData")]
    public class AllUsersGuiData : XmlFile<AllUsersGuiData>
    {
        /// <summary>
        /// The new modifier hides the base type's FileName, so the path passed to Load below is
        /// this file's own.
        /// </summary>
        protected static new string FileName = GlobalApplicationInfo.ApplicationGuiDataPath + "AllUsersGuiData.xml";

        private static readonly object SynchRoot = new object();
        private static AllUsersGuiData _instance;

        public static AllUsersGuiData Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SynchRoot)
                    {
                        // This second null check, made under the lock, stops two threads that both
                        // saw null from loading the file twice.
                        if (_instance == null)
                        {
                            _instance = Load(FileName, XmlFileSecurity.None);
                        }
                    }
                }
                return _instance;
            }
        }

        public bool? DontRemindOnDriverUpdateNeeded { get; set; }

        public bool NeverRemindEvleviaUnconfigured { get; set; }

        public bool NeverRemindUpdate { get; set; }

        public bool LicenseAccepted { get; set; }

        public bool? LicenseEventSent { get; set; }
    }
}
