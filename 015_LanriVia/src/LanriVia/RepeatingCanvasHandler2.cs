/*
 * Wraps a PDF dictionary held in pageCanvas and exposes its entries as typed objects, passing each
 * raw entry through objectResolver.WriteObject and casting the result. Most getters resolve an
 * entry on first use and keep it in a field, so later calls return the same object. The header and
 * footer setters either change the Text of that cached PdfString or create a new one and store it
 * in the dictionary. ComputeBounds turns the dictionary's rectangle into top-down coordinates
 * using the page size. Several interface members return constants or ignore what is assigned.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter
	{
		public BoxMode OwnerPage
		{
			get
			{
				return this.ownerPage;
			}
			set
			{
				this.ownerPage = value;
			}
		}

		public CanvasOptions ElementStyle
		{
			get
			{
				return this.elementStyle;
			}
			set
			{
				this.elementStyle = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}

		/// <summary>
		/// On the first successful call, the list is resolved and cached. In Imported mode each
		/// element is wrapped in a PdfItem, linked to its source with LinkObjects and put back at
		/// the same index. If the cast fails, elements stays null and the next call tries again.
		/// </summary>
		public ElementList LoadElements()
		{
			if (this.elements == null)
			{
				this.elements = this.objectResolver.WriteObject(this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၽࣻ", 14))) as ElementList;
				if (this.elements != null && this.GetMode() == RenderMode.Imported)
				{
					for (int i = 0; i < this.elements.Count; i++)
					{
						IPdfObject element = this.elements.ElementAt(i);
						PdfItem item = new PdfItem(this.objectResolver, element);
						this.objectResolver.LinkObjects(element, item);
						this.elements.InsertAt(i, item);
					}
				}
			}
			return this.elements;
		}

		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
			}
		}

		/// <summary>
		/// Returns null when the entry is missing or is not a PdfString. Nothing is cached in that
		/// case, so a later call resolves the entry again.
		/// </summary>
		public string GetHeaderText()
		{
			if (this.headerElement == null)
			{
				IPdfObject item = this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၭဿၳ", 17));
				this.headerElement = this.objectResolver.WriteObject(item) as PdfString;
				if (this.headerElement == null)
				{
					return null;
				}
			}
			return this.headerElement.Text;
		}

		/// <summary>
		/// A null argument removes the entry only when one is present. Otherwise the text goes into
		/// the cached or resolved PdfString, or into a new PdfString stored in the dictionary.
		/// </summary>
		public void SetHeaderText(string A_0)
		{
			if (A_0 == null && this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၵဿჱ", 13)) != null)
			{
				this.pageCanvas.Remove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၵဿ႗", 13));
				return;
			}
			if (this.headerElement == null)
			{
				IPdfObject item = this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၵဿჱ", 13));
				this.headerElement = this.objectResolver.WriteObject(item) as PdfString;
				if (this.headerElement == null)
				{
					this.headerElement = new PdfString(A_0);
					this.pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၵဿྉ", 13), this.headerElement);
					return;
				}
			}
			this.headerElement.Text = A_0;
		}

		/// <summary>
		/// Event sinks are not kept: the getter always returns null and SetEventSink discards its
		/// argument.
		/// </summary>
		public ElementBase GetEventSink()
		{
			return null;
		}

		public void SetEventSink(ElementBase A_0)
		{
		}

		/// <summary>
		/// If the dictionary has no entry, the value comes from LoadPage instead. It is then
		/// resolved and cached the same way as the header.
		/// </summary>
		public string GetFooterText()
		{
			if (this.footerElement == null)
			{
				IPdfObject item = this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				if (item == null)
				{
					item = this.LoadPage(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
				this.footerElement = this.objectResolver.WriteObject(item) as PdfString;
				if (this.footerElement == null)
				{
					return null;
				}
			}
			return this.footerElement.Text;
		}

		/// <summary>
		/// Null is rejected with an Exception. After that it behaves like SetHeaderText: it updates
		/// the existing string or creates and stores a new one.
		/// </summary>
		public void SetFooterText(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၡဿႝ", 12));
			}
			if (this.footerElement == null)
			{
				IPdfObject item = this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၡဿႝ", 12));
				this.footerElement = this.objectResolver.WriteObject(item) as PdfString;
				if (this.footerElement == null)
				{
					this.footerElement = new PdfString(A_0);
					this.pageCanvas.Set(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၡဿႝ", 12), this.footerElement);
					return;
				}
			}
			this.footerElement.Text = A_0;
		}

		/// <summary>
		/// RectangleF.Empty serves as the "not yet computed" marker, so an empty result is computed
		/// again on every call. The Y value is flipped against the page height: with height 792, Y
		/// 100 and Height 50, the new Y is 792 - (100 + 50) = 642.
		/// </summary>
		public RectangleF ComputeBounds()
		{
			if (this.bounds == RectangleF.Empty)
			{
				this.bounds = this.GetPageBounds(this.pageCanvas);
				SizeF sizeF = this.GetPageContext().GetPageSize();
				this.bounds.Y = sizeF.Height - (this.bounds.Y + this.bounds.Height);
			}
			return this.bounds;
		}

		/// <summary>
		/// The argument is ignored; bounds change only through ComputeBounds.
		/// </summary>
		public void ApplyBounds(RectangleF A_0)
		{
		}

		public bool IsInitialized
		{
			get
			{
				return this.isDirty;
			}
		}

		private bool IsDirty
		{
			get
			{
				return this.isDisposed;
			}
		}

		/// <summary>
		/// This member and IsClipped always report false, and RenderContext is always null; their
		/// setters do nothing.
		/// </summary>
		public bool CanRepeat
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool IsClipped
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public ActionHolder RenderContext
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// The result is resolved again on every call and not cached. It is null if the entry is
		/// not an AnnotationParent, and ComputeBounds and GetResolvedContent both dereference it.
		/// </summary>
		public AnnotationParent GetPageContext()
		{
			return this.objectResolver.WriteObject(this.pageCanvas.Get(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ࣳജၵဿჳ", 19))) as AnnotationParent;
		}

		public TextFont Content
		{
			get
			{
				return this.content;
			}
			set
			{
				this.content = value;
			}
		}

		/// <summary>
		/// Starts with the page resources' default font. If FindRenderer's Text is non-empty, it is
		/// parsed into a name and a size, and the font found by that name is used at that size. The
		/// result is cached after the first call.
		/// </summary>
		public TextFont GetResolvedContent()
		{
			if (this.resolvedContent == null)
			{
				this.resolvedContent = this.GetPageContext().GetResources().GetDefaultFont();
				if (this.FindRenderer().Text != string.Empty)
				{
					ElementBinding binding = this.ParseFontSpec(this.FindRenderer().Text);
					this.resolvedContent = this.FindElement(binding.Name);
					this.resolvedContent.SetSize(binding.Size);
				}
			}
			return this.resolvedContent;
		}

		/// <summary>
		/// The dictionary that every entry is read from, written to or removed from.
		/// </summary>
		private PdfDictionary pageCanvas;

		/// <summary>
		/// Turns raw dictionary entries into typed objects and links wrapped elements to their
		/// sources.
		/// </summary>
		private PdfWriter objectResolver;

		private RenderMode currentMode;

		private ObjectAction contentPosition;

		private ContentKind valueFactory;

		private ObjectAction exitAction;

		private ContentKind fallbackFactory;

		private CacheState cacheState;

		private int counter;

		private bool isDisposed;

		private object cachedValue;

		private object pendingValue;

		private ElementList elements;

		private bool isEnabled;

		private RepeatingCanvasNode documentRoot;

		private ContentState contentState;

		private PdfString headerElement;

		private PdfString footerElement;

		private bool isDirty;

		private TextElement cachedPage;

		private IntegerElement fallbackEntry;

		private PdfString elementText;

		private TextFont content;

		private TextFont resolvedContent;

		private BoxMode ownerPage;

		private CanvasOptions elementStyle;
	}
}
