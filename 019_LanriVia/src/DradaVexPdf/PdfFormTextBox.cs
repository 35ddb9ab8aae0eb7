namespace DradaVexPdf
{
    #region PdfFormTextBox

    /// <summary>
    /// The PdfFormTextBox class defines an interactive form textbox field that can display text.
    /// </summary>
    public class PdfFormTextBox : PdfFormField
    {
        internal LanriVia.NativeTextBox nativeTextBox;

        // internal constructor
        internal PdfFormTextBox(LanriVia.NativeTextBox textBoxImpl)
            : base(textBoxImpl)
        {
            this.nativeTextBox = textBoxImpl;
        }

        internal static PdfFormTextBox Wrap(LanriVia.NativeTextBox textBoxImpl)
        {
            if (textBoxImpl == null)
            {
                throw new DradaVexPdfException("Invalid object.");
            }

            return new PdfFormTextBox(textBoxImpl);
        }

        /// <summary>
        /// Gets or sets the Text displayed inside the form textbox field
        /// </summary>
        public string Text
        {
            get
            {
                return nativeTextBox.GetText();
            }
            set
            {
                try
                {
                    nativeTextBox.SetText(value);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value.");
                }
                
            }
        }

        /// <summary>
        /// Gets or sets the font used to draw the text
        /// </summary>
        public PdfFont Font
        {
            get
            {
                try
                {
                    return PdfFont.FromNative(nativeTextBox.GetFont());
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value.");
                }
            }
            set
            {
                try
                {
                    nativeTextBox.SetFont(value.NativeFont);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value.");
                }
                
            }
        }

        /// <summary>
        /// Gets or sets the value indicating if the textbox is used for multiple lines of text
        /// </summary>
        public bool IsMultiLine
        {
            get
            {
                return nativeTextBox.GetMultiLine();
            }
            set
            {
                try
                {
                    nativeTextBox.SetMultiLine(value);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value.");
                }
                
            }
        }

        /// <summary>
        /// Gets or sets the value indicating if the text must be treated as a password.
        /// When the textbox is set as a password field, when the user enters the text it is not displayed to the screen.
        /// </summary>
        public bool IsPassword
        {
            get
            {
                return nativeTextBox.GetPassword();
            }
            set
            {
                try
                {
                    nativeTextBox.SetPassword(value);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value.");
                }
                
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the maximum number of characters to be entered by the user
        /// </summary>
        public int MaxLength
        {
            get
            {
                return nativeTextBox.GetMaxLength();
            }
            set
            {
                try
                {
                    nativeTextBox.SetMaxLength(value);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid object value."); 
                }
                
            }
        }
    }

    #endregion
}
