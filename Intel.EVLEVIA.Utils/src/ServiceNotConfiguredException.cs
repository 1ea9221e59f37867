/*
 * Exception for a service that has not been configured. The parameterless constructor passes
 * MessagesId.ServiceNotConfiguredError to the base, and the other constructors pass the caller's
 * text.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Utils
{
    public class ServiceNotConfiguredException : EVLEVIAException
    {
        public ServiceNotConfiguredException():base(MessagesId.ServiceNotConfiguredError)
        {

        }

        public ServiceNotConfiguredException(string s): base(s)
        {
        }

        public ServiceNotConfiguredException(string s, Exception innerException): base(s, innerException)
        {
        }

        #region Serialization

        /// <summary>
        /// Deserialization constructor; it adds no state of its own.
        /// </summary>
        protected ServiceNotConfiguredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

    }

    
}
