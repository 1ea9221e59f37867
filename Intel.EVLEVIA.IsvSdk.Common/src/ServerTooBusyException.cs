using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown to the ISV application when the UI is still busy with another registration.
    /// </summary>
    [Serializable]
    public class ServerTooBusyException : Exception
    {
        public ServerTooBusyException(string message)
            : base(message)
        {
        }
    }
}
