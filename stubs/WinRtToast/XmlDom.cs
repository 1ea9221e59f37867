// Stand-in for WinRT's Windows.Data.Xml.Dom (Windows.winmd), only the members the toast process
// calls: an XML document over System.Xml, whose elements and text nodes are handed out as IXmlNode.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Windows.Data.Xml.Dom
{
    /// <summary>
    /// Wraps a System.Xml document so toast code can load, read and edit XML through WinRT-shaped
    /// types; each wrapper holds the System.Xml node it stands for.
    /// </summary>
    public interface IXmlNode
    {
        IXmlNode AppendChild(IXmlNode newChild);
    }

    public class XmlDocument
    {
        internal readonly System.Xml.XmlDocument Document = new System.Xml.XmlDocument();

        public void LoadXml(string xml)
        {
            Document.LoadXml(xml);
        }

        public string GetXml()
        {
            return Document.OuterXml;
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Document.GetElementsByTagName(tagName).Cast<System.Xml.XmlNode>().Select(XmlNode.Wrap).ToList());
        }

        public XmlText CreateTextNode(string data)
        {
            return new XmlText(Document.CreateTextNode(data));
        }
    }

    public abstract class XmlNode : IXmlNode
    {
        internal readonly System.Xml.XmlNode Node;

        internal XmlNode(System.Xml.XmlNode node)
        {
            Node = node;
        }

        internal static IXmlNode Wrap(System.Xml.XmlNode node)
        {
            var element = node as System.Xml.XmlElement;
            return element != null ? (IXmlNode)new XmlElement(element) : new XmlText(node);
        }

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            Node.AppendChild(((XmlNode)newChild).Node);
            return newChild;
        }
    }

    public sealed class XmlElement : XmlNode
    {
        internal XmlElement(System.Xml.XmlElement element) : base(element)
        {
        }

        public string GetAttribute(string attributeName)
        {
            return ((System.Xml.XmlElement)Node).GetAttribute(attributeName);
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            ((System.Xml.XmlElement)Node).SetAttribute(attributeName, attributeValue);
        }
    }

    public sealed class XmlText : XmlNode
    {
        internal XmlText(System.Xml.XmlNode text) : base(text)
        {
        }
    }

    public sealed class XmlNodeList : IReadOnlyList<IXmlNode>
    {
        private readonly IList<IXmlNode> _nodes;

        internal XmlNodeList(IList<IXmlNode> nodes)
        {
            _nodes = nodes;
        }

        public IXmlNode this[int index]
        {
            get { return _nodes[index]; }
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public IEnumerator<IXmlNode> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
