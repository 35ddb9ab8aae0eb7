using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanriVia;
namespace DradaVexPdf
{

    /// <summary>
    /// Object that represents a HTML to PDF converter with custom place holders in HTML.
    /// The page number and total pages place holders are dynamically replaced in document rendering process.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfHtmlWithPlaceHolders : PdfHtml
    {
        private PdfDocument parentDocument = null;  // reference to HTML parent document set in LayoutObject

        private string htmlToConvert;  // string or URL

        /// <summary>
        /// Event that is raised before the HTML is laid out in a PDF page.
        /// An event handler for this event can be provided in order to modify parts of the PDF page
        /// based on the layouting information - for example to add customized content to the page.
        /// </summary>
        public event LayoutingInPdfPageDelegate LayoutingInPdfPageEvent;        

        /// <summary>
        /// Default constructor
        /// </summary>
        public PdfHtmlWithPlaceHolders()
        {
            ImageCutBlocked = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">Base URL used to resolve relative URLs which may be in HTML</param>
        public PdfHtmlWithPlaceHolders(string html, string baseUrl)
            : this(0, 0, -1, -1, html, baseUrl)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">Destination rectangle x coordinate</param>
        /// <param name="destY">Destination rectangle y coordinate</param>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">Base URL used to resolve relative URLs which may be in HTML</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY, string html, string baseUrl)
            : this(destX, destY, -1, -1, html, baseUrl)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">Destination rectangle x coordinate</param>
        /// <param name="destY">Destination rectangle y coordinate</param>
        /// <param name="destWidth">Destination rectangle width</param>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">Base URL used to resolve relative URLs which may be in HTML</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY, float destWidth, string html, string baseUrl)
            : this(destX, destY, destWidth, -1, html, baseUrl)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destX">Destination rectangle x coordinate</param>
        /// <param name="destY">Destination rectangle y coordinate</param>
        /// <param name="destWidth">Destination rectangle width</param>
        /// <param name="destHeight">Destination rectangle height</param>
        /// <param name="html">The HTML string</param>
        /// <param name="baseUrl">Base URL used to resolve relative URLs which may be in HTML</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
            : base(destX, destY, destWidth, destHeight, string.Empty, baseUrl)
        {
            ImageCutBlocked = true;
            this.htmlToConvert = html;
        }

        /// <summary>
        /// The HTML with place holders that is converted to PDF.
        /// </summary>
        public override string HtmlToConvert
        {
            get { return htmlToConvert; }
            set
            {
                htmlToConvert = value;
                base.HtmlToConvert = value;
            }
        }

        /// <summary>
        /// Called in PDF page layouting process. The object is registered in the repeating canvas and is laid out later in each page.
        /// </summary>
        /// <param name="objectsContainer">The canvas where the objects are rendered, which must be a repeating canvas</param>
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            conversionInfo = null;
            if (HtmlToConvert == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
            PdfRepeatCanvas currentRepeatCanvas = objectsContainer as PdfRepeatCanvas;
            if (currentRepeatCanvas == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));


            parentDocument = currentRepeatCanvas.ParentDocument;

            // add in current page objects
            currentRepeatCanvas.RepeatCanvasInfo.PageObjects.Add(this);

            PdfLayoutInfo layoutInfo = new PdfLayoutInfo(-1, null, RectangleF.Empty);
            return layoutInfo;
        }

        /// <summary>
        /// Layouts this instance.
        /// </summary>
        /// <param name="repeatCanvas">The repeat canvas.</param>
        /// <param name="clipRectangle">Clip rectangle</param>
        /// <param name="pageNumber">Current page number.</param>
        /// <param name="totalNumberOfPages">Total number of pages.</param>
        internal void LayoutInClipRegion(IElementKey repeatCanvas, RectangleF clipRectangle, int pageNumber, int totalNumberOfPages)
        {
            PdfPage currentPageLayout = PdfPage.AddPageToParentDocument(parentDocument, repeatCanvas);

            if (LayoutingInPdfPageEvent != null)
            {
                LayoutingInPdfPageParams layoutingEventParams = new LayoutingInPdfPageParams(pageNumber, totalNumberOfPages, currentPageLayout, this);

                LayoutingInPdfPageEvent(layoutingEventParams);
            }

            base.HtmlToConvert = htmlToConvert.Replace(RepeatingCanvasInPdfPageEventParams.ResolveString("", 13), pageNumber.ToString()).Replace(RepeatingCanvasInPdfPageEventParams.ResolveString("", 13), totalNumberOfPages.ToString());

            float initialDestX = DestX;
            float initialDestY = DestY;
            float initialDestWidth = DestWidth;
            float initialDestHeight = DestHeight;
            RectangleF initialClipRectangle = ClipRectangle;

            // translate
            DestX = initialDestX + clipRectangle.X;
            DestY = initialDestY + clipRectangle.Y;

            // the destination rectangle is intersected with the clip rectangle
            float intersectWidth = initialDestWidth > 0 ? initialDestWidth : clipRectangle.Width;
            float intersectHeight = initialDestHeight > 0 ? initialDestHeight : clipRectangle.Height;
            RectangleF intersectDestRect = new RectangleF(DestX, DestY, intersectWidth, intersectHeight);
            intersectDestRect.Intersect(clipRectangle);
            DestWidth = intersectDestRect.Width;
            DestHeight = intersectDestRect.Height;

            RectangleF currentClipRectangle = ClipRectangle;
            if (currentClipRectangle.Width > 0 && currentClipRectangle.Height > 0)
            {
                RectangleF translatedClipRectangle = new RectangleF(currentClipRectangle.X + clipRectangle.X, currentClipRectangle.Y + clipRectangle.Y,
                    currentClipRectangle.Width, currentClipRectangle.Height);
                translatedClipRectangle.Intersect(clipRectangle);
                ClipRectangle = translatedClipRectangle;
            }
            else
            {
                ClipRectangle = clipRectangle;
            }

            base.LayoutObject(currentPageLayout);

            // restore
            DestX = initialDestX;
            DestY = initialDestY;
            DestWidth = initialDestWidth;
            DestHeight = initialDestHeight;
            ClipRectangle = initialClipRectangle;
        }
    }
}
