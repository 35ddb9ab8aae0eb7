using System.Drawing;
using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A point with 16-bit coordinates, as the compact metafile records hold it (POINTS)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativePointF
    {
        public short X;
        public short Y;

        public static PointF ToPointF(NativePointF point)
        {
            return new PointF(point.X, point.Y);
        }
    }
}
