using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal class PageLayoutComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is PageLayout2) || !(y is PageLayout2))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 1));
			}

			PageLayout2 first = (PageLayout2)x;
			PageLayout2 second = (PageLayout2)y;
			RectangleF firstArea = first.Area;
			RectangleF secondArea = second.Area;

			if (firstArea.Y != secondArea.Y)
			{
				return Math.Sign(firstArea.Y - secondArea.Y);
			}
			if (firstArea.X != secondArea.X)
			{
				return Math.Sign(firstArea.X - secondArea.X);
			}
			return first == second ? 0 : -1;
		}
	}
}
