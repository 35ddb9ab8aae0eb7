using DradaVexPdf;
using System;

namespace LanriVia
{
	internal class RepeatingCanvasPageEvents : PageEventBase
	{
		private string header;

		private string footer;

		private ElementList canvas;

		public string Header
		{
			get
			{
				return header;
			}
			set
			{
				header = value;
			}
		}

		public string Footer
		{
			get
			{
				return footer;
			}
			set
			{
				footer = value;
			}
		}

		public ElementList Canvas
		{
			get
			{
				return canvas;
			}
			set
			{
				canvas = value;
			}
		}

		public override void OnEndPage(IVisitor A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 13));
			}
			SetTypeEntry();
			SetSubtypeEntry();
			SetHeaderEntry(Header);
			SetFooterEntry(Footer);
			SetCanvasEntry(Canvas);
			base.OnEndPage(A_0);
		}

		private void SetTypeEntry()
		{
			ContentTemplate entry = new ContentTemplate(RepeatingCanvasInPdfPageEventParams.b("", 18));
			jp(RepeatingCanvasInPdfPageEventParams.b("", 18), entry);
		}

		private void SetSubtypeEntry()
		{
			ContentTemplate entry = new ContentTemplate(RepeatingCanvasInPdfPageEventParams.b("", 9));
			jp(RepeatingCanvasInPdfPageEventParams.b("", 9), entry);
		}

		private void SetFooterEntry(string A_0)
		{
			ContentTemplate entry = new ContentTemplate(A_0);
			jp(RepeatingCanvasInPdfPageEventParams.b("", 3), entry);
		}

		private void SetHeaderEntry(string A_0)
		{
			ContentTemplate entry = new ContentTemplate(A_0);
			jp(RepeatingCanvasInPdfPageEventParams.b("", 1), entry);
		}

		private void SetCanvasEntry(ElementList A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
			}
			jp(RepeatingCanvasInPdfPageEventParams.b("", 1), (IElement)A_0);
		}
	}
}
