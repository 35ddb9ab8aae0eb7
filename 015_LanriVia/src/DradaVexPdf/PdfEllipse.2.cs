using System;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{    
    /// <summary>
    /// Represents an ellipse shape that can be added to a canvas.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]    
    public class PdfEllipse : PdfDrawableObject
    {
        #region Fields
        float centerX;
        float centerY;
        float radiusX;
        float radiusY;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new Ellipse object.
        /// </summary>
        public PdfEllipse()
        {
            centerX = 0;
            centerY = 0;
            radiusX = 0;
            radiusY = 0;
        }        

        /// <summary>
        /// Creates a new Ellipse object.
        /// </summary>
        /// <param name="center">The ellipse center</param>
        /// <param name="radiusX">The ellipse x-axis radius</param>
        /// <param name="radiusY">The ellipse y-axis radius</param>
        public PdfEllipse(System.Drawing.PointF center, float radiusX, float radiusY)
        {            
            this.centerX = center.X;
            this.centerY = center.Y;
            this.radiusX = radiusX;
            this.radiusY = radiusY;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the X coordinate of the center of the ellipse, in points.
        /// </summary>
        public float X
        {
            get { return centerX; }
            set { centerX = value; }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the center of the ellipse, in points.
        /// </summary>
        public float Y
        {
            get { return centerY; }
            set { centerY = value; }
        }

        /// <summary>
        /// Gets or sets the x-axis radius of the ellipse, in points.
        /// </summary>
        public float XRadius
        {
            get { return radiusX; }
            set { radiusX = value; }
        }

        /// <summary>
        /// Gets or sets the y-axis radius of the ellipse, in points.
        /// </summary>
        public float YRadius
        {
            get { return radiusY; }
            set { radiusY = value; }
        }        
        #endregion

        #region Internal methods
        /// <summary>
        /// Gets the layout info for an ellipse object that will be added on a page, starting with its start position.
        /// </summary>
        /// <param name="objectsContainer">The canvas or header/footer container</param>        
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {           
            // get content
            LanriVia.ICanvasLayout contentByte = objectsContainer.ᜁ;
            LanriVia.IRenderContext template = Graphics;
            ApplyGraphicsState(contentByte);
            template.ᤄ(LanriVia.DrawingOptions.Default2);

            float inscribedDiameter = System.Math.Min(radiusX, radiusY);            
            float leftOffset = radiusX - inscribedDiameter;
            float bottomOffset = radiusY - inscribedDiameter;
            
            // layout object
            int nextPageIndex = -1;
            System.Drawing.RectangleF layoutRectangle = System.Drawing.RectangleF.Empty;
            try
            {
                contentByte.ᡂ(centerX, centerY, inscribedDiameter, leftOffset, bottomOffset, template, ClipRectangle);                
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17)));
            }

            nextPageIndex = template.ᣑ();
            layoutRectangle = template.ᣓ();

            // create the layout info
            int ellipseNextPageIndex = nextPageIndex;
            PdfPage ellipseNextPage;
            if (objectsContainer is PdfPage && nextPageIndex >= 0)
                ellipseNextPage = objectsContainer.ParentDocument.Pages[nextPageIndex];
            else
                ellipseNextPage = null;
            System.Drawing.RectangleF ellipseLayoutRectangle = layoutRectangle;
            PdfLayoutInfo layoutInfo = new PdfLayoutInfo(ellipseNextPageIndex, ellipseNextPage, ellipseLayoutRectangle);           
            return (layoutInfo);
        }
        #endregion
    }
}
