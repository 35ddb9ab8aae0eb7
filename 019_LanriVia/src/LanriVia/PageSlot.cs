using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class PageSlot
	{
		private CanvasContext content = null;

		private int index;

		public PageSlot(CanvasContext content, int index)
		{
			if (content == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			this.content = content;
			this.index = index;
		}
	}
}
