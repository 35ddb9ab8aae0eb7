/*
 * Integer rectangle kept as four edges in the sequential layout that GDI interop expects, with its
 * corner, size and RectangleF form derived from those edges.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A rectangle by its edges, as GDI and the metafile records hold it (RECTL); also a font's bounding box
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Geometry
    {
        /// <summary>
        /// Field order must stay left, top, right, bottom to match RECTL, because reordering would
        /// break marshaling.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Geometry(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>
        /// These four properties give the same edges under font bounding-box names, with no
        /// conversion.
        /// </summary>
        public int XMin
        {
            get { return this.Left; }
        }

        public int YMin
        {
            get { return this.Top; }
        }

        public int XMax
        {
            get { return this.Right; }
        }

        public int YMax
        {
            get { return this.Bottom; }
        }

        public Point Location()
        {
            return new Point(this.Left, this.Top);
        }

        public int Width()
        {
            return this.Right - this.Left;
        }

        /// <summary>
        /// Width and Height are not normalized, so left 10 and right 4 give a width of -6.
        /// </summary>
        public int Height()
        {
            return this.Bottom - this.Top;
        }

        /// <summary>
        /// FromLTRB turns edges (10, 20, 30, 50) into X 10, Y 20, width 20, height 30.
        /// </summary>
        public static RectangleF ToRectangleF(Geometry rect)
        {
            return RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }
    }
}
