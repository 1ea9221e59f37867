using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception for ease of troubleshooting of host based setup and unprovisioning errors
    /// </summary>
    public class ManageabilityHostBasedSetupException : ManageabilityException<HBPFailures>
    {
        internal ManageabilityHostBasedSetupException(string s, HBPFailures failure) :
            base(s, string.Empty, string.Empty, failure, string.Empty)
        { }
    }
}
