using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal class BoxItemComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is PageLayout) || !(y is PageLayout))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
			}

			PageLayout first = (PageLayout)x;
			PageLayout second = (PageLayout)y;
			RectangleF firstMargin = first.Margin;
			RectangleF secondMargin = second.Margin;

			if (firstMargin.Y != secondMargin.Y)
			{
				return Math.Sign(firstMargin.Y - secondMargin.Y);
			}
			if (firstMargin.X != secondMargin.X)
			{
				return Math.Sign(firstMargin.X - secondMargin.X);
			}
			if (firstMargin.Height != secondMargin.Height)
			{
				return Math.Sign(firstMargin.Height - secondMargin.Height);
			}
			if (firstMargin.Width != secondMargin.Width)
			{
				return Math.Sign(firstMargin.Width - secondMargin.Width);
			}
			return first == second ? 0 : -1;
		}
	}
}
