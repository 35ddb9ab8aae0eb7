using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// PdfTextNote class
    /// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfTextNote
    {
        private LanriVia.IAnnotation _impl;
        private PdfDocument _pdfDoc;

        /// <summary>
        /// Private constructor. This object is created by PdfDocument, this is a container for the text note implementation received as parameter
        /// </summary>
        private PdfTextNote()
        {

        }

        /// <summary>
        /// Create a text note object publicly visible representing the given impementation
        /// </summary>
        /// <param name="doc">The parent PDF document component</param>
        /// <param name="impl">A text note implementation object</param>
        /// <returns>The PdfTextNote object</returns>
        internal static PdfTextNote Create(PdfDocument doc, LanriVia.IAnnotation impl)
        {
            if (impl == null)
                throw new DradaVexPdfException(HtmlToPdfConverterDef.ETextNoteImplMissing);

            PdfTextNote txtNote = new PdfTextNote();
            txtNote._pdfDoc = doc;
            txtNote._impl = impl;
            return txtNote;
        }

        /// <summary>
        /// Property IsOpen implementaion
        /// </summary>
        /// <overloads>
        /// <summary>
        /// Determines whether the text note is open when produced PDF document is opened.
        /// </summary>
        /// <param name="value">
        /// true to specify that the text note is open
        /// </param>
        /// </overloads>
        /// <returns>true - text note is open when produced PDF document is opened, false otherwise</returns>
        public bool IsOpen
        {
            get
            {
                try
                {
                    return _impl.IsOpen();
                }
                catch
                {
                    throw new DradaVexPdfException(HtmlToPdfConverterDef.ETextNoteImplMissing);
                }
                
            }

            set
            {
                try
                {
                    _impl.IsOpen(value);
                }
                catch
                {
                    throw new DradaVexPdfException(HtmlToPdfConverterDef.ETextNoteImplMissing);
                }
            }
        }

        /// <summary>
        /// Property IconType implementation
        /// </summary>
        /// <overloads>
        /// <summary>
        /// Select the icon type for the text note
        /// </summary>
        /// <param name="value">
        /// A PdfTextNoteIconType enum value specifying the icon type for the text note
        /// </param>
        /// </overloads>
        /// <returns>The icon type for the text note</returns>
        public PdfTextNoteIconType IconType
        {
            get
            {
                try
                {
                    return LanriVia.PdfEnumConverter.ToPublicNoteIconType(_impl.IconType());
                }
                catch
                {
                    throw new DradaVexPdfException(HtmlToPdfConverterDef.ETextNoteImplMissing);
                }
            }

            set
            {
                try
                {
                    _impl.IconType(LanriVia.PdfEnumConverter.ToInternalNoteIconType(value));
                }
                catch
                {
                    throw new DradaVexPdfException(HtmlToPdfConverterDef.ETextNoteImplMissing);
                }
            }
        }

    }
}
