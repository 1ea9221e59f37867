using System;
using System.IO;
using System.Xml;
using EvleviaCommon;
using EvleviaCommon.Localization;

namespace EvleviaServiceCore
{
    /// <summary>
    /// The service's data file: one XML document under the program data folder whose child elements
    /// each hold the serialized data of one service component, found by the element name.
    /// </summary>
    public class ServiceDataFile
    {
        private const string RootElementName = "ServiceData";

        private static readonly Lazy<ServiceDataFile> LazyInstance = new Lazy<ServiceDataFile>(() =>
            new ServiceDataFile(Path.Combine(Consts.EvleviaProgramDataFolder, LocalizedUtils.GetMessage(NonLocalizedMessagesId.ServiceDataFileName))));

        private readonly string _filePath;
        private readonly object _lock = new object();

        public ServiceDataFile(string filePath)
        {
            _filePath = filePath;
        }

        public static ServiceDataFile Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// Returns the XML saved under the element name, or an empty string when none was saved.
        /// </summary>
        public string Load(string element)
        {
            lock (_lock)
            {
                var node = LoadDocument().DocumentElement.SelectSingleNode(element);
                return node != null ? node.InnerXml : string.Empty;
            }
        }

        /// <summary>
        /// Saves the XML under the element name, replacing what was saved there before.
        /// </summary>
        public void Save(string element, string xml)
        {
            lock (_lock)
            {
                var document = LoadDocument();
                var node = document.DocumentElement.SelectSingleNode(element) ?? document.DocumentElement.AppendChild(document.CreateElement(element));
                node.InnerXml = xml;

                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                document.Save(_filePath);
            }
        }

        private XmlDocument LoadDocument()
        {
            var document = new XmlDocument();
            if (File.Exists(_filePath))
            {
                document.Load(_filePath);
            }
            else
            {
                document.AppendChild(document.CreateElement(RootElementName));
            }

            return document;
        }
    }
}
