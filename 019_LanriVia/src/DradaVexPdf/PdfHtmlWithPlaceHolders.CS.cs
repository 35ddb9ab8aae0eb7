using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary> 
    /// Inherits PdfHtml class and allows replacing place holder strings in
    /// the html given to convert to PDF
    /// It can be used as a background or watermark when used with PdfRepeatCanvas in an PdfDocument
    /// </summary>
    public class PdfHtmlWithPlaceHolders : PdfHtml
    {

        private PdfDocument parentDocument; 
        private string htmlWithPlaceHolders = null;
        private LayoutingInPdfPageDelegate layoutingInPdfPage;

        public event LayoutingInPdfPageDelegate LayoutingInPdfPageEvent
        {
            add
            {
                LayoutingInPdfPageDelegate previous = null;
                LayoutingInPdfPageDelegate combined;
                do
                {
                    previous = layoutingInPdfPage;
                    combined = (LayoutingInPdfPageDelegate)Delegate.Combine(previous, value);
                } while (System.Threading.Interlocked.CompareExchange<LayoutingInPdfPageDelegate>(ref layoutingInPdfPage, combined, previous) != previous);
            }
            remove
            {
                LayoutingInPdfPageDelegate previous = null;
                LayoutingInPdfPageDelegate combined;
                do
                {
                    previous = layoutingInPdfPage;
                    combined = (LayoutingInPdfPageDelegate)Delegate.Remove(previous, value);
                } while (System.Threading.Interlocked.CompareExchange<LayoutingInPdfPageDelegate>(ref layoutingInPdfPage, combined, previous) != previous);
            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfHtmlWithPlaceHolders class
        /// </summary>
        public PdfHtmlWithPlaceHolders()
        {
            keepPdfPages = true;
        }

        /// <summary>
        /// Initializes a new instance of the PdfHtmlWithPlaceHolders class containing an Html string
        /// </summary>
        /// <param name="html">Html string to be converted to PDF</param>
        /// <param name="baseUrl">Base URL used for resolving relative URLs in html</param>
        public PdfHtmlWithPlaceHolders(string html, string baseUrl)
            : this(0f, 0f, -1f, -1f, html, baseUrl)
        {
        }

        /// <summary> 
        /// Initializes a new instance of the PdfHtmlWithPlaceHolders class
        /// </summary> 
        /// <param name="destX">x coordinate in PDF points of the top-left corner of the destination rectangle
        /// where the HTML viewport will be drawn</param>
        /// <param name="destY">y coordinate in PDF points of the top-left corner of the destination rectangle 
        /// where the HTML viewport will be drawn</param> 
        /// <param name="html">HTML string to be converted to PDF</param> 
        /// <param name="baseUrl">base url for loading relative images and links</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY,
            string html, string baseUrl)
            : this(destX, destY, -1f, -1f, html, baseUrl)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfHtmlWithPlaceHolders class
        /// </summary>
        /// <param name="destX">x coordinate in PDF points of the top-left corner of the destination rectangle
        /// where the HTML viewport will be drawn</param>
        /// <param name="destY">y coordinate in PDF points of the top-left corner of the destination rectangle 
        /// where the HTML viewport will be drawn</param> 
        /// <param name="destWidth">Width in PDF points of the destination rectangle 
        /// where the HTML viewport will be drawn; a value less than 1 means all available destination width</param>
        /// <param name="html">HTML string to convert to PDF</param>
        /// <param name="baseUrl">base url for loading relative images and links</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY, float destWidth,
            string html, string baseUrl)
            : this(destX, destY, destWidth, -1f, html, baseUrl)
        {
        }


        /// <summary> 
        /// Initializes a new instance of the PdfHtmlWithPlaceHolders class
        /// </summary> 
        /// <param name="destX">x coordinate in PDF points of the top-left corner of the destination rectangle
        /// where the HTML viewport will be drawn</param>
        /// <param name="destY">y coordinate in PDF points of the top-left corner of the destination rectangle 
        /// where the HTML viewport will be drawn</param> 
        /// <param name="destWidth">Width in PDF points of the destination rectangle 
        /// where the HTML viewport will be drawn; a value less than 1 means all available destination width</param>
        /// <param name="destHeight">Height in PDF points of the destination rectangle 
        /// where the HTML viewport will be drawn 
        /// If it is smaller than the HTML height the result PDF will display the HTML 
        /// content fragmented on one or more pages; 
        /// If a value less than 1 is given as destHeight the destination height will be 
        /// considered to be from destY to page maximum height  
        /// </param> 
        /// <param name="html">HTML string to be converted to PDF</param> 
        /// <param name="baseUrl">base url for loading relative images and links</param>
        public PdfHtmlWithPlaceHolders(float destX, float destY, float destWidth, float destHeight,
            string html, string baseUrl)
            : base(destX, destY, destWidth, destHeight, string.Empty, baseUrl)
        {
            keepPdfPages = true;
            htmlWithPlaceHolders = html;
        }

        /// <summary>
        /// Gets or sets the HTML string with placeholders to be converted;
        /// the placeholders are replaced in each page where the HTML is laid out
        /// </summary>
        public override string HtmlToConvert
        {
            get { return htmlWithPlaceHolders; }
            set
            {
                htmlWithPlaceHolders = value;
                base.HtmlToConvert = value;
            }
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            conversionInfoValue = null;
            if (HtmlToConvert == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("––—", 7));

            PdfRepeatCanvas repeatCanvas = objectsContainer as PdfRepeatCanvas;
            if (repeatCanvas == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("––—", 7));

            parentDocument = repeatCanvas.ParentDocument;
            repeatCanvas.canvasCore.htmlElements.Add(this);
            return new PdfLayoutInfo(-1, null, RectangleF.Empty);
        }

        internal void LayoutWithPlaceHolders(LanriVia.CanvasContext canvasContext, RectangleF pageRectangle, int pageNumber, int pageCount)
        {
            PdfPage page = PdfPage.Create(parentDocument, canvasContext);

            if (layoutingInPdfPage != null)
            {
                LayoutingInPdfPageParams eventParams = new LayoutingInPdfPageParams(pageNumber, pageCount, page, this);
                layoutingInPdfPage(eventParams);
            }

            base.HtmlToConvert =
                htmlWithPlaceHolders.Replace(
                    RepeatingCanvasInPdfPageEventParams.DecodeString("–………––", 19), pageNumber.ToString()).Replace(RepeatingCanvasInPdfPageEventParams.DecodeString("–………––", 19), pageCount.ToString());

            float x = DestX;
            float y = DestY;
            float width = DestWidth;
            float height = DestHeight;
            RectangleF clip = ClipRectangle;

            DestX = x + pageRectangle.X;
            DestY = y + pageRectangle.Y;

            RectangleF destRectangle = new RectangleF(DestX, DestY,
                width > 0 ? width : pageRectangle.Width,
                height > 0 ? height : pageRectangle.Height);
            destRectangle.Intersect(pageRectangle);
            DestWidth = destRectangle.Width;
            DestHeight = destRectangle.Height;

            if (ClipRectangle.Width > 0 && ClipRectangle.Height > 0)
            {
                ClipRectangle = new RectangleF(ClipRectangle.X + pageRectangle.X, ClipRectangle.Y + pageRectangle.Y, ClipRectangle.Width, ClipRectangle.Height);
                ClipRectangle.Intersect(pageRectangle);
            }
            else
            {
                ClipRectangle = pageRectangle;
            }

            base.LayoutObject(page);

            DestX = x;
            DestY = y;
            DestWidth = width;
            DestHeight = height;
            ClipRectangle = clip;
        }

    }
}
