using System;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class BooleanItem : IPdfElement
	{
		public static string DefaultText;

		private bool booleanValue;

		private bool visible = true;

		static BooleanItem()
		{
			DefaultText = RepeatingCanvasInPdfPageEventParams.DecodeString("", 15);
		}

		public BooleanItem(bool A_0)
		{
			this.booleanValue = A_0;
		}

		public ColorMode Owner { get; set; }

		public ColorSpaceKind Context { get; set; }

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public bool Value
		{
			get { return this.booleanValue; }
		}

		public static string ResolveText(bool A_0)
		{
			if (!A_0)
			{
				return RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
			}
			return RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
		}

		public void ApplyTo(PdfStreamWriter A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			A_0.WriteString(ResolveText(this.Value));
		}
	}
}
