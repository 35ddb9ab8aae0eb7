using System;
using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a bezier curve
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfBezierCurve : PdfDrawableObject
    {
        #region Private Fields

        private PointF p1;
        private PointF p2;
        private PointF p3;
        private PointF p4;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PdfBezierCurve()
        {
            p1 = PointF.Empty;
            p2 = PointF.Empty;
            p3 = PointF.Empty;
            p4 = PointF.Empty;
        }

        /// <summary>
        /// Creates this PdfBezierCurve with specified points
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">Second point</param>
        /// <param name="p3">Third point</param>
        /// <param name="p4">Fourth point</param>
        public PdfBezierCurve(PointF p1, PointF p2, PointF p3, PointF p4)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the first point of this PdfBezierCurve
        /// </summary>
        public PointF P1
        {
            get { return p1; }
            set { p1 = value; }
        }

        /// <summary>
        /// Gets or sets the second point of this PdfBezierCurve
        /// </summary>
        public PointF P2
        {
            get { return p2; }
            set { p2 = value; }
        }

        /// <summary>
        /// Gets or sets the third point of this PdfBezierCurve
        /// </summary>
        public PointF P3
        {
            get { return p3; }
            set { p3 = value; }
        }

        /// <summary>
        /// Gets or sets the fourth point of this PdfBezierCurve
        /// </summary>
        public PointF P4
        {
            get { return p4; }
            set { p4 = value; }
        }

        #endregion

        #region Internal methods

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            const int messageKey = 18;

            BezierDrawer engine = objectsContainer.Engine;
            RenderContext renderContext = renderer;

            Render(engine);
            renderContext.SetDrawFlags(DrawFlags.Curve);

            try
            {
                engine.DrawBezier(p1, p2, p3, p4, renderContext, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("鶯둰곸무ꌰ콰鿲ⳳ腵熷텹埻崽蹿둁韃ꃅ몇↉씋뵑ꢓ┕띗懙儛ꙝꦟ痡Б掣", messageKey), new object[0]));
            }

            int pageIndex = renderContext.GetPageIndex();

            // when drawn directly on a page the page index is taken from that page
            PdfPage containerPage = objectsContainer as PdfPage;
            if (containerPage != null)
                pageIndex = containerPage.Index;

            float left = Math.Min(Math.Min(Math.Min(p1.X, p2.X), p3.X), p4.X);
            float top = Math.Min(Math.Min(Math.Min(p1.Y, p2.Y), p3.Y), p4.Y);
            float right = Math.Max(Math.Max(Math.Max(p1.X, p2.X), p3.X), p4.X);
            float bottom = Math.Max(Math.Max(Math.Max(p1.Y, p2.Y), p3.Y), p4.Y);

            RectangleF bounds = new RectangleF(left, top, right - left, bottom - top);

            PdfPage page = null;
            if (objectsContainer is PdfPage && pageIndex >= 0)
                page = objectsContainer.ParentDocument.Pages[pageIndex];

            return new PdfLayoutInfo(pageIndex, page, bounds);
        }

        #endregion
    }
}
