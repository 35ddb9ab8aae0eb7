using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a PDF drawable object
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public abstract class PdfDrawableObject : PdfObject
    {
        internal LanriVia.RenderContext renderer;
        internal bool IsTranslated = false;
        internal bool IsRotated = false;
        internal bool IsSkewed = false;
        internal bool IsScaled = false;

        private int opacity = 100;
        private PdfBlendingMode blendingMode;
        private PdfColor backColor = new PdfColor(LanriVia.PdfColor2.Empty());
        private PdfColor foreColor = new PdfColor(LanriVia.PdfColor2.Empty());
        private PdfGradient gradient = null;
        private PdfLineStyle lineStyle;
        // clip rectangle
        private RectangleF clipRectangle = RectangleF.Empty;

        /// <summary>
        /// Initializes a new instance of the DradaVexPdf.PdfDrawableObject class
        /// </summary>
        internal PdfDrawableObject()
        {
            int uniqueId = 16;
            this.lineStyle = new PdfLineStyle();

            try
            {
                this.renderer = LanriVia.PdfContext.CreateRenderContext();
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", uniqueId));
            }
        }

        /// <summary>
        /// Gets or sets the opacity for the drawing operations (in percents)
        /// </summary>
        public int Opacity
        {
            get { return this.opacity; }
            set { this.opacity = value; }
        }


        /// <summary>
        /// Gets or sets the blending mode for the drawing operations. Blending mode 
        /// determines how the source color and the color of the underlying area are combined.
        /// </summary>
        public PdfBlendingMode BlendingMode
        {
            get { return this.blendingMode; }
            set { this.blendingMode = value; }
        }

        /// <summary>
        /// Gets or sets the line style for the drawing operations
        /// </summary>
        public PdfLineStyle LineStyle
        {
            get { return this.lineStyle; }
            set { this.lineStyle = value; }
        }

        /// <summary>
        /// Set translation when drawing
        /// </summary>
        /// <param name="dx">The distance the X axis is translated</param>
        /// <param name="dy">The distance the Y axis is translated</param>
        /// <remarks>
        /// By translating the X and Y axes the drawing operations will relocate
        /// the origin to a specified point
        /// </remarks>
        public void SetTranslation(float dx, float dy)
        {
            const int uniqueId = 1;

            try
            {
                this.renderer.Translate(dx, dy);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", uniqueId));
            }

            this.IsTranslated = true;
        }

        /// <summary>
        /// Set scaling when drawing
        /// </summary>
        /// <param name="scaleX">Scale factor on X axis</param>
        /// <param name="scaleY">Scale factor on Y axis</param>
        /// <remarks>
        /// By scaling the drawing operations will change the size of drawing operations by the scaling factors
        /// </remarks>
        public void SetScaling(float scaleX, float scaleY)
        {
            const int uniqueId = 18;

            try
            {
                this.renderer.Scale(scaleX, scaleY);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", uniqueId));
            }

            this.IsScaled = true;
        }

        /// <summary>
        /// Set the rotation angle when drawing
        /// </summary>
        /// <param name="angle">Angle in degrees</param>
        /// <remarks>
        /// Positive angles mean a counterclockwise rotation, negative ones
        /// mean a clockwise rotation
        /// </remarks>
        public void SetRotationAngle(float angle)
        {
            const int uniqueId = 5;

            try
            {
                this.renderer.Rotate(angle);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", uniqueId));
            }

            this.IsRotated = true;
        }

        /// <summary>
        /// Set the skew angles when drawing
        /// </summary>
        /// <param name="angleX">Skew angle on X axis</param>
        /// <param name="angleY">Skew angle on Y axis</param>
        /// <remarks>
        /// Skewing is used to apply an italic effect to a text or to slant an image
        /// </remarks>
        public void SetSkewAngles(float angleX, float angleY)
        {
            const int uniqueId = 5;

            try
            {
                this.renderer.Skew(angleX, angleY);
            }
            catch
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", uniqueId));
            }

            this.IsSkewed = true;
        }

        /// <summary>
        /// Gets or sets the back color for the drawing operations 
        /// (fill color for shaped elements, text background color, image background color etc.)
        /// </summary>
        public PdfColor BackColor
        {
            get { return this.backColor; }
            set { this.backColor = value; }
        }

        /// <summary>
        /// Gets or sets the fore color for the drawing operations (border color for shaped elements, 
        /// text color, etc.)
        /// </summary>
        public PdfColor ForeColor
        {
            get { return this.foreColor; }
            set { this.foreColor = value; }
        }

        /// <summary>
        /// Gets or sets the gradient color attributes used when area filled 
        /// (used for fill shaped elements and text background)
        /// </summary>
        public PdfGradient Gradient
        {
            get { return this.gradient; }
            set { this.gradient = value; }
        }

        /// <summary>
        /// Gets or sets the clip rectangle for the drawing operations. The drawing operations
        /// will be clipped to this rectangle
        /// </summary>
        public RectangleF ClipRectangle
        {
            get { return this.clipRectangle; }
            set { this.clipRectangle = value; }
        }

        /// <summary>
        /// Internal method - to apply the drawing attributes to the renderer
        /// </summary>
        /// <param name="drawer">The drawer used to create the graphics state</param>
        internal void Render(LanriVia.BezierDrawer drawer)
        {
            this.renderer.SetFillColor(this.BackColor.colorValue);
            this.renderer.SetStrokeColor(this.ForeColor.colorValue);
            this.renderer.SetGradient(this.Gradient != null ? this.Gradient.Impl : null);

            this.renderer.SetLineJoin(LanriVia.PdfEnumConverter.ToInternalLineJoin(this.LineStyle.LineJoinStyle));
            this.renderer.SetLineCap(LanriVia.PdfEnumConverter.ToInternalLineCap(this.LineStyle.LineCapStyle));
            this.renderer.SetLineWidth(this.LineStyle.LineWidth);

            if (this.LineStyle.LineDashPattern != PdfLineDashPattern.Default)
                this.renderer.SetDashPattern(LanriVia.DashUtil.CreateDashPattern(LanriVia.PdfEnumConverter.ToDashStyle(this.LineStyle.LineDashPattern), this.LineStyle.LineWidth));

            this.renderer.SetGraphicsState(drawer.CreateGraphicsState(this.opacity,
                LanriVia.PdfEnumConverter.ToInternalBlendMode(this.blendingMode)));
        }

    }
}
