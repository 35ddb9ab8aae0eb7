/*
 * Opens an existing PDF from a stream and decides how it is written back, and also copies pages
 * between walkers. LoadFromStream creates the writer, unlocks an encrypted file with the stored
 * password, then wraps the catalog, canvas, properties and page tree, and registers
 * HandleDocumentEvent as a page-end handler. HandleDocumentEvent later chooses one of three
 * outputs: the original bytes unchanged, a rebuild without security, or a rebuild with security
 * through ProcessChildren. LayoutElements imports a page range from another loaded walker and
 * scales each source page into the new page's content area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace LanriVia
{
    internal partial class ElementWalker
    {
        public void LayoutElements(int insertIndex, ElementWalker source, int startIndex, int endIndex, bool showHeader, bool showFooter)
        {
            // Invalid input is ignored rather than rejected. The source must be loaded, and both
            // indices must lie inside its pages. An endIndex below startIndex makes the loop run
            // zero times.
            if (source == null)
            {
                return;
            }
            if (!source.IsCollapsed())
            {
                return;
            }
            if (startIndex < 0)
            {
                return;
            }
            if (startIndex >= source.Pages.Count)
            {
                return;
            }
            if (endIndex < 0)
            {
                return;
            }
            if (endIndex >= source.Pages.Count)
            {
                return;
            }
            // An insertIndex past the end is clamped so pages are appended.
            if (insertIndex > Pages.Count)
            {
                insertIndex = Pages.Count;
            }

            for (int index = startIndex; index <= endIndex; index++)
            {
                CanvasContext sourcePage = source.Pages[index];
                SizeF size = sourcePage.GetBoxSize();
                PageOrientation orientation = sourcePage.GetMargins();
                // Target indices keep the source spacing: with insertIndex 4 and startIndex 2,
                // source page 2 becomes page 4 and page 3 becomes page 5.
                CanvasContext page = this.BuildIndexedElement(insertIndex + index - startIndex, size, orientation, Thickness.Zero);
                // Only the first imported page carries the hide flags; it is marked when the
                // header or footer is not wanted.
                if (index == startIndex)
                {
                    if (!showHeader)
                    {
                        page.SetShowOnFirstPage(true);
                    }
                    if (!showFooter)
                    {
                        page.SetShowOnLastPage(true);
                    }
                }
                // Subscribers receive each created page with its target index before content is
                // drawn.
                if (this.childCreatedHandler != null)
                {
                    ObjectReference reference = new ObjectReference(page, insertIndex + index - startIndex);
                    this.childCreatedHandler(reference);
                }
                ElementGroup group = sourcePage.GetUnsupportedValue();
                PointF location = PointF.Empty;
                SizeF drawSize = size;

                RepeatingCanvas2 header = page.GetShowOnFirstPage() ? null : page.GetTopAnchor();
                RepeatingCanvas2 footer = page.GetShowOnLastPage() ? null : page.GetBottomAnchor();
                if (header != null)
                {
                    _ = header.Height;
                }
                if (footer != null)
                {
                    _ = footer.Height;
                }

                float contentHeight = page.GetContentHeight();
                float contentWidth = page.GetContentWidth();
                // The larger ratio makes the drawing fit both dimensions with its aspect kept. A
                // 600x800 source into a 300x500 area gives ratios 2 and 1.6, so it is drawn at
                // 300x400. A zero content dimension draws at source size.
                if (contentHeight > 0 && contentWidth > 0)
                {
                    float widthRatio = size.Width / contentWidth;
                    float heightRatio = size.Height / contentHeight;
                    float ratio = Math.Max(widthRatio, heightRatio);
                    drawSize = new SizeF(size.Width / ratio, size.Height / ratio);
                }
                page.GetPainter().DrawSized(location, drawSize, group);
            }
        }

        private void LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }

            // The stream is kept as outputStream because CopyStream may later copy it back out
            // unchanged.
            this.outputStream = stream;
            this.contentStream = new PdfWriter(stream);
            this.contentStream.SetCurrentPage(this);
            this.pageWriter = new RepeatingCanvasRenderer(this, this.contentStream);

            PdfDictionary trailer = this.contentStream.GetFile().Trailer();
            IPdfElement node = trailer[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)];

            if (node != null)
            {
                PdfDictionary encryptDictionary = this.ConvertNodeAt(node, 0) as PdfDictionary;

                // A missing password is treated as the empty string when unlocking.
                if (this.fileName == null)
                {
                    this.fileName = string.Empty;
                }

                node = trailer[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)];
                if (node == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                }

                // The first element of the trailer's ID array serves as the file identifier for
                // the password check; a rejected password throws.
                PdfString fileId = (node as ElementList).GetItem(0) as PdfString;
                PdfSecurityHandler security = new PdfSecurityHandler();

                if (encryptDictionary != null && encryptDictionary.HasName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
                {
                    security.SetDecryptable((encryptDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)] as BooleanItem).Value);
                }
                security.ReadEncryptDictionary(encryptDictionary);

                if (!security.ApplyUserPassword(this.fileName, fileId))
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                }

                // The encrypt dictionary is mapped to its security handler, which is stored in
                // Outlines. isDirty is set so HandleDocumentEvent can compare it with
                // Outlines.IsReady().
                this.contentStream.MapReference(encryptDictionary, security);

                this.eventBinder = new FontScope(this);
                this.eventBinder.SetFont(security);

                this.isDirty = true;
                this.contentStream.WriteObject(security);
            }

            PdfDictionary catalog = this.contentStream.GetCatalog();
            // canvasState is replaced by a handler over the file's catalog, and both are handed to
            // MergeElements.
            this.canvasState = new RepeatingCanvasHandler(this, catalog);
            this.Renderer().MergeElements(catalog, this.canvasState);

            PageWrapper pageWrapper = catalog[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)] as PageWrapper;
            if (pageWrapper != null)
            {
                PdfDictionary canvasDictionary = this.contentStream.ResolveObjectAt(pageWrapper, 0) as PdfDictionary;
                if (canvasDictionary != null)
                {
                    this.canvas = new RepeatingCanvasPageEvent2(this.canvasState, canvasDictionary, this.contentStream);
                    this.Renderer().MergeElements(canvasDictionary, this.canvas);
                }
            }

            PdfDictionary propertyDictionary = this.contentStream.ResolveObjectAt(trailer[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)], 0) as PdfDictionary;
            if (propertyDictionary != null)
            {
                this.annotationList = new PropertyNode(this, this.contentStream, propertyDictionary);
                this.Renderer().MergeElements(propertyDictionary, this.annotationList);
            }

            // Loaded pages replace the new-document page collection. The page root, when present,
            // becomes the content builder, which ContentWriter then returns.
            this.elementFactory = new RepeatingCanvasHandler3(this, this.contentStream);
            node = this.canvasState[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)];
            PdfDictionary pagesRoot = this.contentStream.ResolveObjectAt(node, 0) as PdfDictionary;

            if (pagesRoot != null)
            {
                this.contentBuilder = new PdfPageTree(this, this.contentStream, pagesRoot);
            }

            this.AddPageEnd(new LinkCollection(this.HandleDocumentEvent));
            trailer.CopyTo2(this.contentStream);
            // This resets resources, content, encoding and Zoom to defaults, but leaves the loaded
            // catalog, pages and canvas in place.
            this.InitializeDefaults();

            // Object numbering resumes from the file's object count rather than 1.
            this.position = this.contentStream.GetObjectCount();
            // Marks the walker as loaded; GetCanvasHost and LayoutElements check this flag.
            this.isCollapsed = true;
        }

        private void HandleDocumentEvent(object sender, PageEventArgs args)
        {
            if (!(sender is ElementWalker))
            {
                return;
            }

            PdfStreamWriter context = args.GetContext();
            PdfSecurityHandler security = this.Outlines.Font();

            // When isDirty matches Outlines.IsReady() and no key is ready, a final document is
            // rebuilt without security; otherwise the original bytes are copied as they are.
            if (this.isDirty == this.Outlines.IsReady() && !security.IsKeyReady())
            {
                if (this.isFinal)
                {
                    this.ProcessChildren(false);
                    return;
                }
                this.CopyStream(this.outputStream, context.BaseStream);
                return;
            }

            if (this.contentStream == null)
            {
                return;
            }

            // With a password set but no key ready, nothing is written here.
            if (this.fileName != null && !security.IsKeyReady())
            {
                return;
            }

            this.ProcessChildren(true);
        }

        private void ProcessChildren(bool secure)
        {
            // The writer is reset and marked finished before the catalog is registered again.
            this.contentStream.ResetWriter();
            this.contentStream.MarkFinished();
            this.RegisterElement(this.Content());

            if (secure)
            {
                PdfSecurityHandler security = this.Outlines.Font();

                // The security handler is registered only when its permissions check passes and a
                // key is ready. A failed check removes the matching trailer entry instead.
                if (security.CheckPermissions())
                {
                    if (security.IsKeyReady())
                    {
                        this.RegisterElement(security);
                    }
                }
                else
                {
                    this.contentStream.GetFile().Trailer().RemoveByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                }
            }

            IEnumerator enumerator = this.contentStream.GetFile().Trailer().GetEnumerator();
            try
            {
                // Every trailer value that is a PageWrapper is resolved through pageWriter.
                while (enumerator.MoveNext())
                {
                    DictionaryEntryWrapper entry = (DictionaryEntryWrapper)enumerator.Current;

                    if (entry.GetValue() is PageWrapper)
                    {
                        this.pageWriter.Resolve(entry.GetValue());
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // The canvas is taken out of the renderer and attached to the catalog; any exception
            // is swallowed so writing continues.
            try
            {
                if (this.canvas != null)
                {
                    this.Renderer().Remove(this.canvas);
                    this.canvas.Attach(this.Content());
                }
            }
            catch
            {
            }

            try
            {
                // A host canvas created by GetCanvasHost is removed from the renderer and stored
                // in the catalog through a PageWrapper; failures are swallowed.
                if (this.canvasHost is PageList && (this.canvasHost as PageList).GetCanvas() is RepeatingCanvas5)
                {
                    RepeatingCanvas5 hostCanvas = (this.canvasHost as PageList).GetCanvas();
                    this.Renderer().Remove(hostCanvas);

                    if (this.Content() != null)
                    {
                        PageWrapper wrapper = new PageWrapper(hostCanvas);
                        this.Content().SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), wrapper);
                    }
                }
            }
            catch
            {
            }
        }

        private void CopyStream(Stream source, Stream target)
        {
            // The whole source is copied in one buffer from position 0. The source must therefore
            // be seekable, and its length must fit in an int.
            byte[] data = new byte[source.Length];
            source.Position = 0;

            source.Read(data, 0, (int)source.Length);
            target.Write(data, 0, (int)source.Length);
        }

        private void ProcessElement(CanvasContext element)
        {
            if (element == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            }
            // The page's position in Pages travels with it in the PageSlot.
            int index = Pages.IndexOf(element);
            PageSlot slot = new PageSlot(element, index);

            this.OnElementProcessed(slot);
        }

        /// <summary>
        /// Subclasses can override this; the base version raises processedHandler with this walker
        /// as sender, when a handler is set.
        /// </summary>
        protected virtual void OnElementProcessed(PageSlot slot)
        {
            if (this.processedHandler != null)
            {
                this.processedHandler(this, slot);
            }
        }
    }
}
