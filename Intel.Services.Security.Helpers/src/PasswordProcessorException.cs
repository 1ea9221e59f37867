#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Intel.Services.Security.Helpers
{
    #region PasswordProcessorException - class

    /// <summary>
    /// PasswordProcessorException is a specialized exception class for password processing errors.
    /// </summary>
    [Serializable()]
    public class PasswordProcessorException : SecurityHelpersException
    {
        #region Constructors

        #region PasswordProcessorException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

        /// <summary>
        /// This constructor is for deserialization purposes.
        /// </summary>
        protected PasswordProcessorException(SerializationInfo serInfo, StreamingContext streamingContext) : base(serInfo, streamingContext) { }

        #endregion PasswordProcessorException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

        #region PasswordProcessorException() - constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasswordProcessorException() { }

        #endregion PasswordProcessorException() - constructor

        #region PasswordProcessorException(string message) - constructor

        /// <summary>
        /// Constructor. Sets all the inherited private members to their default values, except the private member m_message; it will be set to the value passed in.
        /// </summary>
        /// <param name="message">Message identifying the source and cause of the exception.</param>
        public PasswordProcessorException(string message):base(message) { }

        #endregion PasswordProcessorException(string message) - constructor

        #region PasswordProcessorException(string message, Exception innerException) - constructor

        /// <summary>
        /// Constructor. Sets all the inherited private members to their default values, except the private member m_message; it will be set to the value passed in.
        /// </summary>
        /// <param name="message">Message identifying the source and cause of the exception.</param>
        /// <param name="innerException">Exception object.</param>
        public PasswordProcessorException(string message, Exception innerException) : base(message, innerException) { }

        #endregion PasswordProcessorException(string message, Exception innerException) - constructor

        #endregion Constructors
    }

    #endregion PasswordProcessorException - class
}
