/*
 * Exception type derived from ArgumentException that adds no members and only passes the usual
 * message, inner-exception and serialization arguments through to the base constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Utils
{
    public class ApplicationAlreadyExistException : ArgumentException
    {
        public ApplicationAlreadyExistException()
        {
        }

        public ApplicationAlreadyExistException(string ex)
            : base(ex)
        {
        }

        public ApplicationAlreadyExistException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the base class restores the message and the
        /// inner exception.
        /// </summary>
        protected ApplicationAlreadyExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
