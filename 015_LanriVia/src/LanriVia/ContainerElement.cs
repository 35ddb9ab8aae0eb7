/*
 * Holds a box mode, a canvas options value and an enabled flag (true by default) through getter
 * and setter methods, and writes itself to a FilteredStreamWriter as two decoded text fragments.
 * WriteTo reads none of the stored fields, so they do not change the written output.
 */
using System;

namespace LanriVia
{
	[Serializable]
	internal class ContainerElement : IPdfObject
	{
		private BoxMode style;

		private CanvasOptions items;

		private bool enabled = true;

		public ContainerElement()
		{
		}

		public BoxMode Style()
		{
			return style;
		}

		public void SetStyle(BoxMode A_0)
		{
			style = A_0;
		}

		public CanvasOptions Items()
		{
			return items;
		}

		public void SetItems(CanvasOptions A_0)
		{
			items = A_0;
		}

		public bool Enabled()
		{
			return enabled;
		}

		public void SetEnabled(bool A_0)
		{
			enabled = A_0;
		}

		public void WriteTo(FilteredStreamWriter A_0)
		{
			int num = 13;
			// A null writer throws before any text is written.
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			A_0.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			A_0.WriteText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
		}
	}
}
