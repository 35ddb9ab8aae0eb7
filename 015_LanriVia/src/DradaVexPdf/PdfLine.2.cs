using System;
using System.Drawing;
using DradaVexPdf;
using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents an object in Pdf document that draws a line 
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfLine : PdfDrawableObject
    {
        #region Members

        // the points that specify the line
        private PointF point1 = PointF.Empty;
        private PointF point2 = PointF.Empty;

        #endregion


        #region Constructors

        /// <summary>
        /// Default PdfLine constructor
        /// </summary>
        public PdfLine()
        {
            point1 = PointF.Empty;
            point2 = PointF.Empty;
        }

        /// <summary>
        /// PdfLine constructor
        /// </summary>
        /// <param name="pt1">The first point of the line</param>
        /// <param name="pt2">The second point of the line</param>
        public PdfLine(PointF pt1, PointF pt2)
        {
            // set the points
            point1 = pt1;
            point2 = pt2;
        }

        #endregion


        #region Object properties

        /// <summary>
        /// Gets or sets the start point of the line
        /// </summary>
        public PointF P1
        {
            get
            {
                return point1;
            }

            set
            {
                point1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second line point
        /// </summary>
        public PointF P2
        {
            get
            {
                return point2;
            }

            set
            {
                point2 = value;
            }
        }

        #endregion


        #region Protected methods

        // protected method from PdfDrawableObject implementation
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            int id = 15;
            int page = -1;
            RectangleF objectRect = RectangleF.Empty;
            PdfPage container = null;

            ICanvasLayout layout = objectsContainer.ᜁ;
            IRenderContext graphics = Graphics;

            ApplyGraphicsState(layout);

            graphics.ᤄ(DrawingOptions.Default2);

            try
            {
                // draw the line in the container
                layout.ᠳ(point1.X, point1.Y, point2.X, point2.Y, graphics, ClipRectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", id)));
            }

            page = graphics.ᣑ();

            objectRect = graphics.ᣓ();

            container = objectsContainer as PdfPage;

            if (container != null)
                page = container.Index;

            // the bounding rectangle of the line
            float left = Math.Min(point1.X, point2.X);
            float top = Math.Min(point1.Y, point2.Y);
            float right = Math.Max(point1.X, point2.X);
            float bottom = Math.Max(point1.Y, point2.Y);
            objectRect = new RectangleF(left, top, right - left, bottom - top);

            // return layout information
            return new PdfLayoutInfo(page,
                ((objectsContainer is PdfPage && page >= 0) ? objectsContainer.ParentDocument.Pages[page] : null), objectRect);
        }

        #endregion
    }
}
