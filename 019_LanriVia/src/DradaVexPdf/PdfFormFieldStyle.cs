using LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// This class specifies the style of a form field.
    /// </summary>
    public class PdfFormFieldStyle
    {
        #region Private members

        // reference to the inner PdfFormFieldStyle object
        internal ElementStyle styleImpl;

        #endregion


        #region Constructor

        private PdfFormFieldStyle()
        { }

        internal static PdfFormFieldStyle Wrap(ElementStyle pdfFormFieldStyle)
        {
            if (pdfFormFieldStyle == null)
                throw new DradaVexPdfException("Internal form field style cannot be null.");

            PdfFormFieldStyle formFieldStyle = new PdfFormFieldStyle();
            formFieldStyle.styleImpl = pdfFormFieldStyle;
            return formFieldStyle;
        }

        #endregion


        #region Public methods and properties

        /// <summary>
        /// Gets the type of border for the field, \see PdfBorderStyle
        /// </summary>
        public PdfBorderStyle BorderStyle
        {
            get { return PdfEnumConverter.ToPublicBorderStyle(styleImpl.GetFont()); }
            set { styleImpl.SetFont(PdfEnumConverter.ToInternalBorderStyle(value)); }
        }

        /// <summary>
        /// Gets the background color for the field.
        /// </summary>
        public PdfColor BackColor
        {
            get { return new PdfColor(styleImpl.GetFillBrush()); }
            set { styleImpl.SetFillBrush(value.Native); }
        }

        /// <summary>
        /// Gets the foreground (text) color for the field.
        /// </summary>
        public PdfColor ForeColor
        {
            get { return new PdfColor(styleImpl.GetStrokeBrush()); }
            set { styleImpl.SetStrokeBrush(value.Native); }
        }

        /// <summary>
        /// Gts or sets the color fo the border for the field
        /// </summary>
        public PdfColor BorderColor
        {
            get { return new PdfColor(styleImpl.GetShadowBrush()); }
            set { styleImpl.SetShadowBrush(value.Native); }
        }

        #endregion
    }
}
