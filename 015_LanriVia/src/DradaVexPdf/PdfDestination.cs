using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// A structure that points to a view in a document
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfDestination
    {
        #region Private members

        /// <summary>
        /// PDF Page
        /// </summary>
        PdfPage _page;

        /// <summary>
        /// Internal destination object
        /// </summary>
        internal LanriVia.IViewport nativeDestination;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfDestination()
        {
            _page = null;
            nativeDestination = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page">PDF Page</param>
        public PdfDestination(PdfPage page)
        {
            _page = page;

            try
            {
                nativeDestination = page.ParentDocument.nativeDocument.NewFitDestination(page.Implementation);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page">PDF Page</param>
        /// <param name="point">Destination point</param>
        public PdfDestination(PdfPage page, PointF point)
        {
            _page = page;

            try
            {
                nativeDestination = page.ParentDocument.nativeDocument.NewFitHorizontalWidthDestination(page.Implementation,
                    point);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page">PDF Page</param>
        /// <param name="point">Destination point</param>
        /// <param name="viewMode">Destination view mode</param>
        public PdfDestination(PdfPage page, PointF point, PdfDestinationViewMode viewMode)
        {
            _page = page;

            try
            {
                nativeDestination = page.ParentDocument.nativeDocument.NewFitHorizontalWidthDestination(
                    LanriVia.PdfEnumConverter.ToInternalDestinationViewMode(viewMode), point, page.Implementation);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)));
            }
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Destination point
        /// </summary>
        public PointF Point
        {
            get { return nativeDestination.Origin(); }
            set { nativeDestination.Origin(value); }
        }

        /// <summary>
        /// Zoom value in percent
        /// </summary>
        public int Zoom
        {
            get { return (int)(nativeDestination.Zoom() * 100); }
            set { nativeDestination.Zoom(value / 100.0f); }
        }

        /// <summary>
        /// PDF page in the current document
        /// </summary>
        public PdfPage Page
        {
            get { return _page; }
            set
            {
                _page = value;

                if (nativeDestination != null)
                {
                    nativeDestination.Mode(_page.Implementation);
                }
                else
                {
                    try
                    {
                        nativeDestination = _page.ParentDocument.nativeDocument.NewFitDestination(_page.Implementation);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
                    }

                }
            }
        }

        /// <summary>
        /// Destination view mode
        /// </summary>
        public PdfDestinationViewMode ViewMode
        {
            get { return LanriVia.PdfEnumConverter.ToPublicDestinationViewMode(nativeDestination.Offset()); }
            set { nativeDestination.Offset(LanriVia.PdfEnumConverter.ToInternalDestinationViewMode(value)); }
        }

        /// <summary>
        /// Returns a PDF destination that is built on top an internal PDF destination
        /// </summary>
        /// <param name="internalDocument">Document that holds the internal destination</param>
        /// <param name="internalDestination">Internal destination</param>
        /// <returns></returns>
        internal static PdfDestination Create(PdfDocument internalDocument, LanriVia.IViewport internalDestination)
        {
            return new PdfDestination()
            {
                nativeDestination = internalDestination,
                _page = PdfPage.Create(internalDocument, internalDestination.Mode())
            };
        }
        #endregion
    }
}
