/*
 * Base exception whose message comes from a localized message table keyed by an event id and,
 * optionally, a description id, and is then filled in with caller arguments through String.Format.
 * The constructors that take plain strings, and the parameterless one, set both ids to None so
 * EventId is defined either way.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// Base Class for exception which occurs in EVLEVIA
    /// </summary>
    [Serializable]
    public class EVLEVIAException : Exception
    {
        private MessagesId _eventId;
        /// <summary>
        /// Records which description text was used; MessagesId.None means only the event message
        /// was used.
        /// </summary>
        private MessagesId _descriptionId; //holds resource reference for HumanReadable message e.g. "ConnectTimeout"

        /// <summary>
        /// Lets handlers tell failures apart by message id instead of by parsing text.
        /// </summary>
        public MessagesId EventId
        {
            get { return (_eventId); }
        }

        /// <summary>
        /// The message is looked up from both ids and formatted at construction; if the template
        /// has more placeholders than args, or stray braces, String.Format throws FormatException
        /// here instead of this exception being created.
        /// </summary>
        public EVLEVIAException(MessagesId eventId, MessagesId descriptionId, params object[] args)
            : base(String.Format(LocalizedMessages.GetMessage(eventId, descriptionId), args))
        {
            _eventId = eventId;
            _descriptionId = descriptionId;
        }

        public EVLEVIAException(MessagesId eventId, MessagesId descriptionId, Exception innerException, params object[] args)
            : base(String.Format(LocalizedMessages.GetMessage(eventId, descriptionId), args), innerException)
        {
            _eventId = eventId;
            _descriptionId = descriptionId;
        }

        /// <summary>
        /// With no description id the unlocalized text for the event id is used, so the message
        /// does not follow the UI culture.
        /// </summary>
        public EVLEVIAException(MessagesId eventId, params object[] args)
            : base(String.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args))
        {
            _eventId = eventId;
            _descriptionId = MessagesId.None;
        }

        /// <summary>
        /// Same lookup as the constructor above, while keeping innerException as the cause.
        /// </summary>
        public EVLEVIAException(MessagesId eventId, Exception innerException, params object[] args)
            : base(String.Format(LocalizedMessages.GetUnlocalizedMessage(eventId), args), innerException)
        {
            _eventId = eventId;
            _descriptionId = MessagesId.None;
        }

        #region Standard Exception Constructors

        protected EVLEVIAException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _eventId = (MessagesId)info.GetValue("EventId", typeof(MessagesId));
            _descriptionId = (MessagesId)info.GetValue("DescriptionId", typeof(MessagesId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EventId", _eventId, typeof(MessagesId));
            info.AddValue("DescriptionId", _descriptionId, typeof(MessagesId));
        }

        /// <summary>
        /// Gives the same None ids as the string constructors so EventId has a defined value.
        /// </summary>
        public EVLEVIAException()
        {
            _eventId = MessagesId.None;
            _descriptionId = MessagesId.None;
        }

        public EVLEVIAException(string s)
            : base(s)
        {
            _eventId = MessagesId.None;
            _descriptionId = MessagesId.None;
        }

        public EVLEVIAException(string s, Exception innerException)
            : base(s, innerException)
        {
            _eventId = MessagesId.None;
            _descriptionId = MessagesId.None;
        }
        #endregion
    }
}
