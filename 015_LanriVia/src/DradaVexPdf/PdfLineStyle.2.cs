using System.Drawing.Drawing2D;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a line style used for line drawing (line width, color, line cap style, line join style)
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfLineStyle
    {
        #region Members

        private float lineWidth = 1;
        private PdfLineCapStyle lineCapStyle = PdfLineCapStyle.Default;
        private PdfLineJoinStyle lineJoinStyle = PdfLineJoinStyle.Default;
        private PdfLineDashPattern lineDashPattern = PdfLineDashPattern.Default;

        #endregion


        #region Constructors

        /// <summary>
        /// Default PdfLineStyle constructor
        /// </summary>
        public PdfLineStyle()
        {
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the width of line
        /// </summary>
        public float LineWidth
        {
            get
            {
                return lineWidth;
            }

            set
            {
                lineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the style to be used at the ends of lines
        /// </summary>
        public PdfLineCapStyle LineCapStyle
        {
            get
            {
                return lineCapStyle;
            }

            set
            {
                lineCapStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the style to be used at the joins between lines and curves
        /// </summary>
        public PdfLineJoinStyle LineJoinStyle
        {
            get
            {
                return lineJoinStyle;
            }

            set
            {
                lineJoinStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the pattern to be used for lines (line dash, space pairs)
        /// </summary>
        public PdfLineDashPattern LineDashPattern
        {
            get
            {
                return lineDashPattern;
            }

            set
            {
                lineDashPattern = value;
            }
        }

        #endregion
    }
}
