using System;
using DradaVexPdf;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Control the properties of the generated document
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocumentProperties
	{
		#region Members

		private PdfDocument pdfDocument;

		#endregion

		#region Constructor

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="pdfDocument">The PDF document that will be generated</param>
		internal PdfDocumentProperties(PdfDocument pdfDocument)
		{
			if (pdfDocument == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString(null, 12));
			
			this.pdfDocument = pdfDocument;
		}

		#endregion

		#region Properties

        /// <summary>
        /// The name of the person who create the document 
        /// </summary>
        public string Author
        {
            get
            {
                return pdfDocument.nativeDocument.mp().na();
            }
            set
            {
                pdfDocument.nativeDocument.mp().nb(value);
            }
        }
        
        /// <summary>
        /// The date and time the document was created 
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                return pdfDocument.nativeDocument.mp().ni();
            }
            set
            {
                pdfDocument.nativeDocument.mp().nj(value);
            }
        }

        /// <summary>
        ///  Keywords associated with the document
        /// </summary>
        public string Keywords
        {
            get
            {
                return pdfDocument.nativeDocument.mp().ne();
            }
            set
            {
                pdfDocument.nativeDocument.mp().nf(value);
            }
        }

        /// <summary>
        /// The subject of the documet 
        /// </summary>
        public string Subject
        {
            get
            {
                return pdfDocument.nativeDocument.mp().nc();
            }
            set
            {
                pdfDocument.nativeDocument.mp().nd(value);
            }
        }

        /// <summary>
        /// The product that converted the document to PDF 
        /// </summary>
        public string Producer
        {
            get
            {
                return pdfDocument.nativeDocument.mp().ng();
            }
        }

        /// <summary>
        /// The title of the document 
        /// </summary>
        public string Title
        {
            get
            {
                return pdfDocument.nativeDocument.mp().my();
            }
            set
            {
                pdfDocument.nativeDocument.mp().mz(value);
            }
        }

		#endregion
		
	}


    /// <summary>
    /// Can be used to specify a PDF viewer behaviour
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfDocumentViewer
    {
        #region Members

        private PdfDocument pdfDocument;

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="pdfDocument">The PDF document that will be generated</param>
        internal PdfDocumentViewer(PdfDocument pdfDocument)
        {
            if (pdfDocument == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString(null, 1));

            this.pdfDocument = pdfDocument;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A flag specifying whether to hide the viewer application's tool bars when the document is active 
        /// </summary>
        public bool HideToolbar
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().xr();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().xs(value);
            }
        }

        /// <summary>
        /// A flag specifying whether to hide the viewer application's menu bar when the document is active
        /// </summary>
        public bool HideMenuBar
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().ᦁ();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦂ(value);
            }
        }

        /// <summary>
        /// A flag specifying whether to hide user interface elements in the document's window (such as scroll bars and navigation controls), leaving only the document's contents displayed.
        /// </summary>
        public bool HideWindowUI
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().ᦃ();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦄ(value);
            }
        }

        /// <summary>
        /// A flag specifying whether to resize the document's window to fit the size of the first page when the document is opened.
        /// </summary>
        public bool FitWindow
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().ᦅ();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦆ(value);
            }
        }

        /// <summary>
        /// A flag specifying whether to position the document's window in the center of the screen when the document is opened.
        /// </summary>
        public bool CenterWindow
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().ᦇ();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦈ(value);
            }
        }

        /// <summary>
        /// A flag specifying whether the window's title bar should display the document title if it is stored in the document information dictionary.
        /// False specifies that the title bar should instead display the name of the PDF file containing the document
        /// </summary>
        public bool DisplayDocTitle
        {
            get
            {
                return pdfDocument.nativeDocument.ᜬ().ᦉ();
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦊ(value);
            }
        }

        /// <summary>
        /// The document's page mode, specifying how to display the document on exiting full-screen mode
        /// </summary>
        public PdfFullScreenExitMode ExitFullScreenPageMode
        {
            get
            {
                return PdfEnumConverter.ToPublicFullScreenExitMode(pdfDocument.nativeDocument.ᜬ().ᦋ());
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦌ(PdfEnumConverter.ToInternalFullScreenExitMode(value));
            }
        }

        /// <summary>
        /// A name object specifying the predominant reading order for text.
        /// </summary>
        public PdfReadingOrder Direction
        {
            get
            {
                return PdfEnumConverter.ToPublicReadingOrder(pdfDocument.nativeDocument.ᜬ().ᦍ());
            }
            set
            {

                pdfDocument.nativeDocument.ᜬ().ᦎ(PdfEnumConverter.ToInternalReadingOrder(value));
            }
        }

        /// <summary>
        /// A name object specifying how the document should be displayed when opened.
        /// </summary>
        public PdfPageMode PageMode
        {
            get
            {
                return PdfEnumConverter.ToPublicPageMode(pdfDocument.nativeDocument.ᜬ().ᦏ());
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦐ(PdfEnumConverter.ToInternalPageMode(value));
            }
        }

        /// <summary>
        /// A name object specifying the page layout to be used when the document is opened.
        /// </summary>
        public PdfPageLayout PageLayout
        {
            get
            {
                return PdfEnumConverter.ToPublicPageLayout(pdfDocument.nativeDocument.ᜬ().ᦑ());
            }
            set
            {
                pdfDocument.nativeDocument.ᜬ().ᦒ(PdfEnumConverter.ToInternalPageLayout(value));
            }
        }

        #endregion
    }
}
