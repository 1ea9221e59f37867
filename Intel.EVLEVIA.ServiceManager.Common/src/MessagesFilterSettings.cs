/*
 * Carries one filter setting: a destination, an application name and ID, and the severity level
 * blocked for them. Both enum setters throw ArgumentOutOfRangeException for any value that is not
 * a defined member, such as an integer cast outside the enum's members. Name and ID are stored
 * unchecked. Every member is internal, so only this assembly can read or set them.
 */
using System;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class MessagesFilterSettings
    {
        private MessageDestination _destinationId;
        private SeverityLevel _blockedSeverityLevel;

        internal MessageDestination DestinationId
        {
            get { return _destinationId; }

            set
            {
                if ( !Enum.IsDefined( typeof(MessageDestination), value ) )
                {
                    throw new ArgumentOutOfRangeException( "DestinationId" );
                }

                _destinationId = value;
            }
        }

        internal string ApplicationName { get; set; }

        internal Guid ApplicationId { get; set; }

        internal SeverityLevel BlockedSeverityLevel
        {
            get { return _blockedSeverityLevel; }

            set
            {
                if ( !Enum.IsDefined( typeof(SeverityLevel), value ) )
                {
                    throw new ArgumentOutOfRangeException( "BlockedSeverityLevel" );
                }

                _blockedSeverityLevel = value;
            }
        }
    }
}
