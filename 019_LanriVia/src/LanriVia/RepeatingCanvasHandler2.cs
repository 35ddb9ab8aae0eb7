using System;


namespace LanriVia
{

	// PDF dictionary describing a repeating canvas with its header, footer and elements
	internal class RepeatingCanvasHandler2 : PdfDictionary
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
				if (header != value)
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
				if (footer != value)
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
				if ((object)canvas != (object)value)
					canvas = value;
			}
		}

		public RepeatingCanvasHandler2()
		{
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			SetTypeName();
			SetSubtypeName();
			SetHeaderEntry(Header);
			SetFooterEntry(Footer);
			SetCanvasEntry(Canvas);
			base.Serialize(writer);
		}

		private void SetTypeName()
		{
			TextValue value = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), value);
		}

		private void SetSubtypeName()
		{
			TextValue value = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), value);
		}

		private void SetFooterEntry(string footerText)
		{
			TextValue value = new TextValue(footerText);
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), value);
		}

		private void SetHeaderEntry(string headerText)
		{
			TextValue value = new TextValue(headerText);
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), value);
		}

		private void SetCanvasEntry(ElementList elements)
		{
			if (elements == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), elements);
		}
	}
}
