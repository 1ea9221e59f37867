/*
 * Exception for failures in the communication layer that carries a Status value. Its Message and
 * ToString ignore any text given at construction and always format the localized
 * CommunicationLayerExceptionFormatedMessage template with the status. Constructors that are not
 * given a status store Status.Bad. An implicit conversion lets an instance be used where a string
 * is expected, and that string is the same status-based Message.
 */
using System;
using System.Runtime.Serialization;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// Represents an exception that communication layer throws.
    /// </summary>
    [Serializable]
    public class CommunicationLayerException : EVLEVIAException
    {
        /// <summary>
        /// Set once in each constructor, and Status.Bad when the caller gives no status.
        /// </summary>
        private readonly Status _status;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationLayerException"/> class.
        /// </summary>
        public CommunicationLayerException()
            : base(MessagesId.CommunicationLayerException)
        {
            // With no details given, Bad is the only status that the formatted message can show.
            _status = Status.Bad;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationLayerException"/> class.
        /// </summary>
        /// <param name="s">An exception description.</param>
        public CommunicationLayerException(String s)
            : base(MessagesId.CommunicationLayerException, s)
        {
            // s reaches the base as a format argument for the unlocalized
            // CommunicationLayerException text, not as the message itself, and Message does not
            // show it.
            _status = Status.Bad;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationLayerException"/> class.
        /// </summary>
        /// <param name="status">The status.</param>
        public CommunicationLayerException(Status status)
            : base(MessagesId.CommunicationLayerException)
        {
            _status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationLayerException"/> class.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="innerException">The inner exception.</param>
        public CommunicationLayerException(Status status, Exception innerException)
            : base(MessagesId.CommunicationLayerException, innerException)
        {
            // Overload resolution picks the base constructor that takes Exception, so
            // innerException becomes InnerException instead of a format argument.
            _status = status;
        }

        public CommunicationLayerException(String s, Exception innerException)
            : base(s, innerException)
        {
            // This path goes through the plain-string base constructor, so EventId is None, unlike
            // the other constructors here.
            _status = Status.Bad;
        }

        #endregion

        public override string Message
        {
            get
            {
                // Overrides whatever the base built, so the text passed to any constructor is
                // hidden from Message; the template is formatted with _status as its only argument
                // and looked up again on each read.
                return String.Format(LocalizedMessages.GetMessage(MessagesId.CommunicationLayerExceptionFormatedMessage), _status);
            }
        }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns only the status message, so the stack trace and inner exception do not
            // appear in ToString output or in logs that rely on it.
            return Message;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public Status Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Intel.EVLEVIA.Utils.CommunicationLayerException"/> to <see cref="System.String"/>.
        /// </summary>
        /// <param name="rhs">The RHS.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator string(Intel.EVLEVIA.Utils.CommunicationLayerException rhs)
        {
            // A null rhs throws NullReferenceException instead of converting to null.
            return rhs.Message;
        }

        #region Protected Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationLayerException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected CommunicationLayerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _status = (Status)info.GetValue("Status", typeof(Status));
        }
        #endregion

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Status", _status, typeof(Status));
        }
    }
}
