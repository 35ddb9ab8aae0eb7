using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradaVexPdf
{
    /// <summary>
    /// A PDF graphic element that converts to vector elements(Ellipse Slice).
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfEllipseSlice : PdfDrawableObject
    {
        #region Private Members

        /// <summary>
        /// Ellipse rectangle
        /// </summary>
        RectangleF _ellipseRectangle;

        /// <summary>
        /// Start angle of the slice
        /// </summary>
        float _startAngle;

        /// <summary>
        /// Slice angle
        /// </summary>
        float _sliceAngle;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfEllipseSlice()
            : base()
        {
            _ellipseRectangle = RectangleF.Empty;
            _startAngle = 0;
            _sliceAngle = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ellipseRectangle">Ellipse rectangle</param>
        /// <param name="startAngle">Start angle of the slice</param>
        /// <param name="sliceAngle">Slice angle</param>
        public PdfEllipseSlice(RectangleF ellipseRectangle, float startAngle, float sliceAngle)
            : base()
        {
            _ellipseRectangle = ellipseRectangle;
            _startAngle = startAngle;
            _sliceAngle = sliceAngle;
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Start angle of the slice
        /// </summary>
        public float StartAngle
        {
            get { return _startAngle; }
            set { _startAngle = value; }
        }

        /// <summary>
        /// Slice angle
        /// </summary>
        public float SliceAngle
        {
            get { return _sliceAngle; }
            set { _sliceAngle = value; }
        }

        /// <summary>
        /// Set the ellipse rectangle
        /// </summary>
        /// <param name="x">X coordinate of the ellipse rectangle</param>
        /// <param name="y">Y coordinate of the ellipse rectangle</param>
        /// <param name="width">Ellipse rectangle width</param>
        /// <param name="height">Ellipse rectangle height</param>
        public void SetEllipseRectangle(float x, float y, float width, float height)
        {
            _ellipseRectangle = new RectangleF(x, y, width, height);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates the PDF layout object
        /// </summary>
        /// <param name="objectsContainer">Objects container that holds this layout element</param>
        /// <returns></returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            LanriVia.BezierDrawer engine = objectsContainer.Engine;
            LanriVia.RenderContext renderContext = renderer;
            Render(engine);
            renderContext.SetDrawFlags(LanriVia.DrawFlags.ClosedShape);

            try
            {
                engine.AddEllipseSlice(_ellipseRectangle, _startAngle, _sliceAngle, renderContext, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
            }

            int pageIndex = renderContext.GetLayoutPage();
            RectangleF internalLayoutRectangle = renderContext.GetLayoutRectangle();

            return new PdfLayoutInfo(pageIndex, (pageIndex >= 0 && objectsContainer is PdfPage) ? objectsContainer.ParentDocument.Pages[pageIndex] : null,
                internalLayoutRectangle);
        }

        #endregion
    }
}
