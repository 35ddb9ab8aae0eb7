using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class CanvasState : IDisposable
    {
        private GraphicsCache cache;

        private IntPtr hdc;

        private Font textFont;

        private FontDescriptor activeFont;

        private Brush fillBrush;

        private Pen strokePen;

        private GraphicsPath clipPath;

        private Bitmap scratchBitmap;

        private GraphicsState stateHandle;

        private Graphics drawingSurface;

        private bool clipActive;

        private float lineWidth;

        private Stack stateStack;

        private Bitmap surfaceBitmap;

        private PointF cachedPoint;

        public GraphicsCache Cache()
        {
            if (cache != null)
            {
                return cache;
            }

            cache = new GraphicsCache();
            return cache;
        }

        public IntPtr Hdc()
        {
            if (hdc == IntPtr.Zero)
            {
                hdc = DrawingSurface().GetHdc();
            }

            return hdc;
        }

        public GraphicsState StateHandle()
        {
            return stateHandle;
        }

        public void SetStateHandle(GraphicsState value)
        {
            stateHandle = value;
        }

        public Font TextFont()
        {
            if (activeFont == null && textFont == null)
            {
                textFont = Cache().GetCached(StockObject.DefaultGuiFont) as Font;
            }

            return textFont;
        }

        public void SetTextFont(Font value)
        {
            if (textFont != value)
            {
                textFont = value;
                activeFont = null;
            }
        }

        public FontDescriptor ActiveFont()
        {
            return activeFont;
        }

        public void SetActiveFont(FontDescriptor value)
        {
            activeFont = value;
            textFont = null;
        }

        public Brush FillBrush()
        {
            if (fillBrush == null)
            {
                fillBrush = Cache().GetCached((StockObject)18) as Brush;
            }

            return fillBrush;
        }

        public void SetFillBrush(Brush value)
        {
            fillBrush = value;
        }

        public Pen StrokePen()
        {
            if (strokePen == null)
            {
                strokePen = Cache().GetCached((StockObject)19) as Pen;
            }

            return strokePen;
        }

        public void SetStrokePen(Pen value)
        {
            strokePen = value;
        }

        public GraphicsPath ClipPath()
        {
            return clipPath;
        }

        public void SetClipPath(GraphicsPath value)
        {
            if (clipPath == value)
            {
                return;
            }

            if (clipPath != null && !Cache().ContainsValue(clipPath))
            {
                clipPath.Dispose();
            }

            clipPath = value;
        }

        public Bitmap ScratchBitmap()
        {
            return scratchBitmap;
        }

        public Graphics DrawingSurface()
        {
            if (drawingSurface == null)
            {
                drawingSurface = Graphics.FromImage(surfaceBitmap);
            }

            return drawingSurface;
        }

        public PointF GetPosition()
        {
            DevicePoint lpPoint = default(DevicePoint);
            bool moved = GdiNative.MoveToEx(Hdc(), 0, 0, ref lpPoint);
            GraphicsCallbackBase.CheckResult(moved);
            if (moved)
            {
                DevicePoint previous = default(DevicePoint);
                GraphicsCallbackBase.CheckResult(GdiNative.MoveToEx(Hdc(), lpPoint.X, lpPoint.Y, ref previous));
            }

            return DevicePoint.ToPointF(lpPoint);
        }

        public void SetPosition(PointF value)
        {
            DevicePoint lpPoint = default(DevicePoint);
            int x = (int)value.X;
            int y = (int)value.Y;
            GraphicsCallbackBase.CheckResult(GdiNative.MoveToEx(Hdc(), x, y, ref lpPoint));
        }

        public bool HasClipPath()
        {
            return clipActive && ClipPath() != null;
        }

        public void SetClipActive(bool value)
        {
            clipActive = value;
        }

        public void SetArcDirection(ArcDirection value)
        {
            if (GdiNative.SetArcDirection(Hdc(), (int)value) == 0)
            {
                GraphicsCallbackBase.CheckResult(false);
            }
        }

        public int CharacterExtra()
        {
            return GdiNative.GetTextCharacterExtra(Hdc());
        }

        public BrushRecord GetTextAlignment()
        {
            return (BrushRecord)GdiNative.GetTextAlign(Hdc());
        }

        public void SetTextAlignment(BrushRecord value)
        {
            GdiNative.SetTextAlign(Hdc(), (int)value);
        }

        public Color TextColor()
        {
            return ColorUtil.FromPackedArgb(GdiNative.GetTextColor(Hdc()));
        }

        public void SetTextColor(Color value)
        {
            int color = ColorTranslator.ToWin32(value);
            GdiNative.SetTextColor(Hdc(), color);
        }

        public Color BackgroundColor()
        {
            return ColorUtil.FromPackedArgb(GdiNative.GetBkColor(Hdc()));
        }

        public void SetBackgroundColor(Color value)
        {
            int color = ColorTranslator.ToWin32(value);
            GdiNative.SetBkColor(Hdc(), color);
        }

        public FillMode GetPolyFillMode()
        {
            FillMode fillMode = FillMode.Winding;
            int mode = GdiNative.GetPolyFillMode(Hdc());
            if (mode <= 0)
            {
                GraphicsCallbackBase.CheckResult(false);
                return fillMode;
            }

            fillMode = (FillMode)(mode - 1);
            return fillMode;
        }

        public void SetPolyFillMode(FillMode value)
        {
            int mode = (int)value + 1;
            if (GdiNative.SetPolyFillMode(Hdc(), mode) == 0)
            {
                GraphicsCallbackBase.CheckResult(false);
            }
        }

        public PointF CachedPoint()
        {
            return cachedPoint;
        }

        public float LineWidth()
        {
            return lineWidth;
        }

        public void SetLineWidth(float value)
        {
            lineWidth = value;
        }

        private Stack StateStack()
        {
            if (stateStack == null)
            {
                stateStack = new Stack();
            }

            return stateStack;
        }

        public CanvasState()
        {
            surfaceBitmap = new Bitmap(1, 1);
            cachedPoint = new PointF(96f, 96f);
        }

        public void SelectObject(object value)
        {
            if (value == null)
            {
                return;
            }

            Pen pen = value as Pen;
            if (pen != null)
            {
                SetStrokePen(pen);
                return;
            }

            Brush brush = value as Brush;
            if (brush != null)
            {
                SetFillBrush(brush);
                return;
            }

            FontHandle2 fontHandle = value as FontHandle2;
            if (fontHandle != null)
            {
                if (fontHandle.IsFontMissing())
                {
                    SetActiveFont(fontHandle.FetchSource());
                }
                else
                {
                    SetTextFont(fontHandle.FetchFont());
                }

                SetLineWidth(fontHandle.ComputeOffset());
                return;
            }

            Font font = value as Font;
            if (font != null)
            {
                SetTextFont(font);
                SetLineWidth(0f);
            }
        }

        public void DeleteObject(object value)
        {
            if (value == null)
            {
                return;
            }

            Pen pen = value as Pen;
            if (pen != null)
            {
                pen.Dispose();
                return;
            }

            Brush brush = value as Brush;
            if (brush != null)
            {
                brush.Dispose();
                return;
            }

            FontHandle2 fontHandle = value as FontHandle2;
            if (fontHandle != null)
            {
                fontHandle.Dispose();
                return;
            }

            Font font = value as Font;
            if (font != null)
            {
                font.Dispose();
            }
        }

        public void Dispose()
        {
            ReleaseCachedObjects();
            if (hdc != IntPtr.Zero && drawingSurface != null)
            {
                drawingSurface.ReleaseHdc(hdc);
                hdc = IntPtr.Zero;
            }
            if (drawingSurface != null)
            {
                drawingSurface.Dispose();
                drawingSurface = null;
            }
            SetClipPath(null);
            if (surfaceBitmap != null)
            {
                surfaceBitmap.Dispose();
                surfaceBitmap = null;
            }
        }

        public void Push2()
        {
            CanvasState canvasState = new CanvasState();
            CopyTo(canvasState);
            StateStack().Push(canvasState);
        }

        public void Pop2(int index)
        {
            int count;
            if (index < 0)
            {
                count = Math.Min(-index, StateStack().Count);
            }
            else
            {
                count = Math.Max(StateStack().Count - index, 0);
            }

            if (count <= 0)
            {
                return;
            }

            CanvasState canvasState = null;
            while (count-- != 0)
            {
                canvasState = (CanvasState)StateStack().Pop();
            }

            canvasState.CopyTo(this);
        }

        private void CopyTo(CanvasState target)
        {
            if (target == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }

            target.cache = cache;
            target.hdc = hdc;
            target.textFont = textFont;
            target.activeFont = activeFont;
            target.fillBrush = fillBrush;
            target.strokePen = strokePen;
            target.clipPath = clipPath != null ? (GraphicsPath)clipPath.Clone() : null;
            target.scratchBitmap = scratchBitmap;
            target.stateHandle = stateHandle;
            target.drawingSurface = drawingSurface;
            target.clipActive = clipActive;
            target.lineWidth = lineWidth;
            target.stateStack = stateStack;
        }

        private void ReleaseCachedObjects()
        {
            if (Cache().ObjectTable.Count > 0)
            {
                foreach (object key in Cache().ObjectTable.Keys)
                {
                    object value = Cache().ObjectTable[key];
                    if (value != null)
                    {
                        DeleteObject(value);
                    }
                }
            }

            Cache().Clear();
        }
    }
}
