using Intel.EVLEVIA.Common.Unsafe;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// A wrapper class for the <see cref="SecureString"/>.<para/>
    /// This wrapper provides a means to serialize a <see cref="SecureString"/> object using XML serializers.<para/>
    /// Note that this wrapper encloses a <see cref="SecureString"/> object in a raw form which means that care should be,
    /// taken when this such object is serialized into an untrusted medium since the encapsulated data will be stored in plain text.
    /// </summary>
    public class SerializedSecString : IXmlSerializable
    {
        private SecureString _secureString;

        /// <summary>
        /// Gets the wrapped SecureString
        /// </summary>
        private SecureString Value
        {
            get { return _secureString; }
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public SerializedSecString()
            : this(null)
        {
        }

        /// <summary>
        /// Contructor
        /// </summary>
        private SerializedSecString(SecureString s)
        {
            _secureString = s;
        }

        /// <summary>
        /// Initializes a new instance of the SerializedSecString class and stores the specified value into the wrapped
        /// <see cref="SecureString"/> object.<para/>
        /// Please note that this method was added to cleanse friendly interface that conceals the fact that SerializedSecString is actually
        /// a SecureString wrapper
        /// </summary>
        /// <param name="s">The value to initialize and store into the wrapped <see cref="SecureString"/> object</param>
        /// <returns>The <see cref="SerializedSecString"/> that was initialized with the specified value</returns>
        public static implicit operator SerializedSecString(SecureString s)
        {
            if (s != null)
                return new SerializedSecString(s);
            return null;
        }

        /// <summary>
        /// Retrieves the stored <see cref="SecureString"/> value from the specified SerializedSecString value.<para/>
        /// Please note that this method was added to cleanse friendly interface that conceals the fact that SerializedSecString is actually
        /// a SecureString wrapper
        /// </summary>
        /// <param name="serializedSecString">SerializedSecString value that encapsulates the allocated <see cref="SecureString"/></param>
        /// <returns>The <see cref="SecureString"/> contained in the specified <see cref="SerializedSecString"/> or null if the parameter
        /// is either null or does not store an actual SecureString object</returns>
        public static implicit operator SecureString(SerializedSecString serializedSecString)
        {
            if (serializedSecString != null)
                return serializedSecString.Value;
            return null;
        }

        /// <summary>
        /// Gets the length of the object stored in this wrapper
        /// </summary>
        public int Length
        {
            get
            {
                if (_secureString != null)
                    return _secureString.Length;
                return 0;
            }
        }
        /// <summary>
        /// Method required by the IXmlSerializable interface - always returns null
        /// </summary>
        /// <returns>Always returns null</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// ReadXml method called by the serializer 
        /// Please note that serialized data is stored as encrypted UTF8 string that would be decrypted while deserializing
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        public void ReadXml(XmlReader reader)
        {
            // If we encounter an empty element, there is nothing to read
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();

            // retrieve data from element, convert it to SecureString, and store to the _secureString member
            _secureString = SecurityUtilsUnsafe.ReadXml(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// WriteXml method called by the serializer
        /// Please note that serialized data is stored as encrypted UTF8 string that would be decrypted while deserializing
        /// </summary>
        /// <param name="writer">Xml Writer</param>
        public void WriteXml(XmlWriter writer)
        {
            SecurityUtilsUnsafe.WriteXml(_secureString, writer);
        }
    }
}
