/*
 * Converts logical coordinates, sizes and record data into device units for the path renderer.
 * Each mapping goes through ToDevicePoint, which truncates a point to integers and runs it through
 * GDI LPtoDP on the current state's device context. Results therefore depend on the map mode,
 * window, viewport and world transform that context holds at the moment of the call. Sizes are the
 * difference between two mapped points, which cancels the origin shift. The Read helpers decode
 * integers from a record byte array in machine byte order, moving a shared ref index so
 * consecutive calls walk the record in order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        #region Private methods

        /// <summary>
        /// Value passed to SetGraphicsMode; GDI only applies world transform changes such as
        /// ModifyWorldTransform in this mode.
        /// </summary>
        private const int GraphicsModeAdvanced = 2;

        private PointF ToDevicePoint(PointF value)
        {
            // Truncation toward zero happens before mapping, so fractional logical input is lost:
            // 5.7 becomes 5 and -0.5 becomes 0.
            Point pt = Point.Truncate(value);

            DevicePoint[] pnts = new DevicePoint[] { DevicePoint.FromPoint(pt) };

            GdiNative.LPtoDP(CurrentState.Hdc(), pnts, 1);

            pt = DevicePoint.ToPoint(pnts[0]);

            // The integer Point converts implicitly to PointF, so results always have whole-number
            // coordinates.
            return pt;
        }

        #region family of ToDevice functions

        /// <summary>
        /// Location is mapped as a point, while width and height are mapped as lengths, so a
        /// shifted origin moves the rectangle without changing its size.
        /// </summary>
        public RectangleF ToDeviceRectangle(RectangleF rect)
        {
            RectangleF newRect = RectangleF.Empty;

            newRect.Location = ToDevicePoint(rect.Location);
            newRect.Width = ToDeviceWidth(rect.Width);
            newRect.Height = ToDeviceHeight(rect.Height);

            return newRect;
        }

        /// <summary>
        /// Maps the value as both coordinates of a logical point and returns the device X, so
        /// unlike ToDeviceWidth the result still includes any origin offset.
        /// </summary>
        private float Context(float x)
        {
            Point pt = new Point((int)x, (int)x);

            DevicePoint[] pnts = new DevicePoint[] { DevicePoint.FromPoint(pt) };

            GdiNative.LPtoDP(CurrentState.Hdc(), pnts, 1);

            pt = DevicePoint.ToPoint(pnts[0]);

            return (float)pt.X;
        }

        /// <summary>
        /// Y counterpart of Context, with the same mapping that includes the origin.
        /// </summary>
        private float ScaleToDeviceY(float y)
        {
            Point pt = new Point((int)y, (int)y);

            DevicePoint[] pnts = new DevicePoint[] { DevicePoint.FromPoint(pt) };

            GdiNative.LPtoDP(CurrentState.Hdc(), pnts, 1);

            pt = DevicePoint.ToPoint(pnts[0]);

            return (float)pt.Y;
        }

        /// <summary>
        /// Mapping (x, x) and the origin and subtracting them cancels translation: with viewport
        /// origin 10 and scale 2, x = 5 maps to 20 and the origin to 10, giving a width of 10. A
        /// flipped axis gives a negative width.
        /// </summary>
        private float ToDeviceWidth(float x)
        {
            PointF pt = new PointF(x, x);

            PointF pt2 = ToDevicePoint(pt);

            PointF pt3 = ToDevicePoint(PointF.Empty);

            return pt2.X - pt3.X;
        }

        private float ToDeviceHeight(float y)
        {
            PointF pt = new PointF(y, y);

            PointF pt2 = ToDevicePoint(pt);

            PointF pt3 = ToDevicePoint(PointF.Empty);

            return pt2.Y - pt3.Y;
        }

        #endregion

        /// <summary>
        /// Reads left, top, right and bottom as four consecutive Int32 values and moves index
        /// forward by 16 bytes.
        /// </summary>
        private Geometry ReadNativeRect(byte[] data, ref int index)
        {
            if (data == null)
                throw new Exception("Invalid metafile record");

            int intSize = sizeof(Int32);

            int left = BitConverter.ToInt32(data, index);
            index += intSize;

            int top = BitConverter.ToInt32(data, index);
            index += intSize;

            int right = BitConverter.ToInt32(data, index);
            index += intSize;

            int bottom = BitConverter.ToInt32(data, index);
            index += intSize;

            return new Geometry(left, top, right, bottom);
        }

        /// <summary>
        /// Reads length Int32 values starting at index and leaves index just past them; a length of
        /// zero returns an empty array and leaves index where it was.
        /// </summary>
        private Int32[] ReadIntArray(byte[] data, Int32 length, ref int index)
        {
            if (data == null)
                throw new Exception("Invalid metafile record");

            Int32[] vals = null;

            int intSize = sizeof(Int32);

            if (data != null)
                vals = new Int32[length];

            for (int i = 0; i < length; i++)
            {
                vals[i] = BitConverter.ToInt32(data, index);
                index += intSize;
            }

            return vals;
        }

        /// <summary>
        /// Each point is read as an x then y pair in 32-bit or 16-bit form and mapped to device
        /// units as it is read, so the returned points are already in device space.
        /// </summary>
        private System.Drawing.Point[] ReadPointArray(byte[] data, Int32 length, ref int index, bool fourBytes)
        {
            if (data == null)
                throw new Exception("Invalid metafile record");

            System.Drawing.Point[] vals = null;

            if (data != null)
                vals = new System.Drawing.Point[length];

            for (int i = 0; i < length; i++)
            {
                Int32 x = ReadInt32(data, ref index, fourBytes);
                Int32 y = ReadInt32(data, ref index, fourBytes);

                Point pt = new Point(x, y);

                vals[i] = System.Drawing.Point.Truncate(ToDevicePoint(pt));
            }

            return vals;
        }

        /// <summary>
        /// Sixteen-bit values are sign-extended, so the bytes for -1 give -1; index moves by 4 or 2
        /// bytes to match the width that was read.
        /// </summary>
        private Int32 ReadInt32(byte[] data, ref int index, bool fourBytes)
        {
            if (data == null)
                throw new Exception("Invalid metafile record");

            Int32 val;

            if (fourBytes)
            {
                val = BitConverter.ToInt32(data, index);
            }
            else
            {
                val = BitConverter.ToInt16(data, index);
            }

            index += fourBytes ? sizeof(Int32) : sizeof(Int16);

            return val;
        }

        private void EnsureGraphicsModeAdvanced()
        {
            // GetGraphicsMode returns 0 on failure, and the positive check leaves the mode alone
            // in that case.
            int gMode = GdiNative.GetGraphicsMode(CurrentState.Hdc());

            if (gMode > 0 && gMode != GraphicsModeAdvanced)
            {
                GdiNative.SetGraphicsMode(CurrentState.Hdc(), GraphicsModeAdvanced);
            }
        }

        private System.Drawing.PointF[] ConvertNativePointArray(DevicePoint[] points)
        {
            if (points == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

            System.Drawing.PointF[] pntsReturn = new System.Drawing.PointF[points.Length];

            int length = points.Length;

            // Each point passes through ToDevicePoint, so fractional parts are dropped; an empty
            // input returns an empty array.
            for (int i = 0; i < length; i++)
                pntsReturn[i] = ToDevicePoint(DevicePoint.ToPointF(points[i]));

            return pntsReturn;

        }

        private System.Drawing.PointF[] ConvertPointFArray(NativePointF[] points)
        {
            if (points == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            System.Drawing.PointF[] pntsReturn = new System.Drawing.PointF[points.Length];

            int length = points.Length;

            for (int i = 0; i < length; i++)
                pntsReturn[i] = ToDevicePoint(NativePointF.ToPointF(points[i]));

            return pntsReturn;
        }

        /// <summary>
        /// The casts truncate each coordinate toward zero without any device mapping, so the output
        /// stays in logical units.
        /// </summary>
        private DevicePoint[] ToNativePointArray(NativePointF[] points)
        {
            if (points == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            DevicePoint[] pntsReturn = new DevicePoint[points.Length];

            int length = points.Length;

            for (int i = 0; i < length; i++)
            {
                NativePointF point = points[i];
                pntsReturn[i] = new DevicePoint((int)point.X, (int)point.Y);
            }

            return pntsReturn;
        }

        /// <summary>
        /// The result has one extra leading element, the current position mapped to device units,
        /// followed by the input points copied without any mapping.
        /// </summary>
        private System.Drawing.PointF[] PrependCurrentPoint(System.Drawing.PointF[] points)
        {
            if (points == null)
                throw new Exception("points are invalid");

            CurrentState.GetPosition();

            System.Drawing.PointF[] pointsArrayWithCurPos = new System.Drawing.PointF[points.Length + 1];

            pointsArrayWithCurPos[0] = ToDevicePoint(CurrentState.GetPosition());

            Array.Copy(points, 0, pointsArrayWithCurPos, 1, points.Length);

            return pointsArrayWithCurPos;
        }

        /// <summary>
        /// Arguments follow the Matrix constructor's order m11, m12, m21, m22, dx, dy.
        /// </summary>
        private Matrix CreateMatrix(MatrixData src)
        {
            return new Matrix(src.M11, src.M12, src.M21, src.M22, src.Dx, src.Dy);
        }

        #endregion

        #region Methods related to wmf

        /// <summary>
        /// Returns the direction from (x1, y1) to (x2, y2) in degrees, in the range [0, 360). For
        /// example, (0,0) to (0,1) gives acos(0) = 90, while (0,0) to (0,-1) is negated to -90 and
        /// then wrapped to 270. Coincident points return 0.
        /// </summary>
        private float ComputeAngle(float x1, float y1, float x2, float y2)
        {
            float angleReturn = 0f;

            double len = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));

            if (len != 0.0)
            {
                angleReturn = (float)((float)Math.Acos((x2 - x1) / len) / Math.PI * 180.0);

                if (y2 < y1)
                    angleReturn = -angleReturn;

                if (angleReturn < 0f)
                    angleReturn = 360f + angleReturn;
            }

            return angleReturn;

        }

        /// <summary>
        /// Reads the position that GDI ArcTo leaves after an arc on rect whose start and end
        /// radials both point at p2, then puts the earlier position back.
        /// </summary>
        PointF ArcEndPoint(System.Drawing.Rectangle rect, Point p2)
        {
            PointF curPoint = CurrentState.GetPosition();

            GdiNative.ArcTo(CurrentState.Hdc(), rect.Left, rect.Top, rect.Right, rect.Bottom, p2.X, p2.Y, p2.X, p2.Y);

            PointF newPoint = CurrentState.GetPosition();

            // restore current position
            CurrentState.SetPosition(curPoint);

            return newPoint;
        }

        /// <summary>
        /// Maps the absolute height to device units, multiplies by 72 and divides by the X of
        /// CurrentState.CachedPoint(); the outer Abs keeps the result non-negative whatever the
        /// mapping's sign.
        /// </summary>
        private float ToPoints(float pointSize)
        {
            pointSize = Math.Abs(pointSize);

            float devSize = ToDeviceHeight(pointSize) * 72f;

            PointF pt = CurrentState.CachedPoint();

            return Math.Abs(devSize / pt.X);
        }

        #endregion
    }
}
