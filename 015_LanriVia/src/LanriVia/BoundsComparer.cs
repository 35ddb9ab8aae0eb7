using DradaVexPdf;
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Orders layout items by the top, left, height and width of their bounds.
	/// </summary>
	internal class BoundsComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is LayoutItem) || !(y is LayoutItem))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("Ã?ÎÕÈÝÑ¾Õº³ÒÕÕº¥»¼¤±½³®Æº²½ÀÉ²ÎÃÆµÅÄÀ¹¾¹»", 6));
			}

			LayoutItem first = (LayoutItem)x;
			LayoutItem second = (LayoutItem)y;
			RectangleF firstBounds = first.GetBounds();
			RectangleF secondBounds = second.GetBounds();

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
				return Math.Sign(secondBounds.Height - firstBounds.Height);
			}
			if (firstBounds.Width != secondBounds.Width)
			{
				return Math.Sign(secondBounds.Width - firstBounds.Width);
			}
			return first == second ? 0 : -1;
		}
	}
}
