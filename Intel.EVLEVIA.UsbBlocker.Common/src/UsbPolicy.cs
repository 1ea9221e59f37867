/*
 * Holds one block flag per USB device class, which is stored as XML in the service data and read
 * and written over WMI by the client. Equality and hashing both use a private bit mask built from
 * the 13 flags, so two policies match exactly when they block the same classes.
 */
using System.Xml.Serialization;

namespace Intel.EVLEVIA.UsbBlocker.Common
{
    /// <summary>
    /// Which USB device classes are blocked: a true flag blocks the class. A new policy blocks
    /// nothing.
    /// </summary>
    public class UsbPolicy
    {
        /// <summary>
        /// Each element name equals its property name; renaming one changes the stored XML, so
        /// existing data would no longer fill that flag.
        /// </summary>
        [XmlElement("Audio")]
        public bool Audio { get; set; }

        [XmlElement("Communications")]
        public bool Communications { get; set; }

        [XmlElement("PhysicalInterfaceDev")]
        public bool PhysicalInterfaceDev { get; set; }

        [XmlElement("Image")]
        public bool Image { get; set; }

        [XmlElement("Printer")]
        public bool Printer { get; set; }

        [XmlElement("MassStorage")]
        public bool MassStorage { get; set; }

        [XmlElement("SmartCard")]
        public bool SmartCard { get; set; }

        [XmlElement("ContentSecurity")]
        public bool ContentSecurity { get; set; }

        [XmlElement("Video")]
        public bool Video { get; set; }

        [XmlElement("PersonalHealthcare")]
        public bool PersonalHealthcare { get; set; }

        [XmlElement("WirelessController")]
        public bool WirelessController { get; set; }

        [XmlElement("Miscellaneous")]
        public bool Miscellaneous { get; set; }

        [XmlElement("ApplicationSpecific")]
        public bool ApplicationSpecific { get; set; }

        /// <summary>
        /// True when no class is blocked.
        /// </summary>
        [XmlIgnore]
        public bool None
        {
            get { return !(Audio || Communications || PhysicalInterfaceDev || Image || Printer || MassStorage || SmartCard ||
                           ContentSecurity || Video || PersonalHealthcare || WirelessController || Miscellaneous || ApplicationSpecific); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as UsbPolicy;
            // Compares the packed masks, so any policy objects with identical flags are equal.
            return other != null && Flags == other.Flags;
        }

        public override int GetHashCode()
        {
            // The mask uses 13 bits, so distinct policies have distinct hashes, and equal policies
            // share one.
            return Flags;
        }

        /// <summary>
        /// Private, so XmlSerializer leaves it out of the stored data.
        /// </summary>
        private int Flags
        {
            get
            {
                // The array position is the bit number: Audio is bit 0 and ApplicationSpecific bit
                // 12, so blocking Audio and MassStorage (index 5) gives 1 + 32 = 33. Reordering
                // this array would change every mask.
                var flags = new[] { Audio, Communications, PhysicalInterfaceDev, Image, Printer, MassStorage, SmartCard,
                                    ContentSecurity, Video, PersonalHealthcare, WirelessController, Miscellaneous, ApplicationSpecific };
                var result = 0;
                for (var i = 0; i < flags.Length; i++)
                {
                    if (flags[i])
                    {
                        result |= 1 << i;
                    }
                }
                return result;
            }
        }
    }
}
