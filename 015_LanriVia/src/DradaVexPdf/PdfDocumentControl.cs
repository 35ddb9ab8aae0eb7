/*
 * Collects every setting for one HTML-to-PDF conversion in a single object. Its fields start with
 * defaults such as an A4 page, compression on, image compression level 8 and link conversion on,
 * and its properties read and write those fields without further checks, except that the image
 * compression level is clamped. The constructor builds the properties, viewer, outlines, table of
 * contents, security and form sub-objects; like the header and footer, these are exposed
 * read-only, so callers change them in place. The insert and append methods queue extra PDF
 * sources (a document, a file path or a stream) into two internal lists, each entry being a
 * four-item list of the source and three header and footer flags. The produced document is held in
 * an internal field that this class never assigns itself, and the COM attribute exposes the class
 * through a dual interface.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
/// <summary>
/// Class used to set all available settings to HTML to PDF converter
/// when using PdfDocumentControl.
/// </summary>
/// <remarks>
/// This class allows converting html content to PDF, support for external
/// resources like css files, images and so on.
/// </remarks>
[ClassInterface(ClassInterfaceType.AutoDual)]
public class PdfDocumentControl
{
    #region PdfDocumentControl members

    // the PDF output standard
    PdfStandard pdfStandard;

    // the PDF color space
    PdfColorSpace colorSpace;

    // set the page size
    PdfPageSize pageSize = PdfPageSize.A4;

    // set the page orientation for html content
    PdfPageOrientation pageOrientation;

    // set if to compress the PDF
    bool compress = true;

    // set the image compression level
    int imagesCompression = 8;

    // flag to resize the page width when rendering html content
    bool resizePageWidth = true;

    // flag to force fit the whole page width when rendering html content
    bool forceFitPageWidth = false;

    // flag to force fit the whole page height when rendering html content
    bool fitPageHeight = false;

    // add resize page width support for the inserted pages
    bool insertResizePageWidth = true;

    // set the document margins
    PdfMargins margins = new PdfMargins();

    // set the padding between page content and top and bottom margins of the page
    float topPadding = 0.0f;

    // set the padding between page content and top and bottom margins of the page
    float bottomPadding = 0.0f;

    // set the destination page when inserting the converted pages within another document
    float destX = 0.0f;

    // set the destination page when inserting the converted pages within another document
    float destY = 0.0f;

    // set the page width for rendering
    float destWidth = -1f;

    // set the page height for rendering
    float destHeight = -1f;

    // set back color for all pages
    Color backgroundColor = System.Drawing.Color.Empty;

    // header
    PdfHeader header = new PdfHeader();

    // footer
    PdfFooter footer = new PdfFooter();

    // document properties
    PdfProperties properties;

    // viewer preferences
    PdfViewer viewer;

    // automatically constructed outlines
    PdfAutoOutlines outlines;

    // table of contents
    PdfTableOfContents toc;

    // security settings
    PdfSecurity security;

    // automatically generated PDF form
    AutoPdfForm autoForm;

    // add support for breaking inside elements with break-inside: avoid CSS property
    string[] breakInsideAvoidHtmlElements = null;

    // add support for breaking before an elements with page-break-before: always CSS property
    string[] breakBeforeHtmlElements = null;

    // add support for breaking after an elements with page-break-after: always CSS property
    string[] breakAfterHtmlElements = null;

    // set if to allow cutting the image by the page break and continue the image in the next page
    bool imagesCutAllowed = true;

    // set if to add post card to each page
    bool postCardMode = false;

    // set if to convert http(s) links to the corresponding PDF link annotations
    bool convertHttpLinks = true;

    // set the conversion to not break a page where an HTML element is placed
    bool liveExcludedElements = false;

    // set if to convert links from html content to PDF link annotations
    bool convertInternalLinks = true;

    // set if to embed in the document the converted fonts or to subset the converted fonts
    bool fontEmbedding = true;

    // specifies the HTML conversion to strictly render the HTML in backward compatibility when using a different rendering engine
    bool scrictIsoRendering = true;

    // set fo having high resolution graphics
    bool highResolutionGraphics = true;

    // set to render images with transparency
    bool renderImagesWithTransparency = true;

    // set to use scale images when rendering images with transparency
    bool scaleImages = false;

    // set to render masked images
    bool displayMaskedImages = false;

    // set to render images, backgrounds and borders with transparency
    bool renderWithTransparency = true;

    // set the color profile to be applied
    PdfColorProfile colorProfile = PdfColorProfile.Custom;

    // arraylist with other PDF documents to insert before this document
    internal ArrayList additionalDocumentsBefore = new ArrayList();

    // arraylist with other PDF documents to append to this document
    internal ArrayList additionalDocumentsAfter = new ArrayList();

    // set if to allow repeating of thead section after page break
    bool repeatTheadAllowed = true;

    // set if to allow repeating of tfoot section at bottom of page
    bool repeatTfootAllowed = true;

    // set if the tfoot element is placed within the thead section
    bool repeatTheadStacked = true;

    // set if the thead element is placed within the tfoot section
    bool repeatTfootStacked = true;

    // flag to indicate closing of all the additional documents
    bool closeAdditionalDocuments = true;

    // the PDF document produced by the conversion
    internal PdfDocument documentHandle = null;

    #endregion

    #region Public methods

    /// <summary>
    /// Initializes a new instance of the PdfDocumentControl class.
    /// </summary>
    public PdfDocumentControl()
    {
        // create the properties class
        properties = new PdfProperties();

        // create the viewer class
        viewer = new PdfViewer();

        // create the outlines class
        outlines = new PdfAutoOutlines();

        // create the toc class
        toc = new PdfTableOfContents();

        // create the security class
        security = new PdfSecurity();

        // create the forms class
        autoForm = new AutoPdfForm();
    }

    /// <summary>
    /// Inserts an PdfDocument before the converted pages.
    /// </summary>
    /// <param name="pdfDocument">The PdfDocument to insert</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfDocumentBefore(PdfDocument pdfDocument, bool applyHeaderFooter,
                                        bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {
        // A null document is dropped without an error or a return value, so
        // additionalDocumentsBefore only ever receives non-null sources, and the caller gets no
        // sign that nothing was queued.
        if (pdfDocument == null)
            return;

        // Each queued entry is its own four-item ArrayList in a fixed order: index 0 holds the
        // source, then applyHeaderFooter, applyHeaderInFirstPage and applyFooterInFirstPage.
        // Whatever reads additionalDocumentsBefore depends on these positions, so reordering the
        // Add calls here changes what each index means.
        ArrayList arrayList = new ArrayList();
        // Only the reference to the document is stored, and nothing is read from it here, so it
        // has to stay usable until whatever walks this list reaches it.
        arrayList.Add(pdfDocument);
        // The three flags are boxed into the untyped list as bool objects, so a reader has to cast
        // each one back to bool to use it.
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Entries are appended, so repeated calls keep call order: inserting a cover and then a
        // preface gives [cover entry, preface entry]. The same document added twice becomes two
        // entries, because nothing checks for duplicates.
        additionalDocumentsBefore.Add(arrayList);
    }

    /// <summary>
    /// Inserts a PDF file before the converted pages.
    /// </summary>
    /// <param name="pdfFile">The PDF file containing the PDF document to insert</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfFileBefore(string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {
        // Only null is rejected. The path is not checked for existence or content here, so a bad
        // path surfaces only when the queued entry is used.
        if (pdfFile == null)
            return;

        // Uses the same four-item layout as the document variant, but index 0 holds a string. The
        // shared before-list therefore mixes PdfDocument, string and Stream sources, and its
        // reader has to tell them apart by type.
        ArrayList arrayList = new ArrayList();
        arrayList.Add(pdfFile);
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Files and documents share one list, so a file queued after a document stays after it in
        // additionalDocumentsBefore.
        additionalDocumentsBefore.Add(arrayList);
    }

    /// <summary>
    /// Inserts a PDF stream before the converted pages.
    /// </summary>
    /// <param name="pdfStream">The PDF stream containing the PDF document to insert</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfStreamBefore(Stream pdfStream, bool applyHeaderFooter,
                                      bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {

        // A null stream is skipped silently, the same way a null document or path is.
        if (pdfStream == null)
            return;

        ArrayList arrayList = new ArrayList();
        // The stream object itself is stored, not its bytes, and its position is left as the
        // caller set it; its content is only read, if at all, when the list is processed.
        arrayList.Add(pdfStream);
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Goes into additionalDocumentsBefore, the same list used by the document and file
        // variants, so all three kinds keep one combined call order.
        additionalDocumentsBefore.Add(arrayList);
    }

    /// <summary>
    /// Appends an PdfDocument after the converted pages.
    /// </summary>
    /// <param name="pdfDocument">The PdfDocument to append</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfDocument(PdfDocument pdfDocument, bool applyHeaderFooter,
                                  bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {
        // Uses the same silent null guard as the insert methods, applied here to the after-list.
        if (pdfDocument == null)
            return;

        // Appended entries use the identical four-item layout, so the before and after lists
        // differ only in which field holds them.
        ArrayList arrayList = new ArrayList();
        arrayList.Add(pdfDocument);
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Appended entries keep call order: appending A and then B puts A at index 0 and B at
        // index 1 of additionalDocumentsAfter.
        additionalDocumentsAfter.Add(arrayList);
    }

    /// <summary>
    /// Appends a PDF file after the converted pages.
    /// </summary>
    /// <param name="pdfFile">The PDF file containing the PDF document to append</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfFile(string pdfFile, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {
        // The path string is not validated beyond the null test.
        if (pdfFile == null)
            return;

        ArrayList arrayList = new ArrayList();
        // Index 0 holds the path string, next to documents and streams that may already be in the
        // same list.
        arrayList.Add(pdfFile);
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Stored in additionalDocumentsAfter, after any entries appended earlier.
        additionalDocumentsAfter.Add(arrayList);
    }

    /// <summary>
    /// Appends a PDF stream after the converted pages.
    /// </summary>
    /// <param name="pdfStream">The PDF stream containing the PDF document to append</param>
    /// <param name="applyHeaderFooter">Flag used to indicate if the header and footer are transferred from converter pages</param>
    /// <param name="applyHeaderInFirstPage">Flag used to indicate if the header is transferred in first page</param>
    /// <param name="applyFooterInFirstPage">Flag used to indicate if the footer is transferred in first page</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfStream(Stream pdfStream, bool applyHeaderFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
    {
        // A null stream leaves additionalDocumentsAfter unchanged.
        if (pdfStream == null)
            return;

        ArrayList arrayList = new ArrayList();
        // Only the stream reference is kept; nothing is read from it and it is not rewound here.
        arrayList.Add(pdfStream);
        arrayList.Add(applyHeaderFooter);
        arrayList.Add(applyHeaderInFirstPage);
        arrayList.Add(applyFooterInFirstPage);
        // Appended to the end of the after-list, so its place depends on when this method is
        // called relative to the other append calls.
        additionalDocumentsAfter.Add(arrayList);
    }

    /// <summary>
    /// Inserts an PdfDocument before the converted pages.
    /// </summary>
    /// <param name="pdfDocument">The PdfDocument to insert</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfDocumentBefore(PdfDocument pdfDocument)
    {
        // Short form: all three header and footer flags become false, so the queued entry is
        // [pdfDocument, false, false, false]. A null document is still ignored by the full
        // overload.
        InsertPdfDocumentBefore(pdfDocument, false, false, false);
    }

    /// <summary>
    /// Inserts a PDF file before the converted pages.
    /// </summary>
    /// <param name="pdfFile">The PDF file containing the PDF document to insert</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfFileBefore(string pdfFile)
    {
        // Delegates with all three flags false, so the entry is [pdfFile, false, false, false].
        InsertPdfFileBefore(pdfFile, false, false, false);
    }

    /// <summary>
    /// Inserts a PDF stream before the converted pages.
    /// </summary>
    /// <param name="pdfStream">The PDF stream containing the PDF document to insert</param>
    /// <remarks>
    /// This is useful when inserting a cover page or attachments PDF documents before an HTML to PDF conversion.
    /// </remarks>
    public void InsertPdfStreamBefore(Stream pdfStream)
    {
        // Delegates with all three flags false. The null check happens in the four-argument
        // overload.
        InsertPdfStreamBefore(pdfStream, false, false, false);
    }

    /// <summary>
    /// Appends an PdfDocument after the converted pages.
    /// </summary>
    /// <param name="pdfDocument">The PdfDocument to append</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfDocument(PdfDocument pdfDocument)
    {
        // Queues [pdfDocument, false, false, false] on the after-list through the full overload.
        AppendPdfDocument(pdfDocument, false, false, false);
    }

    /// <summary>
    /// Appends a PDF file after the converted pages.
    /// </summary>
    /// <param name="pdfFile">The PDF file containing the PDF document to append</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfFile(string pdfFile)
    {
        // Queues [pdfFile, false, false, false] on the after-list. A null path is dropped by the
        // overload it calls.
        AppendPdfFile(pdfFile, false, false, false);
    }

    /// <summary>
    /// Appends a PDF stream after the converted pages.
    /// </summary>
    /// <param name="pdfStream">The PDF stream containing the PDF document to append</param>
    /// <remarks>
    /// This is useful when appending a trailer or attachments PDF documents after an HTML to PDF conversion.
    /// </remarks>
    public void AppendPdfStream(Stream pdfStream)
    {
        // Queues [pdfStream, false, false, false] on the after-list through the full overload.
        AppendPdfStream(pdfStream, false, false, false);
    }

    /// <summary>
    /// Gets or sets a flag indicating of closing of all additional documents after they are inserted
    /// or appended to the converted document. Default is true.
    /// </summary>
    public bool CloseAdditionalDocuments
    {
        // Returns the field, whose initializer makes it true unless it is set otherwise; nothing
        // in this class reads it.
        get { return closeAdditionalDocuments; }
        set { closeAdditionalDocuments = value; }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the PDF output standard used by the converter.
    /// </summary>
    public PdfStandard PdfStandard
    {
        // The field has no initializer, so until it is set it holds the zero value of the
        // PdfStandard enum.
        get { return pdfStandard; }
        set { pdfStandard = value; }
    }

    /// <summary>
    /// Gets or sets the PDF color space used by the converter.
    /// </summary>
    public PdfColorSpace ColorSpace
    {
        // Unset, this returns the zero value of PdfColorSpace, because the field has no
        // initializer.
        get { return colorSpace; }
        set { colorSpace = value; }
    }

    /// <summary>
    /// Gets or sets the page size to use for final PDF document. Default is A4.
    /// </summary>
    public PdfPageSize PageSize
    {
        // Starts as PdfPageSize.A4 from the field initializer.
        get { return pageSize; }
        set { pageSize = value; }
    }

    /// <summary>
    /// Gets or sets the page orientation to use for final PDF document.
    /// </summary>
    public PdfPageOrientation PageOrientation
    {
        // Unset, this is the zero value of PdfPageOrientation.
        get { return pageOrientation; }
        set { pageOrientation = value; }
    }

    /// <summary>
    /// Gets or sets the PDF document margins.
    /// </summary>
    public PdfMargins Margins
    {
        // Returns the live PdfMargins instance created along with this object, so changing its
        // members changes this control's margins.
        get { return margins; }
        // Replacing the instance detaches any earlier reference a caller kept. The value is stored
        // as given, with no null check.
        set { margins = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating the destination X coordinate of inserted content from html page or url.
    /// </summary>
    public float DestX
    {
        // DestX and DestY both start at 0 and are stored without any range check.
        get { return destX; }
        set { destX = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating the destination Y coordinate of inserted content from html page or url.
    /// </summary>
    public float DestY
    {
        get { return destY; }
        set { destY = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating the destination rectangle width of inserted content from html page or url.
    /// </summary>
    public float DestWidth
    {
        // Starts at -1 from the initializer; any float, including negatives, is accepted
        // unchanged.
        get { return destWidth; }
        set { destWidth = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating the destination rectangle height of inserted content from html page or url.
    /// </summary>
    public float DestHeight
    {
        // Starts at -1 like DestWidth and is stored exactly as given.
        get { return destHeight; }
        set { destHeight = value; }
    }

    /// <summary>
    /// Gets or sets the padding between page content and top margin of the PDF page.
    /// </summary>
    public float TopPadding
    {
        // Padding starts at 0 and is stored as given, with no check against the margins or the
        // page size.
        get { return topPadding; }
        set { topPadding = value; }
    }

    /// <summary>
    /// Gets or sets the padding between page content and bottom margin of the PDF page.
    /// </summary>
    public float BottomPadding
    {
        // Independent of TopPadding; it also starts at 0 and is not validated.
        get { return bottomPadding; }
        set { bottomPadding = value; }
    }

    /// <summary>
    /// Gets the header added to all pages.
    /// </summary>
    public PdfHeader Header
    {
        // Read-only: the PdfHeader is created with this object and never replaced, so callers
        // configure it through the returned reference.
        get { return header; }
    }

    /// <summary>
    /// Gets the footer added to all pages.
    /// </summary>
    public PdfFooter Footer
    {
        // Same pattern as Header: one PdfFooter instance for the lifetime of this object, changed
        // in place.
        get { return footer; }
    }

    /// <summary>
    /// Gets the document properties.
    /// </summary>
    public PdfProperties Properties
    {
        // Created in the constructor and never replaced, since there is no setter, so every caller
        // sees the same PdfProperties instance.
        get { return properties; }
    }

    /// <summary>
    /// Gets the document security settings object used to encrypt the PDF document.
    /// </summary>
    public PdfSecurity Security
    {
        // The security object comes from the constructor; settings made on it persist because the
        // same instance is always returned.
        get { return security; }
    }

    /// <summary>
    /// Gets the document outlines automatically constructed from the html headings.
    /// </summary>
    public PdfAutoOutlines Outlines
    {
        // Returns the single PdfAutoOutlines instance made in the constructor.
        get { return outlines; }
    }

    /// <summary>
    /// Gets the document table of contents automatically constructed from the html headings.
    /// </summary>
    public PdfTableOfContents TableOfContents
    {
        // The table of contents object is created once and exposed without a setter.
        get { return toc; }
    }

    /// <summary>
    /// Gets the automatically generated PDF form from the converted HTML form controls.
    /// </summary>
    public AutoPdfForm AutoPdfForm
    {
        // Returns the AutoPdfForm built in the constructor; it is changed through this reference
        // only.
        get { return autoForm; }
    }

    /// <summary>
    /// Gets the document viewer preferences.
    /// </summary>
    public PdfViewer Viewer
    {
        // The viewer preferences object is created in the constructor and never replaced.
        get { return viewer; }
    }

    /// <summary>
    /// Gets or sets if output document compression is needed. Default is true.
    /// </summary>
    public bool Compress
    {
        // Defaults to true from the field initializer.
        get { return compress; }
        set { compress = value; }
    }

    /// <summary>
    /// Gets or sets the compression level to apply to images.
    /// </summary>
    public int ImagesCompression
    {
        // The initial value is 8, and the setter below keeps any later value within 0 to 100.
        get { return imagesCompression; }

        set
        {
            // Values below the range are raised to 0, so -5 is stored as 0.
            if (value < 0)
            {
                value = 0;
            }
            // Values above the range are lowered to 100, so 150 is stored as 100; values from 0 to
            // 100 pass unchanged.
            if (value > 100)
            {
                value = 100;
            }
            // The field is assigned only after both clamps, so imagesCompression never leaves 0 to
            // 100 through this property.
            imagesCompression = value;
        }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to resize automatically page width when rendering
    /// the HTML or URL web pages. Default is true.
    /// </summary>
    public bool FitPageWidth
    {
        // FitPageWidth is backed by resizePageWidth, the flag for the converted HTML pages, not by
        // insertResizePageWidth, which ResizePageWidth uses.
        get { return resizePageWidth; }
        set { resizePageWidth = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to automatically fit page height
    /// when rendering the HTML or URL web pages. Default is false.
    /// </summary>
    public bool FitPageHeight
    {
        // Backed by fitPageHeight, false by default.
        get { return fitPageHeight; }
        set { fitPageHeight = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to automatically fit page width, maintaining the correct
    /// aspect ratio, when rendering the HTML or URL web pages. Default is false.
    /// </summary>
    public bool ForceFitPageWidth
    {
        // Backed by forceFitPageWidth, false by default. It is stored independently of
        // FitPageWidth, so both can be true at once.
        get { return forceFitPageWidth; }
        set { forceFitPageWidth = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to resize automatically page width when rendering
    /// the inserted pages. Default is true.
    /// </summary>
    public bool ResizePageWidth
    {
        // ResizePageWidth reads and writes insertResizePageWidth, the flag for inserted pages,
        // which defaults to true.
        get { return insertResizePageWidth; }
        set { insertResizePageWidth = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if the post card mode is used. Default is false.
    /// </summary>
    public bool PostCardMode
    {
        // False by default.
        get { return postCardMode; }
        set { postCardMode = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to cut images page breaks.
    /// </summary>
    public bool ImagesCutAllowed
    {
        // True by default.
        get { return imagesCutAllowed; }
        set { imagesCutAllowed = value; }
    }

    /// <summary>
    /// Gets or sets an array of HTML elements inside which a page break should be avoided.
    /// </summary>
    public string[] BreakInsideAvoidHtmlElements
    {
        // Null by default. The getter returns the stored array itself, so changing an element of
        // the returned array changes the setting without calling the setter.
        get { return breakInsideAvoidHtmlElements; }
        set { breakInsideAvoidHtmlElements = value; }
    }

    /// <summary>
    /// Gets or sets an array of HTML elements before which a page break is inserted.
    /// </summary>
    public string[] BreakBeforeHtmlElements
    {
        // Also null until set, and it shares the same by-reference behaviour as
        // BreakInsideAvoidHtmlElements.
        get { return breakBeforeHtmlElements; }
        set { breakBeforeHtmlElements = value; }
    }

    /// <summary>
    /// Gets or sets an array of HTML elements after which a page break is inserted.
    /// </summary>
    public string[] BreakAfterHtmlElements
    {
        // Null by default; the setter stores the caller's array reference without copying it.
        get { return breakAfterHtmlElements; }
        set { breakAfterHtmlElements = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to convert all http(s) links to PDF link annotations.
    /// </summary>
    /// <remarks>
    /// All links in http or https format will be converted to link annotations if this flag is true.
    /// </remarks>
    public bool ConvertHttpLinks
    {
        // True by default.
        get { return convertHttpLinks; }
        set { convertHttpLinks = value; }
    }

    /// <summary>
    /// Gets or sets the flag used to indicate if to exclude links inside elements that should
    /// not be broken by the page break.
    /// </summary>
    public bool LiveExcludedElements
    {
        // False by default, and stored with no link to the break arrays.
        get { return liveExcludedElements; }
        set { liveExcludedElements = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to convert HTML links to PDF link annotations.
    /// </summary>
    /// <remarks>
    /// Only links from place like &lt;a href="#part_id1"&gt; part content &lt;/a&gt;,
    /// where the element with id part_id1 exists in the HTML document are converted
    /// to internal PDF links if this flag is true.
    /// </remarks>
    public bool ConvertInternalLinks
    {
        // True by default.
        get { return convertInternalLinks; }
        set { convertInternalLinks = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to embed in the document the converted fonts.
    /// </summary>
    /// <remarks>
    /// If the fonts used in the HTML document are not embedded, the destination systems will not
    /// be able to show the HTML content with the exact fonts in the HTML document or it will show
    /// with synthesized fonts. If true, embedd the converted fonts in the PDF document permanently,
    /// otherwise create a font subset.
    /// </remarks>
    public bool FontEmbedding
    {
        // True by default.
        get { return fontEmbedding; }
        set { fontEmbedding = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating the HTML conversion to strictly render
    /// the HTML to produce HTML output.
    /// </summary>
    /// <remarks>
    /// The conversion will strictly render the HTML in backward compatibility
    /// when using a different rendering engine.
    /// </remarks>
    public bool ScrictIsoRendering
    {
        // The property keeps the field's spelling; it is true by default.
        get { return scrictIsoRendering; }
        set { scrictIsoRendering = value; }
    }

    /// <summary>
    /// Gets or sets a flag indicating to render graphics with high resolution.
    /// </summary>
    public bool HighResolutionGraphics
    {
        // True by default.
        get { return highResolutionGraphics; }
        set { highResolutionGraphics = value; }
    }

    /// <summary>
    /// Gets or sets a flag indicating to render images with transparency.
    /// </summary>
    /// <remarks>
    /// First option to try rendering images with Transparency.
    /// </remarks>
    public bool RenderImagesWithTransparency
    {
        // True by default.
        get { return renderImagesWithTransparency; }
        set { renderImagesWithTransparency = value; }
    }

    /// <summary>
    /// Gets or sets a flag indicating to use scale images when rendering images with transparency.
    /// </summary>
    /// <remarks>
    /// Second option to try rendering images with Transparency.
    /// </remarks>
    public bool ScaleImages
    {
        // False by default.
        get { return scaleImages; }
        set { scaleImages = value; }
    }

    /// <summary>
    /// Gets or sets a flag indicating to render masked images.
    /// </summary>
    public bool DisplayMaskedImages
    {
        // False by default.
        get { return displayMaskedImages; }
        set { displayMaskedImages = value; }
    }

    /// <summary>
    /// Gets or sets a flag indicating to render images, backgrounds and borders with transparency.
    /// </summary>
    public bool RenderWithTransparency
    {
        // True by default.
        get { return renderWithTransparency; }
        set { renderWithTransparency = value; }
    }

    /// <summary>
    /// Gets or sets the color profile to be applied when rendering the HTML or URL web pages. Default is PdfColorProfile.Custom.
    /// </summary>
    public PdfColorProfile ColorProfile
    {
        // Starts as PdfColorProfile.Custom.
        get { return colorProfile; }
        set { colorProfile = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to allow repeating the thead section of tableafter page break.
    /// </summary>
    public bool RepeatTheadAllowed
    {
        // True by default.
        get { return repeatTheadAllowed; }
        set { repeatTheadAllowed = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if to allow repeating the tfoot section of table before page break.
    /// </summary>
    public bool RepeatTfootAllowed
    {
        // True by default.
        get { return repeatTfootAllowed; }
        set { repeatTfootAllowed = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if thead element is placed within the tfoot element. Default is true.
    /// </summary>
    public bool RepeatTheadStacked
    {
        // True by default.
        get { return repeatTheadStacked; }
        set { repeatTheadStacked = value; }
    }

    /// <summary>
    /// Gets or sets the flag indicating if tfooter element is placed within the thead element. Default is true.
    /// </summary>
    public bool RepeatTfootStacked
    {
        // True by default.
        get { return repeatTfootStacked; }
        set { repeatTfootStacked = value; }
    }

    /// <summary>
    /// Gets or sets the background color to background of all pages.
    /// </summary>
    public Color BackgroundColor
    {
        // Starts as Color.Empty, which compares unequal to Color.Transparent and to any FromArgb
        // value, so IsEmpty tells an unset background from a chosen one.
        get { return backgroundColor; }
        set { backgroundColor = value; }
    }

    /// <summary>
    /// Gets the source PDF document generated from HTML document.
    /// </summary>
    public PdfDocument PdfDocumentObject
    {
        // Returns documentHandle, which starts null and has no public setter. This class never
        // assigns it, so it stays null until code with internal access stores the produced
        // document.
        get { return documentHandle; }
    }

    #endregion
}
}
