using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The SwApplication class encapsulates the properties of a software application.
    /// </summary>
    public class SwApplication
    {
        /// <summary>
        /// Gets or sets an executable name. Wild cards characters are supported. e.g.: iexplore* --> iexplore.exe, iexplore.bat are all valid.
        /// </summary>
        public string ExecutableName { get; set; }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the software type (see enum).
        /// </summary>
        public SoftwareType Type { get; set; }

        /// <summary>
        /// Gets or sets the suspended software state (see enum).
        /// </summary>
        public SoftwareState State { get; set; }
       
        /// <summary>
        /// Gets or sets the CSME Application GUID, if required.
        /// </summary>
        public string Guid { get; set; }
    }
}
