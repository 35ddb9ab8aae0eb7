#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;
using System.Drawing;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a tool for creating pdf documents, merging pdf documents, editing pdf documents.
    /// <para>
    /// Its main component is a collection of pdf pages where you can add new pages or add pages from other pdf documents.
    /// </para>
    /// </summary>
    public class PdfDocument
    {
        #region private/internal fields

        internal LanriVia.ElementWalker nativeDocument;
        internal bool isWrapped = false;

        private PdfForm form = null;

        private PdfDocumentMargins documentMargins;

        private PdfPagesCollection pages;

        private PdfFontsCollection fonts;

        private PdfRepeatCanvasCollection repeatCanvases;

        private PdfDocumentSecurity security;

        private PdfDocumentProperties properties;

        private PdfDocumentViewer viewer;

        private PdfDocTableOfContents tableOfContents;

        internal List<LanriVia.PdfCanvas2> htmlSections;

        private List<PdfDocument> externalDocuments;

        private PdfPageAddedFromAnotherDocDelegate pageAddedFromAnotherDoc;

        #endregion

        #region events
        /// <summary>
        /// Event that is fired after a source page is added from another document (by using AddDocument methods)
        /// </summary>
        public event PdfPageAddedFromAnotherDocDelegate PdfPageAddedFromAnotherDocEvent
        {
            add
            {
                PdfPageAddedFromAnotherDocDelegate prevEventHander = pageAddedFromAnotherDoc;
                PdfPageAddedFromAnotherDocDelegate changingEventHandler, newEventHandler;
                do
                {
                    changingEventHandler = prevEventHander;
                    newEventHandler = (PdfPageAddedFromAnotherDocDelegate)System.Delegate.Combine(changingEventHandler, value);
                    prevEventHander = System.Threading.Interlocked.CompareExchange
                                            <PdfPageAddedFromAnotherDocDelegate>(ref pageAddedFromAnotherDoc, 
                                                                                 newEventHandler, 
                                                                                 changingEventHandler);
                } while (prevEventHander != changingEventHandler);
            }

            remove
            {
                PdfPageAddedFromAnotherDocDelegate prevEventHander = pageAddedFromAnotherDoc;
                PdfPageAddedFromAnotherDocDelegate changingEventHandler, newEventHandler;
                do
                {
                    changingEventHandler = prevEventHander;
                    newEventHandler = (PdfPageAddedFromAnotherDocDelegate)System.Delegate.Remove(changingEventHandler, value);
                    prevEventHander = System.Threading.Interlocked.CompareExchange
                                            <PdfPageAddedFromAnotherDocDelegate>(ref pageAddedFromAnotherDoc,
                                                                                 newEventHandler,
                                                                                 changingEventHandler);
                } while (prevEventHander != changingEventHandler);
            }
        }
        #endregion

        #region constructors and initialization code
        /// <summary>
        /// Constructs an empty PdfDocument.
        /// <para>
        /// New pdf pages can be added by using the Pages collection's methods.
        /// </para>
        /// </summary>
        public PdfDocument()
        {
            const int errIdx = 10;

            try
            {
                nativeDocument = new LanriVia.ElementWalker();
                Initialize(true);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }
        }

        private PdfDocument(int A_0)
        {
        }

        /// <summary>
        /// Constructs a new PdfDocument from an existing file
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static PdfDocument FromStream(Stream stream)
        {
            PdfDocument doc = null;
            const int errIdx = 14;

            if (stream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            doc = new PdfDocument(1);

            try
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                LanriVia.ElementWalker doc2 = new LanriVia.ElementWalker(stream);
                doc.nativeDocument = doc2;
                doc.Initialize(false);
            }
            catch (Exception ex)
            {
                if (ex is System.IO.FileNotFoundException ||
                    ex is ArgumentNullException || ex is ArgumentException ||
                    ex is NotSupportedException || ex is FileNotFoundException ||
                    ex is System.Security.SecurityException || ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException || ex is PathTooLongException ||
                    ex is ArgumentOutOfRangeException)
                {
                    //file open error
                    throw new DradaVexPdfException(ex.Message);
                }
                else if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)))
                {
                    //pdf open error
                    throw new DradaVexPdfException(ex.Message);
                }

                try
                {
                    doc = new PdfDocument();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
            }

            return doc;
        }

        /// <summary>
        /// Constructs a new PdfDocument from an existing file
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static PdfDocument FromStream(Stream stream, string password)
        {
            PdfDocument doc = null;
            const int errIdx = 5;

            if (stream == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            if (password == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            doc = new PdfDocument(1);

            try
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                LanriVia.ElementWalker doc2 = new LanriVia.ElementWalker(stream, password);
                doc.nativeDocument = doc2;
                doc.Initialize(false);
            }
            catch (Exception ex)
            {
                if (ex is System.IO.FileNotFoundException ||
                    ex is ArgumentNullException || ex is ArgumentException ||
                    ex is NotSupportedException || ex is FileNotFoundException ||
                    ex is System.Security.SecurityException || ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException || ex is PathTooLongException ||
                    ex is ArgumentOutOfRangeException)
                {
                    //file open error
                    throw new DradaVexPdfException(ex.Message);
                }
                else if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)))
                {
                    //pdf open error
                    throw new DradaVexPdfException(ex.Message);
                }

                try
                {
                    doc = new PdfDocument();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
            }

            return doc;
        }

        /// <summary>
        /// Constructs a new PdfDocument from an existing file
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static PdfDocument FromFile(string file)
        {
            PdfDocument doc = null;
            const int errIdx = 7;

            if (file == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            doc = new PdfDocument(1);

            try
            {
                LanriVia.ElementWalker doc2 = new LanriVia.ElementWalker(file);
                doc.nativeDocument = doc2;
                doc.Initialize(false);
            }
            catch (Exception ex)
            {
                if (ex is System.IO.FileNotFoundException ||
                    ex is ArgumentNullException || ex is ArgumentException ||
                    ex is NotSupportedException || ex is FileNotFoundException ||
                    ex is System.Security.SecurityException || ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException || ex is PathTooLongException ||
                    ex is ArgumentOutOfRangeException)
                {
                    //file open error
                    throw new DradaVexPdfException(ex.Message);
                }
                else if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)))
                {
                    //pdf open error
                    throw new DradaVexPdfException(ex.Message);
                }

                try
                {
                    doc = new PdfDocument();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
            }

            return doc;
        }

        /// <summary>
        /// Constructs a new PdfDocument from an existing file
        /// </summary>
        /// <param name="file"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static PdfDocument FromFile(string file, string password)
        {
            PdfDocument doc = null;
            const int errIdx = 0;

            if (file == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            if (password == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            doc = new PdfDocument(1);

            try
            {
                LanriVia.ElementWalker doc2 = new LanriVia.ElementWalker(file, password);
                doc.nativeDocument = doc2;
                doc.Initialize(false);
            }
            catch (Exception ex)
            {
                if (ex is System.IO.FileNotFoundException ||
                    ex is ArgumentNullException || ex is ArgumentException ||
                    ex is NotSupportedException || ex is FileNotFoundException ||
                    ex is System.Security.SecurityException || ex is DirectoryNotFoundException ||
                    ex is UnauthorizedAccessException || ex is PathTooLongException ||
                    ex is ArgumentOutOfRangeException)
                {
                    //file open error
                    throw new DradaVexPdfException(ex.Message);
                }
                else if (ex.Message != null && (ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx) || ex.Message == RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)))
                {
                    //pdf open error
                    throw new DradaVexPdfException(ex.Message);
                }

                try
                {
                    doc = new PdfDocument();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
            }

            return doc;
        }

        /// <summary>
        /// Creates a pdf standard
        /// </summary>
        /// <param name="standard">The requested pdf standard</param>
        /// <returns>The created PdfDocument</returns>
        public static PdfDocument CreateStandardPdf(PdfStandard standard)
        {
            PdfDocument document = null;
            const int errIdx = 19;

            document = new PdfDocument(1);

            try
            {
                LanriVia.ElementWalker document2 = new LanriVia.ElementWalker(LanriVia.PdfEnumConverter.ToInternalStandard(standard), LanriVia.PdfEnumConverter.ToInternalColorSpace(PdfColorSpace.Rgb), LanriVia.PdfEnumConverter.ToInternalColorProfile(PdfColorProfile.Custom));
                document.nativeDocument = document2;
                document.Initialize(true);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return document;
        }

        /// <summary>
        /// Creates a pdf object with a certain color space
        /// </summary>
        /// <param name="colorSpace">The requested color</param>
        /// <returns>The created PdfDocument</returns>
        public static PdfDocument CreateColorSpacePdf(PdfColorSpace colorSpace)
        {
            PdfDocument document = null;
            const int errIdx = 3;

            document = new PdfDocument(1);

            try
            {
                LanriVia.ElementWalker document2 = new LanriVia.ElementWalker(LanriVia.PdfEnumConverter.ToInternalStandard(PdfStandard.Pdf), LanriVia.PdfEnumConverter.ToInternalColorSpace(colorSpace), LanriVia.PdfEnumConverter.ToInternalColorProfile(PdfColorProfile.Custom));
                document.nativeDocument = document2;
                document.Initialize(true);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return document;
        }

        /// <summary>
        /// Creates a pdf object with a certain color profile
        /// </summary>
        /// <param name="colorProfile">The requested color profile</param>
        /// <returns>The created PdfDocument</returns>
        public static PdfDocument CreateColorProfilePdf(PdfColorProfile colorProfile)
        {
            PdfDocument document = null;
            const int errIdx = 4;

            document = new PdfDocument(1);

            try
            {
                LanriVia.ElementWalker document2 = new LanriVia.ElementWalker(LanriVia.PdfEnumConverter.ToInternalStandard(PdfStandard.Pdf), LanriVia.PdfEnumConverter.ToInternalColorSpace(PdfColorSpace.Rgb), LanriVia.PdfEnumConverter.ToInternalColorProfile(colorProfile));
                document.nativeDocument = document2;
                document.Initialize(true);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return document;
        }

        internal static PdfDocument WrapNative(LanriVia.ElementWalker nativeDoc)
        {
            PdfDocument pdfDocument;
            const int errIdx = 18;

            try
            {
                pdfDocument = new PdfDocument(1);
                pdfDocument.nativeDocument = nativeDoc;
                pdfDocument.isWrapped = true;
                pdfDocument.Initialize(false);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return pdfDocument;
        }

        internal void Initialize(bool isNewDocument)
        {
            documentMargins = new PdfDocumentMargins(nativeDocument.Destination);

            pages = new PdfPagesCollection(this);

            fonts = new PdfFontsCollection(this);

            repeatCanvases = new PdfRepeatCanvasCollection(this);

            security = new PdfDocumentSecurity(this);

            properties = new PdfDocumentProperties(this);

            viewer = new PdfDocumentViewer(this);

            tableOfContents = new PdfDocTableOfContents();

            htmlSections = new List<LanriVia.PdfCanvas2>();

            externalDocuments = new List<PdfDocument>();

            if (isNewDocument && !isWrapped)
                nativeDocument.SetState(LanriVia.NativeFlags.Default);

            if (!isWrapped)
            {
                nativeDocument.Target = LanriVia.CanvasEventFactory.Create(null);

                if (isNewDocument)
                {
                    try
                    {
                        nativeDocument.CurrentElement().SetProducer(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region candidates for interface public
        /// <summary>
        /// Gets the product serial number
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return nativeDocument.Target.GetSource();
            }
            set
            {
                nativeDocument.Target.SetSource(value);
            }
        }
        #endregion

        #region public interface
        /// <summary>
        /// Close the pdf document
        /// </summary>
        public void Close()
        {
            try
            {
                nativeDocument.DisposeResources();
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)));
            }
        }

        /// <summary>
        /// Release an eventual source document associated with the current document
        /// </summary>
        public void ReleaseSourceDoc()
        {
            try
            {
                nativeDocument.CloseOutputStream();
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
            }
        }
    
        /// <summary>
        /// Writes the pdf document to a pdf file
        /// </summary>
        /// <param name="outputFile">the full path of the pdf file</param>
        public void WriteToFile(string outputFile)
        {
            do
            {
                this.PrepareForWrite();
                try
                {
                    nativeDocument.SaveToFile(outputFile);
                }
                catch (Exception ex)
                {
                    const int errIdx = 3;
                    if (ex is System.IO.IOException || ex is LanriVia.ParseException ||
                        ex is System.Security.SecurityException)
                    {
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx), ex.Message));
                    }
                    else if (ex is System.Threading.ThreadAbortException)
                    {
                        //retreat silently
                    }
                    else
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
                finally
                {
                    this.ReleaseExternalDocuments();
                }
            } while (false);
        }

        /// <summary>
        /// Writes the pdf document to a stream
        /// </summary>
        /// <param name="outputStream">the output stream</param>
        public void WriteToStream(Stream outputStream)
        {
            do
            {
                this.PrepareForWrite();
                try
                {
                    nativeDocument.SaveToStream(outputStream);
                }
                catch (Exception ex)
                {
                    const int errIdx = 9;
                    if (ex is System.IO.IOException || ex is LanriVia.ParseException ||
                        ex is System.Security.SecurityException)
                    {
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx), ex.Message));
                    }
                    else if (ex is System.Threading.ThreadAbortException)
                    {
                        //retreat silently
                    }
                    else
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
                finally
                {
                    this.ReleaseExternalDocuments();
                }
            } while (false);
        }

        /// <summary>
        /// Writes the pdf document to a byte array
        /// </summary>
        /// <returns></returns>
        public byte[] WriteToMemory()
        {
            byte[] pdfBytes = null;
            MemoryStream memStream;

            do
            {
                this.PrepareForWrite();

                pdfBytes = null;
                memStream = new MemoryStream();
                try
                {
                    nativeDocument.SaveToStream(memStream);
                    pdfBytes = new byte[memStream.Length];
                    // copy serialized data into the byte array
                    Array.Copy(memStream.GetBuffer(), pdfBytes, pdfBytes.Length);
                }
                catch (Exception ex)
                {
                    const int errIdx = 3;
                    if (ex is System.IO.IOException || ex is LanriVia.ParseException ||
                        ex is System.Security.SecurityException)
                    {
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx), ex.Message));
                    }
                    else if (ex is System.Threading.ThreadAbortException)
                    {
                        //retreat silently
                    }
                    else
                        throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }
                finally
                {
                    memStream.Close();
                    memStream = null;
                    this.ReleaseExternalDocuments();
                }
            } while (false);

            return pdfBytes;
        }

        void PrepareForWrite()
        {
            try
            {
                this.BuildTableOfContents();
            }
            catch
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
        }

        void ReleaseExternalDocuments()
        {
            if (CloseExternalDocuments)
                return;

            if (TableOfContents.CloseAdditionalDocuments)
            {
                foreach (PdfDocument doc in externalDocuments)
                {
                    try
                    {
                        doc.Close();
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region TOC methods

        void BuildTableOfContents()
        {
            int addIndex = 0;
            int createdPages = 0;
            int tocPages = 0;
            List<int> sectionIndices;
            List<ArrayList> entryIndices;
            PdfPageSize firstSize;
            PdfPageOrientation firstOrientation;
            PdfDocumentMargins firstMargins;
            int tableWidth;
            string tocHtml;
            string convertHtml;
            PdfPage dstPage;
            PdfHtml dstHtml;

            //insert the documents waiting to be added in front of the table of contents
            foreach (ArrayList insertion in TableOfContents.PendingInsertions)
            {
                object source = insertion[0];
                bool applyHeaderAndFooter = (bool)insertion[1];
                bool applyHeaderInFirstPage = (bool)insertion[2];
                bool applyFooterInFirstPage = (bool)insertion[3];
                PdfDocument sourceDocument = null;

                if (source is PdfDocument)
                {
                    sourceDocument = source as PdfDocument;
                }
                else if (source is string)
                {
                    sourceDocument = FromFile(source as string);
                }
                else if (source is Stream)
                {
                    Stream sourceStream = source as Stream;
                    if (sourceStream.CanSeek)
                        sourceStream.Position = 0;
                    sourceDocument = FromStream(sourceStream);
                }

                if (sourceDocument != null)
                {
                    AddDocument(addIndex, sourceDocument, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
                    addIndex += sourceDocument.Pages.Count;
                }
            }

            PdfPage firstPage = Pages[addIndex];
            firstSize = new PdfPageSize(firstPage.Size.Width, firstPage.Size.Height);
            firstOrientation = firstPage.Orientation;
            firstMargins = firstPage.Margins;
            tableWidth = (int)(firstSize.Width * 96f / 72f);
            tocHtml = this.BuildTocHtml(htmlSections, Pages.Count, addIndex, 0,
                true, tableWidth, out sectionIndices, out entryIndices);

            if (tocHtml == null || tocHtml.Length <= 0)
                return;

            //measure the number of pages needed by the table of contents
            if (TableOfContents.AddPageNumbers && !TableOfContents.ExclusivePageNumbering)
            {
                PdfDocument docToc = new PdfDocument();
                try
                {
                    PdfPage page;
                    page = docToc.AddPage(firstSize, firstMargins, firstOrientation);

                    if (TableOfContents.DisplayHeader && Header != null)
                        docToc.CreateHeaderCanvas(Header.Height);
                    if (TableOfContents.DisplayFooter && Footer != null)
                        docToc.CreateFooterCanvas(Footer.Height);

                    PdfHtml htmlToc = new PdfHtml(tocHtml, null);
                    htmlToc.BrowserWidth = Math.Max(TableOfContents.TableWidth <= 0 ? tableWidth : TableOfContents.TableWidth, 600);
                    htmlToc.ForceFitDestWidth = true;
                    page.Layout(htmlToc);

                    tocPages = docToc.Pages.Count;
                }
                finally
                {
                    docToc.Close();
                }
            }

            convertHtml = tocHtml;

            if (TableOfContents.AddPageNumbers && !TableOfContents.ExclusivePageNumbering)
            {
                convertHtml = this.BuildTocHtml(htmlSections, Pages.Count, addIndex, tocPages,
                    false, tableWidth, out sectionIndices, out entryIndices);
            }

            if (convertHtml == null || convertHtml.Length <= 0)
                return;

            //add pages
            dstPage = AddPageAtIndex(addIndex, firstSize, firstMargins, firstOrientation);
            dstHtml = new PdfHtml(convertHtml, null);
            dstHtml.BrowserWidth = Math.Max(TableOfContents.TableWidth <= 0 ? tableWidth : TableOfContents.TableWidth, 600);
            dstHtml.ForceNewPdfPages = true;
            dstHtml.ForceFitDestWidth = true;
            dstHtml.PageCreatingEvent += new PdfPageCreatingDelegate(OnTocPageCreating);

            try
            {
                dstPage.Layout(dstHtml);
            }
            finally
            {
                dstHtml.PageCreatingEvent -= new PdfPageCreatingDelegate(OnTocPageCreating);
            }

            createdPages = dstHtml.ConversionInfo.PdfRegions.Length;

            //add the pages estimated for the table of contents and not created by the conversion
            if (TableOfContents.AddPageNumbers)
            {
                for (int pageIdx = createdPages; pageIdx < tocPages; pageIdx++)
                    AddPageAtIndex(addIndex + createdPages, firstSize, firstMargins, firstOrientation);
            }

            //set repeat canvases base page numbers
            if (TableOfContents.ExclusivePageNumbering)
            {
                for (int i = 0; i < RepeatCanvases.Count; i++)
                {
                    RepeatCanvases[i].FirstPageNumber += -addIndex - createdPages + 1;
                    RepeatCanvases[i].AdjustPageCount += -addIndex - createdPages;
                }
            }

            #region link the toc entries to their destinations
            for (int listIdx = 0; listIdx < sectionIndices.Count; listIdx++)
            {
                int srcIdx = sectionIndices[listIdx];
                ArrayList entryList = entryIndices[listIdx];

                for (int entryNo = 0; entryNo < entryList.Count; entryNo++)
                {
                    int entryIdx = (int)entryList[entryNo];

                    string mapKey = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), srcIdx, entryIdx);

                    HtmlElementInfo collectElem = dstHtml.ConversionInfo.SelectedHtmlElementsInfo.FindElementByCollectID(mapKey);
                    if (collectElem != null)
                    {
                        LanriVia.ContentBox map = (LanriVia.ContentBox)htmlSections[srcIdx].Graphics.GetByIndex(entryIdx);

                        PdfDestination dstDest = new PdfDestination(Pages[addIndex + map.Index() + createdPages], map.Origin());

                        for (int regionIdx = 0; regionIdx < collectElem.PdfRegions.Length; regionIdx++)
                        {
                            PdfPageRegion region = collectElem.PdfRegions[regionIdx];

                            CreatePdfLink(Pages[region.PageIndex], region.Rectangle, dstDest);
                        }
                    }
                }
            }
            #endregion

            TableOfContents.TableStartPageIndex = addIndex;
            TableOfContents.TablePageTotal = createdPages;
        }

        void OnTocPageCreating(PdfPageCreatingParams pageParams)
        {
            pageParams.PdfPage.DisplayHeader = TableOfContents.DisplayHeader && !TableOfContents.ExclusivePageNumbering;
            pageParams.PdfPage.DisplayFooter = TableOfContents.DisplayFooter && !TableOfContents.ExclusivePageNumbering;

            Color backColor = TableOfContents.BackgroundColor;
            if (!backColor.IsEmpty)
            {
                //fill the entire page with the background color so if the page is split the entire page has that color
                RectangleF r = pageParams.PdfPage.DrawableRectangle;
                PdfRectangle rect = new PdfRectangle(0, 0, r.Width, r.Height);
                rect.BackColor = TableOfContents.BackgroundColor;
                pageParams.PdfPage.Layout(rect);
            }
        }

        private string BuildTocHtml(List<LanriVia.PdfCanvas2> sections, int pageCount, int tocIndex, int tocPageCount, bool estimatePageNumbers, int tableWidth, 
            out List<int> sectionIndices, out List<ArrayList> entryIndices)
        {
            const int sHtmlIdx = 12;

            entryIndices = new List<ArrayList>();
            sectionIndices = new List<int>();

            bool hasOneOrMoreEntries = false;
            foreach (LanriVia.PdfCanvas2 section in sections)
            {
                if (section.Graphics.Count > 0)
                {
                    hasOneOrMoreEntries = true;
                    break;
                }
            }

            if (hasOneOrMoreEntries == false)
                return string.Empty;   //no toc entries

            string tableStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx);
            if (TableOfContents.TableStyle != null && TableOfContents.TableStyle.Length > 0)
                tableStyle = TableOfContents.TableStyle;

            int width = TableOfContents.TableWidth <= 0 ? tableWidth : TableOfContents.TableWidth;
            string tableHeader = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx), tableStyle, Math.Max(width, 600));
            string tableFooter = RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx);

            StringBuilder sb = new StringBuilder(tableHeader);
            sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));

            if (TableOfContents.TableTitle != null && TableOfContents.TableTitle.Length > 0)
            {
                string titleStyle = RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx);
                if (TableOfContents.TableTitleStyle != null && TableOfContents.TableTitleStyle.Length > 0)
                    titleStyle = TableOfContents.TableTitleStyle;

                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx), titleStyle, TableOfContents.TableTitle);
            }

            Stack levelStack = new Stack();
            int sectionIndex = -1;

            foreach (LanriVia.PdfCanvas2 section in sections)
            {
                if (TableOfContents.NewSectionForEachHtml)
                    levelStack.Clear();

                sectionIndex++;
                ArrayList sectionEntries = new ArrayList();
                SortedList entries = section.Graphics;

                if (entries.Count == 0)
                    continue;

                int numberLength = pageCount.ToString().Length + 1;

                for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
                {
                    LanriVia.ContentBox entry = (LanriVia.ContentBox)entries.GetByIndex(entryIndex);

                    if (entry.Index() < 0)
                        continue;

                    while (levelStack.Count > 0 && !(entry.Level() > (uint)levelStack.Peek()))
                        levelStack.Pop();

                    levelStack.Push(entry.Level());
                    int level = levelStack.Count;
                    string entryStyle = (string)TableOfContents.TocEntryStyles[level];
                    string pageNumberStyle = (string)TableOfContents.PageNumberStyles[level];

                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));
                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));

                    for (int indent = 0; indent < level - 1; indent++)
                        sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));

                    if (!TableOfContents.AddPageNumbers)
                    {
                        sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx),
                            9 - level, entryStyle, entryIndex, entry.Label(), sectionIndex);
                    }
                    else
                    {
                        string pageNumberText;

                        if (estimatePageNumbers && !TableOfContents.ExclusivePageNumbering)
                        {
                            //a placeholder as wide as the largest page number
                            pageNumberText = new string('9', numberLength);
                        }
                        else
                        {
                            int pageNumber;
                            if (TableOfContents.ExclusivePageNumbering)
                                pageNumber = TableOfContents.FirstPageIndex + entry.Index() + 1;
                            else
                                pageNumber = TableOfContents.FirstPageIndex + entry.Index() + tocIndex + 1 + tocPageCount;
                            pageNumberText = pageNumber.ToString();
                        }

                        sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx),
                            7 - level, entryStyle, entryIndex, entry.Label(), pageNumberStyle, pageNumberText, sectionIndex);
                    }

                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));
                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));
                    sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", sHtmlIdx));

                    sectionEntries.Add(entryIndex);
                }

                if (sectionEntries.Count > 0)
                {
                    sectionIndices.Add(sectionIndex);
                    entryIndices.Add(sectionEntries);
                }
            }

            //toc footer
            sb.AppendLine(tableFooter);

            return sb.ToString();
        }

        #endregion


        #region various candidates for the public interface
        /// <summary>
        /// Gets the collection of pages for this pdf document
        /// </summary>
        public PdfPagesCollection Pages
        {
            get
            {
                return pages;
            }
        }

        /// <summary>
        /// Gets the fonts collection for this PdfDocument
        /// <para>
        /// The PdfDocument has a default Fonts collection that is shared by document's pages. 
        /// </para>
        /// </summary>
        /// <remarks>
        /// The fonts used in all pages are embedded so the pdf can be viewed independent on machines/browsers that have 
        /// the required font or not
        /// </remarks>
        public PdfFontsCollection Fonts
        {
            get { return fonts; }
        }

        /// <summary>
        /// Gets the collection of PdfRepeatCanvas objects defined in this document
        /// </summary>
        public PdfRepeatCanvasCollection RepeatCanvases
        {
            get
            {
                return repeatCanvases;
            }
        }

        /// <summary>
        /// Gets or sets the default document margins.
        /// <para>These margins will be applied to document pages when they are created, if margins are not specified</para>
        /// </summary>
        public PdfDocumentMargins Margins
        {
            get { return documentMargins; }
            set
            {
                if (isWrapped)
                    return;

                documentMargins = value;
                nativeDocument.Destination = documentMargins.marginValues;
            }
        }

        /// <summary>
        /// The definition of the pdf document header
        /// </summary>
        public PdfDocumentHeader Header
        {
            get
            {
                return repeatCanvases.Header;
            }
            set
            {
                if (!isWrapped)
                    repeatCanvases.Header = value;
            }
        }

        /// <summary>
        /// The definition of the pdf document footer
        /// </summary>
        public PdfDocumentFooter Footer
        {
            get
            {
                return repeatCanvases.Footer;
            }
            set
            {
                if (!isWrapped)
                    repeatCanvases.Footer = value;
            }
        }

        /// <summary>
        /// Creates a standard header canvas
        /// </summary>
        /// <param name="width">The width in points</param>
        /// <param name="height">The height in points</param>
        /// <returns>The created PdfDocumentHeader instance</returns>
        public PdfDocumentHeader CreateHeaderCanvas(float width, float height)
        {
            PdfRepeatCanvas rc;
            rc = repeatCanvases.CreateCanvasOfSize(width, height);
            return new PdfDocumentHeader(rc.document, rc.canvasCore);
        }

        /// <summary>
        /// Creates a standard header canvas having the width of the first page in document collection.
        /// <para>
        /// The header definition is then assigned to the Header property.
        /// </para>
        /// </summary>
        /// <param name="height">The height in points</param>
        /// <returns>The created PdfDocumentHeader instance</returns>
        public PdfDocumentHeader CreateHeaderCanvas(float height)
        {
            PdfRepeatCanvas rc;
            const int sErrIdx = 9;

            if (Pages.Count == 0)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx));

            RectangleF rect = Pages[0].DrawableRectangle;
            rc = repeatCanvases.CreateCanvasOfSize(rect.Width, height);
            this.Header = new PdfDocumentHeader(rc.document, rc.canvasCore);
            return this.Header;
        }

        /// <summary>
        /// Creates a standard footer canvas
        /// </summary>
        /// <param name="width">The width in points</param>
        /// <param name="height">The height in points</param>
        /// <returns>The created PdfDocumentFooter instance</returns>
        public PdfDocumentFooter CreateFooterCanvas(float width, float height)
        {
            PdfRepeatCanvas rc;
            rc = repeatCanvases.CreateCanvasOfSize(width, height);
            return new PdfDocumentFooter(rc.document, rc.canvasCore);
        }

        /// <summary>
        /// Creates a standard footer canvas having the width of the first page in document collection.
        /// <para>
        /// The footer definition is then assigned to the Footer property.
        /// </para>
        /// </summary>
        /// <param name="height">The height in points</param>
        /// <returns>The created PdfDocumentFooter instance</returns>
        public PdfDocumentFooter CreateFooterCanvas(float height)
        {
            PdfRepeatCanvas rc;
            const int sErrIdx = 13;
            if (Pages.Count == 0)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx));

            RectangleF rect = Pages[0].DrawableRectangle;
            rc = repeatCanvases.CreateCanvasOfSize(rect.Width, height);
            this.Footer = new PdfDocumentFooter(rc.document, rc.canvasCore);
            
            return this.Footer;
        }

        /// <summary>
        /// Creates a repeated canvas in the specified bounds
        /// </summary>
        /// <param name="bounds">The canvas bounds in pdf page points</param>
        /// <returns>The created PdfRepeatCanvas instance</returns>
        public PdfRepeatCanvas CreateRepeatedCanvas(RectangleF bounds)
        {
            return repeatCanvases.CreateCanvasInBounds(bounds);
        }

        /// <summary>
        /// Adds a new page in the document using default page size and document margins
        /// </summary>
        /// <returns></returns>
        public PdfPage AddPage()
        {
            return pages.AddPage();
        }

        /// <summary>
        /// Adds a new page having default page size and the specified margins
        /// </summary>
        /// <param name="margins">The margins as an instance of PdfDocumentMargins class</param>
        /// <returns></returns>
        public PdfPage AddPage(PdfDocumentMargins margins)
        {
            return pages.AddPage(margins);
        }

        /// <summary>
        /// Creates a page with the specified size and document margins and adds it to the collection of pages
        /// </summary>
        /// <param name="size">The page size</param>
        /// <param name="margins">The margins as an instance of PdfDocumentMargins class</param>
        public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins)
        {
            return pages.AddPage(size, margins);
        }

        /// <summary>
        /// Adds a page with the specified size, margins and orientation
        /// </summary>
        /// <param name="size"></param>
        /// <param name="margins"></param>
        /// <param name="orientation"></param>
        /// <returns></returns>
        public PdfPage AddPage(PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
        {
            return pages.AddPage(size, margins, orientation);
        }

        /// <summary>
        /// Adds a page with the specified size, margins and orientation
        /// </summary>
        /// <param name="index"></param>
        /// <param name="size"></param>
        /// <param name="margins"></param>
        /// <param name="orientation"></param>
        /// <returns></returns>
        public PdfPage AddPageAtIndex(int index, PdfPageSize size, PdfDocumentMargins margins, PdfPageOrientation orientation)
        {
            return pages.AddPageAtIndex(index, size, margins, orientation);
        }

        /// <summary>
        /// Adds an instance of a PdfPage class to the collections of pages
        /// </summary>
        /// <param name="page"></param>
        public void AddPage(PdfPage page)
        {
            pages.AddPage(page);
        }

        /// <summary>
        /// Adds an instance of a PdfPage class to the collections of pages, at the specified index
        /// </summary>
        /// <param name="index">Index at which the page is added</param>
        /// <param name="page">The page to be added</param>
        public void AddPageAtIndex(int index, PdfPage page)
        {
            pages.AddPageAtIndex(index, page);
        }

        /// <summary>
        /// Remove a PdfPage object from the collection of pages
        /// </summary>
        /// <param name="page"></param>
        public void RemovePage(PdfPage page)
        {
            pages.Remove(page);
        }

        /// <summary>
        /// Remove a PdfPage object from the collection of pages
        /// </summary>
        /// <param name="index"></param>
        public void RemovePage(int index)
        {
            pages.Remove(index);
        }

        /// <summary>
        /// Adds a complete document to the end of the document
        /// </summary>
        /// <param name="document">The source document to be added</param>
        public void AddDocument(PdfDocument document)
        {
            const int sErrIdx = 0;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            AddDocument(document, 0, document.Pages.Count);
        }

        /// <summary>
        /// Adds a block pages from a document to.the end of the document
        /// </summary>
        /// <param name="document">The source document to be added</param>
        /// <param name="from">Zero based index of the source page from which the copying starts</param>
        /// <param name="count">Number of pages to copy</param>
        public void AddDocument(PdfDocument document, int from, int count)
        {
            int i;
            const int sErrParams = 7;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from >= document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (count < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from + count > document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            PdfPageAddedFromAnotherDocParams docParams;
            try
            {
                for (i = from; i < from + count; i++)
                {
                    Pages.AddPage(document.Pages[i]);

                    if (pageAddedFromAnotherDoc != null)
                    {
                        docParams = new PdfPageAddedFromAnotherDocParams(Pages[Pages.Count - 1], Pages.Count - 1);
                        pageAddedFromAnotherDoc(docParams);
                    }
                }
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));
            }

            if (from == 0 && count == document.Pages.Count)
            {
                try
                {
                    foreach (PdfOutline srcOutline in document.Outlines)
                    {
                        Outlines.Tree.Add(srcOutline.Impl);
                    }
                }
                catch { }

                try
                {
                    nativeDocument.AddChildDocument(document.nativeDocument);
                }
                catch { }
            }

            try
            {
                nativeDocument.PendingItems.Add(document.nativeDocument);
            }
            catch { }
        }

        /// <summary>
        /// Adds a complete document to the end of the document and applies the header and footer if requested
        /// </summary>
        /// <param name="document">The source document to be added</param>
        /// <param name="applyHeaderAndFooter">Boolean value indicating whether the header and footer will be applied to source pages</param>
        /// <param name="applyHeaderInFirstPage">Boolean value indicating whether the header will be applied to the first added page</param>
        /// <param name="applyFooterInFirstPage">Boolean value indicating whether the footer will be applied to the first added page</param>
        public void AddDocument(PdfDocument document, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
        {
            const int sErrIdx = 2;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            AddDocument(document, 0, document.Pages.Count, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
        }

        /// <summary>
        /// Adds a block pages from a document to the end of the document and applies the header and footer if requested
        /// </summary>
        /// <param name="document">The source document to be added</param>
        /// <param name="from">Zero based index of the source page from which the copying starts</param>
        /// <param name="count">Number of pages to copy</param>
        /// <param name="applyHeaderAndFooter">Boolean value indicating whether the header and footer will be applied to source pages</param>
        /// <param name="applyHeaderInFirstPage">Boolean value indicating whether the header will be applied to the first added page</param>
        /// <param name="applyFooterInFirstPage">Boolean value indicating whether the footer will be applied to the first added page</param>
        public void AddDocument(PdfDocument document, int from, int count, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
        {
            const int sErrIdx = 6;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from >= document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (count < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from + count > document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (!applyHeaderAndFooter || !document.nativeDocument.IsCollapsed())
            {
                AddDocument(document, from, count); //simple adding of docs
                return;
            }

            try
            {
                nativeDocument.AddPageEventHandler(new LanriVia.NativePageHandler(this.OnPageAddedFromNative));
                nativeDocument.LayoutElements(Pages.Count, document.nativeDocument, from, from + count - 1, applyHeaderInFirstPage, applyFooterInFirstPage);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
            finally
            {
                nativeDocument.RemovePageEventHandler(new LanriVia.NativePageHandler(this.OnPageAddedFromNative));
            }

            try
            {
                nativeDocument.PendingItems.Add(document.nativeDocument);
            }
            catch { }
        }

        /// <summary>
        /// Adds a complete document to the specified location in the current document
        /// </summary>
        /// <param name="startIndex">The index in destination document at which the insertion of source pages from source document</param>
        /// <param name="document">The source document to be added</param>
        public void AddDocument(int startIndex, PdfDocument document)
        {
            const int sErrIdx = 5;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            AddDocument(startIndex, document, 0, document.Pages.Count);
        }

        /// <summary>
        /// Copies pages from source document starting at specified index and inserts them at a specified index in the destination document
        /// </summary>
        /// <param name="startIndex">The index in destination document at which the insertion of source pages from source document</param>
        /// <param name="document">The source document to be added</param>
        /// <param name="from">Zero based index of the source page from which the copying starts</param>
        /// <param name="count">Number of pages to copy</param>
        public void AddDocument(int startIndex, PdfDocument document, int from, int count)
        {
            int i, ii;
            const int sErrParams = 14;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (startIndex < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from >= document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (count < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            if (from + count > document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));

            int insertIndex = startIndex > Pages.Count ? Pages.Count : startIndex;

            PdfPageAddedFromAnotherDocParams docParams;

            try
            {
                for (i = from; i < from + count; i++)
                {
                    ii = insertIndex + i - from;
                    Pages.AddPageAtIndex(ii, document.Pages[i]);

                    if (pageAddedFromAnotherDoc != null)
                    {
                        docParams = new PdfPageAddedFromAnotherDocParams(Pages[ii], ii);
                        pageAddedFromAnotherDoc(docParams);
                    }
                }
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrParams)));
            }

            if (from == 0 && count == document.Pages.Count)
            {
                try
                {
                    foreach (PdfOutline srcOutline in document.Outlines)
                    {
                        Outlines.Tree.Add(srcOutline.Impl);
                    }
                }
                catch { }

                try
                {
                    nativeDocument.AddChildDocument(document.nativeDocument);
                }
                catch { }
            }

            try
            {
                nativeDocument.PendingItems.Add(document.nativeDocument);
            }
            catch { }
        }

        /// <summary>
        /// Copies pages from source document starting with specified index and inserts them at a specified index in the destination document
        /// </summary>
        /// <param name="startIndex">The index in destination document at which the insertion of source pages from source document</param>
        /// <param name="document">The source document to be added</param>
        /// <param name="applyHeaderAndFooter">Boolean value indicating whether the header and footer will be applied to source pages</param>
        /// <param name="applyHeaderInFirstPage">Boolean value indicating whether the header will be applied to the first added page</param>
        /// <param name="applyFooterInFirstPage">Boolean value indicating whether the footer will be applied to the first added page</param>
        public void AddDocument(int startIndex, PdfDocument document, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
        {
            const int sErrIdx = 18;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            AddDocument(startIndex, document, 0, document.Pages.Count, applyHeaderAndFooter, applyHeaderInFirstPage, applyFooterInFirstPage);
        }

        /// <summary>
        /// Copies pages from source document starting at specified index and inserts them at a specified index in the destination document
        /// </summary>
        /// <param name="startIndex">The index in destination document at which the insertion of source pages from source document</param>
        /// <param name="document">The source document to be added</param>
        /// <param name="from">Zero based index of the source page from which the copying starts</param>
        /// <param name="count">Number of pages to copy</param>
        /// <param name="applyHeaderAndFooter">Boolean value indicating whether the header and footer will be applied to source pages</param>
        /// <param name="applyHeaderInFirstPage">Boolean value indicating whether the header will be applied to the first added page</param>
        /// <param name="applyFooterInFirstPage">Boolean value indicating whether the footer will be applied to the first added page</param>
        public void AddDocument(int startIndex, PdfDocument document, int from, int count, bool applyHeaderAndFooter, bool applyHeaderInFirstPage, bool applyFooterInFirstPage)
        {
            const int sErrIdx = 6;

            if (document == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (startIndex < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from >= document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (count < 0)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (from + count > document.Pages.Count)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));

            if (!applyHeaderAndFooter || !document.nativeDocument.IsCollapsed())
            {
                AddDocument(startIndex, document, from, count); //simple adding of docs
                return;
            }

            try
            {
                nativeDocument.AddPageEventHandler(new LanriVia.NativePageHandler(this.OnPageAddedFromNative));
                nativeDocument.LayoutElements(startIndex, document.nativeDocument, from, from + count - 1, applyHeaderInFirstPage, applyFooterInFirstPage);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
            finally
            {
                nativeDocument.RemovePageEventHandler(new LanriVia.NativePageHandler(this.OnPageAddedFromNative));
            }

            try
            {
                nativeDocument.PendingItems.Add(document.nativeDocument);
            }
            catch { }
        }

        private void OnPageAddedFromNative(LanriVia.ObjectReference pageRef)
        {
            if (pageAddedFromAnotherDoc != null)
            {
                PdfPageAddedFromAnotherDocParams addedDocParams = new PdfPageAddedFromAnotherDocParams(Pages[pageRef.GetIndex], pageRef.GetIndex);
                pageAddedFromAnotherDoc(addedDocParams);
            }
        }
        #endregion

        #region various fonts methods

        /// <summary>
        /// Creates and adds a PdfFont object to the collection of fonts for this document, based on a font true type file
        /// </summary>
        /// <param name="fontFilePath">the full path of the font file (.ttf)</param>
        /// <returns>PdfFont object created based on the specified font</returns>
        public PdfFont CreateFont(string fontFilePath)
        {
            return fonts.CreateFont(fontFilePath);
        }

        /// <summary>
        /// Creates and adds a PdfFont object to the collection of fonts for this document, based on the specified font
        /// </summary>
        /// <param name="font">The font from which the pdf font is created</param>
        /// <returns>PdfFont object created based on the specified font</returns>
        public PdfFont CreateFont(Font font)
        {
            return fonts.CreateFont(font, true);
        }

        /// <summary>
        /// Creates and adds a PdfFont object to the collection of fonts for this document, based on the specified font
        /// </summary>
        /// <param name="font">The font from which the pdf font is created</param>
        /// <param name="embed"></param>
        /// <returns>PdfFont object created based on the specified font</returns>
        public PdfFont CreateFont(Font font, bool embed)
        {
            return fonts.CreateFont(font, embed);
        }

        /// <summary>
        /// Creates and adds a PdfFont object to the collection of fonts for this document, based on one of the standard pdf Base14 fonts
        /// </summary>
        /// <param name="font">The standard font</param>
        /// <returns>PdfFont object created based on the standard font</returns>
        public PdfFont CreateStandardFont(PdfStandardFont font)
        {
            return fonts.CreateStandardFont(font);
        }

        /// <summary>
        /// Gets the interactive form for this pdf document
        /// </summary>
        public PdfForm Form
        {
            get
            {
                if (form == null)
                    form = new PdfForm(this, nativeDocument.ContentWriter);

                return form;
            }
        }
        #endregion

        #region security
        /// <summary>
        /// Gets the PdfDocumentSecurity object that can be used for adding password protection and document permissions
        /// </summary>
        public PdfDocumentSecurity Security
        {
            get
            {
                return security;
            }
        }
        #endregion

        #region other pdf document properties
        /// <summary>
        /// Gets the document properties collection
        /// </summary>
        public PdfDocumentProperties Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Gets the table of contents settings for this document
        /// </summary>
        public PdfDocTableOfContents TableOfContents
        {
            get
            {
                return tableOfContents;
            }
        }

        /// <summary>
        /// Get the viewer preferences object for this document
        /// </summary>
        public PdfDocumentViewer Viewer
        {
            get
            {
                return viewer;
            }
        }
        #endregion

        #region outlines
        /// <summary>
        /// Creates a new top outline item
        /// </summary>
        /// <param name="text">Text of outline item</param>
        /// <param name="destination">The destination</param>
        /// <returns>the created outline item</returns>
        public PdfOutline CreateTopOutline(string text, PdfDestination destination)
        {
            LanriVia.ElementBlock child;
            PdfOutline newOutline;
            const int errIdx = 6;
            try
            {
                child = (LanriVia.ElementBlock)((LanriVia.PageList)nativeDocument.GetCanvasHost()).AddPageNamed(text, destination == null ? null : destination.Native);
                newOutline = PdfOutline.Create(this, child);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return newOutline;
        }

        /// <summary>
        /// Creates a child outline of the specified parent outline
        /// </summary>
        /// <param name="text">Text of the outline item</param>
        /// <param name="destination">The destination</param>
        /// <param name="parentOutline">The parent outline of the outline item to be created</param>
        /// <returns>the created outline item</returns>
        public PdfOutline CreateChildOutline(string text, PdfDestination destination, PdfOutline parentOutline)
        {
            LanriVia.ElementBlock child;
            const int sErrIdx = 18;

            if (parentOutline == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx));

            try
            {
                child = (LanriVia.ElementBlock)((LanriVia.PageList)parentOutline.Impl.Content()).AddPageNamed(text, destination != null ? destination.Native : null);
                return PdfOutline.Create(this, child);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }

        /// <summary>
        /// Gets the document outlines
        /// </summary>
        public PdfOutlinesCollection Outlines
        {
            get
            {
                PdfOutlinesCollection outlines;
                const int errIdx = 5;

                try
                {
                    outlines = new PdfOutlinesCollection(this);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
                }

                return outlines;
            }
        }
        #endregion

        #region attachments

        /// <summary>
        /// Creates a PDF attachment in a stream
        /// </summary>
        /// <param name="stream">The stream from which the attachment is created</param>
        /// <param name="name">The name that will appear for the attachement</param>
        public void CreateAttachmentFromStream(System.IO.Stream stream, string name)
        {
            CreateAttachmentFromStream(stream, name, name);
        }

        /// <summary>
        /// Creates a PDF attachment in a stream with a description
        /// </summary>
        /// <param name="stream">The stream from which the attachment is created</param>
        /// <param name="name">The name that will appear for the attachement</param>
        /// <param name="description">A description of the attachment</param>
        public void CreateAttachmentFromStream(System.IO.Stream stream, string name, string description)
        {
            const int sErrIdx = 0;

            try
            {
                nativeDocument.AddStreamAttachment(stream, name, description);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }

        /// <summary>
        /// Adds an attachment on a specified page in a specified rectangle
        /// </summary>
        /// <param name="page">The PdfPage the attachment will be created on</param>
        /// <param name="iconBounds">The rectangle for the icon that will appear on the page; if width or height are 0 the width and height will be replaced by the default values which is 14 points</param>
        /// <param name="iconType">The attachment icon type</param>
        /// <param name="stream">The stream from which the attachment is created</param>
        /// <param name="name">The name that will appear for the attachment</param>
        /// <returns>The created PdfAttachment instance</returns>
        public PdfAttachment CreateAttachmentFromStream(PdfPage page, RectangleF iconBounds, PdfAttachIconType iconType, System.IO.Stream stream, string name)
        {
            LanriVia.IModeAccessor attachment;
            PdfAttachment pdfAttachment;
            const int errIdx = 8;

            try
            {
                attachment = nativeDocument.CreateStreamElement(page.backend, iconBounds, stream, name);
                pdfAttachment = PdfAttachment.Create(this, attachment);
                pdfAttachment.IconType = iconType;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return pdfAttachment;
        }

        /// <summary>
        /// Adds an attachment from file at the end of the document
        /// </summary>
        /// <param name="file">File's full path</param>
        public void CreateAttachmentFromFile(string file)
        {
            CreateAttachmentFromFile(file, file);
        }

        /// <summary>
        /// Adds an attachment from file at the end of the document
        /// </summary>
        /// <param name="file">File's full path</param>
        /// <param name="description">The attachment description</param>
        public void CreateAttachmentFromFile(string file, string description)
        {
            const int sErrIdx = 10;

            try
            {
                nativeDocument.AddFileAttachment(file, description);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }

        /// <summary>
        /// Creates a PDF attachment on a specified page;
        /// </summary>
        /// <param name="page">The PdfPage the attachment will be created on</param>
        /// <param name="iconBounds">The rectangle for the icon that will appear on the page; if width or height are 0 the width and height will be replaced by the default values which is 14 points</param>
        /// <param name="iconType">The attachment icon type</param>
        /// <param name="file">The file</param>
        /// <returns>The created PdfAttachment instance</returns>
        public PdfAttachment CreateAttachmentFromFile(PdfPage page, RectangleF iconBounds, PdfAttachIconType iconType, string file)
        {
            LanriVia.IModeAccessor attachment;
            PdfAttachment pdfAttachment;
            const int errIdx = 4;

            try
            {
                attachment = nativeDocument.CreateStreamElement(page.backend, iconBounds, new System.IO.MemoryStream(System.IO.File.ReadAllBytes(file)), System.IO.Path.GetFileName(file));
                pdfAttachment = PdfAttachment.Create(this, attachment);
                pdfAttachment.IconType = iconType;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return pdfAttachment;
        }
        #endregion

        #region PDF files and URI links
        /// <summary>
        /// Creates a file link at a specified position
        /// </summary>
        /// <param name="page">The PdfPage the file link will be created on</param>
        /// <param name="rectangle">Position of the file link on the page</param>
        /// <param name="file">The file</param>
        public void CreateFileLink(PdfPage page, RectangleF rectangle, string file)
        {
            const int sErrIdx = 12;

            try
            {
                nativeDocument.CreateTextElement(page.backend, rectangle, file);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }

        /// <summary>
        /// Creates an PDF document link 
        /// </summary>
        /// <param name="page">The PdfPage the link will be created on</param>
        /// <param name="rectangle">Position of the link on the page</param>
        /// <param name="destination">The destination in document</param>
        public void CreatePdfLink(PdfPage page, RectangleF rectangle, PdfDestination destination)
        {
            const int sErrIdx = 3;

            try
            {
                nativeDocument.CreateDestinationLink(page.backend, destination.Native, rectangle);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }

        /// <summary>
        /// Creates an URI link 
        /// </summary>
        /// <param name="page">The PdfPage the link will be created on</param>
        /// <param name="rectangle">Position of the link on the page</param>
        /// <param name="uri"> The URI link</param>
        public void CreateUriLink(PdfPage page, RectangleF rectangle, string uri)
        {
            const int sErrIdx = 4;

            try
            {
                nativeDocument.CreateUriLink(page.backend, rectangle, uri);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx)));
            }
        }
        #endregion

        #region text notes
        /// <summary>
        /// Creates a text note on a specified page at a specified location
        /// </summary>
        /// <param name="page">The PdfPage the text note will be created on</param>
        /// <param name="location">Location of the note icon on the page</param>
        /// <param name="text">The text note</param>
        /// <returns>The created PdfTextNote instance</returns>
        public PdfTextNote CreateTextNote(PdfPage page, PointF location, string text)
        {
            LanriVia.IAnnotation annot;
            RectangleF root;
            PdfTextNote note;
            const int errIdx = 12;

            annot = null;

            try
            {
                //size of text note icon is 10x10
                root = new RectangleF(location.X, location.Y, 10, 10);
                annot = nativeDocument.CreateTextAnnotation(page.backend, root, text);
                PdfTextNote tn = PdfTextNote.Create(this, annot);
                tn.IsOpen = false;
                tn.IconType = PdfTextNoteIconType.Note;
                note = tn;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }

            return note;
        }
        #endregion

        #region general settings for pdf document
        /// <summary>
        /// Gets or sets if the page content is compressed or not
        /// </summary>
        /// <returns></returns>
        public bool Compress
        {
            get
            {
                return nativeDocument.Zoom != 0;
            }
            set
            {
                nativeDocument.Zoom = value ? LanriVia.NativeCompressionMode.Normal : LanriVia.NativeCompressionMode.None;
            }
        }

        /// <summary>
        /// Gets or sets the compression level for the images embedded in pdf page
        /// </summary>
        public int ImagesCompression
        {
            get
            {
                return nativeDocument.PageCount;
            }
            set
            {
                if (isWrapped)
                    return;

                if (value < 0)
                    value = 0;

                if (value > 100)
                    value = 100;

                nativeDocument.PageCount = value;
            }
        }
        #endregion

        #region digital signatures
        /// <summary>
        /// Adds a digital signature to the PDF in the specified bounding rectangle in the specified PDF page
        /// </summary>
        /// <param name="signature">The digital signature to be applied</param>
        /// <param name="pdfPage">The new page the signature will be created on</param>
        /// <param name="boundingRectangle">A rectangle in the PdfPage indicating the size and position of the signature</param>
        public void AddDigitalSignature(PdfDigitalSignature signature, PdfPage pdfPage, RectangleF boundingRectangle)
        {
            LanriVia.ElementBase2 destAnnot = null;
            const int errIdx = 18;

            if (nativeDocument.RepeatMode() == LanriVia.ColorMode.Cmyk)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx));

            try
            {
                destAnnot = nativeDocument.PageEvents.BuildRenderer(pdfPage.backend, boundingRectangle, signature.CertificateRef.Handle);
                destAnnot.SetTitle(signature.SigningReason);
                destAnnot.SetText(signature.SigningLocation);
                destAnnot.SetDescription(signature.SignerContactInfo);

                if (nativeDocument.RepeatMode() == LanriVia.ColorMode.Rgb)
                    destAnnot.GetSettings().SetStart(nativeDocument.WrapRectangleBox(boundingRectangle));
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", errIdx)));
            }
        }
        #endregion

        #region Other props and methods
        /// <summary>
        /// Set initial action for opening the pdf document
        /// </summary>
        /// <param name="action">The initial action</param>
        public void SetOpenAction(PdfActionBase action)
        {
            const int sErrIdx = 4;

            if (action == null)
            {
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sErrIdx));
            }

            nativeDocument.ResourceRef.SetCanvas(action.implementation);
        }

        /// <summary>
        /// Gets or sets if the pdf pages will be rendered using a pdf version that supports transparency
        /// </summary>
        public bool RenderWithTransparency
        {
            get
            {
                return nativeDocument.IsEnabled();
            }
            set
            {
                nativeDocument.SetEnabled(value);
            }
        }

        /// <summary>
        /// Gets or sets if the source pdf documents that were used when adding pdf pages from another pdf document 
        /// will be automatically closed after adding the pdf pages
        /// </summary>
        public bool CloseExternalDocuments
        {
            get
            {
                return nativeDocument.IsReady;
            }
            set
            {
                nativeDocument.IsReady = value;
            }
        }
        #endregion
    }
}
