using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// Represents a clipping region.
    /// </summary>
    class ClipRegion
    {
        RectangleF _rect = RectangleF.Empty;

        /// <summary>
        /// The ClipRegion constructor.
        /// </summary>
        /// <param name="rect">The rectangle object</param>
        public ClipRegion(RectangleF rect)
        {
            _rect = rect;
        }


        /// <summary>
        /// Gets the region bounds in the RectangleF structure
        /// </summary>
        public RectangleF Bounds
        {
            get { return _rect; }
        }


        /// <summary>
        /// Determines whether a rectangle built from the specified values lies within the region.
        /// </summary>
        /// <param name="X">X coordinate of the upper-left corner</param>
        /// <param name="Y">Y coordinate of the upper-left corner</param>
        /// <param name="Width">Width of the rectangle.</param>
        /// <param name="Height">Height of the rectangle.</param>
        /// <returns>true if the rectangle lies within the region, otherwise false</returns>
        public bool IsWithin(double X, double Y, double Width, double Height)
        {
            // Coordinates are narrowed to float to match RectangleF, so very large or very precise
            // doubles may round before comparison.
            RectangleF rect = new RectangleF(
                                (float)X, (float)Y, (float)Width, (float)Height);

            // Degenerate rectangles get a thickness of 1 so containment is still tested with a
            // real extent. Only one side is widened: if both are zero, only Height becomes 1.
            if (rect.Height == 0)
                rect.Height = 1;
            else if (rect.Width == 0)
                rect.Width = 1;

            // All four edges must be inside, inclusive, so touching the region border still counts
            // as within. For example, a region at (0,0,100,100) accepts (90,90,10,10) but rejects
            // (90,90,11,10).
            if (!(_rect.Top <= rect.Top))
                return false;
            if (!(_rect.Left <= rect.Left))
                return false;
            if (!(_rect.Bottom >= rect.Bottom))
                return false;
            if (!(_rect.Right >= rect.Right))
                return false;

            return true;
        }
    }


    /// <summary>
    /// Represents a group of text fragments.
    /// </summary>
    class ItemCollection2
    {
        System.Collections.ArrayList _blockList = new System.Collections.ArrayList();

        /// <summary>
        /// Adds a text fragment to the list.
        /// </summary>
        /// <param name="item">A text fragment</param>
        public void Add(TextFragment item)
        {
            _blockList.Add(item);
        }

        /// <summary>
        /// Converts the list of text fragments to an array.
        /// </summary>
        public TextFragment[] Items
        {
            get
            {
                // A new array is built on each access, so callers may modify it without affecting
                // the stored list.
                TextFragment[] blocks = new TextFragment[_blockList.Count];
                _blockList.CopyTo(blocks);
                return blocks;
            }
        }

        /// <summary>
        /// Gets the first contiguous run of text fragments with the given z-order that overlap the given range.
        /// </summary>
        /// <param name="start">Range start</param>
        /// <param name="zOrder">The z-order</param>
        /// <param name="length">Range length</param>
        /// <returns>The matching text fragments</returns>
        public TextFragment[] Find(double start, int zOrder, double length)
        {
            ArrayList list = new ArrayList();
            bool found = false;

            foreach (TextFragment item in _blockList)
            {
                // Only the first contiguous run of matches is returned: scanning stops at the
                // first non-match after a hit. The list must already be ordered so that matching
                // fragments sit next to each other, or later matches are lost.
                if (zOrder == item.ZOrder && item.OverlapsRange(start, length))
                {
                    list.Add(item);
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }

            // An empty array, never null, is returned when nothing matches.
            TextFragment[] items = new TextFragment[list.Count];
            list.CopyTo(items);
            return items;
        }
    }
}
