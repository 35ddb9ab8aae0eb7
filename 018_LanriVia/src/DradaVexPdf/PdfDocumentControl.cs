using System.Collections;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	///  Represents the options of the PDF document produced in conversions.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocumentControl
	{
		#region Private members

		private LanriVia.TableSettings header;
		private LanriVia.PageSettings footer;
		private LanriVia.DocumentInfo properties;
		private LanriVia.SecuritySettings security;
		private LanriVia.DocumentOptions outlines;
		private LanriVia.RenderState2 tableOfContents;
		private LanriVia.ItemState viewer;
		private LanriVia.AutoPdfFormOptions autoPdfForm;
		/// <summary>
		/// The color profile starts at Default. The enum fields below without initializers start at
		/// their zero value.
		/// </summary>
		private LanriVia.ColorProfileKind colorProfile = LanriVia.ColorProfileKind.Default;
		private LanriVia.FlagKind pdfStandard;
		private LanriVia.ColorSpaceInfo colorSpace;

		/// <summary>
		/// Page size, orientation and margins are only honored when AutoSizePdfPage is false, per
		/// the property docs.
		/// </summary>
		PdfPageSize pageSize = PdfPageSize.A4;
		PdfPageOrientation pageOrientation;
		PdfMargins margins;
		bool compress = true;
		int imagesCompression = 8;
		bool fitPageWidth = true;
		bool fitPageHeight;
		bool forceFitPageWidth;
		bool resizePageWidth = true;
		bool postCardMode;
		bool imagesCutAllowed = true;
		/// <summary>
		/// The three break lists have no initializer and no setter in this class, so they stay
		/// null. Readers must handle null rather than an empty array.
		/// </summary>
		string[] breakInsideAvoidHtmlElements;
		string[] breakBeforeHtmlElements;
		string[] breakAfterHtmlElements;
		bool convertHttpLinks;
		bool liveExcludedElements;
		bool convertInternalLinks;
		bool fontEmbedding = true;
		bool strictIsoRendering = true;
		bool highResolutionGraphics = true;
		bool displayMaskedImages;
		bool repeatTheadAllowed = true;
		bool repeatTfootAllowed = true;
		bool repeatTheadStacked = true;
		bool repeatTfootStacked = true;
		float destX;
		float destY;
		/// <summary>
		/// Width and height default to -1 while X and Y default to 0. Code that reads them can tell
		/// the -1 default apart from any width of zero or more.
		/// </summary>
		float destWidth = -1;
		float destHeight = -1;
		float topPadding;
		float bottomPadding;
		bool renderWithTransparency = true;
		bool renderImagesWithTransparency = true;
		bool scaleImages;
		internal LanriVia.PdfContext renderingOptions;
		/// <summary>
		/// Both lists start empty and non-null. Other internal code fills them.
		/// </summary>
		internal ArrayList additionalDocuments = new ArrayList();
		internal ArrayList pendingDocuments = new ArrayList();
		/// <summary>
		/// This field defaults to true and has no setter here.
		/// </summary>
		bool closeAdditionalDocuments = true;
		/// <summary>
		/// Color.Empty is distinct from any named or ARGB color, including transparent black.
		/// Readers can detect "no background set" by comparing against Color.Empty.
		/// </summary>
		System.Drawing.Color backgroundColor = System.Drawing.Color.Empty;

		#endregion // Private members

		#region Constructors

		/// <summary>
		/// Creates a new PDF document options instance
		/// </summary>
		public PdfDocumentControl()
		{
			// Every sub-option object is created here, so their internal getters never return null
			// on a fresh instance. Margins is the exception: its public setter accepts any value,
			// including null.
			margins = new PdfMargins();
			header = new LanriVia.TableSettings();
			footer = new LanriVia.PageSettings();
			properties = new LanriVia.DocumentInfo();
			viewer = new LanriVia.ItemState();
			outlines = new LanriVia.DocumentOptions();
			tableOfContents = new LanriVia.RenderState2();
			security = new LanriVia.SecuritySettings();
			autoPdfForm = new LanriVia.AutoPdfFormOptions();
		}

		#endregion // Constructors

		/// <summary>
		/// Like most members in this class, this property is read-only. The value fixed by the
		/// field initializer is the one internal code sees.
		/// </summary>
		internal bool CloseAdditionalDocuments
		{
			get { return closeAdditionalDocuments; }
		}

		#region Document and page properties

		internal LanriVia.FlagKind PdfStandard
		{
			get { return pdfStandard; }
		}

		internal LanriVia.ColorSpaceInfo ColorSpace
		{
			get { return colorSpace; }
		}


		/// <summary>
		///  Gets or sets the PDF page size that will be used in conversion when the AutoSizePdfPage field is false
		///  or the selected PDF page size when the AutoSizePdfPage field is true
		/// </summary>
		public PdfPageSize PageSize
		{
			get { return pageSize; }
			set { pageSize = value; }
		}

		/// <summary>
		///  Gets or sets the PDF page orientation (portrait or landscape).
		///  Only taken into account when AutoSizePdfPage field is false.
		/// </summary>
		public PdfPageOrientation PageOrientation
		{
			get { return pageOrientation; }
			set { pageOrientation = value; }
		}

		/// <summary>
		///	 Gets or sets the top, left, right and bottom margins in the converted PDF document expressed 
		///  in inches or points. The default values are 36 points = 0.5 inch for all margins.
		///  Only taken into account when AutoSizePdfPage field is false.
		/// </summary>
		public PdfMargins Margins
		{
			get { return margins; }
			set { margins = value; }
		}

		internal float DestX
		{
			get { return destX; }
		}

		internal float DestY
		{
			get { return destY; }
		}

		internal float DestWidth
		{
			get { return destWidth; }
		}

		internal float DestHeight
		{
			get { return destHeight; }
		}

		internal float TopPadding
		{
			get { return topPadding; }
		}

		internal float BottomPadding
		{
			get { return bottomPadding; }
		}

		internal LanriVia.TableSettings Header
		{
			get { return header; }
		}

		internal LanriVia.PageSettings Footer
		{
			get { return footer; }
		}

		internal LanriVia.DocumentInfo Properties
		{
			get { return properties; }
		}

		internal LanriVia.SecuritySettings Security
		{
			get { return security; }
		}

		internal LanriVia.DocumentOptions Outlines
		{
			get { return outlines; }
		}

		internal LanriVia.RenderState2 TableOfContents
		{
			get { return tableOfContents; }
		}

		internal LanriVia.AutoPdfFormOptions AutoPdfForm
		{
			get { return autoPdfForm; }
		}

		#endregion // Document and page properties

		#region Configuration options

		internal LanriVia.ItemState Viewer
		{
			get { return viewer; }
		}

		internal bool Compress
		{
			get { return compress; }
		}

		/// <summary>
		/// The default is 8. Nothing in this class checks the range.
		/// </summary>
		internal int ImagesCompression
		{
			get { return imagesCompression; }
		}

		/// <summary>
		/// 	<para>If this field is true, the original HTML page width will be resized so that the entire page 
		///  of content fits in the pdf page for every rendered output interval. If the width of the original HTML page is smaller 
		///  than the calculated width of the page to fit the entire page of content in the converted pdf page, 
		///  the width of the original HTML page will also be expanded and resized so that the entire 
		///  page of content of the original page fits exactly in the converted pdf page. 
		///  The rotated text and other elements may become skewed by resizing.</para>
		/// </summary>
		public bool FitPageWidth
		{
			// FitPageWidth and ResizePageWidth both default to true, while ForceFitPageWidth and
			// FitPageHeight default to false. The setters do not enforce any combination between
			// them.
			get 
			{ 
				return fitPageWidth; 
			}
			set
			{
				fitPageWidth = value;
			}
		}

		/// <summary>
		/// 	<para>Gets or sets if the entire page of content of the intervals from a long HTML page
		/// 	 rendered at desired viewer width will be fitted in the pdf page.
		/// 	</para>
		/// </summary>
		public bool FitPageHeight
		{
			get
			{
				return fitPageHeight;
			}
			set
			{
				fitPageHeight = value;
			}
		}
		/// <summary>
		/// 	<para>If this field is true, the entire page of content will be resized 
		///  in width so that fits in the pdf page for every rendered output interval. </para>
		/// </summary>
		public bool ForceFitPageWidth
		{
			get { return forceFitPageWidth; }
			// Setting this does not change FitPageWidth. Each flag is stored on its own.
			set
			{
				forceFitPageWidth = value;
			}
		}

		/// <summary>
		/// 	<para>If this field is true, the original HTML page width will be resized so that the entire 
		///  page will be rendered in the HTML viewer at the HTML viewer width so that the width of the entire 
		///  page of content fits exactly in the converted pdf page. 
		///  The rotated text and other elements may become skewed by resizing.
		/// </para>
		/// </summary>
		public bool ResizePageWidth
		{
			get 
			{ 
				return resizePageWidth; 
			}
			set
			{
				resizePageWidth = value;
			}
		}

		internal bool PostCardMode
		{
			get { return postCardMode; }
		}

		internal bool ImagesCutAllowed
		{
			get { return imagesCutAllowed; }
		}

		internal string[] BreakInsideAvoidHtmlElements
		{
			get { return breakInsideAvoidHtmlElements; }
		}

		internal string[] BreakBeforeHtmlElements
		{
			get { return breakBeforeHtmlElements; }
		}

		internal string[] BreakAfterHtmlElements
		{
			get { return breakAfterHtmlElements; }
		}

		internal bool ConvertHttpLinks
		{
			get { return convertHttpLinks; }
		}

		internal bool LiveExcludedElements
		{
			get { return liveExcludedElements; }
		}

		internal bool ConvertInternalLinks
		{
			get { return convertInternalLinks; }
		}

		internal bool FontEmbedding
		{
			get { return fontEmbedding; }
		}

		internal bool ScrictIsoRendering
		{
			get { return strictIsoRendering; }
		}

		internal bool HighResolutionGraphics
		{
			get { return highResolutionGraphics; }
		}

		internal bool RenderImagesWithTransparency
		{
			get { return renderImagesWithTransparency; }
		}

		internal bool ScaleImages
		{
			get { return scaleImages; }
		}

		internal bool DisplayMaskedImages
		{
			get { return displayMaskedImages; }
		}

		internal bool RenderWithTransparency
		{
			get { return renderWithTransparency; }
		}

		internal LanriVia.ColorProfileKind ColorProfile
		{
			get { return colorProfile; }
		}

		internal bool RepeatTheadAllowed
		{
			get { return repeatTheadAllowed; }
		}

		internal bool RepeatTfootAllowed
		{
			get { return repeatTfootAllowed; }
		}

		internal bool RepeatTheadStacked
		{
			get { return repeatTheadStacked; }
		}

		internal bool RepeatTfootStacked
		{
			get { return repeatTfootStacked; }
		}

		internal System.Drawing.Color BackgroundColor
		{
			get { return backgroundColor; }
		}

		#endregion // Configuration options

        /// <summary>
        /// Each char is split into its low and high byte. Each byte is XORed with the next value of
        /// a running counter, and the two bytes then swap places. A string of n chars uses 2n
        /// counter values.
        /// </summary>
        internal static string DecryptString(string value, int key)
        {
            char[] chars = value.ToCharArray();

            // The counter starts at 103503006 + key. Char i uses counter + 2i for its low byte and
            // counter + 2i + 1 for its high byte. Only the low 8 bits of each value matter after
            // the byte cast.
            int num = 103502978 + key + 28;
            for (int i = 0; i < chars.Length; i++)
            {
                // The short can be negative, and the shift then sign-extends. The byte cast keeps
                // only the low 8 bits, so the original high byte survives.
                short num2 = (short)chars[i];
                // Counter increments are unchecked by default, so wrapping past int.MaxValue
                // changes nothing. The byte cast already drops everything above 8 bits.
                byte b_ = (byte)((num2 & 255) ^ num++);
                byte b = (byte)((num2 >> 8) ^ num++);
                // The three assignments swap the two results. The low-byte result becomes the high
                // byte of the output char.
                byte b__ = b;
                b = b_;
                b_ = b__;
                chars[i] = (char)((b << 8) | b_);
            }
            // Interning means equal results share one string instance. An empty input returns an
            // empty string without using the counter.
            return string.Intern(new string(chars));
        }
    }
}
