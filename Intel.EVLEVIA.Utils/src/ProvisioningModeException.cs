namespace Intel.EVLEVIA.Utils
{
    public class ProvisioningModeException : EVLEVIAException
    {
        /// <summary>
        /// Provisioning modeException constructor
        /// </summary>
        public ProvisioningModeException() : base(MessagesId.ApplicationSettingsViewModel_OverrideSettingsAdminControl)
        {
        }

        /// <summary>
        /// Provisioning modeException constructor
        /// </summary>
        /// <param name="messagesId">Id of a message, this exception is based on</param>
        public ProvisioningModeException(MessagesId messagesId) : base(messagesId)
        {
        }

        /// <summary>
        /// Provisioning modeException constructor
        /// </summary>
        /// <param name="s">Log message, this exception is based on</param>
        public ProvisioningModeException(string s) : base(s)
        {
        }

        /// <summary>
        /// Provisioning modeException constructor
        /// </summary>
        /// <param name="s">Log message, this exception is based on</param>
        /// <param name="innerException">An inner exception, which is the cause for this exception</param>
        public ProvisioningModeException(string s, System.Exception innerException) : base(s, innerException)
        {
        }

        /// <summary>
        /// Get a string message only, without any other information
        /// </summary>
        /// <returns>The exception message</returns>
        public override string ToString()
        {
            return Message;
        }

        /// <summary>
        /// Gets the info on error occurred.
        /// </summary>
        /// <value>
        /// The message content.
        /// </value>
        public override string Message
        {
            get
            {
                return base.Message;
            }
        }

        protected ProvisioningModeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
