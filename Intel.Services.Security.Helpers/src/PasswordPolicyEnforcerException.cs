using System;
using System.Runtime.Serialization;

namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Represents an error(s) that occurred when enforcing a password policy.
    /// </summary>
    [Serializable]
    public class PasswordPolicyEnforcerException : SecurityHelpersException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicyEnforcerException"/> class.
        /// </summary>
        public PasswordPolicyEnforcerException() : base() { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicyEnforcerException"/> class.
        /// </summary>
        /// <param name="serInfo">The serialization info.</param>
        /// <param name="streamingContext">The streaming context.</param>
        protected PasswordPolicyEnforcerException(SerializationInfo serInfo, StreamingContext streamingContext) : base(serInfo, streamingContext) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicyEnforcerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PasswordPolicyEnforcerException(string message) : base(message) { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicyEnforcerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public PasswordPolicyEnforcerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
