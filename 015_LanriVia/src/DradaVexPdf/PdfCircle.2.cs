using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a circle shape that can be added to a canvas.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]    
    public class PdfCircle : PdfEllipse
    {
        #region Constructors
        /// <summary>
        /// Creates a new Circle object.
        /// </summary>
        public PdfCircle()
            :base()
        {            
        }

        /// <summary>
        /// Creates a new Circle object.
        /// </summary>
        /// <param name="center">The circle center</param>
        /// <param name="radius">The circle radius</param>
        public PdfCircle(System.Drawing.PointF center, float radius) 
            :base(center, radius, radius)
        {            
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the radius of the circle, in points.
        /// </summary>
        public float Radius
        {
            get { return XRadius; }
            set
            {
                XRadius = value;
                YRadius = value;
            }
        }        
        #endregion
    }
}
