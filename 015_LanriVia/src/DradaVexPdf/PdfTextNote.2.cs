using System;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a PDF text note (sticky note) annotation; for more details about the text note, 
    /// please refer to the Adobe "PDF Reference 1.7" document, section 8.4.5
    /// </summary>
#if !SILVERLIGHT
    [ClassInterface(ClassInterfaceType.AutoDual)]
#endif
    public class PdfTextNote
    {
        /// <summary>
        /// Constructor is private
        /// </summary>
        private PdfTextNote()
        {
        }

        /// <summary>
        /// Gets an instance of this class
        /// </summary>
        /// <param name="pdfDocument">The parent PDF document</param>
        /// <param name="textNoteImplObject">The implementation PdfTextNote object</param>
        /// <returns>The created PdfTextNote object</returns>
        internal static PdfTextNote Create(PdfDocument pdfDocument, LanriVia.NativeTextNote textNoteImplObject)
        {
            if (textNoteImplObject == null)
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("櫧崪晜揼安ъ焍潏汍橏橑洓匕挏挑敵帹医夿尃暅攇搉晋挋攍戏暑攕昗",8), new object[0]));

            return new PdfTextNote(){textNoteImpl = textNoteImplObject, pdfDocument = pdfDocument};
        }

        /// <summary>
        /// Gets or sets a value that indicates if the text note annotation is open when the PDF is opened
        /// </summary>
        public bool IsOpen
        {
            get 
            {
                try
                {
                    return textNoteImpl.ᥛ();
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("挲朒昸昱挲朒昸晫介好挚攗匓匒敧攗挲朒昸暅望",19), new object[0]));
                }
            }
            set
            {
                try
                {
                    textNoteImpl.ᥜ(value);
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("扳敝敋昝晋旔吐晖",0), new object[0]));
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the text note icon
        /// </summary>
        public PdfTextNoteIconType IconType 
        {
            get 
            {
                try
                {
                    return LanriVia.PdfEnumMapper.FromTextNoteIconCode(textNoteImpl.ᥝ());
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("挮旀昳晈旮攲攀旀挮旀昳晈旮攲攀",11), new object[0]));
                }
            }
            set
            {
                try
                {
                    textNoteImpl.ᥞ(LanriVia.PdfEnumMapper.ToTextNoteIconCode(value));
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("扊晐匘椘敺晒晖匘扊晐匘椘敺晒晖",8), new object[0]));
                }
            }
        }

        /// <summary>
        /// The implementation PdfTextNote annotation
        /// </summary>
        private LanriVia.NativeTextNote textNoteImpl;        
        /// <summary>
        /// The parent PDF document
        /// </summary>
        private PdfDocument pdfDocument;
    }
}
