using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class PageEventArgs : EventArgs
	{
		private bool cancelled = false;

		private PdfStreamWriter writer = null;

		public bool GetCancelled()
		{
			return cancelled;
		}

		internal PdfStreamWriter GetContext()
		{
			return writer;
		}

		internal PageEventArgs(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			this.writer = writer;
		}
	}
}
