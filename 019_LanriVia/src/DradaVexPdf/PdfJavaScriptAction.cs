using System;
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// A JavaScript action
    /// </summary>
    public class PdfJavaScriptAction : PdfActionBase
    {
        internal LanriVia.ScriptHandle scriptHandle;

        /// <summary>
        /// Creates a new JavaScript action
        /// </summary>
        public PdfJavaScriptAction()
            : base()
        {
        }

        /// <summary>
        /// Sets the JavaScript code to be executed
        /// </summary>
        public void SetScript(string script)
        {
            if (script == null)
                throw new DradaVexPdfException("Unable to set JavaScript code to be executed");

            try
            {
                scriptHandle = LanriVia.ElementWalker.CreateNamedObject(script);
                base.implementation = scriptHandle;
            }
            catch
            {
                throw new DradaVexPdfException("Unable to set JavaScript code to be executed");
            }
        }

        /// <summary>
        /// Creates a new JavaScript action
        /// </summary>
        /// <param name="script">JavaScript code to be executed</param>
        public PdfJavaScriptAction(string script)
            : this()
        {
            SetScript(script);
        }
    }

    /// <summary>
    /// The layout information for the object that was last laid out, including the PDF page index and page rectangle on which the object was written
    /// </summary>
    public class PdfLayoutInfo
    {
        internal int pageIndex;
        internal PdfPage page;
        internal RectangleF pageRectangle;

        internal PdfLayoutInfo(int pageIndex, PdfPage page, RectangleF pageRectangle)
        {
            this.pageIndex = pageIndex;
            this.page = page;
            this.pageRectangle = pageRectangle;
        }

        /// <summary>
        /// The index of the last page on which the render object was written
        /// </summary>
        public int LastPageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                pageIndex = value;
            }
        }

        /// <summary>
        /// The last page on which the object was written
        /// </summary>
        public PdfPage LastPdfPage
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        /// <summary>
        /// The position and size of the render object on the last page on which was written
        /// </summary>
        public RectangleF LastPageRectangle
        {
            get
            {
                return pageRectangle;
            }
            set
            {
                pageRectangle = value;
            }
        }        
    }

    /// <summary>
    /// A new drawing path to be drawn on the output PDF page
    /// </summary>
    public class PdfLine : PdfDrawableObject
    {
        /// <summary>
        /// First end-point X and Y coordinates, measured from the top-left corner of the output page
        /// </summary>
        private PointF point1 = PointF.Empty;

        /// <summary>
        /// Second end-point X and Y coordinates, measured from the top-left corner of the output page
        /// </summary>
        private PointF point2 = PointF.Empty;

        /// <summary>
        /// Creates an undefined new drawing path
        /// </summary>
        public PdfLine()
            : base()
        {
            point1 = PointF.Empty;
            point2 = PointF.Empty;
        }

        /// <summary>
        /// Creates a new drawing path
        /// </summary>
        /// <param name="pt1">The first end-point of drawing path measured from the top-left corner of the output page</param>
        /// <param name="pt2">The second end-point of drawing path measured from the top-left corner of the output page</param>
        public PdfLine(PointF pt1, PointF pt2)
        {
            point1 = pt1;
            point2 = pt2;
        }

        /// <summary>
        /// The first end-point of the drawing path measured from the top-left corner of the output page
        /// </summary>
        public PointF P1
        {
            get
            {
                return point1;
            }
            set
            {
                point1 = value;
            }
        }

        /// <summary>
        /// The second end-point of the drawing path measured from the top-left corner of the output page
        /// </summary>
        public PointF P2
        {
            get
            {
                return point2;
            }
            set
            {
                point2 = value;
            }
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            LanriVia.CanvasContent canvasContent = objectsContainer.nativeCanvas;
            LanriVia.RenderContext renderContext = graphicsState;
            ApplyStyle(canvasContent);
            renderContext.SetStroke(LanriVia.RenderMode.Shape);

            try
            {
                canvasContent.DrawLineCoordsFull(point1.X, point1.Y, point2.X, point2.Y, renderContext, this.ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format("Unable to write drawing path"));
            }

            int pageIndex = renderContext.GetCurrentPage();
            RectangleF pageClippedRectangle = renderContext.GetPageBounds();

            PdfPage lastPdfPage = objectsContainer as PdfPage;

            if (lastPdfPage != null)
            {
                //the drawing path is a child of a PdfPage
                pageIndex = lastPdfPage.Index;
            }

            //the bounding rectangle of the drawing path
            float left = Math.Min(point1.X, point2.X);
            float top = Math.Min(point1.Y, point2.Y);
            float right = Math.Max(point1.X, point2.X);
            float bottom = Math.Max(point1.Y, point2.Y);
            pageClippedRectangle = new RectangleF(left, top, right - left, bottom - top);

            PdfPage layoutedPage;
            if (objectsContainer is PdfPage == false || pageIndex < 0)
            {
                layoutedPage = null;
            }
            else
            {
                layoutedPage = objectsContainer.ParentDocument.Pages[pageIndex];
            }

            //return layout info
            return new PdfLayoutInfo(pageIndex, layoutedPage, pageClippedRectangle);
        }
    }

    /// <summary>
    /// Describes the line style
    /// </summary>
    public class PdfLineStyle
    {
        /// <summary>
        /// The width of the line when drawing, in device units
        /// </summary>
        private float lineWidth = 1.0F;

        /// <summary>
        /// The shape to be used at the ends of open sub-paths  when drawn
        /// </summary>
        private PdfLineCapStyle lineCapStyle = PdfLineCapStyle.Default;

        /// <summary>
        /// The shape to be used at the corners of paths when drawn
        /// </summary>
        private PdfLineJoinStyle lineJoinStyle = PdfLineJoinStyle.Default;

        /// <summary>
        /// The pattern for dashed lines
        /// </summary>
        private PdfLineDashPattern lineDashPattern = PdfLineDashPattern.Default;

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfLineStyle()
        {
        }

        /// <summary>
        /// The width of the line when drawing, in device units
        /// </summary>
        public float LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
            }
        }

        /// <summary>
        /// The shape to be used at the ends of open sub-paths  when drawn
        /// </summary>
        public PdfLineCapStyle LineCapStyle
        {
            get
            {
                return lineCapStyle;
            }
            set
            {
                lineCapStyle = value;
            }
        }

        /// <summary>
        /// The shape to be used at the corners of paths when drawn
        /// </summary>
        public PdfLineJoinStyle LineJoinStyle
        {
            get
            {
                return lineJoinStyle;
            }
            set
            {
                lineJoinStyle = value;
            }
        }

        /// <summary>
        /// The pattern for dashed lines
        /// </summary>
        public PdfLineDashPattern LineDashPattern
        {
            get
            {
                return lineDashPattern;
            }
            set
            {
                lineDashPattern = value;
            }
        }
    }

    /// <summary>
    /// Page margins values, in points
    /// </summary>
    public class PdfMargins
    {
        /// <summary>
        /// Left margin size, in points
        /// </summary>
        private float left;
        /// <summary>
        /// Right margin size, in points
        /// </summary>
        private float right;
        /// <summary>
        /// Top margin size, in points
        /// </summary>
        private float top;
        /// <summary>
        /// Bottom margin size, in points
        /// </summary>
        private float bottom;

        /// <summary>
        /// Creates null (all sizes will be 0) margins values
        /// </summary>
        public PdfMargins()
        {
            this.left = 0;
            this.right = 0;
            this.top = 0;
            this.bottom = 0;

        }

        /// <summary>
        /// Creates margins values with the specified size on all sides
        /// </summary>
        /// <param name="margin">Margin size on all sides, in points</param>
        public PdfMargins(float margin)
            : this(margin, margin, margin, margin)
        {
        }

        /// <summary>
        /// Creates margins values with the specified sizes
        /// </summary>
        /// <param name="leftMargin">Left margin size, in points</param>
        /// <param name="rightMargin">Right margin size, in points</param>
        /// <param name="topMargin">Top margin size, in points</param>
        /// <param name="bottomMargin">Bottom margin size, in points</param>
        public PdfMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
        {
            this.left = leftMargin;
            this.right = rightMargin;
            this.top = topMargin;
            this.bottom = bottomMargin;
        }

        /// <summary>
        /// The left page margin, in points
        /// </summary>
        public float Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        /// <summary>
        /// The right page margin, in points
        /// </summary>
        public float Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        /// <summary>
        /// The top page margin, in points
        /// </summary>
        public float Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        /// <summary>
        /// The bottom page margin, in points
        /// </summary>
        public float Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }
    }
}
