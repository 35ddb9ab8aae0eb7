using System;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Xml;

namespace LanriVia
{
    internal class PageXmlBuilder
    {
        private ElementWalker node;

        private XmlDocument document;

        private XmlNamespaceManager namespaceManager;

        private ContentBuffer pageState;

        [System.Runtime.CompilerServices.SpecialName]
        public ElementWalker Node()
        {
            return this.node;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public XmlDocument Document()
        {
            return this.document;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public XmlNamespaceManager NamespaceManager()
        {
            return this.namespaceManager;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal XmlElement RootElement()
        {
            XmlNode xmlNode = this.Document().SelectSingleNode("//root", this.NamespaceManager());
            if (xmlNode == null)
            {
                throw new Exception("//root");
            }
            return xmlNode as XmlElement;
        }

        public PageXmlBuilder()
        {
            this.Initialize();
        }

        public PageXmlBuilder(ElementWalker node)
        {
            this.node = node;
            this.Initialize();
        }

        public PageXmlBuilder(XmlDocument xmlDocument)
        {
            if (xmlDocument == null)
            {
                throw new Exception("xmlDocument");
            }
            this.LoadDocument(xmlDocument);
        }

        public void LoadDocument(XmlDocument xmlDocument)
        {
            if (xmlDocument == null)
            {
                throw new Exception("xmlDocument");
            }
            this.Clear();
            this.document = xmlDocument;
            this.namespaceManager = new XmlNamespaceManager(this.document.NameTable);
            this.RegisterNamespaces(this.document.DocumentElement, this.namespaceManager);
        }

        private void Initialize()
        {
            this.document = new XmlDocument();
            this.namespaceManager = new XmlNamespaceManager(this.Document().NameTable);
            this.AddDeclaration();
            this.AddRootElement();
            this.AddCustomElements();
            this.AddClosingInstruction();
        }

        private void AddDeclaration()
        {
            string data = "version=\"1.0\"";
            XmlProcessingInstruction newChild = this.Document().CreateProcessingInstruction("xml", data);
            this.Document().AppendChild(newChild);
        }

        private void AddRootElement()
        {
            XmlElement newChild = this.CreateElement2("root", "", "");
            this.Document().AppendChild(newChild);
        }

        private void AddCustomElements()
        {
            XmlElement containerElement = this.CreateElement2("custom", "items", "http://www.hiqpdf.com/ns/custom.xsd");
            if (this.Node() != null && this.Node().RepeatMode() == ColorMode.Hidden)
            {
                this.NamespaceManager().AddNamespace("custom", "http://www.hiqpdf.com/ns/custom.xsd");
                XmlElement xmlElement = this.CreateElement2("custom", "recentlyOpened", "http://www.hiqpdf.com/ns/custom.xsd");
                XmlAttribute newChild = this.CreateAttribute2("custom", "type", "http://www.hiqpdf.com/ns/custom.xsd", "xsd:string");
                XmlAttribute newChild2 = this.CreateAttribute2("custom", "pageRange", "http://www.hiqpdf.com/ns/custom.xsd", "xsd:string");
                XmlAttribute newChild3 = this.CreateAttribute2("custom", "pdfFileName", "http://www.hiqpdf.com/ns/custom.xsd", "xsd:anyURI");
                xmlElement.Attributes.Append(newChild);
                xmlElement.Attributes.Append(newChild3);
                xmlElement.Attributes.Append(newChild2);
                this.RootElement().AppendChild(xmlElement);
                containerElement.AppendChild(xmlElement);
            }
            this.RootElement().AppendChild(containerElement);
        }

        private void AddClosingInstruction()
        {
            string data = "JeggaSoftware.XmlDocumentNDoc=\"http://jeggasoftware.blogspot.com/2008/04/xmldocument-compression-with-ndoc.html\" onClick=\"showmore(2)\"";
            XmlProcessingInstruction newChild = this.Document().CreateProcessingInstruction("XmlDocumentNDoc", data);
            this.Document().AppendChild(newChild);
        }

        private void Clear()
        {
            this.document = null;
            this.namespaceManager = null;
            this.pageState = null;
        }

        private void RegisterNamespaces(XmlElement xmlElement, XmlNamespaceManager namespaceManager)
        {
            if (xmlElement == null)
            {
                throw new Exception("xmlElement");
            }
            if (namespaceManager == null)
            {
                throw new Exception("namespaceManager");
            }
            string prefix = xmlElement.Prefix;
            string namespaceURI = xmlElement.NamespaceURI;
            if (prefix != null && prefix.Length > 0 && namespaceURI != null && !namespaceManager.HasNamespace(prefix))
            {
                namespaceManager.AddNamespace(prefix, namespaceURI);
            }
            if (!xmlElement.HasChildNodes)
            {
                return;
            }
            for (XmlNode xmlNode = xmlElement.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
            {
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    this.RegisterNamespaces(xmlNode as XmlElement, namespaceManager);
                }
            }
        }

        internal XmlElement CreateElement2(string prefix, string localName, string namespaceURI)
        {
            if (prefix == null)
            {
                throw new Exception("prefix");
            }
            if (localName == null)
            {
                throw new Exception("localName");
            }
            namespaceURI = this.ResolvePrefix(prefix, namespaceURI);
            XmlElement result = this.Document().CreateElement(prefix, localName, namespaceURI);
            return result;
        }

        internal XmlAttribute CreateAttribute2(string prefix, string localName, string namespaceURI, string value)
        {
            if (prefix == null)
            {
                throw new Exception("prefix");
            }
            if (localName == null)
            {
                throw new Exception("localName");
            }
            if (value == null)
            {
                throw new Exception("value");
            }
            namespaceURI = this.ResolvePrefix(prefix, namespaceURI);
            XmlAttribute xmlAttribute = this.Document().CreateAttribute(prefix, localName, namespaceURI);
            xmlAttribute.Value = value;
            return xmlAttribute;
        }

        internal string ResolvePrefix(string prefix, string namespaceURI)
        {
            if (prefix == null)
            {
                throw new Exception("prefix");
            }
            string text = namespaceURI;
            if (this.NamespaceManager().HasNamespace(prefix))
            {
                text = this.NamespaceManager().LookupNamespace(prefix);
            }
            else
            {
                if (namespaceURI == null)
                {
                    throw new Exception("prefix");
                }
                this.NamespaceManager().AddNamespace(prefix, namespaceURI);
            }
            return text;
        }
    }
}
