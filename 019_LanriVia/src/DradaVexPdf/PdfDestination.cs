using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// The PdfDestination is used to specify its position in the PDF document.
    /// This can be used to specify targets for links, bookmarks and open action
    /// </summary>
    public class PdfDestination
    {
        private PdfPage _page;

        internal LanriVia.NativeDestination Native;


        /// <summary>
        /// Creates an uninitialized destination
        /// </summary>
        public PdfDestination()
        {
            _page = null;
            Native = null;
        }

        /// <summary>
        /// Creates a destination pointing to the specified page
        /// </summary>
        /// <param name="page">The destination page</param>
        public PdfDestination(PdfPage page)
        {
            _page = page;

			try
			{
				Native = page.ParentDocument.nativeDocument.WrapInBox(page.backend);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			}
        }

        /// <summary>
        /// Creates a destination pointing to the specified page, to the given point in page
        /// </summary>
        /// <param name="page">The destination page</param>
        /// <param name="point">The destination point</param>
        public PdfDestination(PdfPage page, PointF point)
        {
            _page = page;

			try
			{
				Native = page.ParentDocument.nativeDocument.CreateBoxAt(page.backend, point);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)));
			}
        }

        /// <summary>
        /// Creates a destination pointing to the specified page, to the given point in page,
        /// and with the specified view
        /// </summary>
        /// <param name="page">The destination page</param>
        /// <param name="point">The destination point</param>
        /// <param name="viewMode">The ViewMode</param>
        public PdfDestination(PdfPage page, PointF point, PdfDestinationViewMode viewMode)
        {
            _page = page;

			try
			{
				Native = page.ParentDocument.nativeDocument.CreatePositionedBox(LanriVia.PdfEnumConverter.ToInternalDestinationViewMode(viewMode), point, page.backend);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
			}
        }

        /// <summary>
        /// Gets or sets the destination point
        /// </summary>
        public PointF Point
        {
            get
            {
				return Native.GetLocation();
            }

            set
            {
				Native.SetLocation(value);
            }
        }

        /// <summary>
        /// Gets or sets the zoom percentage at destination.
        /// </summary>
        /// <remarks>
        /// For example the percentage value 100 means 100% percent 
        /// </remarks>
        public int Zoom
        {
            get
            {
				return (int)(Native.GetZoom() * 100f);
            }

            set
            {
				Native.SetZoom(value / 100f);
            }
        }

        /// <summary>
        /// Gets or sets the destination PdfPage.
        /// </summary>
        public PdfPage Page
        {
            get
            {
                return _page;
            }

            set
            {
                _page = value;
                if (Native != null)
                {
                    Native.SetCanvas(_page.backend);
                    return;
                }

                try
                {
                    Native = _page.ParentDocument.nativeDocument.WrapInBox(_page.backend);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
                }
            }
        }

        /// <summary>
        /// Gets or sets the destination view mode.
        /// </summary>
        public PdfDestinationViewMode ViewMode
        {
            get
            {
				return LanriVia.PdfEnumConverter.ToPublicDestinationViewMode(Native.GetDestinationType());
            }

            set
            {
				Native.SetDestinationType(LanriVia.PdfEnumConverter.ToInternalDestinationViewMode(value));
            }
        }


		/// <summary>
		/// Creates a PdfDestination from document and native destination
		/// </summary>
		/// <param name="document">The PdfDocument object</param>
		/// <param name="destination">The native destination object</param>
		/// <returns>The newly created PdfDestination</returns>
		internal static PdfDestination FromNative(PdfDocument document, LanriVia.NativeDestination destination)
		{
			PdfDestination pdfDest = new PdfDestination();
			pdfDest.Native = destination;
			pdfDest._page = PdfPage.Create(document, destination.GetCanvas());

			return pdfDest;
		}
    }
}
