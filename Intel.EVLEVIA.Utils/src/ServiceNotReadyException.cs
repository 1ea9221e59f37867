/*
 * Exception for a call that reaches the service before it has finished starting; it travels over
 * WMI as Status.ServiceNotReady and is thrown again from that status.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Utils
{
    [Serializable]
    public class ServiceNotReadyException : EVLEVIAException
    {
        public ServiceNotReadyException()
            : base("The service is not ready yet.")
        {
        }

        public ServiceNotReadyException(string s)
            : base(s)
        {
        }

        public ServiceNotReadyException(string s, Exception innerException)
            : base(s, innerException)
        {
        }

        #region Serialization

        protected ServiceNotReadyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
