namespace DradaVexPdf
{
    /// <summary>
    /// Represents a circle path that can be drawn on a PDF page
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfCircle : PdfEllipse
    {
        /// <summary>
        /// Creates a new instance of PdfCircle class
        /// </summary>
        public PdfCircle()
        {
        }

        /// <summary>
        /// Creates a new instance of PdfCircle class
        /// </summary>
        /// <param name="center">The center of circle</param>
        /// <param name="radius">The radius of circle</param>
        public PdfCircle(System.Drawing.PointF center, float radius)
            : base(center, radius, radius)
        {
        }

        /// <summary>
        /// Gets or sets the radius of circle
        /// </summary>
        public float Radius
        {
            get
            {
                return base.XRadius;
            }
            set
            {
                base.XRadius = value;
                base.YRadius = value;
            }
        }
    }
}
