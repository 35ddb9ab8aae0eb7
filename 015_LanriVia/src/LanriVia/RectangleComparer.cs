/*
 * Orders CanvasElement3 objects by their bounds: smaller top edge first, then smaller left edge,
 * then larger height and larger width first.
 */
using System;
using System.Collections;
using System.Drawing;
namespace LanriVia
{
	internal class RectangleComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if (!(x is CanvasElement3) || !(y is CanvasElement3))
			{
				// Throws if either argument is not a CanvasElement3, including null.
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("춴瀵⢥隧ᥩ姫≭穯", 12));
			}
			CanvasElement3 first = (CanvasElement3)x;
			CanvasElement3 second = (CanvasElement3)y;
			RectangleF rect = first.GetBounds();
			RectangleF other = second.GetBounds();
			if (rect.Y != other.Y)
			{
				return Math.Sign(rect.Y - other.Y);
			}
			if (rect.X != other.X)
			{
				return Math.Sign(rect.X - other.X);
			}
			if (rect.Height != other.Height)
			{
				// The sign is flipped so taller rectangles come first: heights 20 and 10 give
				// Sign(-20 + 10) = -1.
				return Math.Sign(-rect.Height + other.Height);
			}
			if (rect.Width != other.Width)
			{
				return Math.Sign(-rect.Width + other.Width);
			}
			// When the bounds are identical, only the same object returns 0; any other pair
			// returns -1.
			return first == second ? 0 : -1;
		}
	}
}
