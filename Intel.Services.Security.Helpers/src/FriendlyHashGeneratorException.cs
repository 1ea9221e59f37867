using System;

namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Represents an error during creation of a friendly hash.
    /// </summary>
    public class FriendlyHashGeneratorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FriendlyHashGeneratorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public FriendlyHashGeneratorException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FriendlyHashGeneratorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public FriendlyHashGeneratorException(string message, Exception innerException) : base(message, innerException) { }
    }
}
