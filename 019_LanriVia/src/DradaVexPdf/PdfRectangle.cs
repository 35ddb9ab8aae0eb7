using System;
using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Represents a drawable rectangle that can be drawn along with the HTML to a PDF document page
	/// </summary>
	public class PdfRectangle : PdfDrawableObject
	{

        float rectX;
        float rectY;
        float rectWidth;
        float rectHeight;

        /// <summary>
        /// Creates a new instance of DradaVexPdf.PdfRectangle class
        /// </summary>
		public PdfRectangle(): base()
		{
            rectX = 0f;
            rectY = 0f;
            rectWidth = 0f;
            rectHeight = 0f;
		}

        /// <summary>
        /// Creates a new instance of DradaVexPdf.PdfRectangle class
        /// </summary>
        /// <param name="rectangle">A SystemDrawing.RectangleF that originate the rectangle</param>
        public PdfRectangle(RectangleF rectangle) : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
        {
        }

        /// <summary>
        /// Creates a new instance of DradaVexPdf.PdfRectangle class
        /// </summary>
        /// <param name="x">The left of the rectangle in points</param>
        /// <param name="y">The top of the rectangle in points</param>
        /// <param name="width">The width of the rectangle in points</param>
        /// <param name="height">The height of the rectangle in points</param>
        public PdfRectangle(float x, float y, float width, float height)
        {
            rectX = x;
            rectY = y;
            rectWidth = width;
            rectHeight = height;
        }

        /// <summary>
        /// Gets or sets the left of the rectangle in points
        /// </summary>
        public float X
        {
            get
            {
                return rectX;
            }
            set
            {
                rectX = value;
            }
        }

        /// <summary>
        /// Gets or sets the top of the rectangle in points
        /// </summary>
        public float Y
        {
            get
            {
                return rectY;
            }
            set
            {
                rectY = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the rectangle in points
        /// </summary>
        public float Width
        {
            get
            {
                return rectWidth;
            }
            set
            {
                rectWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the rectangle in points
        /// </summary>
        public float Height
        {
            get
            {
                return rectHeight;
            }
            set
            {
                rectHeight = value;
            }
        }

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            int pageIndex;
            RectangleF foundPos;
            CanvasContent content = objectsContainer.nativeCanvas;
            RenderContext context = graphicsState;

            ApplyStyle(content);
            context.SetStroke(RenderMode.Layout);

            pageIndex = -1;
            foundPos = System.Drawing.RectangleF.Empty;
            try
            {
                content.DrawRectCoordsFull(rectX, rectY, rectWidth, rectHeight, context, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("\x8436\x8756\xa5f9\xb91c\x8030\x8344\x8b64\x842c\x8b7c\xac03", 4), new object[] { }));
            }
            pageIndex = context.GetCurrentPage();

            PdfPage container = (objectsContainer as PdfPage);
            if (container != null)
            {
                pageIndex = container.Index;
            }
            foundPos = new RectangleF(rectX, rectY, rectWidth, rectHeight);

            PdfPage page = (container != null && pageIndex >= 0) ? container.ParentDocument.Pages[pageIndex] : null;

            return new PdfLayoutInfo(pageIndex, page, foundPos);
        }
    }
}
