using System;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Filter object includes:
    /// Filter policy ID and all of the event’s data to which the AMT can listen on.
    /// This info includes: device # and address, assertion type, the sensor number and more
    /// </summary>
    public class Filter : IEquatable<Filter>
    {
        /// <summary>
        /// Device-side handle for this filter. It is not part of equality or the hash.
        /// </summary>
        internal /* Should NOT be visible outside manageability*/
                 uint
            handle;

        private byte _EventSeverity;

        /// <summary>
        /// Constructs a new <see cref="Filter"/> containing all of the event’s data to which the AMT can listen on.
        /// </summary>
        /// <param name="deviceAddress">
        /// The device address to which the filter applies.
        /// </param>
        /// <param name="eventSensorType">
        /// The event sensor type to which the filter applies.
        /// </param>
        /// <param name="eventOffset">
        /// The event offset type to which the filter applies.
        /// </param>
        /// <param name="eventSourceType">
        /// The event source type to which the filter applies.
        /// </param>
        /// <param name="eventSeverity">
        /// The event severity type to which the filter applies.
        /// </param>
        /// <param name="sensorNumber">
        /// The sensor number to which the filter applies.
        /// </param>
        /// <param name="entity">
        /// The entity to which the filter applies.
        /// </param>
        /// <param name="entityInstance">
        /// The entity instance to which the filter applies.
        /// </param>
        /// <param name="policyID">
        /// The filter policy ID.
        /// </param>
        /// <param name="eventType">
        /// The event type to which the filter applies.
        /// </param>
        public Filter(byte deviceAddress, byte eventSensorType, byte eventOffset, byte eventSourceType, byte eventSeverity, byte sensorNumber, byte entity, byte entityInstance, byte policyID, byte eventType)
        {
            // Public construction always enables the filter and sends alerts without logging. Only
            // the internal constructor can choose these flags.
            EnableFilter = true; // Always true
            LogOnEvent = false; // Always false.
            DeviceAddress = deviceAddress;
            EventSensorType = eventSensorType;
            EventOffset = eventOffset;
            EventSourceType = eventSourceType;
            // This setter throws for severities outside 0–4, 8 or 16, before PolicyID is checked.
            EventSeverity = eventSeverity;
            SensorNumber = sensorNumber;
            Entity = entity;
            EntityInstance = entityInstance;
            SendAlert = true;     // Always true.
            EventType = eventType;

            // Accepts 18 to 49 only, so 50 throws even though the message names it as the upper
            // bound.
            if (policyID > 17 && policyID < 50)
            {
                PolicyID = policyID;
                return;
            }
            throw new ManageabilityIllegalInputException("Wrong value. policy ID value should be between 18 and 50");
        }

        /// <summary>
        /// Sets PolicyID without the range check, so values read back from a device are accepted as
        /// they are.
        /// </summary>
        internal Filter(byte deviceAddress, byte eventSensorType, byte eventOffset, byte eventSourceType, byte eventSeverity, byte sensorNumber, byte entity, byte entityInstance, byte policyID, byte eventType, bool enableFilter, bool logOnEvent, bool sendAlert)
        {
            EnableFilter = enableFilter;
            LogOnEvent = logOnEvent;
            DeviceAddress = deviceAddress;
            EventSensorType = eventSensorType;
            EventOffset = eventOffset;
            EventSourceType = eventSourceType;
            EventSeverity = eventSeverity;
            SensorNumber = sensorNumber;
            Entity = entity;
            EntityInstance = entityInstance;
            SendAlert = sendAlert;     
            EventType = eventType;
            PolicyID = policyID;
        }

        /// <summary>
        /// Constructs a new <see cref="Filter"/> containing all of the event’s data (to which the AMT can listen on).
        /// </summary>
        /// <param name="filterName">
        /// The name of supported event, by Intel, to which the filter applies.
        /// </param>
        public Filter(string filterName)
        {
            EnableFilter = true; // Always true
            LogOnEvent = false; // Always false
            // Throws KeyNotFoundException when filterName is not in EventsList. The PolicyID read
            // from the list is not range-checked.
            DeviceAddress = EventsValues.EventsList[filterName].FilterValues.DeviceAddress;
            EventSensorType = EventsValues.EventsList[filterName].FilterValues.EventSensorType;
            EventOffset = EventsValues.EventsList[filterName].FilterValues.EventOffset;
            EventSourceType = EventsValues.EventsList[filterName].FilterValues.EventSourceType;
            EventSeverity = EventsValues.EventsList[filterName].FilterValues.EventSeverity;
            SensorNumber = EventsValues.EventsList[filterName].FilterValues.SensorNumber;
            Entity = EventsValues.EventsList[filterName].FilterValues.Entity;
            EntityInstance = EventsValues.EventsList[filterName].FilterValues.EntityInstance;
            SendAlert = true; // Always true.
            EventType = EventsValues.EventsList[filterName].FilterValues.EventType;
            PolicyID = EventsValues.EventsList[filterName].FilterValues.PolicyID;
        }

        /// <summary>
        /// Gets or sets the filter policy ID.
        /// </summary>
        public byte PolicyID { get; set; }

        /// <summary>
        /// Defines whether to enable or disable the filter.
        /// </summary>
        internal bool EnableFilter { get; private set; }

        /// <summary>
        /// Enables an event log on an event match.
        /// </summary>
        public bool LogOnEvent { get; internal set; }

        /// <summary>
        /// Gets the device address to which the filter applies.
        /// </summary>
        public byte DeviceAddress { get; private set; }

        /// <summary>
        /// Gets the event sensor type to which the filter applies.
        /// </summary>
        public byte EventSensorType { get; private set; }

        /// <summary>
        /// Gets the event offset type to which the filter applies.
        /// </summary>
        public byte EventOffset { get; private set; }

        /// <summary>
        /// Gets the event source type to which the filter applies.
        /// </summary>
        public byte EventSourceType { get; private set; }

        /// <summary>
        /// Gets the event severity type to which the filter applies.
        /// </summary>
        public byte EventSeverity
        {
            get
            {
                return _EventSeverity;
            }
            private set
            {
                // A byte is never negative, so the value >= 0 test always holds.
                if ((value >= 0 && value < 5) || value == 0x08 || value == 0x10)
                {
                    _EventSeverity = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Illegal value. eventSeverity value should be between 0 and 4 or 8 or 16");
                }
            }
        }

        /// <summary>
        /// Gets the event type to which the filter applies.
        /// </summary>
        public byte EventType { get; private set; }

        /// <summary>
        /// Gets the sensor number to which the filter applies.
        /// </summary>
        public byte SensorNumber { get; private set; }

        /// <summary>
        /// Gets the entity to which the filter applies.
        /// </summary>
        public byte Entity { get; private set; }

        /// <summary>
        /// Gets the entity instance to which the filter applies.
        /// </summary>
        public byte EntityInstance { get; private set; }

        /// <summary>
        /// Gets if to send an alert on an event match.
        /// </summary>
        public bool SendAlert { get; private set; }

        /// <summary>
        /// Implements the "==" operator.
        /// </summary>
        /// <param name="other">
        /// A <see cref="Filter"/> object to compare to.
        /// </param>
        /// <returns>
        /// A boolean representing the equality. 
        /// True if the Filters are equal else False.
        /// </returns>
        public bool Equals(Filter other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares the ten event fields and PolicyID, and leaves out the handle and the
            // enable, log and send flags.
            return other.PolicyID == PolicyID && other.EntityInstance == EntityInstance && other.Entity == Entity && other.SensorNumber == SensorNumber && other.EventType == EventType && other.EventSeverity == EventSeverity && other.EventSourceType == EventSourceType && other.EventOffset == EventOffset && other.EventSensorType == EventSensorType && other.DeviceAddress == DeviceAddress;
        }

        /// <summary>
        /// Overrides the <see cref="Object.Equals()">Equals</see> method.
        /// </summary>
        /// <param name="obj">
        /// A <see cref="Object" /> object to compare to.
        /// </param>
        /// <returns>
        /// A boolean representing the equality. 
        /// True if the Filters are equal else False.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(Filter)) return false;
            return Equals((Filter)obj);
        }

        /// <summary>
        /// Gets the hash-code of the object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Int32" />.
        /// </returns>
        public override int GetHashCode()
        {
            // Unchecked lets the multiply overflow and wrap instead of throwing.
            unchecked
            {
                int result = PolicyID.GetHashCode();
                result = (result * 397) ^ EntityInstance.GetHashCode();
                result = (result * 397) ^ Entity.GetHashCode();
                result = (result * 397) ^ SensorNumber.GetHashCode();
                result = (result * 397) ^ EventType.GetHashCode();
                result = (result * 397) ^ EventSeverity.GetHashCode();
                result = (result * 397) ^ EventSourceType.GetHashCode();
                result = (result * 397) ^ EventOffset.GetHashCode();
                result = (result * 397) ^ EventSensorType.GetHashCode();
                result = (result * 397) ^ DeviceAddress.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Compares two <see cref="Filter"/>s,
        /// </summary>
        /// <param name="left">
        /// A <see cref="Filter"/> object to compare to.
        /// </param>
        /// <param name="right">
        /// A <see cref="Filter"/> object to compare with.
        /// </param>
        /// <returns>
        /// A boolean representing the equality. 
        /// True if the Filters are equal else False.
        /// </returns>
        public static bool operator ==(Filter left, Filter right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two <see cref="Filter"/>s,
        /// </summary>
        /// <param name="left">
        /// A <see cref="Filter"/> object to compare to.
        /// </param>
        /// <param name="right">
        /// A <see cref="Filter"/> object to compare with.
        /// </param>
        /// <returns>
        /// A boolean representing the equality. 
        /// True if the Filters are not equal else False.
        /// </returns>
        public static bool operator !=(Filter left, Filter right)
        {
            return !Equals(left, right);
        }
    }
}
