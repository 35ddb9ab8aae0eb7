using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal class LabelItemComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is LabelItem) || !(y is LabelItem))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
			}

			LabelItem first = (LabelItem)x;
			LabelItem second = (LabelItem)y;
			RectangleF firstBounds = first.Bounds;
			RectangleF secondBounds = second.Bounds;

			if (firstBounds.Y != secondBounds.Y)
			{
				return Math.Sign(firstBounds.Y - secondBounds.Y);
			}
			if (firstBounds.X != secondBounds.X)
			{
				return Math.Sign(firstBounds.X - secondBounds.X);
			}
			if (firstBounds.Height != secondBounds.Height)
			{
				return Math.Sign(-firstBounds.Height + secondBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(-firstBounds.Width + secondBounds.Width);
			}
			return first == second ? 0 : -1;
		}
	}
}
