using LanriVia;

namespace DradaVexPdf
{
	/* <summary>
	 * Represents the document viewer for the created or loaded PDF document. This class manages properties that control
	 * the way the PDF viewer application displays the document in the viewing area and other UI elements of the
	 * application.
	 * </summary>
	 */
	public class PdfDocumentViewer
	{
		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should hide
		 * its toolbar when the document is active.
		 * </summary>
		 */
		public bool HideToolbar
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnFirstPage;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnFirstPage = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should hide
		 * its menu bar when the document is active.
		 * </summary>
		 */
		public bool HideMenuBar
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnLastPage;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnLastPage = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should hide
		 * its window's user interface elements when the document is active. These include scroll bars and navigation
		 * controls and generally would leave just the document area displayed.
		 * </summary>
		 */
		public bool HideWindowUI
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnOddPages;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnOddPages = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should resize
		 * the document's window to fit its size. This option will generally lead to having document displayed in its
		 * entirety.
		 * </summary>
		 */
		public bool FitWindow
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnEvenPages;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnEvenPages = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should
		 * position the document's window in the center of the screen when the document is displayed.
		 * </summary>
		 */
		public bool CenterWindow
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnAllPages;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnAllPages = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="bool">bool</see> value that specifies whether the viewer application should display
		 * the document title (see the <see cref="PdfDocumentInformation.Title">Title</see> property) in the title bar
		 * instead of the file name if the document window is displayed.
		 * </summary>
		 */
		public bool DisplayDocTitle
		{
			get
			{
				return m_pdfDocument.nativeDocument.PageTree.RepeatOnSinglePage;
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.RepeatOnSinglePage = value;
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="PdfFullScreenExitMode">PdfFullScreenExitMode</see> object that specifies what the
		 * viewer application should display when the document gets full-screen mode via the
		 * <see cref="PdfPageMode.FullScreen">FullScreen</see> value of the <see cref="PageMode">PageMode</see>
		 * property. The value of this property has no effect if the document is not opened in full-screen mode.
		 * </summary>
		 */
		public PdfFullScreenExitMode ExitFullScreenPageMode
		{
			get
			{
				return PdfEnumConverter.ToPublicFullScreenExitMode(
					m_pdfDocument.nativeDocument.PageTree.PageMode);
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.PageMode = 
					PdfEnumConverter.ToInternalFullScreenExitMode(value);
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="PdfReadingOrder">PdfReadingOrder</see> object that specifies what is the reading
		 * order and text direction in the document.
		 * </summary>
		 */
		public PdfReadingOrder Direction
		{
			get
			{
				return PdfEnumConverter.ToPublicReadingOrder(
					m_pdfDocument.nativeDocument.PageTree.PagePosition);
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.PagePosition = 
					PdfEnumConverter.ToInternalReadingOrder(value);
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="PdfPageMode">PdfPageMode</see> object that specifies how the viewer application
		 * should display the document when opening it.
		 * </summary>
		 */
		public PdfPageMode PageMode
		{
			get
			{
				return PdfEnumConverter.ToPublicPageMode(
					m_pdfDocument.nativeDocument.PageTree.Page);
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.Page = 
					PdfEnumConverter.ToInternalPageMode(value);
			}
		}


		/* <summary>
		 * Gets or sets a <see cref="PdfPageLayout">PdfPageLayout</see> object that specifies the layout of pages in
		 * the document in the view offered by the viewer application when opening the document. 
		 * </summary>
		 */
		public PdfPageLayout PageLayout
		{
			get
			{
				return PdfEnumConverter.ToPublicPageLayout(
					m_pdfDocument.nativeDocument.PageTree.PageContent);
			}

			set
			{
				m_pdfDocument.nativeDocument.PageTree.PageContent = 
					PdfEnumConverter.ToInternalPageLayout(value);
			}
		}


		internal PdfDocumentViewer(PdfDocument pdfDocument)
		{
			if(pdfDocument == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			m_pdfDocument = pdfDocument;
		}

		PdfDocument m_pdfDocument;
	}
}
