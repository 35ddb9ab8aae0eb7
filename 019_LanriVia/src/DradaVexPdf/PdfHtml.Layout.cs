/*
 * Lays out an HTML object in a PDF canvas. It copies the object's settings into a render context
 * and an HtmlToImage converter, then renders the URL or HTML to image tiles with their drawing
 * records. It scales the tiles to the destination, and the canvas composes them from the
 * destination point across pages. While composing, page events are routed to the object's
 * handlers. Afterwards the tiles are disposed, found HTML elements and placed regions are recorded
 * in conversionInfoValue, and the start page and end rectangle are returned.
 */
using System;
using System.Drawing;
using LanriVia;

namespace DradaVexPdf
{
    // The layout of the HTML object: the HTML is rendered to image tiles with their drawing records, which are laid out
    // in the canvas from the destination point, on as many pages as the content needs
    public partial class PdfHtml
    {
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            // Cleared first, so a layout that throws leaves no result from an earlier run.
            conversionInfoValue = null;

            // convertUrl chooses the source, and the chosen one of url or html must be set.
            if (convertUrl && url == null)
                throw new DradaVexPdfException("Url to convert was not highlighted");
            if (!convertUrl && html == null)
                throw new DradaVexPdfException("Html code to convert was not highlighted");

            int startPageIndex = -1;
            RectangleF endPageLayoutRectangle = RectangleF.Empty;
            RectangleF[] layoutRectangles = null;

            // Null when the container is not a page. In that case no page events are hooked, no
            // table of contents is used, and every page index recorded below is -1.
            PdfPage currentPage = objectsContainer as PdfPage;

            CanvasContent canvasContent = objectsContainer.nativeCanvas;
            RenderContext htmlObject = graphicsState;
            ApplyStyle(canvasContent);

            // Avoiding image breaks is the inverse of ImagesCutAllowed.
            htmlObject.SetAvoidImageBreak(!ImagesCutAllowed);
            htmlObject.SetConvertHttpLinks(ConvertHttpLinks);
            htmlObject.SetConvertInternalLinks(ConvertInternalLinks);
            htmlObject.SetLiveExcludedElements(LiveExcludedElements);
            htmlObject.SetRetrieveExcludedElements(RetrieveExcludedElements);
            htmlObject.SetTopPadding(TopPadding);
            htmlObject.SetBottomPadding(BottomPadding);
            // A new hub and footer on each layout, so the hub holds only the handlers added
            // further down.
            htmlObject.SetBackground(new PageEventHub());
            htmlObject.SetFooter(new PathStream());
            // ForceNewPdfPages is passed on through the footer stream's IsStroked flag.
            htmlObject.GetFooter().IsStroked = ForceNewPdfPages;
            htmlObject.SetFontEmbedding(fontEmbedding);
            htmlObject.SetRepeatTheadStacked(repeatTheadStacked);
            htmlObject.SetRepeatTfootStacked(repeatTfootStacked);

            HtmlToImage htmlToImage = new HtmlToImage();
            htmlToImage.BrowserWidth = BrowserWidth;
            htmlToImage.BrowserHeight = BrowserHeight;
            htmlToImage.BrowserZoom = BrowserZoom;
            htmlToImage.DefaultCharset = DefaultCharset;
            htmlToImage.TrimToBrowserWidth = TrimToBrowserWidth;
            htmlToImage.MaxBrowserHeight = MaxBrowserHeight;
            htmlToImage.MinBrowserHeight = MinBrowserHeight;
            htmlToImage.StartBrowserHeight = StartBrowserHeight;
            htmlToImage.MaxImageTileHeight = MaxImageTileHeight;
            htmlToImage.WaitBeforeConvert = WaitBeforeConvert;
            htmlToImage.ManualTriggerWaitBeforeConvert = ManualTriggerWaitBeforeConvert;
            htmlToImage.TriggerMode = TriggerMode;
            htmlToImage.HtmlLoadedTimeout = HtmlLoadedTimeout;
            htmlToImage.SetHttpHeaders(HttpHeaders);
            htmlToImage.RepeatHttpHeaders = RepeatHttpHeaders;
            htmlToImage.SetHttpCookies(HttpCookies);
            htmlToImage.SetHttpPostFields(HttpPostFields);
            htmlToImage.LivePdfForm = autoPdfForm.AutoCreatePdfForm;
            // Certificate errors are not ignored and languages stay off, whatever the object's
            // other settings are.
            htmlToImage.IgnoreSslErrors = false;
            htmlToImage.LangsEnabled = false;
            htmlToImage.SetDepFilePath(depFilePath);
            htmlToImage.RunExtensions = RunExtensions;
            htmlToImage.ForceResourcesDownload = ForceResourcesDownload;
            htmlToImage.ProbeLayout = ProbeLayout;
            htmlToImage.FontEmbedding = fontEmbedding;
            htmlToImage.RunJavaScript = RunJavaScript;
            htmlToImage.Transform3DEnabled = Transform3DEnabled;
            htmlToImage.WebGLEnabled = WebGLEnabled;
            htmlToImage.AcceleratedCanvasEnabled = AcceleratedCanvasEnabled;
            htmlToImage.LocalStorageEnabled = LocalStorageEnabled;
            htmlToImage.LocalFilesLoadEnabled = LocalFilesLoadEnabled;
            htmlToImage.StopSlowScripts = StopSlowScripts;
            htmlToImage.Authentication.Username = Authentication.Username;
            htmlToImage.Authentication.Password = Authentication.Password;
            htmlToImage.Authentication.UseCurrentUserCredentials = Authentication.UseCurrentUserCredentials;
            htmlToImage.Impersonation.ImpersonateCurrentUser = Impersonation.ImpersonateCurrentUser;
            htmlToImage.Impersonation.Username = Impersonation.Username;
            htmlToImage.Impersonation.UserDomain = Impersonation.UserDomain;
            htmlToImage.Impersonation.Password = Impersonation.Password;
            htmlToImage.Impersonation.AutoLogon = Impersonation.AutoLogon;
            htmlToImage.Outlines = Outlines;
            // The document's table of contents goes to the converter only when laying out on a
            // page with enableTableOfContents set.
            if (currentPage != null && enableTableOfContents)
                htmlToImage.TableOfContents = (PdfTableOfContents)currentPage.Document.TableOfContents;
            htmlToImage.SelectedHtmlElements = SelectedHtmlElements;
            htmlToImage.HiddenHtmlElements = hiddenHtmlElements;
            htmlToImage.StrictIsoRendering = strictIsoRendering;
            htmlToImage.HighResolutionGraphics = highResolutionGraphics;
            htmlToImage.RenderImagesWithTransparency = renderImagesWithTransparency;
            htmlToImage.ScaleImages = scaleImages;
            htmlToImage.RepeatTheadAllowed = repeatTheadAllowed;
            htmlToImage.RepeatTfootAllowed = repeatTfootAllowed;
            htmlToImage.Proxy.Protocol = Proxy.Protocol;
            htmlToImage.Proxy.Host = Proxy.Host;
            htmlToImage.Proxy.Port = Proxy.Port;
            htmlToImage.Proxy.Username = Proxy.Username;
            htmlToImage.Proxy.Password = Proxy.Password;
            htmlToImage.Proxy.ExcludedHosts = Proxy.ExcludedHosts;
            htmlToImage.ConvertedHtmlElementSelector = ConvertedHtmlElementSelector;
            htmlToImage.MediaType = MediaType;
            htmlToImage.RenderSvgFonts = RenderSvgFonts;
            htmlToImage.RenderWebFonts = RenderWebFonts;
            htmlToImage.Http2Enabled = Http2Enabled;
            htmlToImage.RenderPostScriptFonts = renderPostScriptFonts;
            htmlToImage.LayoutWithHinting = LayoutWithHinting;
            htmlToImage.ImagesCutAllowed = ImagesCutAllowed;
            htmlToImage.BreakInsideAvoidHtmlElements = BreakInsideAvoidHtmlElements;
            htmlToImage.BreakBeforeHtmlElements = BreakBeforeHtmlElements;
            htmlToImage.BreakAfterHtmlElements = BreakAfterHtmlElements;
            htmlToImage.BrowserUserAgent = BrowserUserAgent;

            // Declared outside the try so the outer finally can dispose whatever tiles were
            // rendered, even when a later step throws.
            RenderedImage[] htmlImageTiles = null;
            HtmlDocumentHeader htmlDocumentHeader = new HtmlDocumentHeader();
            HtmlElementInfoCollection htmlElements = new HtmlElementInfoCollection();

            try
            {
                PdfCanvas2 htmlData = null;
                // htmlData receives the document data the render produced. It is used below for
                // the document header, and, through the render context, for sections and forms.
                if (convertUrl)
                    htmlImageTiles = htmlToImage.RenderUrlPages(url, true, out htmlData, false, false, false);
                else
                    htmlImageTiles = htmlToImage.RenderHtmlPages(html, baseUrl, baseUrl, true, out htmlData, false, false, false);

                // No tiles means the conversion failed; the outer finally still runs, with nothing
                // to dispose.
                if (htmlImageTiles == null || htmlImageTiles.Length == 0)
                    throw new DradaVexPdfException(convertUrl ? "The url could not be converted" : "The html code could not be converted");

                // Each tile is split into its image, its pixel size and its drawing records, in
                // three arrays that share one index.
                Image[] tileImages = new Image[htmlImageTiles.Length];
                Size[] tileSizes = new Size[htmlImageTiles.Length];
                ReaderSequence[] readers = new ReaderSequence[htmlImageTiles.Length];
                for (int i = 0; i < tileImages.Length; i++)
                {
                    tileImages[i] = htmlImageTiles[i].GetImage();
                    tileSizes[i] = new Size(htmlImageTiles[i].GetWidth(), htmlImageTiles[i].GetHeight());
                    readers[i] = htmlImageTiles[i].GetReaders();
                }

                // The validation state gets each tile's drawing records in tile order, along with
                // the graphics and outline options.
                htmlObject.GetValidationState().ReaderSequences = readers;
                htmlObject.GetValidationState().HighResolutionGraphics = highResolutionGraphics;
                htmlObject.GetValidationState().DisplayMaskedImages = displayMaskedImages;
                htmlObject.GetValidationState().HierarchicalOutlines = Outlines.HierarchicalOutlines;

                // Null when the render gave no document data; the header then stays empty.
                if (htmlData != null)
                {
                    htmlDocumentHeader.Title = htmlData.Title;
                    htmlDocumentHeader.Keywords = htmlData.Keywords;
                    // Both Description and Subject take the document's subject.
                    htmlDocumentHeader.Description = htmlData.Subject;
                    htmlDocumentHeader.Subject = htmlData.Subject;
                    htmlDocumentHeader.Author = htmlData.Author;
                }

                // Stored even when null. The header read back after composing decides whether
                // sections and forms are recorded.
                htmlObject.SetHeader(htmlData);

                float destinationWidth = destWidth;
                float destinationHeight = destHeight;
                bool autoDestHeight = false;

                // A width of zero or less means filling the rest of the drawable width from destX.
                // For example, width 500 with destX 50 gives 450. If destX is 600, the width
                // becomes 1, never zero or negative.
                if (destWidth <= 0)
                {
                    destinationWidth = objectsContainer.DrawableRectangle.Width - destX;
                    if (destinationWidth <= 0)
                        destinationWidth = 1;
                }

                // With FitDestHeight and no height given, the height is what remains below destY
                // less BottomPadding, floored at 0. For example, 800 - 100 - 20 = 680.
                // autoDestHeight marks that it was derived.
                if (FitDestHeight && destHeight <= 0)
                {
                    destinationHeight = objectsContainer.DrawableRectangle.Height - destY - BottomPadding;
                    autoDestHeight = true;
                    if (destinationHeight <= 0)
                        destinationHeight = 0;
                }

                // The width comes from the first tile, and the height is the sum of all tiles. For
                // example, tiles 1000, 1000 and 400 pixels high give 2400.
                Size firstTileSize = tileSizes[0];
                float htmlPixelsHeight = 0;
                for (int i = 0; i < tileSizes.Length; i++)
                    htmlPixelsHeight += tileSizes[i].Height;

                // Both sizes are converted from pixels into the canvas's scale mode before any
                // comparison with destination sizes.
                float htmlHeight = canvasContent.ConvertUnits(htmlPixelsHeight, DpiSettings.Pixel, canvasContent.ScaleMode);
                float htmlWidth = canvasContent.ConvertUnits(firstTileSize.Width, DpiSettings.Pixel, canvasContent.ScaleMode);

                // The handler sees the pixel and converted sizes before any scaling.
                if (htmlLoadedHandler != null)
                    htmlLoadedHandler(new HtmlLoadedParams(firstTileSize.Width, (int)htmlPixelsHeight, htmlWidth, htmlHeight));

                // The HTML's natural size is used unless a branch below shrinks or stretches it.
                SizeF drawSize = new SizeF(htmlWidth, htmlHeight);

                if (destinationHeight > 0 && FitDestWidth && FitDestHeight)
                {
                    // Multiple pages are turned on only when the height was given, not derived.
                    htmlObject.SetMultiplePages(!autoDestHeight);
                    if (htmlWidth > destinationWidth || htmlHeight > destinationHeight)
                    {
                        // Shrinks by the larger of the two ratios so both sides fit, and the +1
                        // keeps the height just under the destination. For example, HTML 400 by
                        // 1999 in a 450 by 1000 destination gives ratio max(2.0, 0.89) = 2.0, so
                        // it is drawn 200 by 999.5.
                        float ratio = Math.Max((htmlHeight + 1) / destinationHeight, htmlWidth / destinationWidth);
                        drawSize = new SizeF(htmlWidth / ratio, htmlHeight / ratio);
                    }
                    else if (ForceFitDestWidth)
                    {
                        // Grows by the smaller ratio so both sides still fit, and the +1 keeps the
                        // width just under the destination. For example, 300 by 200 in 600 by 1000
                        // gives min(5, 600/301 ≈ 1.993), so it is drawn about 598 by 398.7.
                        float ratio = Math.Min(destinationHeight / htmlHeight, destinationWidth / (htmlWidth + 1));
                        drawSize = new SizeF(htmlWidth * ratio, htmlHeight * ratio);
                    }
                }
                else if (destinationHeight > 0 && FitDestHeight)
                {
                    htmlObject.SetMultiplePages(!autoDestHeight);
                    if (htmlHeight > destinationHeight)
                    {
                        // For example, height 1499 in a 500 destination gives ratio 3, so it is
                        // drawn 499.67 high and the width is shrunk by the same ratio.
                        float ratio = (htmlHeight + 1) / destinationHeight;
                        drawSize = new SizeF(htmlWidth / ratio, htmlHeight / ratio);
                    }
                }
                else if (FitDestWidth)
                {
                    // The height follows the first tile's pixel aspect ratio. For example, a first
                    // tile 800 by 1200 pixels at destination width 400 is drawn 400 by 600.
                    if (htmlWidth > destinationWidth || (ForceFitDestWidth && htmlWidth < destinationWidth))
                        drawSize = new SizeF(destinationWidth, (float)firstTileSize.Height / (float)firstTileSize.Width * destinationWidth);
                }

                // The drawn width never exceeds the destination width. maxDrawHeight is passed as
                // -1 when there is no destination height.
                float maxDrawWidth = Math.Min(drawSize.Width, destinationWidth);
                float maxDrawHeight = destinationHeight <= 0 ? -1 : destinationHeight;

                // Only on a page are the router's handlers hooked to the hub, for page creating,
                // layouting, layouting ended and the release of converted images.
                EventRouter eventRouter = new EventRouter(this, objectsContainer.ParentDocument, htmlImageTiles);
                if (currentPage != null)
                {
                    htmlObject.GetBackground().AddPageStartHandler(new HyperlinkFilter(eventRouter.RaisePageCreating));
                    htmlObject.GetBackground().AddPageEndHandler(new ImageBorderOperation(eventRouter.RaisePageLayouting));
                    htmlObject.GetBackground().AddTextHandler(new ImageClipOperation(eventRouter.RaisePageLayoutingEnded));
                    htmlObject.GetBackground().AddProgressHandler(new ElementFilter(eventRouter.ReleaseConvertedImages));
                }

                try
                {
                    // Gives back the start page index, the rectangle used on the last page, and
                    // the layout rectangles. The rectangles are numbered page by page below.
                    canvasContent.ComposeImages(new PointF(destX, destY), tileImages, tileSizes, drawSize.Width, maxDrawHeight, maxDrawWidth, htmlObject, ClipRectangle,
                        out startPageIndex, out endPageLayoutRectangle, out layoutRectangles);
                }
                catch (Exception ex)
                {
                    // Any composing failure is rethrown as the library's exception, carrying the
                    // original message only.
                    throw new DradaVexPdfException(string.Format("Could not lay out the html. {0}", ex.Message));
                }
                finally
                {
                    // Removed in a finally, so the hub is left with none of the router's handlers
                    // whether composing succeeded or threw.
                    if (currentPage != null)
                    {
                        htmlObject.GetBackground().RemovePageStartHandler(new HyperlinkFilter(eventRouter.RaisePageCreating));
                        htmlObject.GetBackground().RemovePageEndHandler(new ImageBorderOperation(eventRouter.RaisePageLayouting));
                        htmlObject.GetBackground().RemoveTextHandler(new ImageClipOperation(eventRouter.RaisePageLayoutingEnded));
                        htmlObject.GetBackground().RemoveProgressHandler(new ElementFilter(eventRouter.ReleaseConvertedImages));
                    }
                }
            }
            finally
            {
                // Runs on success and on failure: every rendered tile is disposed and its slot
                // nulled.
                if (htmlImageTiles != null)
                {
                    for (int i = 0; i < htmlImageTiles.Length; i++)
                    {
                        if (htmlImageTiles[i] != null)
                        {
                            htmlImageTiles[i].Dispose();
                            htmlImageTiles[i] = null;
                        }
                    }
                }
            }

            if (htmlObject.GetHeader() != null)
            {
                // On a page with a table of contents, the rendered document is added to the
                // document's HTML sections.
                if (currentPage != null && enableTableOfContents)
                    currentPage.Document.htmlSections.Add(htmlObject.GetHeader());

                if (htmlObject.GetHeader().Forms != null)
                {
                    // Each form entry is a LayoutElement whose Children hold page indexes and
                    // whose Fragments hold the rectangles at the same positions. Entries with no
                    // children are skipped.
                    for (int i = 0; i < htmlObject.GetHeader().Forms.Count; i++)
                    {
                        LayoutElement layoutElement = (LayoutElement)htmlObject.GetHeader().Forms.GetByIndex(i);
                        if (layoutElement.Children.Count == 0)
                            continue;

                        PdfPageRegion[] elementRegions = new PdfPageRegion[layoutElement.Children.Count];
                        for (int j = 0; j < layoutElement.Children.Count; j++)
                        {
                            int regionPageIndex = (int)layoutElement.Children[j];
                            // The page object is filled in only when laying out on a page and the
                            // index is not negative; otherwise it is null.
                            elementRegions[j] = new PdfPageRegion(regionPageIndex,
                                currentPage != null && regionPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null,
                                (RectangleF)layoutElement.Fragments[j]);
                        }

                        htmlElements.Add(new HtmlElementInfo(layoutElement.Name, layoutElement.Text, elementRegions, layoutElement.Title,
                            layoutElement.Id, layoutElement.ClassName, layoutElement.Style, layoutElement.Language, layoutElement.Attributes));
                    }
                }
            }

            // The i-th rectangle is on page firstPageIndex + i. For example, starting on page 3
            // with three rectangles gives pages 3, 4 and 5.
            int firstPageIndex = currentPage != null ? currentPage.Index : -1;
            PdfPageRegion[] layoutRegions = new PdfPageRegion[layoutRectangles.Length];
            for (int i = 0; i < layoutRectangles.Length; i++)
            {
                int regionPageIndex = currentPage != null ? firstPageIndex + i : -1;
                PdfPage regionPage = regionPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[regionPageIndex] : null;
                layoutRegions[i] = new PdfPageRegion(regionPageIndex, regionPage, layoutRectangles[i]);
            }

            // Set only when the layout completes; any earlier throw leaves it null from the start
            // of the method.
            conversionInfoValue = new HtmlConversionInfo(htmlDocumentHeader, htmlElements, layoutRegions);

            // The start page object is given only on a page with a start index of 0 or more.
            return new PdfLayoutInfo(startPageIndex, currentPage != null && startPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[startPageIndex] : null, endPageLayoutRectangle);
        }
    }
}
