using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class PageContextEventArgs : EventArgs
	{
		private PdfStreamWriter writer = null;

		internal PdfStreamWriter GetContext()
		{
			return writer;
		}

		internal PageContextEventArgs(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			this.writer = writer;
		}
	}
}
