using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
internal class TextRunComparer : IComparer
{
	
	// Constructors
	public TextRunComparer()
	{
	}

	// Methods

	public int Compare(object x, object y)
	{
		PageTextRun left = null;
		PageTextRun right = null;
		RectangleF bounds = default(RectangleF);

		if (x is PageTextRun && y is PageTextRun)
		{
			left = (PageTextRun) x;
			right = (PageTextRun) y;
			bounds = left.Bounds();

			if (bounds.Y != right.Bounds().Y)
			{
				return Math.Sign(bounds.Y - right.Bounds().Y);
			}

			if (bounds.X != right.Bounds().X)
			{
				return Math.Sign(bounds.X - right.Bounds().X);
			}

			return left == right ? 0 : -1;
		}

		throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("cmp", 1));
	}
}
}
