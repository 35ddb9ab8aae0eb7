/*
 * Forwards stroke drawing to several renderer targets and exposes the GDI+ Graphics state
 * (transform, page scale, page unit) through get/set methods. Each draw call first checks the pen,
 * returns early for an invisible pen or a paint of Kind 0, and calls RenderPathSegments before
 * emitting. When isVisible is false, output goes to the page drawer; otherwise it goes to the
 * header elements. The curve and image arrays receive output in both cases. Callers fill those
 * three arrays through the Set...Elements methods, and null arrays are skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
 
namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
    {
        private bool containerClosed;
        private bool clipPage;
        private bool isVisible;
        private bool clipDirty;
        private GraphicsPath clipPath;
        private Region clipRegion;
        /// <summary>
        /// Filled by SetTextElements and drawn to only when isVisible is true, in place of the page
        /// drawer.
        /// </summary>
        private ClipRegion[] headerElements;
        private BandRun[] curveSegments;
        private DecorationRun[] imageLayers;
        private Image backImage;
        /// <summary>
        /// Never null after construction, because the constructor throws on a null PdfContext.
        /// </summary>
        private PdfContext canvas;
        private BezierDrawer pageContext;
        private RenderContext renderContext;
        private Graphics graphics;
        private Region clipRegion2;
        private ElementStyle renderState;
 
        public PdfContext Canvas
        {
            get { return canvas; }
        }
 
        /// <summary>
        /// Null when the drawer is not a RepeatingCanvasRenderer, since the cast uses as.
        /// </summary>
        public RepeatingCanvasRenderer Page
        {
            get { return pageContext as RepeatingCanvasRenderer; }
        }
 
        public Graphics GetGraphics()
        {
            return graphics;
        }
 
        public void SetTextElements(ClipRegion[] value)
        {
            headerElements = value;
        }
 
        public void SetImageElements(BandRun[] value)
        {
            curveSegments = value;
        }
 
        public void SetShapeElements(DecorationRun[] value)
        {
            imageLayers = value;
        }
 
        /// <summary>
        /// Always empty, so every RenderTextLines and EmitQuad call below receives RectangleF.Empty
        /// as its bounds.
        /// </summary>
        private RectangleF CurrentBounds
        {
            get
            {
                return RectangleF.Empty;
            }
        }
 
        public Matrix GetTransform()
        {
            return GetGraphics().Transform;
        }
 
        /// <summary>
        /// FinishClip runs after the assignment so that it works under the new transform.
        /// </summary>
        public void SetTransform(Matrix value)
        {
            GetGraphics().Transform = value;
            FinishClip();
        }
 
        public float GetPageScale()
        {
            return GetGraphics().PageScale;
        }
 
        /// <summary>
        /// At a scale of exactly 1 only PageScale changes. Otherwise the transform is briefly
        /// replaced by a pure scale matrix so FinishClip runs under it; a value of 2 gives Scale(2,
        /// 2).
        /// </summary>
        public void SetPageScale(float value)
        {
            Matrix matrix;
            GetGraphics().PageScale = value;
            if (GetGraphics().PageScale != 1.0f)
            {
                matrix = GetTransform();
                try
                {
                    Matrix replacementMatrix = new Matrix();
                    replacementMatrix.Scale(GetGraphics().PageScale, GetGraphics().PageScale);
                    GetGraphics().Transform = replacementMatrix;
                    FinishClip();
                }
                finally
                {
                    // Restores the caller's transform even if FinishClip throws, so the temporary
                    // scale matrix never outlives this call.
                    GetGraphics().Transform = matrix;
                }
            }
        }
 
        public GraphicsUnit GetPageUnit()
        {
            return GetGraphics().PageUnit;
        }
 
        public void SetPageUnit(GraphicsUnit value)
        {
            GetGraphics().PageUnit = value;
        }
 
        public RepeatingCanvasRenderer2(PdfContext pdfContext, BezierDrawer drawer)
            : this(pdfContext, drawer, null)
        {// call overloaded constructor
        }
 
        private bool isDirty = true;
        public RepeatingCanvasRenderer2(PdfContext pdfContext, BezierDrawer drawer, RenderContext context)
        {
            // Both flags stay false unless a context with non-null Options is given, and then the
            // check below requires a drawer.
            if (context != null)
            {
                if (context.Options != null)
                {
                    clipPage = context.Options.ClipToPage;
                    isVisible = context.Options.IsVisible;
                }
            }
 
            if (pdfContext == null)
                throw new Exception("");
 
            // A drawer may be omitted only when ClipToPage or IsVisible is set, because the drawer
            // is used only when isVisible is false.
            if (!clipPage && !isVisible && drawer == null)
                throw new Exception("");
 
            canvas = pdfContext;
            pageContext = drawer;
            renderContext = context;
        }
 
        public GraphicsContainer BeginContainer2()
        {
            // Elements are refreshed before the container opens, so the container starts from the
            // updated state.
            RefreshElements();
            containerClosed = true;
            return GetGraphics().BeginContainer();
        }
 
        public GraphicsContainer BeginClippedContainer(RectangleF destination, RectangleF source, GraphicsUnit unit)
        {
            RefreshElements();
            return GetGraphics().BeginContainer(destination, source, unit);
        }
 
        public void FillBackground(Color color)
        {
            // The stored region becomes the clip before clearing, so Clear affects only that area.
            // The clip bounds are then also handed to FillRectangles.
            GetGraphics().Clip = clipRegion2;
            GetGraphics().Clear(color);
            using (Brush brush = new SolidBrush(color))
            {
                FillRectangles(brush, new RectangleF[] { GetGraphics().ClipBounds });
            }
        }
 
        public void DrawElements(Pen pen, RectangleF bounds, float offsetX, float offsetY)
        {
            if (pen == null)
                throw new Exception("");
 
            // The offsets are negated before being passed down, so an offsetX of 5 reaches each
            // renderer as -5.
            offsetX *= -1;
            offsetY *= -1;
 
            if (CanvasHelper.IsPenInvisible(this, pen))
                return;
 
            RenderContext context = CanvasHelper.CreatePenContext(this, pen);
            // A paint of Kind 0 ends the call before anything is emitted, as does an invisible
            // pen.
            if (context != null && context.Paint != null && context.Paint.Kind == 0)
                return;
 
            RenderPathSegments();
 
            // Either the page drawer or the header elements receive the lines, never both. An
            // empty header array draws nothing here.
            if (!isVisible)
            {
                Page.RenderTextLines(bounds, offsetX, offsetY, context, CurrentBounds);
            }
            else if (headerElements != null && headerElements.Length != 0)
            {
                for (int i = 0; i < headerElements.Length; i++)
                {
                    headerElements[i].Renderer.RenderTextLines(bounds, offsetX, offsetY, context, CurrentBounds);
                }
            }
 
            if (curveSegments != null)
            {
                for (int i = 0; i < curveSegments.Length; i++)
                {
                    curveSegments[i].Renderer.RenderTextLines(bounds, offsetX, offsetY, context, CurrentBounds);
                }
            }
 
            if (imageLayers != null)
            {
                for (int i = 0; i < imageLayers.Length; i++)
                {
                    imageLayers[i].Renderer.RenderTextLines(bounds, offsetX, offsetY, context, CurrentBounds);
                }
            }
        }
 
        public void DrawPoints(Pen pen, PointF[] points)
        {
            if (pen == null)
                throw new Exception("");
 
            if (points == null)
                throw new Exception("");
 
            // One start point plus one group of three is the minimum, so fewer than four points is
            // rejected.
            if (points.Length < 4)
                throw new Exception("");
 
            if (CanvasHelper.IsPenInvisible(this, pen))
                return;
 
            RenderContext context = CanvasHelper.CreatePenContext(this, pen);
            if (context != null && context.Paint != null && context.Paint.Kind == 0)
                return;
 
            // Points are consumed in groups of three after the start point. Seven points give
            // segments 0-3 and 3-6. With eight points, index 7 plus 3 exceeds 8, so the last point
            // is ignored.
            int count = 3;
            int index = 0;
            PointF start = points[index++];
            RenderPathSegments();
 
            while (index + count <= points.Length)
            {
                PointF control1 = points[index++];
                PointF control2 = points[index++];
                PointF end = points[index++];
 
                // Each segment goes to the same targets DrawElements uses: the page drawer or the
                // headers, then the curve and image arrays.
                if (!isVisible)
                {
                    Page.EmitQuad(start, control1, control2, end, context, CurrentBounds);
                }
                else if (headerElements != null && headerElements.Length != 0)
                {
                    for (int i = 0; i < headerElements.Length; ++i)
                        headerElements[i].Renderer.EmitQuad(start, control1, control2, end, context, CurrentBounds);
                }
 
                if (curveSegments != null)
                {
                    for (int i = 0; i < curveSegments.Length; ++i)
                        curveSegments[i].Renderer.EmitQuad(start, control1, control2, end, context, CurrentBounds);
                }
 
                if (imageLayers != null)
                {
                    for (int i = 0; i < imageLayers.Length; ++i)
                        imageLayers[i].Renderer.EmitQuad(start, control1, control2, end, context, CurrentBounds);
                }
 
                // The end of each segment becomes the start of the next one, so the segments join
                // into one continuous chain.
                start = end;
            }
        }
 
        public void DrawFilledPath(Pen pen, PointF[] points, float tension, FillMode fillMode)
        {
        }
    }
}
