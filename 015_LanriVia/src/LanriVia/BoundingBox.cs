/*
 * Represents a single float rectangle and tests whether a given area lies fully inside it, with
 * edges counted as inside. If the area's height is zero it is treated as one unit tall; if only
 * its width is zero it is treated as one unit wide.
 */
using System.Drawing;

namespace LanriVia
{
    internal class BoundingBox
    {
        private RectangleF m_rect = RectangleF.Empty;

        public BoundingBox(RectangleF rect)
        {
            m_rect = rect;
        }

        public RectangleF Bounds
        {
            get
            {
                return m_rect;
            }
        }

        /// <summary>
        /// Is rectangle Left Top Width Height inside this box
        /// </summary>
        public bool MatchesBounds(double left, double top, double width, double height)
        {
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);

            // give an empty side a one unit extent
            if (bounds.Height > 0f || bounds.Height < 0f)
            {
                if (!(bounds.Width > 0f || bounds.Width < 0f))
                    bounds.Width = 1f;
            }
            else
            {
                bounds.Height = 1f;
            }

            // All four tests are inclusive. For example, with a box of (0,0,10,10), the area
            // (10,9,0,0) gets height 1, so its bottom is 10 and it passes. The area (10,10,0,0)
            // has bottom 11 and fails.
            if (!(m_rect.Top <= bounds.Top))
                return false;
            if (!(m_rect.Left <= bounds.Left))
                return false;
            if (!(m_rect.Bottom >= bounds.Bottom))
                return false;
            if (!(m_rect.Right >= bounds.Right))
                return false;

            return true;
        }
    }
}
