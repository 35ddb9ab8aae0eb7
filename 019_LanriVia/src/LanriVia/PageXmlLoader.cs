using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace LanriVia
{
	internal class PageXmlLoader
	{
		internal class XmlNodeFinder
		{
			private PageXmlLoader loader;
			private bool modified;
			private XmlNamespaceManager namespaceManager;

			internal XmlNodeList this[string path]
			{
				get
				{
					if (path == null)
					{
						throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
					}
					if (path == string.Empty)
					{
						throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
					}
					return loader.Document.SelectNodes(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0) + path, namespaceManager);
				}
			}

			internal string DataXml
			{
				get
				{
					return loader.Document.SelectSingleNode(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), namespaceManager).OuterXml;
				}
			}

			internal bool Modified
			{
				get
				{
					return modified;
				}
			}

			internal XmlNode DataNode
			{
				get
				{
					return loader.Document.SelectSingleNode(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), namespaceManager);
				}
			}

			internal void MarkModified()
			{
				modified = true;
			}

			public XmlNodeFinder(PageXmlLoader loader)
			{
				this.loader = loader;
				namespaceManager = CreateNamespaceManager();
			}

			internal XmlNode AddElement(string name)
			{
				XmlNode xmlNode = loader.Document.CreateElement(name);
				DataNode.AppendChild(xmlNode);
				MarkModified();
				return xmlNode;
			}

			private XmlNamespaceManager CreateNamespaceManager()
			{
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(loader.Document.NameTable);
				xmlNamespaceManager.AddNamespace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				xmlNamespaceManager.AddNamespace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				return xmlNamespaceManager;
			}
		}

		private XmlDocument document;
		private XmlNodeFinder nodeFinder;
		private PdfWriter writer;
		private Hashtable packets = new Hashtable();
		private ContentBuffer content;

		internal XmlNodeFinder NodeFinder
		{
			get
			{
				if (nodeFinder == null)
				{
					nodeFinder = new XmlNodeFinder(this);
				}
				return nodeFinder;
			}
		}

		internal XmlDocument Document
		{
			get
			{
				return document;
			}
		}

		internal ContentBuffer Content
		{
			get
			{
				return content;
			}
		}

		internal ContentBuffer this[string name]
		{
			get
			{
				if (name == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
				if (name == string.Empty)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
				return packets[name] as ContentBuffer;
			}
		}

		public PageXmlLoader(PdfWriter writer, IPdfElement source)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			this.writer = writer;
			IPdfElement resolved = this.writer.ResolveObject(source);
			MemoryStream memoryStream;
			if (resolved is ElementList)
			{
				memoryStream = LoadFromList(resolved as ElementList);
			}
			else
			{
				if (!(resolved is ContentBuffer))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
				}
				ContentBuffer buffer = resolved as ContentBuffer;
				content = buffer;
				buffer.ProcessItems();
				memoryStream = new MemoryStream();
				byte[] bytes = buffer.ToBytes();
				memoryStream.Write(bytes, 0, bytes.Length);
			}
			document = new XmlDocument();
			document.XmlResolver = null;
			memoryStream.Position = 0L;
			document.Load(memoryStream);
		}

		private MemoryStream LoadFromList(ElementList list)
		{
			packets = new Hashtable();
			string text = null;
			MemoryStream memoryStream = new MemoryStream();
			foreach (IPdfElement item in list)
			{
				if (item is PdfString)
				{
					text = ((PdfString)item).GetText();
					continue;
				}
				if (!(item is PageWrapper))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
				}
				ContentBuffer obj = writer.ResolveObject(item) as ContentBuffer;
				obj.ProcessItems();
				byte[] array = obj.ToBytes();
				memoryStream.Write(array, 0, array.Length);
				packets[text] = obj;
			}
			return memoryStream;
		}
	}
}
