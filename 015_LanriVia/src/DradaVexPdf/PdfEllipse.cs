namespace DradaVexPdf
{
    /// <summary>
    /// Represents an ellipse path that can be drawn on a PDF page
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfEllipse : PdfDrawableObject
    {
        // private fields
        float _nX;
        float _nY;
        float _nXRadius;
        float _nYRadius;

        /// <summary>
        /// Creates a new instance of PdfEllipse class
        /// </summary>
        public PdfEllipse()
        {
            _nX = 0;
            _nY = 0;
            _nXRadius = 0;
            _nYRadius = 0;
        }

        /// <summary>
        /// Creates a new instance of PdfEllipse class
        /// </summary>
        /// <param name="center">The center of ellipse</param>
        /// <param name="radiusX">The X radius</param>
        /// <param name="radiusY">The Y radius</param>
        public PdfEllipse(System.Drawing.PointF center, float radiusX, float radiusY)
        {
            _nX = center.X;
            _nY = center.Y;
            _nXRadius = radiusX;
            _nYRadius = radiusY;
        }

        //************************************************
        // public properties

        /// <summary>
        /// Gets or sets the X of ellipse center
        /// </summary>
        public float X
        {
            get { return _nX; }
            set { _nX = value; }
        }

        /// <summary>
        /// Gets or sets the Y of ellipse center
        /// </summary>
        public float Y
        {
            get { return _nY; }
            set { _nY = value; }
        }

        /// <summary>
        /// Gets or sets the X radius of ellipse
        /// </summary>
        public float XRadius
        {
            get { return _nXRadius; }
            set { _nXRadius = value; }
        }

        /// <summary>
        /// Gets or sets the Y radius of ellipse
        /// </summary>
        public float YRadius
        {
            get { return _nYRadius; }
            set { _nYRadius = value; }
        }

        // Internal methods (override the base class methods)
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            LanriVia.RenderContext ctxt;
            LanriVia.BezierDrawer graph = objectsContainer.Engine;
            ctxt = renderer;
            Render(graph);
            ctxt.ᤄ(LanriVia.DrawFlags.ᜁ);

            float fMinSize = System.Math.Min(_nXRadius, _nYRadius);

            float fLeftSize = _nXRadius - fMinSize;
            float fRightSize = _nYRadius - fMinSize;

            int iOverlapsPageIndex = -1;
            System.Drawing.RectangleF regionOverlaps = System.Drawing.RectangleF.Empty;

            // lay out the ellipse
            int errorId = 11;
            try
            {
                graph.ᡂ(this._nX, this._nY, fMinSize, fLeftSize,
                    fRightSize, ctxt, this.ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜀᜂ", errorId)));
            }

            // get the ellipse area overlaps info
            iOverlapsPageIndex = ctxt.ᣑ();
            regionOverlaps = ctxt.ᣓ();

            // create layoutInfo object
            int iPageIndex = iOverlapsPageIndex;
            PdfPage layoutOnPage;
            if (objectsContainer is PdfPage)
                layoutOnPage = (iOverlapsPageIndex >= 0) ? objectsContainer.ParentDocument.Pages[iOverlapsPageIndex] : null;
            else
                layoutOnPage = null;
            PdfLayoutInfo layoutInfo = new PdfLayoutInfo(iPageIndex, layoutOnPage, regionOverlaps);

            return layoutInfo;
        }
    }
}
