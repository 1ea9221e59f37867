using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown to the ISV application when the user rejects its registration.
    /// </summary>
    [Serializable]
    public class UserDeclinedException : Exception
    {
        public UserDeclinedException(string message)
            : base(message)
        {
        }
    }
}
