using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Raised for a feature that the Intel AMT device does not support.
    /// </summary>
    [Serializable]
    public class ManageabilityFeatureNotSupportedException : ManageabilityException
    {
        internal ManageabilityFeatureNotSupportedException(string s) : base(s) { }
    }
}
