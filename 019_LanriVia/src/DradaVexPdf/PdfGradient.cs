namespace DradaVexPdf
{
    #region PdfGradient


    /// <summary>
    /// The PdfGradient class describes a gradient defined by a start color, an end color and a gradient direction.
    /// </summary>
    public class PdfGradient
    {
        internal LanriVia.IGradientStyle nativeGradient = null;

        /// <summary>
        /// Constructs a PdfGradient instance from the specified start color, end color and direction
        /// </summary>
        /// <param name="direction">Gradient Direction</param>
        /// <param name="start">Gradient Start color</param>
        /// <param name="end">Gradient End color</param>
        public PdfGradient(PdfGradientDirection direction, PdfColor start, PdfColor end)
        {
            nativeGradient = LanriVia.ElementWalker.CreateGradient((System.Drawing.Color)start, (System.Drawing.Color)end, LanriVia.PdfEnumConverter2.GradientDirectionToMode(direction));
        }

        /// <summary>
        /// Gradient Start Color. 
        /// </summary>
        public PdfColor StartColor
        {
            get
            {
                return (PdfColor)nativeGradient.GetPrimaryColor();
            }
            set
            {
                nativeGradient.SetPrimaryColor((System.Drawing.Color)value);
            }
        }

        /// <summary>
        /// Gradient End Color
        /// </summary>
        public PdfColor EndColor
        {
            get
            {
                return (PdfColor)nativeGradient.GetSecondaryColor();
            }
            set
            {
                nativeGradient.SetSecondaryColor((System.Drawing.Color)value);
            }
        }

        /// <summary>
        /// Gradient Direction. 
        /// </summary>
        public PdfGradientDirection Direction
        {
            get
            {
                return LanriVia.PdfEnumConverter2.GradientModeToDirection(nativeGradient.GetGradientMode());
            }
            set
            {
                nativeGradient.SetGradientMode(LanriVia.PdfEnumConverter2.GradientDirectionToMode(value));
            }
        }
    }

    #endregion
}
