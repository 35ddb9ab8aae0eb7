using System;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementWalker
	{
		private void RaisePageStart(PageEventArgs args)
		{
			if (pageEndHandlers != null)
			{
				pageEndHandlers(this, args);
			}
		}

		private void RaisePageEnd(PageEventArgs args)
		{
			if (endHandler != null)
			{
				endHandler(this, args);
			}
		}

		private void RaiseContext(PageContextEventArgs args)
		{
			if (args == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			if (contextHandler != null)
			{
				contextHandler(this, args);
			}
		}
	}
}
