// Stand-in for the gdi32 device-context state, coordinate and path functions the metafile player calls
// through GdiNative (map mode, window and viewport, world transform, current position, paths, text and
// background state, save and restore). Mono has no gdi32: each device context handle gets a managed
// state here, and the coordinate functions compute what GDI computes from it. The font functions are in
// GdiNative.Fonts.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace LanriVia
{
    internal static partial class GdiNative
    {
        private const int MapModeText = 1;
        private const int MapModeIsotropic = 7;
        private const int MapModeAnisotropic = 8;
        private const int ModifyIdentity = 1;
        private const int ModifyLeftMultiply = 2;
        private const int ModifyRightMultiply = 3;
        private const int ModifySet = 4;
        private const int AlignUpdatePosition = 1;

        private static readonly Dictionary<IntPtr, DeviceState> deviceStates = new Dictionary<IntPtr, DeviceState>();

        private class DeviceState
        {
            public int MapMode = MapModeText;
            public Point WindowOrigin;
            public Size WindowExtent = new Size(1, 1);
            public Point ViewportOrigin;
            public Size ViewportExtent = new Size(1, 1);
            public MatrixData Transform = new MatrixData { M11 = 1f, M22 = 1f };
            public int GraphicsMode = 1;
            public Point Position;
            public int ArcDirection = 1;
            public float MiterLimit = 10f;
            public int TextAlign;
            public int TextColor;
            public int BackgroundColor = 0xFFFFFF;
            public int BackgroundMode = 2;
            public int PolyFillMode = 1;
            public int StretchMode = 1;
            public int Layout;
            public int CharacterExtra;
            public int IcmMode = 1;
            public bool InPath;
            public Stack<DeviceState> Saved = new Stack<DeviceState>();

            public DeviceState Copy()
            {
                DeviceState copy = (DeviceState)this.MemberwiseClone();
                copy.Saved = null;
                return copy;
            }
        }

        /// <summary>
        /// Any handle value, even one never created, gets a fresh default state here, where gdi32
        /// fails calls made with a handle that is not a device context.
        /// </summary>
        private static DeviceState State(IntPtr dc)
        {
            lock (deviceStates)
            {
                DeviceState state;
                if (!deviceStates.TryGetValue(dc, out state))
                {
                    state = new DeviceState();
                    deviceStates[dc] = state;
                }
                return state;
            }
        }

        public static int SaveDC(IntPtr dc)
        {
            DeviceState state = State(dc);
            state.Saved.Push(state.Copy());
            return state.Saved.Count;
        }

        /// <summary>Restores the state saved at the given level, or as many levels back as a negative number says</summary>
        public static bool RestoreDC(IntPtr dc, int savedIndex)
        {
            DeviceState state = State(dc);
            int count = savedIndex < 0 ? -savedIndex : state.Saved.Count - savedIndex + 1;
            if (count <= 0 || count > state.Saved.Count)
            {
                return false;
            }
            DeviceState restored = null;
            while (count-- > 0)
            {
                restored = state.Saved.Pop();
            }
            Stack<DeviceState> saved = state.Saved;
            lock (deviceStates)
            {
                restored.Saved = saved;
                deviceStates[dc] = restored;
            }
            return true;
        }

        public static int SetMapMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.MapMode;
            state.MapMode = mode;
            return previous;
        }

        public static bool SetWindowOrgEx(IntPtr dc, int x, int y, ref DevicePoint previous)
        {
            DeviceState state = State(dc);
            previous = new DevicePoint(state.WindowOrigin.X, state.WindowOrigin.Y);
            state.WindowOrigin = new Point(x, y);
            return true;
        }

        public static bool SetWindowExtEx(IntPtr dc, int width, int height, ref NativeSize previous)
        {
            DeviceState state = State(dc);
            previous = new NativeSize { Width = state.WindowExtent.Width, Height = state.WindowExtent.Height };
            // This stub stores the extent in every map mode, while GDI ignores window and viewport
            // extent calls outside the isotropic and anisotropic modes; Scales reads the stored
            // extents only in those two modes.
            if (width == 0 || height == 0)
            {
                return false;
            }
            state.WindowExtent = new Size(width, height);
            return true;
        }

        public static bool SetViewportOrgEx(IntPtr dc, int x, int y, ref DevicePoint previous)
        {
            DeviceState state = State(dc);
            previous = new DevicePoint(state.ViewportOrigin.X, state.ViewportOrigin.Y);
            state.ViewportOrigin = new Point(x, y);
            return true;
        }

        public static bool SetViewportExtEx(IntPtr dc, int width, int height, ref NativeSize previous)
        {
            DeviceState state = State(dc);
            previous = new NativeSize { Width = state.ViewportExtent.Width, Height = state.ViewportExtent.Height };
            if (width == 0 || height == 0)
            {
                return false;
            }
            state.ViewportExtent = new Size(width, height);
            return true;
        }

        public static bool ScaleViewportExtEx(IntPtr dc, int xNum, int xDenom, int yNum, int yDenom, ref NativeSize previous)
        {
            DeviceState state = State(dc);
            if (xDenom == 0 || yDenom == 0)
            {
                return false;
            }
            return SetViewportExtEx(dc, state.ViewportExtent.Width * xNum / xDenom, state.ViewportExtent.Height * yNum / yDenom, ref previous);
        }

        public static bool ScaleWindowExtEx(IntPtr dc, int xNum, int xDenom, int yNum, int yDenom, ref NativeSize previous)
        {
            DeviceState state = State(dc);
            if (xDenom == 0 || yDenom == 0)
            {
                return false;
            }
            return SetWindowExtEx(dc, state.WindowExtent.Width * xNum / xDenom, state.WindowExtent.Height * yNum / yDenom, ref previous);
        }

        public static int GetGraphicsMode(IntPtr dc)
        {
            return State(dc).GraphicsMode;
        }

        public static int SetGraphicsMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.GraphicsMode;
            state.GraphicsMode = mode;
            return previous;
        }

        public static bool GetWorldTransform(IntPtr dc, ref MatrixData transform)
        {
            transform = State(dc).Transform;
            return true;
        }

        public static bool SetWorldTransform(IntPtr dc, ref MatrixData transform)
        {
            // This stub sets the transform whatever the graphics mode, where GDI fails
            // SetWorldTransform unless the advanced mode (2) is on; LPtoDP still applies the
            // transform only in mode 2.
            State(dc).Transform = transform;
            return true;
        }

        public static bool ModifyWorldTransform(IntPtr dc, ref MatrixData transform, int mode)
        {
            DeviceState state = State(dc);
            // Like SetWorldTransform, this ignores the graphics mode, which GDI requires to be
            // advanced (2); an unknown mode returns false and leaves the transform unchanged.
            switch (mode)
            {
                case ModifyIdentity:
                    state.Transform = new MatrixData { M11 = 1f, M22 = 1f };
                    return true;
                case ModifyLeftMultiply:
                    state.Transform = Multiply(transform, state.Transform);
                    return true;
                case ModifyRightMultiply:
                    state.Transform = Multiply(state.Transform, transform);
                    return true;
                case ModifySet:
                    state.Transform = transform;
                    return true;
            }
            return false;
        }

        private static MatrixData Multiply(MatrixData a, MatrixData b)
        {
            return new MatrixData
            {
                M11 = a.M11 * b.M11 + a.M12 * b.M21,
                M12 = a.M11 * b.M12 + a.M12 * b.M22,
                M21 = a.M21 * b.M11 + a.M22 * b.M21,
                M22 = a.M21 * b.M12 + a.M22 * b.M22,
                Dx = a.Dx * b.M11 + a.Dy * b.M21 + b.Dx,
                Dy = a.Dx * b.M12 + a.Dy * b.M22 + b.Dy
            };
        }

        /// <summary>Logical to device coordinates: world transform, then window to viewport</summary>
        public static bool LPtoDP(IntPtr dc, DevicePoint[] points, int count)
        {
            DeviceState state = State(dc);
            double scaleX;
            double scaleY;
            Scales(state, out scaleX, out scaleY);
            MatrixData m = state.GraphicsMode == 2 ? state.Transform : new MatrixData { M11 = 1f, M22 = 1f };
            for (int i = 0; i < count && i < points.Length; i++)
            {
                double x = points[i].X * m.M11 + points[i].Y * m.M21 + m.Dx;
                double y = points[i].X * m.M12 + points[i].Y * m.M22 + m.Dy;
                points[i].X = (int)Math.Round((x - state.WindowOrigin.X) * scaleX + state.ViewportOrigin.X);
                points[i].Y = (int)Math.Round((y - state.WindowOrigin.Y) * scaleY + state.ViewportOrigin.Y);
            }
            return true;
        }

        private static void Scales(DeviceState state, out double scaleX, out double scaleY)
        {
            // This stub assumes 96 pixels per inch for the metric and twips modes, where GDI
            // derives the scale from the device's own size and resolution. For example, mode 2
            // gives 96 / 254 ≈ 0.378 device units per logical unit, with y negated so that y grows
            // upward.
            const double dpi = 96.0;
            switch (state.MapMode)
            {
                case MapModeIsotropic:
                case MapModeAnisotropic:
                    scaleX = (double)state.ViewportExtent.Width / state.WindowExtent.Width;
                    scaleY = (double)state.ViewportExtent.Height / state.WindowExtent.Height;
                    if (state.MapMode == MapModeIsotropic)
                    {
                        double scale = Math.Min(Math.Abs(scaleX), Math.Abs(scaleY));
                        scaleX = Math.Sign(scaleX) * scale;
                        scaleY = Math.Sign(scaleY) * scale;
                    }
                    return;
                case 2:
                    scaleX = dpi / 254.0;
                    break;
                case 3:
                    scaleX = dpi / 2540.0;
                    break;
                case 4:
                    scaleX = dpi / 100.0;
                    break;
                case 5:
                    scaleX = dpi / 1000.0;
                    break;
                case 6:
                    scaleX = dpi / 1440.0;
                    break;
                default:
                    scaleX = 1.0;
                    scaleY = 1.0;
                    return;
            }
            scaleY = -scaleX;
        }

        public static bool MoveToEx(IntPtr dc, int x, int y, ref DevicePoint previous)
        {
            DeviceState state = State(dc);
            previous = new DevicePoint(state.Position.X, state.Position.Y);
            state.Position = new Point(x, y);
            return true;
        }

        public static bool LineTo(IntPtr dc, int x, int y)
        {
            // Nothing is drawn here, unlike GDI, which draws the line; only the current position
            // moves.
            State(dc).Position = new Point(x, y);
            return true;
        }

        public static bool PolylineTo(IntPtr dc, DevicePoint[] points, uint count)
        {
            // Only the current position moves to the last point, and no segments are drawn; an
            // empty array leaves it unchanged.
            return MoveToLast(dc, points, count);
        }

        public static bool PolyBezierTo(IntPtr dc, DevicePoint[] points, uint count)
        {
            return MoveToLast(dc, points, count);
        }

        private static bool MoveToLast(IntPtr dc, DevicePoint[] points, uint count)
        {
            int last = (int)Math.Min(count, (uint)points.Length) - 1;
            if (last >= 0)
            {
                State(dc).Position = new Point(points[last].X, points[last].Y);
            }
            return true;
        }

        /// <summary>Moves the current position to where the arc on the rectangle ends, at the ray through (x2, y2)</summary>
        public static bool ArcTo(IntPtr dc, int left, int top, int right, int bottom, int x1, int y1, int x2, int y2)
        {
            double cx = (left + right) / 2.0;
            double cy = (top + bottom) / 2.0;
            double angle = Math.Atan2(y2 - cy, x2 - cx);
            // The end point lies on the ellipse, as in GDI, but neither the connecting line nor
            // the arc is drawn, and ArcDirection is not read.
            State(dc).Position = new Point(
                (int)Math.Round(cx + (right - left) / 2.0 * Math.Cos(angle)),
                (int)Math.Round(cy + (bottom - top) / 2.0 * Math.Sin(angle)));
            return true;
        }

        /// <summary>Moves the current position to the end of the arc around (x, y)</summary>
        public static bool AngleArc(IntPtr dc, int x, int y, int radius, float startAngle, float sweepAngle)
        {
            double angle = (startAngle + sweepAngle) * Math.PI / 180.0;
            State(dc).Position = new Point((int)Math.Round(x + radius * Math.Cos(angle)), (int)Math.Round(y - radius * Math.Sin(angle)));
            return true;
        }

        public static bool BeginPath(IntPtr dc)
        {
            State(dc).InPath = true;
            return true;
        }

        public static bool EndPath(IntPtr dc)
        {
            DeviceState state = State(dc);
            bool wasOpen = state.InPath;
            state.InPath = false;
            return wasOpen;
        }

        public static bool AbortPath(IntPtr dc)
        {
            State(dc).InPath = false;
            return true;
        }

        public static bool StrokePath(IntPtr dc)
        {
            // No path is kept, so nothing is stroked or filled, and this returns true even with no
            // path, where GDI fails without a closed path.
            State(dc).InPath = false;
            return true;
        }

        public static bool StrokeAndFillPath(IntPtr dc)
        {
            State(dc).InPath = false;
            return true;
        }

        public static int SetArcDirection(IntPtr dc, int direction)
        {
            DeviceState state = State(dc);
            int previous = state.ArcDirection;
            state.ArcDirection = direction;
            return previous;
        }

        public static bool SetMiterLimit(IntPtr dc, float limit, out float previous)
        {
            DeviceState state = State(dc);
            previous = state.MiterLimit;
            state.MiterLimit = limit;
            return true;
        }

        public static bool GetMiterLimit(IntPtr dc, out float limit)
        {
            limit = State(dc).MiterLimit;
            return true;
        }

        public static int GetTextAlign(IntPtr dc)
        {
            return State(dc).TextAlign;
        }

        public static int SetTextAlign(IntPtr dc, int align)
        {
            DeviceState state = State(dc);
            int previous = state.TextAlign;
            state.TextAlign = align;
            return previous;
        }

        public static int GetTextColor(IntPtr dc)
        {
            return State(dc).TextColor;
        }

        public static int SetTextColor(IntPtr dc, int color)
        {
            DeviceState state = State(dc);
            int previous = state.TextColor;
            state.TextColor = color;
            return previous;
        }

        public static int GetBkColor(IntPtr dc)
        {
            return State(dc).BackgroundColor;
        }

        public static int SetBkColor(IntPtr dc, int color)
        {
            DeviceState state = State(dc);
            int previous = state.BackgroundColor;
            state.BackgroundColor = color;
            return previous;
        }

        public static int SetBkMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.BackgroundMode;
            state.BackgroundMode = mode;
            return previous;
        }

        public static int GetPolyFillMode(IntPtr dc)
        {
            return State(dc).PolyFillMode;
        }

        public static int SetPolyFillMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.PolyFillMode;
            state.PolyFillMode = mode;
            return previous;
        }

        public static int SetStretchBltMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.StretchMode;
            state.StretchMode = mode;
            return previous;
        }

        public static int SetLayout(IntPtr dc, int layout)
        {
            DeviceState state = State(dc);
            int previous = state.Layout;
            state.Layout = layout;
            return previous;
        }

        public static int GetTextCharacterExtra(IntPtr dc)
        {
            return State(dc).CharacterExtra;
        }

        public static int SetTextCharacterExtra(IntPtr dc, int extra)
        {
            DeviceState state = State(dc);
            int previous = state.CharacterExtra;
            state.CharacterExtra = extra;
            return previous;
        }

        public static int SetICMMode(IntPtr dc, int mode)
        {
            DeviceState state = State(dc);
            int previous = state.IcmMode;
            state.IcmMode = mode;
            return previous;
        }

        /// <summary>Text output: with the update-position alignment the current position moves by the advances of the characters</summary>
        public static bool ExtTextOut(IntPtr dc, int x, int y, int options, ref Geometry rect, string text, int count, IntPtr advances)
        {
            DeviceState state = State(dc);
            // Nothing is drawn. Without an advance array the position stays put, where GDI with
            // update-position alignment moves it by the font's character widths.
            if ((state.TextAlign & AlignUpdatePosition) != 0 && advances != IntPtr.Zero)
            {
                int width = 0;
                for (int i = 0; i < count; i++)
                {
                    width += Marshal.ReadInt32(advances, i * 4);
                }
                state.Position = new Point(state.Position.X + width, state.Position.Y);
            }
            return true;
        }
    }
}
