/*
 * Defines the data delivered with a platform event. EventArg pairs a numeric id with its
 * description, and PETEventArgs groups several such pairs with the sender's identity, addresses
 * and raw event bytes. Outside the assembly, every property except EventData is read-only, because
 * the setters are internal. SequenceNumber is visible only inside the assembly.
 */
using System;
using System.Net;

namespace HLAPI.Services
{
    /// <summary>
    /// A value-type pair compared on both fields, so two instances with the same id but different
    /// descriptions are unequal.
    /// </summary>
    public struct EventArg
    {
        public uint Id;
        public string Description;

        public EventArg(uint id, string description)
        {
            Id = id;
            Description = description;
        }

        public bool Equals(EventArg other)
        {
            return other.Id == Id && other.Description == Description;
        }

        public static bool operator ==(EventArg left, EventArg right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(EventArg left, EventArg right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Returns false for null or for a boxed value of any other type, then compares field by
        /// field.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(EventArg)) return false;
            return Equals((EventArg)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the id hash by 397 and XORs it with the description hash. A null
                // description contributes 0, which fits Equals, where two null descriptions
                // compare equal.
                return (Id.GetHashCode() * 397) ^ (Description != null ? Description.GetHashCode() : 0);
            }
        }
    }

    public class PETEventArgs : EventArgs
    {
        //Public data about the event. Available for end user

        public Guid SenderGuid { get; internal set; }
        public String Sender { get; internal set; }
        public IPAddress SenderIP { get; internal set; }
        public EventArg EventSensorType { get; internal set; }
        public EventArg EventType { get; internal set; }
        public EventArg EventOffset { get; internal set; }
        public String EventSourceType { get; internal set; }
        public EventArg EventSeverity { get; internal set; }
        public UInt32 DeviceAddress { get; internal set; }
        public UInt32 SensorNumber { get; internal set; }
        public EventArg Entity { get; internal set; }
        public UInt32 EntityInstance { get; internal set; }
        public string MessageDescription { get; internal set; }
        public byte[] EventData { get; set; }

        //Private data - WS internal data. Not available for end user
        internal UInt16 SequenceNumber { get; set; }
    }
    
}
