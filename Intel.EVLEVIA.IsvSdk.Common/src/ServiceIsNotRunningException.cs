using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown to the ISV application when the service is not running and cannot be started.
    /// </summary>
    [Serializable]
    public class ServiceIsNotRunningException : Exception
    {
        public ServiceIsNotRunningException(string message)
            : base(message)
        {
        }
    }
}
