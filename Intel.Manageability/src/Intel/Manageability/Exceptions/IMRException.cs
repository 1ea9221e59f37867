using System;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// A failure the redirection library reported, with its result code.
    /// </summary>
    [Serializable]
    public class IMRException : ManageabilityException
    {
        internal IMRException(string s, IMRResult result)
            : base(s + " (" + result + ")")
        {
            Result = result;
        }

        public IMRResult Result { get; private set; }
    }
}
