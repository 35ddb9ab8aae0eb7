using System;

namespace LanriVia
{
	internal class TextAttribute : PdfDictionary
	{
		public void SetValue(string value)
		{
			PdfString current = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)] as PdfString;
			string text = current != null ? current.GetText() : null;
			if (text != value)
			{
				this.StoreValue(value);
			}
		}

		public TextAttribute()
		{
		}

		public TextAttribute(string value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			this.SetValue(value);
		}

		private void StoreValue(string value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			PdfString pdfString = new PdfString(value);
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), pdfString);
		}
	}
}
