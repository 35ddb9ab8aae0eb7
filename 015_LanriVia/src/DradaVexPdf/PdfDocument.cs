/*
 * Wraps a native PDF context in a document object that can be created blank, created with a chosen
 * standard, colour space or colour profile, or loaded from a file or stream. Each factory fills
 * nativeDocument first and then calls Initialize, which builds the page, font, repeat-canvas,
 * security, properties, viewer and table-of-contents helpers. Pages copied from other documents
 * raise PdfPageAddedFromAnotherDocEvent once per page, and the source context is recorded with the
 * native context. Every write first runs PrepareDocument, which may prepend listed documents,
 * insert a table of contents built from sourceSections and link its entries, and then calls
 * CloseAdditionalDocuments whether or not the write succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;

using LanriVia;
namespace DradaVexPdf
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocument
	{
		/// <summary>
		/// Stays null until the Form getter first reads it, which then builds it from the native
		/// context.
		/// </summary>
		private PdfForm pdf_document_form;
		private PdfDocumentMargins pdf_document_margins;
		/// <summary>
		/// This helper and the ones below are created by Initialize and hold a reference back to
		/// this document, so none of them exists before a factory or constructor has run.
		/// </summary>
		private PdfPagesCollection pdf_document_pages;
		private PdfFontsCollection pdf_document_fonts;
		private PdfRepeatCanvasCollection pdf_document_repeat_canvases;
		private PdfDocumentSecurity pdf_document_security;
		private PdfDocumentProperties pdf_document_properties;
		private PdfDocumentViewer pdf_document_viewer;
		private PdfDocTableOfContents pdf_document_table_of_contents;
		/// <summary>
		/// HTML sections whose collected elements become table-of-contents entries; a section's
		/// position in this list is the sectionIndex that goes into each entry's collect ID and
		/// later finds the element again for its link.
		/// </summary>
		internal List<HtmlSection> sourceSections;
		/// <summary>
		/// Documents that CloseAdditionalDocuments closes after a write; Initialize creates it
		/// empty.
		/// </summary>
		private List<PdfDocument> pdf_document_document_list;
		internal PdfContext nativeDocument;
		/// <summary>
		/// Set only by WrapNative. When true, Initialize stops after creating the helpers, and the
		/// Margins, Header, Footer and ImagesCompression setters do nothing.
		/// </summary>
		internal bool isNative;

		/// <summary>
		/// Raised once per page copied in from another document, with the page as it sits in this
		/// document and its index here.
		/// </summary>
		public event PdfPageAddedFromAnotherDocDelegate PdfPageAddedFromAnotherDocEvent;

		/// <summary>
		/// Does no setup at all; the int is ignored and only picks this overload. Callers must set
		/// nativeDocument and call Initialize before using the object.
		/// </summary>
		private PdfDocument(int noInit)
		{
		}

		public PdfDocument()
		{
			// Any failure while creating the blank context or its helpers is replaced by an
			// exception with a fixed message, so the original exception is not passed on.
			try
			{
				this.nativeDocument = new PdfContext();
				this.Initialize(true);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			}
		}

		/// <summary>
		/// Loads an existing PDF from a stream. Null is rejected before any work starts. On other
		/// failures, I/O, argument and security exceptions are rethrown with their own message, and
		/// so are a few specific messages; any other failure makes the method return a new blank
		/// document.
		/// </summary>
		public static PdfDocument FromStream(Stream stream)
		{
			if (stream == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			PdfDocument pdfDocument = new PdfDocument(1);
			try
			{
				// Rewinds a seekable stream so parsing starts at the first byte even if the caller
				// has already read or written it. A non-seekable stream is read from wherever it
				// currently stands.
				if (stream.CanSeek)
				{
					stream.Position = 0L;
				}
				PdfContext context = new PdfContext(stream);
				pdfDocument.nativeDocument = context;
				pdfDocument.Initialize(false);
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException || ex is ArgumentNullException || ex is ArgumentException || ex is NotSupportedException || ex is FileNotFoundException || ex is SecurityException || ex is DirectoryNotFoundException || ex is UnauthorizedAccessException || ex is PathTooLongException || ex is ArgumentOutOfRangeException)
				{
					throw new DradaVexPdfException(ex.Message);
				}
				if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)))
				{
					throw new DradaVexPdfException(ex.Message);
				}
				try
				{
					pdfDocument = new PdfDocument();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
				}
			}
			return pdfDocument;
		}

		/// <summary>
		/// Same flow as the stream overload without a password, except that a null password is also
		/// rejected before anything is read.
		/// </summary>
		public static PdfDocument FromStream(Stream stream, string password)
		{
			if (stream == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (password == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			PdfDocument pdfDocument = new PdfDocument(1);
			try
			{
				if (stream.CanSeek)
				{
					stream.Position = 0L;
				}
				PdfContext context = new PdfContext(stream, password);
				pdfDocument.nativeDocument = context;
				pdfDocument.Initialize(false);
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException || ex is ArgumentNullException || ex is ArgumentException || ex is NotSupportedException || ex is FileNotFoundException || ex is SecurityException || ex is DirectoryNotFoundException || ex is UnauthorizedAccessException || ex is PathTooLongException || ex is ArgumentOutOfRangeException)
				{
					throw new DradaVexPdfException(ex.Message);
				}
				if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 16) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 16) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)))
				{
					throw new DradaVexPdfException(ex.Message);
				}
				try
				{
					pdfDocument = new PdfDocument();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
				}
			}
			return pdfDocument;
		}

		/// <summary>
		/// Same flow as FromStream, but the path is handed straight to the context, so no position
		/// handling is needed. A missing file or bad path surfaces through the exception-type
		/// filter with the original message.
		/// </summary>
		public static PdfDocument FromFile(string file)
		{
			if (file == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			PdfDocument result = new PdfDocument(1);
			try
			{
				PdfContext context = new PdfContext(file);
				result.nativeDocument = context;
				result.Initialize(false);
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException || ex is ArgumentNullException || ex is ArgumentException || ex is NotSupportedException || ex is FileNotFoundException || ex is SecurityException || ex is DirectoryNotFoundException || ex is UnauthorizedAccessException || ex is PathTooLongException || ex is ArgumentOutOfRangeException)
				{
					throw new DradaVexPdfException(ex.Message);
				}
				if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 19) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 19) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
				{
					throw new DradaVexPdfException(ex.Message);
				}
				try
				{
					result = new PdfDocument();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)));
				}
			}
			return result;
		}

		/// <summary>
		/// Password-protected counterpart of FromFile; both the path and the password must be
		/// non-null.
		/// </summary>
		public static PdfDocument FromFile(string file, string password)
		{
			if (file == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			if (password == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			PdfDocument pdfDocument = new PdfDocument(1);
			try
			{
				PdfContext context = new PdfContext(file, password);
				pdfDocument.nativeDocument = context;
				pdfDocument.Initialize(false);
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException || ex is ArgumentNullException || ex is ArgumentException || ex is NotSupportedException || ex is FileNotFoundException || ex is SecurityException || ex is DirectoryNotFoundException || ex is UnauthorizedAccessException || ex is PathTooLongException || ex is ArgumentOutOfRangeException)
				{
					throw new DradaVexPdfException(ex.Message);
				}
				if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 5) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 5) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
				{
					throw new DradaVexPdfException(ex.Message);
				}
				try
				{
					pdfDocument = new PdfDocument();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)));
				}
			}
			return pdfDocument;
		}

		/// <summary>
		/// Builds an empty document for the requested standard with the colour space fixed at RGB
		/// and the profile fixed at Custom. It uses Initialize(true), so it gets the same setup as
		/// the public constructor.
		/// </summary>
		public static PdfDocument CreateStandardPdf(PdfStandard standard)
		{
			PdfDocument result = new PdfDocument(1);
			try
			{
				PdfContext context = new PdfContext(PdfEnumConverter.ToInternalStandard(standard), PdfEnumConverter.ToInternalColorSpace(PdfColorSpace.Rgb), PdfEnumConverter.ToInternalColorProfile(PdfColorProfile.Custom));
				result.nativeDocument = context;
				result.Initialize(true);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
			}
			return result;
		}

		/// <summary>
		/// Keeps the plain standard and the Custom profile and varies only the colour space.
		/// </summary>
		public static PdfDocument CreateColorSpacePdf(PdfColorSpace colorSpace)
		{
			PdfDocument result = new PdfDocument(1);
			try
			{
				PdfContext context = new PdfContext(PdfEnumConverter.ToInternalStandard(PdfStandard.Pdf), PdfEnumConverter.ToInternalColorSpace(colorSpace), PdfEnumConverter.ToInternalColorProfile(PdfColorProfile.Custom));
				result.nativeDocument = context;
				result.Initialize(true);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)));
			}
			return result;
		}

		/// <summary>
		/// Keeps the plain standard and RGB and varies only the colour profile.
		/// </summary>
		public static PdfDocument CreateColorProfilePdf(PdfColorProfile colorProfile)
		{
			PdfDocument result = new PdfDocument(1);
			try
			{
				PdfContext context = new PdfContext(PdfEnumConverter.ToInternalStandard(PdfStandard.Pdf), PdfEnumConverter.ToInternalColorSpace(PdfColorSpace.Rgb), PdfEnumConverter.ToInternalColorProfile(colorProfile));
				result.nativeDocument = context;
				result.Initialize(true);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			return result;
		}

		/// <summary>
		/// Wraps an existing context. isNative is set in the initializer, before Initialize runs,
		/// so Initialize creates the helper objects and then returns without changing the wrapped
		/// context.
		/// </summary>
		internal static PdfDocument WrapNative(PdfContext context)
		{
			PdfDocument result;
			try
			{
				PdfDocument pdfDocument = new PdfDocument(1)
				{
					nativeDocument = context,
					isNative = true
				};
				pdfDocument.Initialize(false);
				result = pdfDocument;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)));
			}
			return result;
		}

		/// <summary>
		/// Margins are taken from the context, and every helper is created before any native call.
		/// That order matters, because those calls can fail and the helpers must already exist.
		/// </summary>
		internal void Initialize(bool newDocument)
		{
			pdf_document_margins = new PdfDocumentMargins(nativeDocument.ᜨ());
			pdf_document_pages = new PdfPagesCollection(this);
			pdf_document_fonts = new PdfFontsCollection(this);
			pdf_document_repeat_canvases = new PdfRepeatCanvasCollection(this);
			pdf_document_security = new PdfDocumentSecurity(this);
			pdf_document_properties = new PdfDocumentProperties(this);
			pdf_document_viewer = new PdfDocumentViewer(this);
			pdf_document_table_of_contents = new PdfDocTableOfContents();
			sourceSections = new List<HtmlSection>();
			pdf_document_document_list = new List<PdfDocument>();
			// Only brand-new documents that do not wrap an existing context receive this canvas
			// option.
			if (newDocument && !isNative)
			{
				nativeDocument.mf(CanvasOption.ᜀ);
			}
			if (isNative)
			{
				return;
			}
			// Loaded documents and new documents both reach this step. A wrapped context has
			// already returned above.
			nativeDocument.mf(ElementFactory.Create((string)null));
			if (newDocument)
			{
				// The extra call for new documents is best-effort: if it fails, the exception is
				// swallowed and the document stays usable.
				try
				{
					nativeDocument.mp().nh(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Both accessors read and write through to the native context; nothing is cached here.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return nativeDocument.ᜣ().ᜂ();
			}
			set
			{
				nativeDocument.ᜣ().ᜃ(value);
			}
		}

		/// <summary>
		/// Any failure in the native close call is reported with a fixed message instead of the
		/// original exception.
		/// </summary>
		public void Close()
		{
			try
			{
				nativeDocument.ᝆ();
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
			}
		}

		public void ReleaseSourceDoc()
		{
			try
			{
				nativeDocument.ᝇ();
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
			}
		}

		public void WriteToFile(string outputFile)
		{
			// PrepareDocument runs outside the try block. If the table of contents fails, its
			// plain Exception reaches the caller unwrapped, and the finally block below does not
			// run.
			this.PrepareDocument();
			try
			{
				nativeDocument.mg(outputFile);
			}
			catch (Exception ex)
			{
				// I/O, security and licence failures keep their message inside the wrapper.
				// ThreadAbortException is not wrapped, and the runtime rethrows it at the end of
				// the catch block anyway.
				if (ex is IOException || ex is SecurityException || ex is LicenseException)
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), ex.Message));
				}
				if (!(ex is ThreadAbortException))
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
				}
			}
			finally
			{
				// Runs after both success and failure, so any additional documents may be closed
				// even when the output was not written.
				this.CloseAdditionalDocuments();
			}
		}

		public void WriteToStream(Stream outputStream)
		{
			// Same sequence as WriteToFile, but the output goes to the caller's stream. That
			// stream is not closed or rewound here.
			this.PrepareDocument();
			try
			{
				nativeDocument.mg(outputStream);
			}
			catch (Exception ex)
			{
				if (ex is IOException || ex is SecurityException || ex is LicenseException)
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), ex.Message));
				}
				if (!(ex is ThreadAbortException))
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)));
				}
			}
			finally
			{
				this.CloseAdditionalDocuments();
			}
		}

		/// <summary>
		/// Renders into a private MemoryStream and returns a copy of exactly the bytes that were
		/// written.
		/// </summary>
		public byte[] WriteToMemory()
		{
			this.PrepareDocument();
			byte[] array = null;
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				nativeDocument.mg(memoryStream);
				array = new byte[memoryStream.Length];
				// GetBuffer returns the whole internal buffer, which can be larger than the data
				// written. Copying only Length bytes trims the spare capacity: for example, 1000
				// bytes written into a 1024-byte buffer gives a 1000-byte array.
				Array.Copy(memoryStream.GetBuffer(), array, array.Length);
			}
			catch (Exception ex)
			{
				if (ex is IOException || ex is SecurityException || ex is LicenseException)
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), ex.Message));
				}
				if (!(ex is ThreadAbortException))
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
				}
			}
			finally
			{
				// The memory stream is closed even when rendering fails.
				memoryStream.Close();
				memoryStream = null;
				this.CloseAdditionalDocuments();
			}
			return array;
		}

		/// <summary>
		/// Any failure while building the table of contents becomes a plain Exception with a fixed
		/// message, so the caller cannot see which step failed.
		/// </summary>
		private void PrepareDocument()
		{
			try
			{
				this.BuildTableOfContents();
			}
			catch
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
		}

		/// <summary>
		/// Nothing is closed when CloseExternalDocuments is true, or when the table-of-contents
		/// setting for closing additional documents is false. Otherwise each listed document is
		/// closed, and a failure on one does not stop the others.
		/// </summary>
		private void CloseAdditionalDocuments()
		{
			if (CloseExternalDocuments)
			{
				return;
			}
			if (!TableOfContents.CloseAdditionalDocuments)
			{
				return;
			}
			foreach (PdfDocument current in pdf_document_document_list)
			{
				try
				{
					current.Close();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Builds the table of contents in three stages: prepend the listed additional documents,
		/// measure and lay out the TOC pages right after them, then link every entry to its target
		/// page. The TOC's index and page count are stored at the end.
		/// </summary>
		private void BuildTableOfContents()
		{
			int tocPageCount = 0;
			int tocPageIndex = 0;
			// Each entry is an ArrayList of four items: the source, then the header-and-footer
			// flag, the first-page header flag and the first-page footer flag. The source may be a
			// PdfDocument, a file path or a stream; any other type is skipped.
			foreach (ArrayList additionalDocument in TableOfContents.additionalDocuments)
			{
				object source = additionalDocument[0];
				bool applyHeaderAndFooter = (bool)additionalDocument[1];
				bool applyHeaderInFirstPage = (bool)additionalDocument[2];
				bool applyFooterInFirstPage = (bool)additionalDocument[3];
				PdfDocument document = null;
				if (source is PdfDocument)
				{
					document = source as PdfDocument;
				}
				else if (source is string)
				{
					document = FromFile(source as string);
				}
				else if (source is Stream)
				{
					Stream stream = source as Stream;
					if (stream.CanSeek)
					{
						stream.Position = 0L;
					}
					document = FromStream(stream);
				}
				if (document != null)
				{
					// Each document is inserted where the previous one ended, so they keep their
					// list order at the front. For example, documents of 3 and 2 pages go in at
					// indexes 0 and 3, which leaves tocPageIndex at 5.
					AddDocument(tocPageIndex, document, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
					tocPageIndex += document.Pages.Count;
				}
			}

			// The first page after the prepended documents supplies the size, orientation and
			// margins for the TOC pages, so the document must have a page at that index.
			PdfPage firstPage = Pages[tocPageIndex];
			PdfPageSize pageSize = new PdfPageSize(firstPage.Size.Width, firstPage.Size.Height);
			PdfPageOrientation pageOrientation = firstPage.Orientation;
			PdfDocumentMargins pageMargins = firstPage.Margins;
			// Converts points to 96-dpi pixels for the HTML layout width. For example, 612 points
			// becomes 816 pixels.
			int browserWidth = (int)(pageSize.Width * 96f / 72f);
			List<int> sectionIndexes;
			List<ArrayList> elementIndexes;
			// This first pass fills page numbers with placeholder nines. An empty result means no
			// section has any collected element, so no table is added.
			string estimateHtml = this.BuildTableOfContentsHtml(sourceSections, Pages.Count, tocPageIndex, 0, true, browserWidth, out sectionIndexes, out elementIndexes);
			if (estimateHtml == null || estimateHtml.Length <= 0)
			{
				return;
			}

			int estimatedPageCount = 0;
			string tocContent = estimateHtml;
			// When printed page numbers count the TOC pages themselves, the TOC length shifts
			// every target number. So the estimate is laid out in a throwaway document with the
			// same page geometry, and with header and footer space when they will be shown, to
			// count its pages. The HTML is then rebuilt with real numbers offset by that count.
			if (TableOfContents.AddPageNumbers && !TableOfContents.ExclusivePageNumbering)
			{
				PdfDocument measureDocument = new PdfDocument();
				try
				{
					PdfPage measurePage = measureDocument.AddPage(pageSize, pageMargins, pageOrientation);
					if (TableOfContents.DisplayHeader && Header != null)
					{
						measureDocument.CreateHeaderCanvas(Header.Height);
					}
					if (TableOfContents.DisplayFooter && Footer != null)
					{
						measureDocument.CreateFooterCanvas(Footer.Height);
					}
					PdfHtml measureHtml = new PdfHtml(estimateHtml, null);
					// The width is at least 600 pixels: TableWidth is used when it is positive,
					// otherwise the page-derived width.
					measureHtml.BrowserWidth = Math.Max((TableOfContents.TableWidth <= 0) ? browserWidth : TableOfContents.TableWidth, 600);
					measureHtml.ForceFitDestWidth = true;
					measurePage.Layout(measureHtml);
					estimatedPageCount = measureDocument.Pages.Count;
				}
				finally
				{
					// The scratch document is closed even if measuring fails.
					measureDocument.Close();
				}
				tocContent = this.BuildTableOfContentsHtml(sourceSections, Pages.Count, tocPageIndex, estimatedPageCount, false, browserWidth, out sectionIndexes, out elementIndexes);
			}
			if (tocContent == null || tocContent.Length <= 0)
			{
				return;
			}

			PdfPage tocPage = AddPageAtIndex(tocPageIndex, pageSize, pageMargins, pageOrientation);
			PdfHtml tocHtml = new PdfHtml(tocContent, null);
			tocHtml.BrowserWidth = Math.Max((TableOfContents.TableWidth > 0) ? TableOfContents.TableWidth : browserWidth, 600);
			// ForceNewPdfPages lets long tables spill onto new pages. Those pages pass through the
			// page-creating handler, which sets header, footer and background on each one.
			tocHtml.ForceNewPdfPages = true;
			tocHtml.ForceFitDestWidth = true;
			tocHtml.PageCreatingEvent += this.OnTableOfContentsPageCreating;
			try
			{
				tocPage.Layout(tocHtml);
			}
			finally
			{
				// The handler is detached in a finally block so it never stays attached to the
				// converter after a failed layout.
				tocHtml.PageCreatingEvent -= this.OnTableOfContentsPageCreating;
			}
			// The number of regions the layout used is taken as the number of TOC pages actually
			// produced.
			tocPageCount = tocHtml.ConversionInfo.PdfRegions.Length;

			if (TableOfContents.AddPageNumbers)
			{
				// If the real layout needs fewer pages than the estimate, blank pages are inserted
				// after the TOC until the counts match, so numbers computed from the estimate stay
				// correct. For example, an estimate of 3 and an actual 2 adds one page. When
				// ExclusivePageNumbering is set, estimatedPageCount stays 0 and nothing is added.
				for (int i = tocPageCount; i < estimatedPageCount; i++)
				{
					AddPageAtIndex(tocPageIndex + tocPageCount, pageSize, pageMargins, pageOrientation);
				}
			}

			if (TableOfContents.ExclusivePageNumbering)
			{
				// With exclusive numbering, the repeat canvases' numbering is shifted back past
				// the prepended and TOC pages. For example, with tocPageIndex 2 and tocPageCount
				// 1, FirstPageNumber changes by -2 and AdjustPageCount by -3.
				for (int i = 0; i < RepeatCanvases.Count; i++)
				{
					RepeatCanvases[i].FirstPageNumber += -tocPageIndex - tocPageCount + 1;
					RepeatCanvases[i].AdjustPageCount += -tocPageIndex - tocPageCount;
				}
			}

			// sectionIndexes and elementIndexes are parallel lists from the final HTML build, so
			// position i pairs a section with the element indexes emitted for it.
			for (int i = 0; i < sectionIndexes.Count; i++)
			{
				int sectionIndex = sectionIndexes[i];
				ArrayList collectedIndexes = elementIndexes[i];
				for (int j = 0; j < collectedIndexes.Count; j++)
				{
					int elementIndex = (int)collectedIndexes[j];
					// Finds the rendered TOC entry by the collect ID built from the section and
					// element indexes. Entries the converter did not capture are skipped without a
					// link.
					HtmlElementInfo htmlElementInfo = tocHtml.ConversionInfo.SelectedHtmlElementsInfo.FindElementByCollectID(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), sectionIndex, elementIndex));
					if (htmlElementInfo == null)
					{
						continue;
					}
					CanvasElement3 element = (CanvasElement3)sourceSections[sectionIndex].bgd().GetByIndex(elementIndex);
					// The target page is offset by both the prepended pages and the TOC pages,
					// which now sit before the original content. For example, element page 4 with
					// tocPageIndex 5 and tocPageCount 2 gives page 11.
					PdfDestination pdfDestination = new PdfDestination(Pages[tocPageIndex + element.ᜈ() + tocPageCount], element.ᜉ());
					// One entry can be split across TOC pages, so every region it occupies gets
					// its own link to the same destination.
					for (int k = 0; k < htmlElementInfo.PdfRegions.Length; k++)
					{
						PdfPageRegion pdfPageRegion = htmlElementInfo.PdfRegions[k];
						CreatePdfLink(Pages[pdfPageRegion.PageIndex], pdfPageRegion.Rectangle, pdfDestination);
					}
				}
			}

			TableOfContents.tablePageIndex = tocPageIndex;
			TableOfContents.tablePageCount = tocPageCount;
		}

		/// <summary>
		/// With exclusive numbering, header and footer are hidden on TOC pages even when enabled.
		/// An empty background colour leaves the page as it is; otherwise a filled rectangle covers
		/// the whole drawable area.
		/// </summary>
		private void OnTableOfContentsPageCreating(PdfPageCreatingParams e)
		{
			e.PdfPage.DisplayHeader = (TableOfContents.DisplayHeader && !TableOfContents.ExclusivePageNumbering);
			e.PdfPage.DisplayFooter = (TableOfContents.DisplayFooter && !TableOfContents.ExclusivePageNumbering);
			Color backgroundColor = TableOfContents.BackgroundColor;
			if (backgroundColor.IsEmpty)
			{
				return;
			}
			PdfRectangle pdfRectangle = new PdfRectangle(0f, 0f, e.PdfPage.DrawableRectangle.Width, e.PdfPage.DrawableRectangle.Height);
			pdfRectangle.BackColor = (PdfColor)TableOfContents.BackgroundColor;
			e.PdfPage.Layout(pdfRectangle);
		}

		/// <summary>
		/// Returns an empty string when every section has no collected elements. Otherwise it
		/// assembles table HTML from stored templates and the TOC styles. The out lists receive,
		/// per section that produced rows, the section index and the element indexes emitted, in
		/// order.
		/// </summary>
		private string BuildTableOfContentsHtml(List<HtmlSection> sections, int pageCount, int tocPageIndex, int tocPageCount, bool estimate, int browserWidth, out List<int> sectionIndexes, out List<ArrayList> elementIndexes)
		{
			elementIndexes = new List<ArrayList>();
			sectionIndexes = new List<int>();
			bool hasElements = false;
			foreach (HtmlSection section in sections)
			{
				if (section.bgd().Count > 0)
				{
					hasElements = true;
					break;
				}
			}
			if (!hasElements)
			{
				return string.Empty;
			}

			string tableStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", 18);
			if (TableOfContents.TableStyle != null && TableOfContents.TableStyle.Length > 0)
			{
				tableStyle = TableOfContents.TableStyle;
			}
			string tableFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 18);
			int tableWidth = (TableOfContents.TableWidth > 0) ? TableOfContents.TableWidth : browserWidth;
			// The same 600-pixel minimum as in the layout code also applies to the width written
			// into the table header.
			string tableHeader = string.Format(tableFormat, tableStyle, Math.Max(tableWidth, 600));
			string tableFooter = RepeatingCanvasInPdfPageEventParams.DecodeString("", 18);
			StringBuilder html = new StringBuilder(tableHeader);
			html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			if (TableOfContents.TableTitle != null && TableOfContents.TableTitle.Length > 0)
			{
				string titleStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", 18);
				if (TableOfContents.TableTitleStyle != null && TableOfContents.TableTitleStyle.Length > 0)
				{
					titleStyle = TableOfContents.TableTitleStyle;
				}
				html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), titleStyle, TableOfContents.TableTitle);
			}

			// The stack holds the levels of the current ancestor chain, so an entry's nesting
			// depth is the stack size after it is pushed. For example, levels 1, 2, 2, 1 give
			// depths 1, 2, 2, 1, because an equal or lower level pops its predecessors.
			Stack levels = new Stack();
			int sectionIndex = -1;
			foreach (HtmlSection section in sections)
			{
				// When set, nesting restarts at depth 1 for each section; otherwise an entry can
				// nest under the previous section's last heading.
				if (TableOfContents.NewSectionForEachHtml)
				{
					levels.Clear();
				}
				sectionIndex++;
				ArrayList collectedIndexes = new ArrayList();
				SortedList elements = section.bgd();
				if (elements.Count == 0)
				{
					continue;
				}
				// The placeholder page number has one more digit than the document's page count.
				// For example, 87 pages gives "999".
				int digitCount = pageCount.ToString().Length + 1;
				for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
				{
					CanvasElement3 element = (CanvasElement3)elements.GetByIndex(elementIndex);
					// Elements whose page value is negative get no row and no link.
					if (element.ᜈ() < 0)
					{
						continue;
					}
					while (levels.Count > 0)
					{
						uint parentLevel = (uint)levels.Peek();
						if (element.ᜅ() > parentLevel)
						{
							break;
						}
						levels.Pop();
					}
					levels.Push(element.ᜅ());
					int level = levels.Count;
					string entryStyle = (string)TableOfContents.tocEntryStyles[level];
					string pageNumberStyle = (string)TableOfContents.pageNumberStyles[level];
					html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					// Writes one indentation fragment for each level below the first.
					for (int i = 0; i < level - 1; i++)
					{
						html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					}
					if (!TableOfContents.AddPageNumbers)
					{
						// Without page numbers, the row carries the element index, its text and
						// the section index; the indexes become the collect ID used later for
						// linking.
						html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), 9 - level, entryStyle, elementIndex, element.ᜆ(), sectionIndex);
					}
					else
					{
						string pageNumberText = string.Empty;
						if (estimate && !TableOfContents.ExclusivePageNumbering)
						{
							// The estimate pass uses placeholders only when TOC pages shift
							// numbering. Exclusive numbering computes real numbers even while
							// estimating.
							pageNumberText = new string('9', digitCount);
						}
						else
						{
							int pageNumber;
							if (TableOfContents.ExclusivePageNumbering)
							{
								// Exclusive numbering counts from the start of the original
								// content. For example, FirstPageIndex 0 and element page 3 give
								// "4".
								pageNumber = TableOfContents.FirstPageIndex + element.ᜈ() + 1;
							}
							else
							{
								// Otherwise the prepended and TOC pages are added. For example,
								// FirstPageIndex 0, page 3, tocPageIndex 5 and tocPageCount 2 give
								// "11".
								pageNumber = TableOfContents.FirstPageIndex + element.ᜈ() + tocPageIndex + 1 + tocPageCount;
							}
							pageNumberText = pageNumber.ToString();
						}
						html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), 7 - level, entryStyle, elementIndex, element.ᜆ(), pageNumberStyle, pageNumberText, sectionIndex);
					}
					html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					html.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					collectedIndexes.Add(elementIndex);
				}
				// A section with no emitted rows is left out of both lists, so the two lists stay
				// aligned.
				if (collectedIndexes.Count > 0)
				{
					sectionIndexes.Add(sectionIndex);
					elementIndexes.Add(collectedIndexes);
				}
			}
			html.AppendLine(tableFooter);
			return html.ToString();
		}

		public PdfPagesCollection Pages
		{
			get
			{
				return pdf_document_pages;
			}
		}

		public PdfFontsCollection Fonts
		{
			get
			{
				return pdf_document_fonts;
			}
		}

		public PdfRepeatCanvasCollection RepeatCanvases
		{
			get
			{
				return pdf_document_repeat_canvases;
			}
		}

		public PdfDocumentMargins Margins
		{
			get
			{
				return pdf_document_margins;
			}
			set
			{
				// A wrapped native document ignores new margins. Otherwise the object is stored
				// and its values are passed to the context.
				if (isNative)
				{
					return;
				}
				pdf_document_margins = value;
				nativeDocument.mf(pdf_document_margins.marginValues);
			}
		}

		public PdfDocumentHeader Header
		{
			get
			{
				// The header is stored on the repeat-canvas collection, so both properties share
				// that collection's state.
				return pdf_document_repeat_canvases.Header;
			}
			set
			{
				if (isNative)
				{
					return;
				}
				pdf_document_repeat_canvases.Header = value;
			}
		}

		public PdfDocumentFooter Footer
		{
			get
			{
				return pdf_document_repeat_canvases.Footer;
			}
			set
			{
				if (isNative)
				{
					return;
				}
				pdf_document_repeat_canvases.Footer = value;
			}
		}

		/// <summary>
		/// Adds a canvas of the given size and wraps it without assigning Header, so the document's
		/// Header property is unchanged.
		/// </summary>
		public PdfDocumentHeader CreateHeaderCanvas(float width, float height)
		{
			PdfRepeatCanvas pdfRepeatCanvas = pdf_document_repeat_canvases.AddCanvas(width, height);
			return new PdfDocumentHeader(pdfRepeatCanvas.Document2, pdfRepeatCanvas.Core);
		}

		public PdfDocumentHeader CreateHeaderCanvas(float height)
		{
			// At least one page is needed, because the width is taken from the first page's
			// drawable area.
			if (Pages.Count == 0)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			PdfRepeatCanvas pdfRepeatCanvas = pdf_document_repeat_canvases.AddCanvas(Pages[0].DrawableRectangle.Width, height);
			// Assigns and then reads Header. On a wrapped native document the setter ignores the
			// value, so the previous Header is returned.
			Header = new PdfDocumentHeader(pdfRepeatCanvas.Document2, pdfRepeatCanvas.Core);
			return Header;
		}

		public PdfDocumentFooter CreateFooterCanvas(float width, float height)
		{
			PdfRepeatCanvas pdfRepeatCanvas = pdf_document_repeat_canvases.AddCanvas(width, height);
			return new PdfDocumentFooter(pdfRepeatCanvas.Document2, pdfRepeatCanvas.Core);
		}

		/// <summary>
		/// Same as the header version: it needs a first page for the width and returns Footer as
		/// read back after assigning it.
		/// </summary>
		public PdfDocumentFooter CreateFooterCanvas(float height)
		{
			if (Pages.Count == 0)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			PdfRepeatCanvas pdfRepeatCanvas = pdf_document_repeat_canvases.AddCanvas(Pages[0].DrawableRectangle.Width, height);
			Footer = new PdfDocumentFooter(pdfRepeatCanvas.Document2, pdfRepeatCanvas.Core);
			return Footer;
		}

		public PdfRepeatCanvas CreateRepeatedCanvas(RectangleF bounds)
		{
			return pdf_document_repeat_canvases.AddCanvas(bounds);
		}

		public PdfPage AddPage()
		{
			return pdf_document_pages.AddPage();
		}

		public PdfPage AddPage(PdfDocumentMargins margins)
		{
			return pdf_document_pages.AddPage(margins);
		}

		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins)
		{
			return pdf_document_pages.AddPage(size, margins);
		}

		public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			return pdf_document_pages.AddPage(size, margins, orientation);
		}

		/// <summary>
		/// Inserts a new page at the given index, which the table-of-contents builder uses to place
		/// its pages.
		/// </summary>
		public PdfPage AddPageAtIndex(int index, PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
		{
			return pdf_document_pages.AddPageAtIndex(index, size, margins, orientation);
		}

		public void AddPage(PdfPage page)
		{
			pdf_document_pages.AddPage(page);
		}

		public void AddPageAtIndex(int index, PdfPage page)
		{
			pdf_document_pages.AddPageAtIndex(index, page);
		}

		public void RemovePage(PdfPage page)
		{
			pdf_document_pages.Remove(page);
		}

		public void RemovePage(int index)
		{
			pdf_document_pages.Remove(index);
		}

		/// <summary>
		/// Copies every page of the document. A document with no pages fails the range check in the
		/// overload it calls.
		/// </summary>
		public void AddDocument(PdfDocument document)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
			}
			AddDocument(document, 0, document.Pages.Count);
		}

		public void AddDocument(PdfDocument document, int from, int count)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			// from must name an existing page, and from + count must not pass the end. For
			// example, with 10 pages, from 8 and count 3 ends at 11 and is rejected.
			if (from < 0 || from >= document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			if (count < 0 || from + count > document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			try
			{
				// Pages are appended one by one, and each new last page raises the event with its
				// index.
				for (int i = from; i < from + count; i++)
				{
					Pages.AddPage(document.Pages[i]);
					if (PdfPageAddedFromAnotherDocEvent != null)
					{
						PdfPageAddedFromAnotherDocParams e = new PdfPageAddedFromAnotherDocParams(Pages[Pages.Count - 1], Pages.Count - 1);
						PdfPageAddedFromAnotherDocEvent(e);
					}
				}
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			// Outlines and the extra context call are carried over only when the whole document is
			// copied; failures in either are ignored.
			if (from == 0 && count == document.Pages.Count)
			{
				try
				{
					foreach (PdfOutline outline in document.Outlines)
					{
						Outlines.nativeCollection.ᨋ(outline.nativeOutline);
					}
				}
				catch
				{
				}
				try
				{
					nativeDocument.mf(document.nativeDocument);
				}
				catch
				{
				}
			}
			try
			{
				// The source context is always added to the list kept by this context, and a
				// failure here is ignored.
				nativeDocument.ᜪ().Add(document.nativeDocument);
			}
			catch
			{
			}
		}

		public void AddDocument(PdfDocument document, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
			}
			AddDocument(document, 0, document.Pages.Count, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
		}

		public void AddDocument(PdfDocument document, int from, int count, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			}
			if (from < 0 || from >= document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			}
			if (count < 0 || from + count > document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			}
			// Falls back to the plain page copy when headers and footers are not requested or the
			// source context's check is false.
			if (!applyHeaderAndFooter || !document.nativeDocument.ᝌ())
			{
				AddDocument(document, from, count);
				return;
			}
			try
			{
				// The callback is registered only for the duration of the native copy and removed
				// in the finally block. The range is passed with an inclusive end index: from 2
				// with count 3 is sent as 2 to 4.
				nativeDocument.mf(new PageCreatingCallback(this.OnPageAddedFromAnotherDoc));
				nativeDocument.mf(Pages.Count, document.nativeDocument, from, from + count - 1, applyHeaderInFirstPage, applyFooterInFirstPage);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			}
			finally
			{
				nativeDocument.mg(new PageCreatingCallback(this.OnPageAddedFromAnotherDoc));
			}
			try
			{
				nativeDocument.ᜪ().Add(document.nativeDocument);
			}
			catch
			{
			}
		}

		public void AddDocument(int startIndex, PdfDocument document)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
			}
			AddDocument(startIndex, document, 0, document.Pages.Count);
		}

		public void AddDocument(int startIndex, PdfDocument document, int from, int count)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			if (startIndex < 0)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			if (from < 0 || from >= document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			if (count < 0 || from + count > document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			// An index past the end is clamped to the page count, which turns the insert into an
			// append.
			int insertIndex = (startIndex > Pages.Count) ? Pages.Count : startIndex;
			try
			{
				for (int i = from; i < from + count; i++)
				{
					// Pages keep their relative order from the insertion point. For example,
					// insertIndex 2, from 5 and count 3 places source pages 5, 6 and 7 at indexes
					// 2, 3 and 4.
					int pageIndex = insertIndex + i - from;
					Pages.AddPageAtIndex(pageIndex, document.Pages[i]);
					if (PdfPageAddedFromAnotherDocEvent != null)
					{
						PdfPageAddedFromAnotherDocParams e = new PdfPageAddedFromAnotherDocParams(Pages[pageIndex], pageIndex);
						PdfPageAddedFromAnotherDocEvent(e);
					}
				}
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			if (from == 0 && count == document.Pages.Count)
			{
				try
				{
					foreach (PdfOutline outline in document.Outlines)
					{
						Outlines.nativeCollection.ᨋ(outline.nativeOutline);
					}
				}
				catch
				{
				}
				try
				{
					nativeDocument.mf(document.nativeDocument);
				}
				catch
				{
				}
			}
			try
			{
				nativeDocument.ᜪ().Add(document.nativeDocument);
			}
			catch
			{
			}
		}

		public void AddDocument(int startIndex, PdfDocument document, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)));
			}
			AddDocument(startIndex, document, 0, document.Pages.Count, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
		}

		public void AddDocument(int startIndex, PdfDocument document, int from, int count, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
		{
			if (document == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			if (startIndex < 0)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			if (from < 0 || from >= document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			if (count < 0 || from + count > document.Pages.Count)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			// Unlike the plain insert overload, this path passes startIndex to the context without
			// clamping it to the page count.
			if (!applyHeaderAndFooter || !document.nativeDocument.ᝌ())
			{
				AddDocument(startIndex, document, from, count);
				return;
			}
			try
			{
				nativeDocument.mf(new PageCreatingCallback(this.OnPageAddedFromAnotherDoc));
				nativeDocument.mf(startIndex, document.nativeDocument, from, from + count - 1, applyHeaderInFirstPage, applyFooterInFirstPage);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
			finally
			{
				nativeDocument.mg(new PageCreatingCallback(this.OnPageAddedFromAnotherDoc));
			}
			try
			{
				nativeDocument.ᜪ().Add(document.nativeDocument);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The index the native args report is used both to look up the page and as the index in
		/// the event. Nothing is built when no handler is subscribed.
		/// </summary>
		private void OnPageAddedFromAnotherDoc(PageAddedArgs args)
		{
			if (PdfPageAddedFromAnotherDocEvent == null)
			{
				return;
			}
			PdfPageAddedFromAnotherDocParams e = new PdfPageAddedFromAnotherDocParams(Pages[args.ᜁ()], args.ᜁ());
			PdfPageAddedFromAnotherDocEvent(e);
		}

		public PdfFont CreateFont(string fontFilePath)
		{
			return pdf_document_fonts.CreateFont(fontFilePath);
		}

		/// <summary>
		/// Embeds the font unless the overload with an explicit embed flag is used.
		/// </summary>
		public PdfFont CreateFont(System.Drawing.Font font)
		{
			return pdf_document_fonts.CreateFont(font, true);
		}

		public PdfFont CreateFont(System.Drawing.Font font, bool embed)
		{
			return pdf_document_fonts.CreateFont(font, embed);
		}

		public PdfFont CreateStandardFont(PdfStandardFont font)
		{
			return pdf_document_fonts.CreateStandardFont(font);
		}

		public PdfForm Form
		{
			get
			{
				if (pdf_document_form == null)
				{
					pdf_document_form = new PdfForm(this, nativeDocument.ᜧ());
				}
				return pdf_document_form;
			}
		}

		public PdfDocumentSecurity Security
		{
			get
			{
				return pdf_document_security;
			}
		}

		public PdfDocumentProperties Properties
		{
			get
			{
				return pdf_document_properties;
			}
		}

		public PdfDocTableOfContents TableOfContents
		{
			get
			{
				return pdf_document_table_of_contents;
			}
		}

		public PdfDocumentViewer Viewer
		{
			get
			{
				return pdf_document_viewer;
			}
		}

		public PdfOutline CreateTopOutline(string text, PdfDestination destination)
		{
			PdfOutline result;
			try
			{
				CanvasLayer outlineRoot = nativeDocument.mj();
				// A null destination is passed through as null, which gives an outline entry with
				// no target.
				CanvasOwner canvasOwner = outlineRoot.ᨉ(text, (destination != null) ? destination.nativeDestination : null);
				result = PdfOutline.Create(this, canvasOwner);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
			}
			return result;
		}

		public PdfOutline CreateChildOutline(string text, PdfDestination destination, PdfOutline parentOutline)
		{
			// A child outline requires an existing parent, and is created under the parent's
			// native outline.
			if (parentOutline == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			PdfOutline result;
			try
			{
				CanvasOwner canvasOwner = parentOutline.nativeOutline.ᜍ().ᨉ(text, (destination != null) ? destination.nativeDestination : null);
				result = PdfOutline.Create(this, canvasOwner);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)));
			}
			return result;
		}

		public PdfOutlinesCollection Outlines
		{
			get
			{
				// A new collection object is built on every read, so holding on to one gives no
				// cached state.
				PdfOutlinesCollection result;
				try
				{
					result = new PdfOutlinesCollection(this);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
				}
				return result;
			}
		}

		public void CreateAttachmentFromStream(Stream stream, string name)
		{
			// Uses the name as the description too.
			CreateAttachmentFromStream(stream, name, name);
		}

		public void CreateAttachmentFromStream(Stream stream, string name, string description)
		{
			try
			{
				nativeDocument.mf(stream, name, description);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
			}
		}

		public PdfAttachment CreateAttachmentFromStream(PdfPage page, RectangleF iconBounds, PdfAttachIconType iconType, Stream stream, string name)
		{
			PdfAttachment result;
			try
			{
				AttachmentInfo attachmentInfo = nativeDocument.mf(page.Implementation, iconBounds, stream, name);
				PdfAttachment pdfAttachment = PdfAttachment.Create(this, attachmentInfo);
				pdfAttachment.IconType = iconType;
				result = pdfAttachment;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)));
			}
			return result;
		}

		public void CreateAttachmentFromFile(string file)
		{
			// Uses the file path as the description too.
			CreateAttachmentFromFile(file, file);
		}

		public void CreateAttachmentFromFile(string file, string description)
		{
			try
			{
				nativeDocument.mf(file, description);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)));
			}
		}

		public PdfAttachment CreateAttachmentFromFile(PdfPage page, RectangleF iconBounds, PdfAttachIconType iconType, string file)
		{
			PdfAttachment result;
			try
			{
				AttachmentInfo attachmentInfo = nativeDocument.mh(page.Implementation, iconBounds, file);
				PdfAttachment pdfAttachment = PdfAttachment.Create(this, attachmentInfo);
				pdfAttachment.IconType = iconType;
				result = pdfAttachment;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
			}
			return result;
		}

		public void CreateFileLink(PdfPage page, RectangleF rectangle, string file)
		{
			try
			{
				nativeDocument.mi(page.Implementation, rectangle, file);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)));
			}
		}

		public void CreatePdfLink(PdfPage page, RectangleF rectangle, PdfDestination destination)
		{
			try
			{
				nativeDocument.mf(page.Implementation, destination.nativeDestination, rectangle);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
			}
		}

		public void CreateUriLink(PdfPage page, RectangleF rectangle, string uri)
		{
			try
			{
				nativeDocument.mg(page.Implementation, rectangle, uri);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)));
			}
		}

		public PdfTextNote CreateTextNote(PdfPage page, PointF location, string text)
		{
			IAnnotation annotation = null;
			PdfTextNote result;
			try
			{
				// The note gets a fixed 10 by 10 box whose corner is at the given point. It starts
				// closed with the Note icon.
				RectangleF bounds = new RectangleF(location.X, location.Y, 10f, 10f);
				annotation = nativeDocument.mf(page.Implementation, bounds, text);
				PdfTextNote pdfTextNote = PdfTextNote.Create(this, annotation);
				pdfTextNote.IsOpen = false;
				pdfTextNote.IconType = PdfTextNoteIconType.Note;
				result = pdfTextNote;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)));
			}
			return result;
		}

		public bool Compress
		{
			get
			{
				// Any non-zero compression mode reads as true. Setting true writes mode 5 and
				// setting false writes 0.
				return (int)nativeDocument.ᜯ() != 0;
			}
			set
			{
				nativeDocument.mf((CompressionMode)(value ? 5 : 0));
			}
		}

		public int ImagesCompression
		{
			get
			{
				return nativeDocument.ᜮ();
			}
			set
			{
				if (isNative)
				{
					return;
				}
				// Values are clamped to 0 to 100 before being stored. For example, 150 is stored
				// as 100 and -3 as 0; wrapped native documents ignore the setter.
				if (value < 0)
				{
					value = 0;
				}
				if (value > 100)
				{
					value = 100;
				}
				nativeDocument.mf(value);
			}
		}

		public void AddDigitalSignature(PdfDigitalSignature signature, PdfPage pdfPage, RectangleF boundingRectangle)
		{
			// Signing is refused while the context's mode equals that BoxMode value.
			if (nativeDocument.mw() == BoxMode.ᜂ)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			try
			{
				IFormField signatureField = nativeDocument.ᜱ().ᥴ(pdfPage.Implementation, boundingRectangle, signature.ᜀ.btc);
				// The field's title, label and hint take the signing reason, signing location and
				// contact info. The extra action is added only when the mode is None2.
				signatureField.Title(signature.SigningReason);
				signatureField.Label(signature.SigningLocation);
				signatureField.Hint(signature.SignerContactInfo);
				if (nativeDocument.mw() == BoxMode.None2)
				{
					signatureField.Action().ឨ(nativeDocument.mg(boundingRectangle));
				}
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)));
			}
		}

		public void SetOpenAction(PdfActionBase action)
		{
			// A null action is rejected before anything reaches the context.
			if (action == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			nativeDocument.ᜥ().ᜁ(action.NativeAction);
		}

		public bool RenderWithTransparency
		{
			get
			{
				return nativeDocument.ᝀ();
			}
			set
			{
				nativeDocument.ᜢ(value);
			}
		}

		/// <summary>
		/// Read by CloseAdditionalDocuments: when this is true, that method closes nothing.
		/// </summary>
		public bool CloseExternalDocuments
		{
			get
			{
				return nativeDocument.ᜫ();
			}
			set
			{
				nativeDocument.mh(value);
			}
		}
	}
}
