using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace LanriVia
{
    internal class PdfXmlDocument
    {
        private System.Xml.XmlDocument document;
        private XmlNodeQuery navigator;
        private InfoRegistry registry;
        private System.Collections.Hashtable streamsByName = new System.Collections.Hashtable();
        private PdfWriterBase rootStream = null;

        /// <summary>
        /// Gets a query object wrapper around the root node
        /// </summary>
        internal XmlNodeQuery Navigator
        {
            get
            {
                if (navigator == null)
                {
                    navigator = new XmlNodeQuery(this);
                }
                return navigator;
            }
        }

        /// <summary>
        /// Gets the XML document
        /// </summary>
        internal System.Xml.XmlDocument Document
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// Gets the stream object holding the whole document, if it was stored in a single stream
        /// </summary>
        internal PdfWriterBase RootStream
        {
            get
            {
                return rootStream;
            }
        }

        /// <summary>
        /// Finds the stream object stored under the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The stream object with the specified name</returns>
        /// <exception cref="System.Exception">Given node name is empty</exception>
        internal PdfWriterBase this[string name]
        {
            get
            {
                if (name == string.Empty)
                {
                    throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ec9\u7a89\u4c29\u1885\u736a\ud0a0\u3b29\u5b7d\u4e3e\u507a\u183b\u0244\uc0fc\u170b\u95cd\u982f\ue383\u5065\ub87b\u1b77\u04da\uf405\u5c37\uf473\u41f8\u17c9\uf8d1\u36a2\u4887\u8fd0\ue586", 19));
                }
                if (name == null)
                {
                    throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ec9\u7a89\u4c29\u1885\u736a\ud0a0\u3b29\u5b7d\u4e3e\u507a\u183b\u0244\uc0fc\u170b\u95cd\u982f\ue383\u5065\ub87b\u1b77\u04da\uf405\u5c37\ubc14\u5ffe\ufceb\u7698\ub3c0\ub012\u7df0\u2a78\ua16f\ua2a7", 19));
                }
                return this.streamsByName[name] as PdfWriterBase;
            }
        }

        public PdfXmlDocument(InfoRegistry infoRegistry, PdfObject source)
        {
            if (infoRegistry == null)
            {
                throw new System.Exception("The object registry is missing");
            }
            registry = infoRegistry;
            PdfObject resolved = registry.Resolve(source);
            System.IO.MemoryStream stream = null;
            if (resolved is ItemList)
            {
                // Node & properties are ItemList objects - sequential stream format
                stream = this.BuildXmlStream((ItemList)resolved);
            }
            else if (resolved is PdfWriterBase)
            {
                // the whole document is a single stream object
                rootStream = (PdfWriterBase)resolved;
                rootStream.Decode();
                stream = new System.IO.MemoryStream();
                byte[] data = rootStream.GetBytes();
                stream.Write(data, 0, data.Length);
            }
            else
            {
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ec9\u7a89\u4c29\u1885\u736a\ud0a0\u3b29\u5b7d\u4e3e\u507a\u183b\u0244\uc0fc\u170b\u95cd\u982f\ue383\u5065\ub87b\u1b77\u04da\ubca7\u58e4\uffdd\u7681\ub385\ub02b\u7de6\u2a65\ua14e\ua2ec", 12));
            }
            document = new System.Xml.XmlDocument();
            document.XmlResolver = null;
            stream.Position = 0;
            document.Load(stream);
        }

        /// <summary>
        /// Joins the streams of a sequential array in PDF into one XML stream
        /// </summary>
        /// <param name="items">ItemList object wrapping all nodes and properties of the document </param>
        /// <returns>The stream holding the XML document</returns>
        private System.IO.MemoryStream BuildXmlStream(ItemList items)
        {
            this.streamsByName = new System.Collections.Hashtable();
            string name = null;
            PdfObject current = null;
            System.IO.MemoryStream output = new System.IO.MemoryStream();
            foreach (PdfObject item in items)
            {
                current = item;
                if (current is PdfString)
                {
                    name = ((PdfString)current).Text;
                    continue;
                }
                if (!(current is EntryWrapper))
                {
                    throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ec0\u7a54\u4c0f\u1885\u73d4\ud0b3\u3b35\u5b33\u4e72\u5027\u1828\u0202\uc184\u1755\u958b\u98ce\ue383\u5060\ub8d2\u1b57\u04da\uf460\u5c02", 9));
                }
                PdfWriterBase streamObject = this.registry.Resolve(current) as PdfWriterBase;
                streamObject.Decode();
                byte[] data = streamObject.GetBytes();
                output.Write(data, 0, data.Length);
                this.streamsByName[name] = streamObject;
            }
            return output;
        }

        /// <summary>
        /// Class that wraps an XmlNode to provide some properties
        /// </summary>
        internal class XmlNodeQuery
        {
            private PdfXmlDocument owner;
            private bool isSealed = false;
            private System.Xml.XmlNamespaceManager namespaceManager;

            /// <summary>
            /// Gets the list of nodes that match the specified XPath expression.
            /// </summary>
            /// <param name="xpath">The XPath expression.</param>
            /// <returns>The list of selected nodes</returns>
            internal System.Xml.XmlNodeList this[string xpath]
            {
                get
                {
                    if (xpath == string.Empty)
                    {
                        throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ee3\u7a42\u4c11\u187b\u7366\ud0a0\u3b31\u5b27\u4e02\u502e\u187f\u0244\uc0d0\u176f\u95cd\u983b\ue35f\u5072\ub85f\u1b57\u04da\uf460\u5c6f\uf481\u6137\u484f\u8fe8\ue5f6", 15));
                    }
                    if (xpath == null)
                    {
                        throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ee3\u7a42\u4c11\u187b\u7366\ud0a0\u3b31\u5b27\u4e02\u502e\u187f\u0244\uc0d0\u176f\u95cd\u983b\ue35f\u5072\ub85f\u1b57\u04da\uf460\u5c79\u5f92\ufc9d\u76ca\ub3c6\ub028\u7de6\u2a65\ua16c\ua28f", 15));
                    }
                    return this.owner.Document.SelectNodes(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ee3\u7a42\u4c11\u187b\u7366\ud0a0\u3b31\u5b27\u4e02\u502e\u187f\u0244\uc0d0\u176f\u95cd\u983b\ue35f\u5072", 15) + xpath, namespaceManager);
                }
            }

            /// <summary>
            /// Gets a copy of the XML representation of the wrapped node
            /// </summary>
            internal string NodeXml
            {
                get
                {
                    System.Xml.XmlNode node = this.owner.Document.SelectSingleNode(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ee3\u7a42\u4c11\u187b\u7366\ud0a0\u3b31\u5b27\u4e02\u502e\u187f\u013f\ucc38\u176a\u95cd\u98f9\ue3dd", 1), namespaceManager);
                    return node.OuterXml;
                }
            }

            /// <summary>
            /// Gets a value indicating whether node was modified and should persist changes
            /// </summary>
            internal bool IsSealed
            {
                get
                {
                    return this.isSealed;
                }
            }

            /// <summary>
            /// Gets the XmlNode 
            /// </summary>
            internal System.Xml.XmlNode SelectedNode
            {
                get
                {
                    return this.owner.Document.SelectSingleNode(DradaVexPdf.PdfDocumentControl.DecryptString("\u9ee3\u7a42\u4c11\u187b\u7366\ud0a0\u3b35\u5b2a\u4e40", 5), namespaceManager);
                }
            }

            internal void Seal()
            {
                isSealed = true;
            }

            /// <summary>
            /// Initializes a new instance of the XmlNodeQuery class.
            /// </summary>
            /// <param name="document">The XMl document.</param>
            public XmlNodeQuery(PdfXmlDocument document)
            {
                this.owner = document;
                this.namespaceManager = this.CreateNamespaceManager();
            }

            /// <summary>
            /// Creates an element with the specified name.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <returns>The new element node that was created and appended to the current node</returns>
            internal System.Xml.XmlNode AppendElement(string name)
            {
                // Creates the element node
                System.Xml.XmlNode element = this.owner.Document.CreateElement(name);

                // Add the element to the current node
                this.SelectedNode.AppendChild(element);

                this.Seal();
                return element;
            }

            /// <summary>
            /// Creates the XmlNamespaceManager for PDF namespaces
            /// </summary>
            /// <returns>The XmlNamespaceManager for PDF namespaces</returns>
            private System.Xml.XmlNamespaceManager CreateNamespaceManager()
            {

                // Prepares the XmlNamespaceManager to be used for XPath methods
                System.Xml.XmlNamespaceManager manager = new System.Xml.XmlNamespaceManager(this.owner.Document.NameTable);
                manager.AddNamespace(DradaVexPdf.PdfDocumentControl.DecryptString("\u2fcb\u768a\u5509\u202d", 8), DradaVexPdf.PdfDocumentControl.DecryptString("\u2fcb\u768a\u5509\u202d", 8));
                manager.AddNamespace(DradaVexPdf.PdfDocumentControl.DecryptString("\u2fcb\u768a\u5509\u202d", 8), DradaVexPdf.PdfDocumentControl.DecryptString("\u2fcb\u768a\u5509\u202d", 8));

                return manager;
            }
        }
    }
}
