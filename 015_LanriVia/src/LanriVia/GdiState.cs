/*
 * Holds the drawing state of a render engine: the current font or font spec, brush, pen, clip
 * path, scale and a device context taken from an off-screen Graphics built on a 1×1 bitmap.
 * Getters for the font, brush and pen fall back to stock objects from a lazily created
 * GdiObjectCache, while text colour, background colour, alignment, fill mode, arc direction and
 * the current position are read and written straight on the device context through GdiNative.
 * PushState stores a copy of the managed fields on a shared stack and RestoreState pops copies and
 * writes one back. Dispose frees every non-stock object, releases the device context and clears
 * the cache.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

namespace LanriVia
{
	/// <summary>
	/// Saves the graphic context for a render engine
	/// </summary>
	class GdiState : IDisposable
	{
		/// <summary>
		/// The GDI objects cache
		/// </summary>
		private GdiObjectCache cache;

		/// <summary>
		/// The handle to device context
		/// </summary>
		private IntPtr hdc;

		/// <summary>
		/// the font
		/// </summary>
		private System.Drawing.Font font;

		/// <summary>
		/// the font specification
		/// </summary>
		private FontSpec fontSpec;

		/// <summary>
		/// the brush
		/// </summary>
		private System.Drawing.Brush brush;

		/// <summary>
		/// the pen
		/// </summary>
		private System.Drawing.Pen pen;

		/// <summary>
		/// the path
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath clipPath;

		/// <summary>
		/// the image buffer
		/// </summary>
		private System.Drawing.Bitmap imageBuffer;

		/// <summary>
		/// the graphics state
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsState savedState;

		/// <summary>
		/// the graphics for the off screen bitmap
		/// </summary>
		private System.Drawing.Graphics drawSurface;

		/// <summary>
		/// represents if a path is currently defined in this GDI context
		/// </summary>
		private bool hasPath;

		/// <summary>
		/// the scale
		/// </summary>
		private float scale;

		/// <summary>
		/// the stack for saving the graphic context states
		/// </summary>
		private System.Collections.Stack stateStack;

		/// <summary>
		/// the bitmap used to create the off screen graphics
		/// </summary>
		private Bitmap surfaceBitmap = new Bitmap(1, 1);

		/// <summary>
		/// the page resolution
		/// </summary>
		private PointF resolution = new PointF(96, 96);

		public GdiObjectCache Cache()
		{
			if (this.cache == null)
				this.cache = new GdiObjectCache();
			return this.cache;
		}

		/// <summary>
		/// The handle is taken once from DrawSurface and kept until Dispose releases it, so every
		/// native call below works on the same off-screen context.
		/// </summary>
		public IntPtr Hdc()
		{
			if (this.hdc == IntPtr.Zero)
				this.hdc = DrawSurface().GetHdc();
			return this.hdc;
		}

		public System.Drawing.Drawing2D.GraphicsState SavedState()
		{
			return this.savedState;
		}

		public void SetSavedState(System.Drawing.Drawing2D.GraphicsState A_0)
		{
			this.savedState = A_0;
		}

		/// <summary>
		/// The stock default GUI font is substituted only when neither a font nor a font spec is
		/// set, so while a spec is active this returns null.
		/// </summary>
		public System.Drawing.Font TextFont()
		{
			if (this.font == null && this.fontSpec == null)
				this.font = Cache().GetStockObject(GdiObjectKind.DefaultGuiFont) as System.Drawing.Font;
			return this.font;
		}

		/// <summary>
		/// Setting a concrete font drops any font spec, so at most one of the two is set at a time.
		/// </summary>
		public void SetTextFont(System.Drawing.Font A_0)
		{
			if (this.font != A_0)
			{
				this.font = A_0;
				this.fontSpec = null;
			}
		}

		public FontSpec FontSpec()
		{
			return this.fontSpec;
		}

		/// <summary>
		/// The font is cleared even when the spec is null; the next TextFont call then falls back
		/// to the stock font.
		/// </summary>
		public void SetFontSpec(FontSpec A_0)
		{
			this.fontSpec = A_0;
			this.font = null;
		}

		/// <summary>
		/// Falls back to the stock DC brush and keeps it, so later calls return the same instance.
		/// </summary>
		public System.Drawing.Brush FillBrush()
		{
			if (this.brush == null)
				this.brush = Cache().GetStockObject(GdiObjectKind.DcBrush) as System.Drawing.Brush;
			return this.brush;
		}

		public void SetFillBrush(System.Drawing.Brush A_0)
		{
			if (this.brush != A_0)
				this.brush = A_0;
		}

		public System.Drawing.Pen StrokePen()
		{
			if (this.pen == null)
				this.pen = Cache().GetStockObject(GdiObjectKind.DcPen) as System.Drawing.Pen;
			return this.pen;
		}

		public void SetStrokePen(System.Drawing.Pen A_0)
		{
			if (this.pen != A_0)
				this.pen = A_0;
		}

		public System.Drawing.Drawing2D.GraphicsPath ClipPath()
		{
			return this.clipPath;
		}

		/// <summary>
		/// The replaced path is disposed unless it is a stock object, so the caller hands ownership
		/// of the new path to this state.
		/// </summary>
		public void SetClipPath(System.Drawing.Drawing2D.GraphicsPath A_0)
		{
			if (this.clipPath != A_0)
			{
				if (this.clipPath != null && Cache().IsStockObject(this.clipPath) == false)
					this.clipPath.Dispose();
				this.clipPath = A_0;
			}
		}

		public System.Drawing.Bitmap ImageBuffer()
		{
			return this.imageBuffer;
		}

		/// <summary>
		/// The surface is always backed by the 1×1 surfaceBitmap; it exists only to supply a device
		/// context.
		/// </summary>
		public System.Drawing.Graphics DrawSurface()
		{
			if (this.drawSurface == null)
			{
				this.drawSurface = System.Drawing.Graphics.FromImage(this.surfaceBitmap);
			}
			return this.drawSurface;
		}

		/// <summary>
		/// MoveToEx is called with (0,0) only to learn the previous position, which is then moved
		/// back, so the reported position stays unchanged.
		/// </summary>
		public PointF CurrentPosition()
		{
			NativePoint poPoint = new NativePoint();
			bool moved = GdiNative.MoveToEx(this.Hdc(), 0, 0, ref poPoint);
			CanvasBase.Assert(moved);
			if (moved)
			{
				NativePoint oldPoint = new NativePoint();
				CanvasBase.Assert(GdiNative.MoveToEx(this.Hdc(), poPoint.X, poPoint.Y, ref oldPoint));
			}
			return NativePoint.ToPointF(poPoint);
		}

		/// <summary>
		/// Coordinates are truncated toward zero: (2.7, -1.5) becomes (2, -1).
		/// </summary>
		public void SetCurrentPosition(PointF A_0)
		{
			NativePoint poPoint = new NativePoint();
			int x = (int)A_0.X;
			int y = (int)A_0.Y;
			CanvasBase.Assert(GdiNative.MoveToEx(this.Hdc(), x, y, ref poPoint));
		}

		/// <summary>
		/// Both the flag and an actual clip path are required, so a flag set without a path still
		/// reports false.
		/// </summary>
		public bool HasPath()
		{
			return this.hasPath && this.ClipPath() != null;
		}

		public void SetHasPath(bool A_0)
		{
			if (this.hasPath != A_0)
				this.hasPath = A_0;
		}

		public void SetArcDirection(ArcDirection A_0)
		{
			// A zero return from the native call is treated as failure and triggers the assert.
			if (GdiNative.SetArcDirection(this.Hdc(), (int)A_0) == 0)
				CanvasBase.Assert(false);
		}

		public TextFlags2 TextAlign()
		{
			return (TextFlags2)GdiNative.GetTextAlign(this.Hdc());
		}

		public void SetTextAlign(TextFlags2 A_0)
		{
			GdiNative.SetTextAlign(this.Hdc(), (int)A_0);
		}

		public System.Drawing.Color TextColor()
		{
			return ColorConverter.FromArgbValue(GdiNative.GetTextColor(this.Hdc()));
		}

		public void SetTextColor(Color A_0)
		{
			// ToWin32 packs the colour as a Win32 COLORREF, which the native call expects.
			int oRgb = System.Drawing.ColorTranslator.ToWin32(A_0);
			GdiNative.SetTextColor(this.Hdc(), oRgb);
		}

		public System.Drawing.Color BackColor()
		{
			return ColorConverter.FromArgbValue(GdiNative.GetBkColor(this.Hdc()));
		}

		public void SetBackColor(Color A_0)
		{
			int oRgb = System.Drawing.ColorTranslator.ToWin32(A_0);
			GdiNative.SetBkColor(this.Hdc(), oRgb);
		}

		/// <summary>
		/// GDI reports ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1, so subtracting
		/// 1 maps them; a zero result asserts and leaves the Winding default.
		/// </summary>
		public System.Drawing.Drawing2D.FillMode PolyFillMode()
		{
			FillMode soMode = System.Drawing.Drawing2D.FillMode.Winding;

			int oPolyFillMode = GdiNative.GetPolyFillMode(this.Hdc());
			if (oPolyFillMode > 0)
				soMode = (System.Drawing.Drawing2D.FillMode)(oPolyFillMode - 1);
			else
				CanvasBase.Assert(false);
			return soMode;
		}

		public void SetPolyFillMode(System.Drawing.Drawing2D.FillMode A_0)
		{
			// The inverse mapping: FillMode.Winding (1) becomes GDI WINDING (2).
			int oFillMode = (int)A_0 + 1;
			if (GdiNative.SetPolyFillMode(this.Hdc(), oFillMode) == 0)
				CanvasBase.Assert(false);
		}

		public System.Drawing.PointF Resolution()
		{
			return this.resolution;
		}

		public float Scale()
		{
			return this.scale;
		}

		public void SetScale(float A_0)
		{
			if (this.scale != A_0)
				this.scale = A_0;
		}

		private System.Collections.Stack StateStack()
		{
			if (this.stateStack == null)
				this.stateStack = new System.Collections.Stack();
			return this.stateStack;
		}

		#region IDisposable Members

		/// <summary>
		/// Disposes the graphic context
		/// </summary>
		public void Dispose()
		{
			// Each getter may substitute a stock object, which the IsStockObject check then leaves
			// undisposed; only objects set by callers are freed here.
			if (this.TextFont() != null && this.Cache().IsStockObject(this.TextFont()) == false)
				this.TextFont().Dispose();

			if (this.StrokePen() != null && this.Cache().IsStockObject(this.StrokePen()) == false)
				this.StrokePen().Dispose();

			if (this.FillBrush() != null && this.Cache().IsStockObject(this.FillBrush()) == false)
				this.FillBrush().Dispose();

			if (this.ClipPath() != null && this.Cache().IsStockObject(this.ClipPath()) == false)
				this.ClipPath().Dispose();

			// The handle must be released before the Graphics that issued it is disposed.
			if (this.hdc != IntPtr.Zero && this.drawSurface != null)
			{
				this.drawSurface.ReleaseHdc(this.hdc);
				this.drawSurface.Dispose();
				this.drawSurface = null;
				this.surfaceBitmap.Dispose();
				this.surfaceBitmap = null;
			}

			// Covers the case where no handle was ever taken and the bitmap was not yet freed
			// above.
			if (this.surfaceBitmap != null)
			{
				this.surfaceBitmap.Dispose();
				this.surfaceBitmap = null;
			}

			if (this.stateStack != null)
			{
				this.stateStack.Clear();
				this.stateStack = null;
			}

			//reset the graphic state refs
			this.ReleaseCachedObjects();
			this.font = null;
			this.pen = null;
			this.brush = null;
			this.clipPath = null;
		}

		/// <summary>
		/// Selects a GDI object into the graphic context according to its type
		/// </summary>
		/// <param name="A_0">the class instance</param>
		public void RestoreObject(object A_0)
		{
			// Types are tested in the order Pen, Brush, FontRecord, Font; the first match wins and
			// any other type is ignored.
			if (A_0 == null)
				return;

			System.Drawing.Pen soPen = A_0 as System.Drawing.Pen;
			if (soPen != null)
			{
				this.SetStrokePen(soPen);
				return;
			}

			System.Drawing.Brush soBrush = A_0 as System.Drawing.Brush;
			if (soBrush != null)
			{
				this.SetFillBrush(soBrush);
				return;
			}

			FontRecord soFontRecord = A_0 as FontRecord;
			if (soFontRecord != null)
			{
				if (soFontRecord.HasFontSpec())
					this.SetFontSpec(soFontRecord.GetFontSpec());
				else
					this.SetTextFont(soFontRecord.GetFont());
				// A FontRecord carries its own scale, while a bare Font below resets the scale to
				// 0.
				this.SetScale(soFontRecord.GetScale());
				return;
			}

			System.Drawing.Font soFont = A_0 as System.Drawing.Font;
			if (soFont != null)
			{
				this.SetTextFont(soFont);
				this.SetScale(0f);
			}
		}

		/// <summary>
		/// Deletes a GDI object of the graphic context
		/// </summary>
		/// <param name="A_0">the class instance</param>
		public void ReleaseObject(object A_0)
		{
			// Uses the same type order as RestoreObject but disposes instead of selecting.
			if (A_0 == null)
				return;

			System.Drawing.Pen soPen = A_0 as System.Drawing.Pen;
			if (soPen != null)
			{
				soPen.Dispose();
				return;
			}

			System.Drawing.Brush soBrush = A_0 as System.Drawing.Brush;
			if (soBrush != null)
			{
				soBrush.Dispose();
				return;
			}

			FontRecord soFontRecord = A_0 as FontRecord;
			if (soFontRecord != null)
			{
				soFontRecord.Dispose();
				return;
			}

			System.Drawing.Font soFont = A_0 as System.Drawing.Font;
			if (soFont != null)
				soFont.Dispose();
		}

		#endregion
		/// <summary>
		/// The snapshot shares the cache, handle, surface, brush, pen, font and stack with this
		/// state; only the clip path is cloned.
		/// </summary>
		public void PushState()
		{
			GdiState soGContext = new GdiState();
			this.CopyTo(soGContext);
			this.StateStack().Push(soGContext);
		}

		/// <summary>
		/// A non-negative value is the depth to keep: with 5 entries and 2, three are popped and
		/// the last one popped is copied back. A negative value pops that many: -1 restores the top
		/// entry. Counts are clamped to the stack size.
		/// </summary>
		public void RestoreState(int A_0)
		{
			int soCount;
			if (A_0 >= 0)
				//the number of values to remove from the end of stack
				soCount = System.Math.Max(this.StateStack().Count - A_0, 0);
			else
				soCount = System.Math.Min(-A_0, this.StateStack().Count);

			if (soCount > 0)
			{
				GdiState soGContext = null;
				// Only the last popped snapshot is applied; the ones above it are discarded.
				while (soCount-- != 0)
					soGContext = (GdiState)this.StateStack().Pop();

				//restore the GDI graphics context
				soGContext.CopyTo(this);
			}
		}

		/// <summary>
		/// Copies the data from this GDI graphics context into the received one
		/// </summary>
		/// <param name="A_0">GDI graphics context</param>
		private void CopyTo(GdiState A_0)
		{
			// A null target is rejected with an exception before any field is copied.
			int oCRTDWORD = 16;
			if (A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("only at >_<­", oCRTDWORD));

			A_0.cache = this.cache;
			A_0.hdc = this.hdc;
			A_0.font = this.font;
			A_0.fontSpec = this.fontSpec;
			A_0.brush = this.brush;
			A_0.pen = this.pen;
			// The clone keeps the snapshot's path valid after SetClipPath disposes the live one.
			A_0.clipPath = this.clipPath != null ? (System.Drawing.Drawing2D.GraphicsPath)this.clipPath.Clone() : null;
			A_0.imageBuffer = this.imageBuffer;
			A_0.savedState = this.savedState;
			A_0.drawSurface = this.drawSurface;
			A_0.hasPath = this.hasPath;
			A_0.scale = this.scale;
			// Passing the same stack back keeps the restored state bound to the remaining entries.
			A_0.stateStack = this.stateStack;
		}

		/// <summary>
		/// Releases all the cached GDI objects and clears the cache
		/// </summary>
		private void ReleaseCachedObjects()
		{
			// Each non-null cached value is released through ReleaseObject, so pens, brushes, font
			// records and fonts are disposed by type before the cache is emptied.
			if (Cache().Objects().Count > 0)
			{
				foreach (object soKey in Cache().Objects().Keys)
				{
					object soInstance = Cache().Objects()[soKey];
					if (soInstance != null)
						this.ReleaseObject(soInstance);
				}
			}
			Cache().Clear();
		}
	}
}
