using System.Drawing;
using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>
    /// A point in logical or device units as GDI and the metafile records hold it (POINTL)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DevicePoint
    {
        public int X;
        public int Y;

        public DevicePoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public static DevicePoint FromPoint(Point point)
        {
            return new DevicePoint(point.X, point.Y);
        }

        public static Point ToPoint(DevicePoint point)
        {
            return new Point(point.X, point.Y);
        }

        public static PointF ToPointF(DevicePoint point)
        {
            return new PointF(point.X, point.Y);
        }
    }
}
