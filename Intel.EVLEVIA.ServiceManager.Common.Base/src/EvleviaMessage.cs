/*
 * Holds one event notification from an application, with localized and unlocalized text,
 * severities, mail state, repair hint and alert destination. Two messages count as equal when
 * ApplicationId, EventId and EventSubId match, whatever their text, time or severity. The hash
 * code is built from those same three fields, so sets and dictionaries keep repeats of one event
 * as a single entry.
 */
using System;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class EvleviaMessage
    {
        #region Properties

        public DateTime Timestamp { get; set; }
        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public int EventId { get; set; }
        public string EventSubId { get; set; }
        public bool Ignore { get; set; }
        public string EventTitle { get; set; }
        public string Message { get; set; }
        public SeverityLevel EventSeverityLevel { get; set; }
        public SeverityLevel ApplicationSeverityLevel { get; set; }
        public SendMailFrequency SendMailState { get; set; }
        public bool NeedRepair { get; set; }
        public string RepairAction { get; set; }

        #endregion 

        #region Public Methods - Override

        public override string ToString()
        {
            return string.Format("ApplicationName: {0}\nTimestamp: {1}\nEventId: {2}\nEventTitle: {3}\nMessage: {4}\nEventSeverityLevel: {5}\nApplicationSeverityLevel: {6}\nSendMailState: {7}", ApplicationName, Timestamp, EventId, EventTitle, Message, EventSeverityLevel, ApplicationSeverityLevel, SendMailState);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // This is an exact type check, so an instance of a derived class never equals an
            // EvleviaMessage, even when the keys match.
            if (obj.GetType() != typeof(EvleviaMessage))
                return false;
            return Equals((EvleviaMessage)obj);
        }

        private bool Equals(EvleviaMessage other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The static object.Equals treats two null EventSubId values as equal and one null as
            // unequal.
            return Equals(other.ApplicationId, ApplicationId) && Equals(other.EventId, EventId) && Equals(other.EventSubId, EventSubId);
        }


        public override int GetHashCode()
        {
            // Overflow from the 397 multiplications wraps instead of throwing, even in a checked
            // build.
            unchecked
            {
                int result = ApplicationId.GetHashCode();
                // A null EventSubId adds 0, which fits Equals treating two nulls as equal.
                result = (result * 397) ^ (EventSubId != null ? EventSubId.GetHashCode() : 0);
                result = (result * 397) ^ EventId;
                return result;
            }
        }

        #endregion

        #region Properties

        public string UnlocalizedMessage { get; set; }

        public string UnlocalizedEventTitle { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Uses the same field order as ToString, but tab-separated on one line, with the
        /// unlocalized name, title and message, which stay null unless they are set.
        /// </summary>
        public string ToUnlocalizedString()
        {
            return string.Format("ApplicationName: {0}\t Timestamp: {1}\t EventId: {2}\t EventTitle: {3}\t Message: {4}\t EventSeverityLevel: {5}\t ApplicationSeverityLevel: {6}\t SendMailState: {7}", UnlocalizedApplicationName, Timestamp, EventId, UnlocalizedEventTitle, UnlocalizedMessage, EventSeverityLevel, ApplicationSeverityLevel, SendMailState);
        }

        #endregion

        #region Properties

        public string UnlocalizedApplicationName { get; set; }

        /// <summary>
        /// Defaults to zero, which is AlertDestination.All, and the HasFlag extension treats that
        /// as matching every destination.
        /// </summary>
        public AlertDestination AlertDestination { get; set; }

        #endregion

    }
}
