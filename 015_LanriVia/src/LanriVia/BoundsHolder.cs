/*
 * Wraps one RectangleF, set at construction, and exposes it read-only through Bounds; since
 * RectangleF is a struct, callers receive a copy.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;



namespace LanriVia
{
    internal class BoundsHolder
    {
        private RectangleF bounds;

        public BoundsHolder(RectangleF bounds)
        {
            this.bounds = bounds;
        }

        public RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
        }
    }
}
