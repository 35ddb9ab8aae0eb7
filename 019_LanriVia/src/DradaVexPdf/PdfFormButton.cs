using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a form button.
    /// <para>Buttons are usually created using PdfForm.AddButton method.</para> 
    /// </summary>
    public class PdfFormButton : PdfFormField
    {
        #region Fields

        // PDF form button
        internal LanriVia.NativeButton engineButton;

        #endregion


        #region Construction and destruction
        internal PdfFormButton(LanriVia.NativeButton pdfFormButtonImpl)
            : base(pdfFormButtonImpl)
        {
            this.engineButton = pdfFormButtonImpl;
        }

        internal static PdfFormButton FromNative(LanriVia.NativeButton pdfFormButtonImpl)
        {
            if (pdfFormButtonImpl == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("v+3noJ4-JSs4LdGxFQEKBy8I48qdiBI9Eh8kNcyAWh8kNWd+P3tHNQ0TNZx1EibsrriYPXhlMg==", 11));

            return new PdfFormButton(pdfFormButtonImpl);
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the text of the button
        /// </summary>
        public string Text
        {
            get
            {
                return engineButton.Title;
            }

            set
            {
                try
                {
                    engineButton.Title = value;
                }
                catch (Exception)
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
                }
            }
        }

        /// <summary>
        /// Gets the PdfFont that is used for field text and label display.
        /// <para>As the form field will keep a copy of the font object, setting font properties after the field is added has no effect. Any changes to the font made after the field is added should be applied using FontChanged method.</para>
        /// <para>To change the font that is used set a new font to this property.</para>
        /// </summary>
        public PdfFont Font
        {
            get
            {
                PdfFont font;

                try
                {
                    font = PdfFont.FromNative(engineButton.Content);
                }
                catch (Exception)
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                }

                return font;
            }

            set
            {
                try
                {
                    engineButton.Content = value.NativeFont;
                }
                catch (Exception)
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                }
            }
        }

        #endregion
    }
}
