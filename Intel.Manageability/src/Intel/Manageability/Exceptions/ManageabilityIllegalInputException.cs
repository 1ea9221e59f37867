using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Raised for an input value that the operation does not accept.
    /// </summary>
    [Serializable]
    public class ManageabilityIllegalInputException : ManageabilityException
    {
        internal ManageabilityIllegalInputException(string s) : base(s) { }
    }
}
