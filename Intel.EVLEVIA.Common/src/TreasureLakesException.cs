/*
 * Application exception that can carry an ErrorLevel severity for conditions such as multiple
 * running instances, an unsupported operating system, an unhandled critical exception or shutdown.
 * Its constructors follow the standard Exception set, and two overloads also assign Severity.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Common
{
    [Flags]
    public enum ErrorLevel
    {
        None = 0,
        MultipleInstanceRunningError = 10,
        UnsupportedOperatingSystemErrorCode = 20,
        UnhandledCriticalException = 30,
        Shutdown = 40
    }

    [Serializable]
    public class TreasureLakesException : Exception
    {
        public TreasureLakesException()
        {
        }

        public TreasureLakesException(string message) : base(message)
        {
        }

        public TreasureLakesException(string message, ErrorLevel severity) : base(message)
        {
            Severity = severity;
        }

        public TreasureLakesException(string message, Exception inner, ErrorLevel severity) : base(message, inner)
        {
            Severity = severity;
        }

        public TreasureLakesException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor; it does not read Severity back, so that property is None
        /// after deserialization.
        /// </summary>
        protected TreasureLakesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The setter is private, so only the two severity overloads assign it; every other
        /// constructor leaves it at None (0).
        /// </summary>
        public ErrorLevel Severity { get; private set; }
    }
}
