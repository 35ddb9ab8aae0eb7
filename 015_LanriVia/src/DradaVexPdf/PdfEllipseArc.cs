using System.Drawing;
using DradaVexPdf;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents an ellipse sector object that can be added which speccial methods to a canvas used as top level canvas (current page) or a descendent of it
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfEllipseArc : PdfDrawableObject
    {
        #region Members

        RectangleF ellipseRectangle;
        float startAngle;
        float arcAngle;

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        public PdfEllipseArc()
        {
            this.ellipseRectangle = RectangleF.Empty;
            this.startAngle = 0;
            this.arcAngle = 0;
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="ellipseRectangle">PDF ellipse bondig box rectangle</param>
        /// <param name="startAngle">PDF ellipse arc start angle </param>
        /// <param name="arcAngle">PDF ellipse arc angle extent</param>
        public PdfEllipseArc(RectangleF ellipseRectangle, float startAngle, float arcAngle)
        {
            this.ellipseRectangle = ellipseRectangle;
            this.startAngle = startAngle;
            this.arcAngle = arcAngle;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ellipse start angle
        /// </summary>
        public float StartAngle
        {
            get
            {
                return this.startAngle;
            }
            set
            {
                this.startAngle = value;
            }
        }

        /// <summary>
        /// Gets or sets the ellipse angle extent
        /// </summary>
        public float ArcAngle
        {
            get
            {
                return this.arcAngle;
            }
            set
            {
                this.arcAngle = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// May be used to set the PDF ellipse sector bounding box rectangle
        /// </summary>
        /// <param name="x">Final sector ellipse bounding box left coordinate</param>
        /// <param name="y">Final sector ellipse bounding box top coordinate</param>
        /// <param name="width">Final sector ellipse bounding box width</param>
        /// <param name="height">Final sector ellipse bounding box height</param>
        public void SetEllipseRectangle(float x, float y, float width, float height)
        {
            this.ellipseRectangle = new RectangleF(x, y, width, height);
        }

        #endregion

        #region Internal methods

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            BezierDrawer engine = objectsContainer.Engine;
            int messageId = 7;

            RenderContext context = renderer;
            Render(engine);
            context.ᤄ(DrawFlags.ᜁ);

            int pageIndex = -1;
            RectangleF bounds = RectangleF.Empty;
            try
            {
                engine.oo(this.ellipseRectangle, this.startAngle, this.arcAngle, context, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString(null, messageId)));
            }

            pageIndex = context.ᣑ();
            bounds = context.ᣓ();
            int layoutPageIndex = pageIndex;
            PdfPage page;
            if (objectsContainer is PdfPage && pageIndex >= 0)
            {
                page = objectsContainer.ParentDocument.Pages[pageIndex];
            }
            else
                page = null;

            return new PdfLayoutInfo(layoutPageIndex, page, bounds);
        }

        #endregion
    }
}
