/*
 * Orders CanvasItem objects by their bounds in reading order: top to bottom, then left to right,
 * with larger boxes first when positions match. It implements the non-generic IComparer, so it can
 * be passed to ArrayList.Sort.
 */
using System;
using System.Drawing;
using System.Collections;

namespace LanriVia
{
    internal class ItemPositionComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            // Both arguments must be CanvasItem instances; anything else, null included, throws.
            if (!(x is CanvasItem) || !(y is CanvasItem))
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

            CanvasItem itemA = (CanvasItem)x;
            CanvasItem itemB = (CanvasItem)y;
            RectangleF boundingBoxA = itemA.Bounds;
            RectangleF boundingBoxB = itemB.Bounds;
            // Example: A.Y = 10 and B.Y = 20 give Math.Sign(-10) = -1, so A sorts first.
            if (boundingBoxA.Y != boundingBoxB.Y)
            {
                // top to bottom
                return Math.Sign(boundingBoxA.Y - boundingBoxB.Y);
            }
            else if (boundingBoxA.X != boundingBoxB.X)
            {
                // left to right
                return Math.Sign(boundingBoxA.X - boundingBoxB.X);
            }
            else if (boundingBoxA.Height != boundingBoxB.Height)
            {
                // larger height first
                return Math.Sign(-boundingBoxA.Height + boundingBoxB.Height);
            }
            else if (boundingBoxA.Width != boundingBoxB.Width)
            {
                // larger width first
                return Math.Sign(-boundingBoxA.Width + boundingBoxB.Width);
            }
            else
            {
                // Only the same instance gives 0; any two distinct items with identical bounds
                // give -1.
                return itemA == itemB ? 0 : -1;
            }
        }
    }
}
