using System;
using System.Collections;
using System.Threading;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		private readonly byte[] markerBytes = new byte[4]
		{
			170,
			171,
			172,
			173
		};

		private Thickness margins = Thickness.Zero;

		private bool applyDefaults = true;

		private int limit = 10;

		private Hashtable namedObjects = new Hashtable();

		private int nextId = 1;

		private ArrayList childDocuments = new ArrayList();

		private ArrayList registeredElements = new ArrayList();

		private bool enabled = true;

		internal RepeatingCanvasHandler Content()
		{
			return ᜋ;
		}

		internal PdfReference Template()
		{
			return ᜍ;
		}

		internal void SetTemplate(PdfReference template)
		{
			if (ᜍ != template)
			{
				ᜍ = template;
			}
		}

		internal RepeatingCanvasRenderer Renderer()
		{
			if (ᜑ != null)
			{
				return ᜑ;
			}
			ᜑ = new RepeatingCanvasRenderer(this);
			return ᜑ;
		}

		public IItemSource Elements()
		{
			return ᜈ;
		}

		public INodeValue CurrentElement()
		{
			if (ᜉ == null)
			{
				ᜉ = new PropertyNode(this);
				Renderer().Page = ᜉ;
				RegisterElement(ᜉ);
			}
			return ᜉ;
		}

		public NativeFlags State()
		{
			if (!ᜑ.HasPendingCanvas())
			{
				return NativeFlags.None;
			}
			return NativeFlags.Busy;
		}

		public void SetState(NativeFlags state)
		{
			ᜑ.SetBusy(state == NativeFlags.Busy);
		}

		public Alignment3 RepeatMode()
		{
			return kh;
		}

		internal bool IsVisible()
		{
			return kc;
		}

		internal bool IsActive()
		{
			return ke;
		}

		public bool IsEnabled()
		{
			return enabled;
		}

		public void SetEnabled(bool value)
		{
			enabled = value;
		}

		internal void AddPageStart(PageWriteDelegate handler)
		{
			PageWriteDelegate current = kt;
			PageWriteDelegate previous;
			do
			{
				previous = current;
				PageWriteDelegate combined = (PageWriteDelegate)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref kt, combined, previous);
			}
			while (current != previous);
		}

		internal void RemovePageStart(PageWriteDelegate handler)
		{
			PageWriteDelegate current = kt;
			PageWriteDelegate previous;
			do
			{
				previous = current;
				PageWriteDelegate remaining = (PageWriteDelegate)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref kt, remaining, previous);
			}
			while (current != previous);
		}

		internal void AddPageEnd(ActionHandler handler)
		{
			ActionHandler current = ku;
			ActionHandler previous;
			do
			{
				previous = current;
				ActionHandler combined = (ActionHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref ku, combined, previous);
			}
			while (current != previous);
		}

		internal void RemovePageEnd(ActionHandler handler)
		{
			ActionHandler current = ku;
			ActionHandler previous;
			do
			{
				previous = current;
				ActionHandler remaining = (ActionHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref ku, remaining, previous);
			}
			while (current != previous);
		}

		public ElementWalker()
		{
			InitializeState();
		}

		public ElementWalker(Alignment3 mode, CanvasTemplate template, InternalColorProfile profile)
			: this()
		{
			int stringKey = 15;
			kh = mode;
			SetCanvasTemplate(template);
			if (kh == Alignment3.Hidden)
			{
				CurrentElement().Resolved.ToString();
				SetState(NativeFlags.None);
				AddRunningFooter();
				return;
			}
			if (kh == Alignment3.Visible)
			{
				SetState(NativeFlags.None);
				PropertyNode node = CurrentElement() as PropertyNode;
				if (node != null)
				{
					node.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString("Test page 1 header text"));
					node.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString("Test page 2 header text"));
					node.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue("#PAGE_NUMBER#"));
					node.ExpiryDate = DateTime.Now;
					node.ApplyDate(DateTime.Now);
					if (node.TextValue == string.Empty)
					{
						node.TextValue = "<div style=\"font-size:9pt; font-family:verdana,geneva,sans-serif;\"><i>\r\n\t\t\t\t\t\t\t\tEvaluation &ndash; HTML To Pdf .NET Core component<br/>\r\n\t\t\t\t\t\t\t\tPurchase on https://www.hiqpdf.com/Product.aspx?ProductId=13\r\n\t\t\t\t\t\t\t</i></div>\r\n\t\t\t\t\t\t\t<div style=\"text-align:center; font-size:10pt; font-family:verdana,geneva,sans-serif;\"> \r\n\t\t\t\t\t\t\t\t<i>Evaluation version of this software. The HTML pages used in this sample are property of the respective owners.</i>\r\n\t\t\t\t\t\t\t</div>";
					}
				}
				PdfDictionary settings = new PdfDictionary();
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new PdfString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				settings.SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
				ElementList list = new ElementList();
				list.InsertElement(0, settings);
				Content().SetElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), list);
				return;
			}
			if (GetRunningMode() == 0 && profile != 0)
			{
				AddRunningFooter();
			}
		}

		private void AddRunningFooter()
		{
			PdfDictionary settings = new PdfDictionary();
			ContentBuffer buffer = new ContentBuffer();
			((PdfDictionary)buffer).SetElement("width", new LongItem(3L));
			buffer.SetStyle(this.GetFooterStyle());
			settings.SetElement("table.running.left", new PageWrapper(buffer));
			settings.SetElement("table.running.center", new PdfString(string.Empty));
			settings.SetElement("table.running.right", new PdfString(""));
			settings.SetElement("labelAuthor.running.date.visibility", new PdfString(string.Empty));
			settings.SetElement("labelAuthor.running.date.width", new PdfString(""));
			settings.SetElement("running.date.font", new TextValue("Verdana,Geneva,Arial,Helvetica,Sans-Serif"));
			settings.SetElement("running.date.font.size", new TextValue("7pt"));
			ElementList list = new ElementList();
			list.AddElement(settings);
			Content().SetElement("footer.running", list);
		}
	}
}
