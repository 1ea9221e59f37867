using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace EvleviaCommon
{
    public static class Serializer
    {
        private static readonly Encoding DefaultEncoding = Encoding.UTF8;

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <typeparam name="T">Object type to deserialize.</typeparam>
        /// <param name="xmlFile">File with xml fields and values.</param>
        /// <returns>Deserialized object.</returns>
        public static T DeserializeXml<T>(FileInfo xmlFile)
        {
            if (!xmlFile.Exists)
            {
                throw new ApplicationException("File not found. + " + xmlFile.FullName);
            }

            try
            {
                var s = new XmlSerializer(typeof(T));
                T t;
                
                using (TextReader file = File.OpenText(xmlFile.FullName))
                {
                    t = (T)s.Deserialize(file);
                }

                // xml reader, don't want to call the close until after file is used.
                return t;
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <typeparam name="T">Object type to deserialize.</typeparam>
        /// <param name="src">String with xml fields and values.</param>
        /// <returns>Deserialized object.</returns>        
        public static T DeserializeXml<T>(string src)
        {
            if (string.IsNullOrEmpty(src))
            {
                throw new ApplicationException("Empty string");
            }

            try
            {
                T t;

                using (var sr = new StringReader(src))
                {
                    using (var reader = XmlReader.Create(sr))
                    {
                        var s = new XmlSerializer(typeof(T));
                        t = (T) s.Deserialize(reader);
                    }
                }
                // xml reader, don't want to call the close until after file is used.
                return t;
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Serializes the as XML.
        /// </summary>
        /// <typeparam name="T">Data type to deserialize.</typeparam>
        /// <param name="self">The object to be serialized.</param>
        /// <returns>Serialized object.</returns>        
        public static string SerializeXml<T>(T self)
        {
            if (ReferenceEquals(self, null))
            {
                throw new ApplicationException("Error attempt to serialize null object.");
            }

            try
            {
                var s = new XmlSerializer(self.GetType());
                var xmlWriterSettings = new XmlWriterSettings { Indent = true, IndentChars = "    ", Encoding = DefaultEncoding, NewLineHandling = NewLineHandling.Replace, CheckCharacters = false };

                string line;

                using (var m = new MemoryStream() )
                {
                    var writer = XmlWriter.Create(m, xmlWriterSettings);
                    s.Serialize(writer, self);

                    line = DefaultEncoding.GetString(m.ToArray());
                    writer.Close();
                }
                return line.Substring(1);
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Serializes the XML element.
        /// </summary>
        /// <typeparam name="T">Data type to deserialize</typeparam>
        /// <param name="self">The object to be serialized.</param>
        /// <returns>element string</returns>
        public static string SerializeXmlElement<T>(T self)
        {
            var d = new XmlDocument();
            try
            {
                using (var xw = d.CreateNavigator().AppendChild())
                {
                    var nss = new XmlSerializerNamespaces();
                    nss.Add(string.Empty, string.Empty);
                    var s = new XmlSerializer(self.GetType());
                    s.Serialize(xw, self, nss);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
            if (d.DocumentElement == null)
            {
                throw new ApplicationException("Error Serializing XML Element, document is empty");
            }
            return d.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Deserializes the XML element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static T DeserializeXmlElement<T>(string element)
        {
            if (string.IsNullOrEmpty(element))
            {
                throw new ApplicationException("Empty string");
            }

            try
            {
                var s = new XmlSerializer(typeof(T));
                StringReader r = new StringReader(element);
                return (T)s.Deserialize(r);
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Serializes the to json.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string SerializeToJson<T>(T input)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    using (var sr = new StreamReader(ms))
                    {
                        var s = new DataContractJsonSerializer(typeof(T));
                        s.WriteObject(ms, input);
                        ms.Position = 0;
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Deserializes from json.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static T DeserializeFromJson<T>(string input)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(input)))
                {
                    var s = new DataContractJsonSerializer(typeof(T));
                    return (T)s.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{ex.GetType().Name}: {ex.Message}");
            }
        }
    }
}
