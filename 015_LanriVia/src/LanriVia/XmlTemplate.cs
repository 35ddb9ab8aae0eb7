/*
 * Turns the object that a PdfWriter produces from a given source into an XmlDocument and offers
 * XPath reading and element appending over it. The constructor either loads a single ContentBase
 * directly or, for an ElementList, serializes each ContentElement and records it under the text of
 * the PdfString before it. The lazily built XmlSelector shares the template's document and a
 * namespace manager made from its name table, so every query and edit goes to that one document.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using DradaVexPdf;

namespace LanriVia
{
	internal class XmlTemplate
	{
		/// <summary>
		/// Created on first access and reused afterwards, so all callers share one selector and its
		/// ready flag.
		/// </summary>
		internal XmlTemplate.XmlSelector Selector
		{
			get
			{
				if (_xml == null)
				{
					_xml = new XmlSelector(this);
				}
				return _xml;
			}
		}

		internal XmlDocument Document
		{
			get
			{
				return _htmlxmldoc;
			}
		}

		internal ContentBase RootElement
		{
			get
			{
				return _header;
			}
		}

		/// <summary>
		/// An unknown name yields null; when the constructor took the single ContentBase path, the
		/// table is empty.
		/// </summary>
		internal ContentBase this[string name]
		{
			get
			{
				if (name == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
				if (name == string.Empty)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
				return _namedheaders[name] as ContentBase;
			}
		}

		public XmlTemplate(PdfWriter converter, IPdfObject api)
		{
			if (converter == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			_converter = converter;
			// The writer's result picks the path: an ElementList fills the name table and leaves
			// RootElement null, a ContentBase becomes RootElement, and anything else throws.
			IPdfObject pdfObject = _converter.WriteObject(api);
			MemoryStream memoryStream;
			if (pdfObject is ElementList)
			{
				memoryStream = get_hash_data(pdfObject as ElementList);
			}
			else
			{
				if (!(pdfObject is ContentBase))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
				}
				ContentBase content = pdfObject as ContentBase;
				_header = content;
				content.clear();
				memoryStream = new MemoryStream();
				byte[] array = content.to_xml_stream();
				memoryStream.Write(array, 0, array.Length);
			}
			_htmlxmldoc = new XmlDocument();
			// Writing left the position at the end, so without rewinding Load would start reading
			// at the end of the stream.
			memoryStream.Position = 0L;
			_htmlxmldoc.Load(memoryStream);
		}

		private MemoryStream get_hash_data(ElementList elements)
		{
			_namedheaders = new Hashtable();
			string text = null;
			MemoryStream memoryStream = new MemoryStream();
			// A PdfString only sets the name for the ContentElement items after it, so consecutive
			// elements share a name and the later one replaces the earlier entry.
			foreach (IPdfObject obj in elements)
			{
				if (obj is PdfString)
				{
					text = ((PdfString)obj).Text;
				}
				else
				{
					if (!(obj is ContentElement))
					{
						throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
					}
					ContentBase data_header = _converter.WriteObject(obj) as ContentBase;
					data_header.clear();
					byte[] array = data_header.to_xml_stream();
					memoryStream.Write(array, 0, array.Length);
					_namedheaders[text] = data_header;
				}
			}
			return memoryStream;
		}

		private PdfWriter _converter;

		private XmlDocument _htmlxmldoc;

		private XmlSelector _xml;

		private Hashtable _namedheaders = new Hashtable();

		private ContentBase _header;

		internal class XmlSelector
		{
			public XmlSelector(XmlTemplate c)
			{
				_converter = c;
				_contextnodsmgr = contextnodes();
			}

			internal XmlNodeList this[string xpath]
			{
				get
				{
					if (xpath == null)
					{
						throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
					}
					if (xpath == string.Empty)
					{
						throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
					}
					// A fixed decoded prefix is prepended to the caller's expression, which is
					// then evaluated against the whole document.
					return _converter.Document.SelectNodes(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11) + xpath, _contextnodsmgr);
				}
			}

			internal string OuterMarkup
			{
				get
				{
					return _converter.Document.SelectSingleNode(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), _contextnodsmgr).OuterXml;
				}
			}

			/// <summary>
			/// True only after MarkReady has run, which AddElement does after each append; nothing
			/// here resets it.
			/// </summary>
			internal bool IsReady
			{
				get
				{
					return _dirty;
				}
			}

			internal XmlNode CurrentNode
			{
				get
				{
					// Re-evaluated on each access, so it follows edits; when nothing matches it
					// returns null, and AddElement then throws.
					return _converter.Document.SelectSingleNode(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), _contextnodsmgr);
				}
			}

			internal void MarkReady()
			{
				_dirty = true;
			}

			internal XmlNode AddElement(string name)
			{
				XmlNode xmlNode = _converter.Document.CreateElement(name);
				CurrentNode.AppendChild(xmlNode);
				MarkReady();
				return xmlNode;
			}

			private XmlNamespaceManager contextnodes()
			{
				// Built on the document's name table, so the document must already be loaded,
				// which the template constructor ensures.
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(_converter.Document.NameTable);
				xmlNamespaceManager.AddNamespace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
				xmlNamespaceManager.AddNamespace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
				return xmlNamespaceManager;
			}

			private XmlTemplate _converter;

			private bool _dirty;

			private XmlNamespaceManager _contextnodsmgr;
		}
	}
}
