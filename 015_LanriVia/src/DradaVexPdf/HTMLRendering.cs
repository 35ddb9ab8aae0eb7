namespace DradaVexPdf
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfFontsCollection : System.Collections.IEnumerable
	{
		private PdfDocument document;

		internal PdfFontsCollection(PdfDocument pdfDocument)
		{
			document = pdfDocument;
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new FontEnumerator(this);
		}

		public PdfDocument PdfDocument
		{
			get
			{
				return document;
			}
		}

		public int Count
		{
			get
			{
				try
				{
					return document.ᜋ.mn().Count;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 6)));
				}
			}
		}

		public PdfFont this[int index]
		{
			get
			{
				LanriVia.StyleInfo fb;
				try
				{
					fb = document.ᜋ.mn().qn(index);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 18)));
				}

				if (fb == null)
				{
					return null;
				}

				return PdfFont.ᜀ(fb);
			}
		}

		public PdfFont CreateFont(string fontFilePath)
		{
			LanriVia.StyleInfo fb;
			try
			{
				fb = document.ᜋ.mn().ᨠ(fontFilePath);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 4)));
			}

			return PdfFont.ᜀ(fb);
		}

		public PdfFont CreateFont(System.Drawing.Font font)
		{
			return CreateFont(font, true);
		}

		public PdfFont CreateFont(System.Drawing.Font font, bool embed)
		{
			LanriVia.StyleInfo fb;
			try
			{
				fb = document.ᜋ.mn().ᨤ(font, embed);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 5)));
			}

			return PdfFont.ᜀ(fb);
		}

		public PdfFont CreateStandardFont(PdfStandardFont font)
		{
			LanriVia.StyleInfo fb;
			try
			{
				fb = document.ᜋ.mn().ᨥ(LanriVia.PdfEnumMapper.ToStandardFontCode(font));
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 1)));
			}

			return PdfFont.ᜀ(fb);
		}

		private class FontEnumerator : System.Collections.IEnumerator
		{
			private PdfFontsCollection collection;

			private System.Collections.IEnumerator innerEnumerator;

			public FontEnumerator(PdfFontsCollection fontsCollection)
			{
				collection = fontsCollection;
				try
				{
					innerEnumerator = fontsCollection.document.ᜋ.mn().ᨮ();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 15));
				}
			}

			public bool MoveNext()
			{
				try
				{
					return innerEnumerator.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 8));
				}
			}

			public void Reset()
			{
				try
				{
					innerEnumerator.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 6));
				}
			}

			public object Current
			{
				get
				{
					try
					{
						return PdfFont.ᜀ((LanriVia.StyleInfo) innerEnumerator.Current);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 12));
					}
				}
			}
		}
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class HtmlDocumentHeader
	{
		private string title;

		private string keywords;

		private string description;

		private string subject;

		private string author;

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public string Keywords
		{
			get
			{
				return keywords;
			}
			set
			{
				keywords = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public string Subject
		{
			get
			{
				return subject;
			}
			set
			{
				subject = value;
			}
		}

		public string Author
		{
			get
			{
				return author;
			}
			set
			{
				author = value;
			}
		}
	}
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class HtmlElementInfo
	{
		private PdfPageRegion[] pdfRegions;

		private string id;

		private string collectId;

		private string text;

		private string html;

		private string innerHtml;

		private string tag;

		private string cssClass;

		private HtmlElementAttributesCollection attributes;

		internal HtmlElementInfo(string elementId, string elementCollectId, PdfPageRegion[] regions, string elementTag, string elementText, string elementHtml, string elementInnerHtml, string elementCssClass, System.Collections.Specialized.NameValueCollection elementAttributes)
		{
			id = elementId;
			collectId = elementCollectId;
			pdfRegions = regions;
			text = elementText;
			html = elementHtml;
			innerHtml = elementInnerHtml;
			tag = elementTag;
			cssClass = elementCssClass;
			attributes = new HtmlElementAttributesCollection();
			for (int i = 0; i < elementAttributes.Count; ++i)
			{
				string key = elementAttributes.Keys[i];
				string value = elementAttributes[i];
				attributes.AddAttribute(key, value);
			}
		}

		public PdfPageRegion[] PdfRegions
		{
			get
			{
				return pdfRegions;
			}
		}

		public string ID
		{
			get
			{
				return id;
			}
		}

		public string CollectID
		{
			get
			{
				return collectId;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
		}

		public string Html
		{
			get
			{
				return html;
			}
		}

		public string InnerHtml
		{
			get
			{
				return innerHtml;
			}
		}

		public string Tag
		{
			get
			{
				return tag;
			}
		}

		public string CssClass
		{
			get
			{
				return cssClass;
			}
		}

		public HtmlElementAttributesCollection Attributes
		{
			get
			{
				return attributes;
			}
		}
	}
}
