using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown to the ISV application when another application with the same launch command is registered.
    /// </summary>
    [Serializable]
    public class AppAlreadyExistsException : Exception
    {
        public AppAlreadyExistsException(string message)
            : base(message)
        {
        }
    }
}
