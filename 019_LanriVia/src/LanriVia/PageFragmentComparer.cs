using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
internal class PageFragmentComparer : IComparer
{
	
	// Constructors
	public PageFragmentComparer()
	{
	}

	// Methods

	public int Compare(object x, object y)
	{
		PageFragment left = null;
		PageFragment right = null;
		RectangleF bounds = default(RectangleF);

		if (x is PageFragment && y is PageFragment)
		{
			left = (PageFragment) x;
			right = (PageFragment) y;
			bounds = left.Bounds();

			if (bounds.Y != right.Bounds().Y)
			{
				return Math.Sign(bounds.Y - right.Bounds().Y);
			}

			if (bounds.X != right.Bounds().X)
			{
				return Math.Sign(bounds.X - right.Bounds().X);
			}

			if (bounds.Height != right.Bounds().Height)
			{
				return Math.Sign(-bounds.Height + right.Bounds().Height);
			}

			if (bounds.Width != right.Bounds().Width)
			{
				return Math.Sign(-bounds.Width + right.Bounds().Width);
			}

			return left == right ? 0 : -1;
		}

		throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("cmp", 18));
	}
}
}
