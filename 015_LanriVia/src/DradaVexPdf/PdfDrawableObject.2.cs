using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// A PDF extension that represents a drawable object 
	/// </summary>
	/// <remarks>WARNING: Do not instantiate this class! It is used as base class for PDF Drawable Object extensions supported by DradaVexPdf libraries.</remarks>
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	public abstract class PdfDrawableObject : PdfObject
	{
        //
        // Summary:
        //     Gets or sets the opacity in the range of 0..100 (0 - completely transparent,
        //     100 - completely opaque). Default is 100.
        public int Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        } // Opacity

        //
        // Summary:
        //     Gets or sets the blending mode
        public PdfBlendingMode BlendingMode
        {
            get { return blendingMode; }
            set { blendingMode = value; }
        } // BlendingMode

        //
        // Summary:
        //     Gets the line style used to draw the border of the rectangle and other handle
        //     its corners. An object of type PdfLineStyle.
        public PdfLineStyle LineStyle
        {
            get { return lineStyle; }
			set { lineStyle = value; }
        } // LineStyle

        //
        // Summary:
        //     Moves the object with the specified distances in the horizontal and vertical before
        //     drawing it. Offset is specified in points.
        //
        // Parameters:
        //   dx:
        //     Horizontal offset in points
        //
        //   dy:
        //     Vertical offset in points
        public void SetTranslation(float dx, float dy)
        {
            try
            { 
                Graphics.so(dx, dy);
            }
            catch { throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("SetTranslation", 8)); }
            IsTranslated = true;
        } // SetTranslation

        //
        // Summary:
        //     Scales the object with the specified factors before drawing it
        //
        // Parameters:
        //   scaleX:
        //     Horizontal scale factor
        //
        //   scaleY:
        //     Vertical scale factor
        public void SetScaling(float scaleX, float scaleY)
        {
            try
            {
                Graphics.sq(scaleX, scaleY);
            }
            catch { throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("SetScaling", 1)); }
            IsScaled = true;
        } // SetScaling

        //
        // Summary:
        //     Rotates the object with the specified angle before drawing it. The center of
        //     rotation is the center of drawable object
        //
        // Parameters:
        //   angle:
        //     The angle of rotation in degrees
        public void SetRotationAngle(float angle)
        {
            try
            {
                Graphics.ss(angle);
            }
            catch { throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("SetRotationAngle", 16)); }
            IsRotated = true;
        } // SetRotationAngle

        //
        // Summary:
        //     Skews the object with the specified angles before drawing it
        //
        // Parameters:
        //   angleX:
        //     The horizontal skew angle in degrees
        //
        //   angleY:
        //     The vertical skew angle in degrees
        public void SetSkewAngles(float angleX, float angleY)
        {
            try
            {
                Graphics.st(angleX, angleY);
            }
            catch { throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("SetSkewAngles", 16)); }
            IsSkewed = true;
        } // SetSkewAngles

        //
        // Summary:
        //     Gets or sets the background color. An object of type PdfColor.
        public PdfColor BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        } // BackColor

        //
        // Summary:
        //     Gets or sets the fore color. An object of type PdfColor.
        public PdfColor ForeColor
        {
			get { return foreColor; }
            set { foreColor = value; }
        } // ForeColor

        //
        // Summary:
        //     Gets or sets the gradient used to fill the rectangle. An object of type PdfGradient.
        public PdfGradient Gradient
        {
            get { return gradient; }
            set { gradient = value; }
        } // Gradient

        //
        // Summary:
        //     Gets or sets the clip rectangle. The content of the object is clipped to this
        //     rectangle.
        public RectangleF ClipRectangle
        {
			get { return clipRectangle; }
            set { clipRectangle = value; }
        } // ClipRectangle

        internal LanriVia.IRenderContext Graphics;
        internal bool IsTranslated;
        internal bool IsRotated;
        internal bool IsSkewed;
        internal bool IsScaled;
        // transparency params
        private PdfBlendingMode blendingMode;
        private int opacity = 100; // opacity 100%
        private PdfColor backColor = new PdfColor(LanriVia.ColorValue.ᜀ());
        private PdfColor foreColor = new PdfColor(LanriVia.ColorValue.ᜀ());
        private System.Drawing.RectangleF clipRectangle = System.Drawing.RectangleF.Empty;
        private PdfGradient gradient;
        private PdfLineStyle lineStyle;

        internal PdfDrawableObject()
        {
            lineStyle = new PdfLineStyle();
            try
            {
                Graphics = LanriVia.PdfCanvas.ᜟ();
            }
            catch { throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("ctor", 16)); }
        } // PdfDrawableObject

        internal void ApplyGraphicsState(LanriVia.ICanvasLayout layout)
        {
            Graphics.ry(BackColor.colorValue);
            Graphics.sa(ForeColor.colorValue);
            LanriVia.IRenderContext context = Graphics;
            LanriVia.ᝍ gradientValue = Gradient?.ᜀ;
            context.ᤈ(gradientValue);
            Graphics.ᤘ(LanriVia.PdfEnumMapper.ToLineJoinCode(lineStyle.LineJoinStyle));
            Graphics.ᤖ(LanriVia.PdfEnumMapper.ToLineCapCode(lineStyle.LineCapStyle));
            Graphics.rv(lineStyle.LineWidth);
            if (lineStyle.LineDashPattern != PdfLineDashPattern.Default) Graphics.ᤚ(LanriVia.t.ᜂ(LanriVia.PdfEnumMapper.ToDashStyle(lineStyle.LineDashPattern), lineStyle.LineWidth));
            Graphics.sj(layout.ᢊ(opacity, LanriVia.PdfEnumMapper.ToBlendingModeCode(blendingMode)));
        } // ApplyGraphicsState

    } // PdfDrawableObject class

    /// <summary>
    /// A PDF extension object
    /// </summary>
    /// <remarks>WARNING: Do not instantiate this class! It is used as base class for PDF extension objects supported by DradaVexPdf libraries.</remarks>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    public abstract class PdfObject
    {
		protected PdfObject() { }

        internal abstract PdfLayoutInfo LayoutObject(PdfCanvas canvas);
    }
}
