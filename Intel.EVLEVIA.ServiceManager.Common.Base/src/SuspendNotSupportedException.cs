/*
 * An InvalidOperationException for a suspend that is not supported. Its constructors pass through
 * to the base, so it can carry a message and an inner exception and can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Serializable]
    public class SuspendNotSupportedException : InvalidOperationException
    {
        public SuspendNotSupportedException()
        {
        }

        public SuspendNotSupportedException(string message)
            : base(message)
        {
        }

        public SuspendNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The runtime formatter uses this constructor to rebuild the exception from serialized
        /// data; the [Serializable] attribute alone does not supply it.
        /// </summary>
        protected SuspendNotSupportedException(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
        }
    }
}
