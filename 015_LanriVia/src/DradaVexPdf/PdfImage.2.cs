using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradaVexPdf
{
    /// <summary>
    /// This class inherits from PdfDrawableObject and is used for rendering an image over a PdfCanvas object (document, page or template).
    /// The image can be inserted as a single drawing, or multiple drawings if the image has multiple pages like animated gif or multi-page tiff.
	/// This class is COM visible.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfImage : PdfDrawableObject
    {        
        // the image element
        LanriVia.ICanvasElement imageElement;

        // the destination rectangle
        float imageLeft;
        float imageTop;
        float imageWidth = -1;
        float imageHeight = -1;
        System.Drawing.Image sourceImage = null;
        bool cropping;

        // the multi pages flag
        bool multiPage = true;

        // alpha blending flag
        bool alphaBlending = true;

        // preserve aspect ratio flag
        bool preserveAspectRatio = true;

        // the can grow flag
        bool canGrow = true;

        // force new pages flag
        bool forceNewPdfPages;

        /// <summary>
        /// Occurs when a new pdf page is about to be created for drawable object layouting.
        /// The event is raised also for each new page created for rendering the drawable objects that are wider then the content width
        /// or higher than the content height, and don't fit on current page being layouted. 
        /// The notification can be used to update the page settings.
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent;

        /// <summary>
        /// Occurs when the drawable object layouting starts on a new pdf page.
        /// The event is raised also for each new page created for rendering the drawable objects that are wider then the content width
        /// or higher than the content height, and don't fit on current page being layouted. 
        /// The notification can be used to add layout independent content combined with the layout dependent provided by the drawable object.
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent;

        /// <summary>
        /// Occurs when the drawable object layouting ends on a pdf page.
        /// The event is raised also for each new page created for rendering the drawable objects that are wider then the content width
        /// or higher than the content height, and don't fit on current page being layouted. 
        /// The notification can be used to add layout independent content combined with the layout dependent provided by the drawable object.
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;
        
         /// <summary>
        /// Constructor
        /// </summary>
        public PdfImage()
        {
            imageLeft = 0;
            imageTop = 0;
            imageWidth = -1;
            imageHeight = -1;
            sourceImage = null;
        }

        /// <summary>
        /// Sets the image to render.
        /// </summary>
        /// <param name="destX">The image left coordinate, in points</param>
        /// <param name="destY">The image top coordinate, in points</param>
        /// <param name="destWidth">The image width, in points</param>        
        /// <param name="imageFilePath">The path to the imageFile used to load the image</param>
        public void SetPdfImage(float destX, float destY, float destWidth, string imageFilePath)
        {            
            System.Drawing.Image img = null;

            imageLeft = destX;
            imageTop = destY;

            imageWidth = destWidth;

            try
            {
                img = System.Drawing.Image.FromFile(imageFilePath);                
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17), e.Message));
            }

            try
            {
                sourceImage = (System.Drawing.Image)img.Clone();
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17), e.Message));
            }
            finally
            {
                img.Dispose();
            }

            try
            {
                imageElement = LanriVia.CertificateStore2.ᜀ(sourceImage);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 17)));
            }
        }

        /// <summary>
        /// Sets the image to render using destination rectangle with fixed width and height.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="destWidth">The image width, in points</param>
        /// <param name="destHeight">The image height, in points</param>
        /// <param name="imageFilePath">The image file to load the image from</param>
        public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, string imageFilePath)
        {
            SetPdfImage(destX, destY, destWidth, destHeight, true, imageFilePath);
        }

        /// <summary>
        /// Sets the image to render using destination rectangle with fixed width and height.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="destWidth">The image width, in points</param>
        /// <param name="destHeight">The image height, in points</param>
        /// <param name="preserveAspectRatio">Preserve aspect ratio when rendering the image</param>
        /// <param name="imageFilePath">The image file to load the image from</param>
        public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, bool preserveAspectRatio, string imageFilePath)
        {            
            System.Drawing.Image img = null;

            imageLeft = destX;
            imageTop = destY;
            imageWidth = destWidth;
            imageHeight = destHeight;
            this.preserveAspectRatio = preserveAspectRatio;

            try
            {
                img = System.Drawing.Image.FromFile(imageFilePath);
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 0), e.Message));
            }

            try
            {
                sourceImage = (System.Drawing.Image)img.Clone();
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 0), e.Message));
            }
            finally
            {
                img.Dispose();
            }

            try
            {
                imageElement = LanriVia.CertificateStore2.ᜀ(sourceImage);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 0)));
            }
        }
        
        /// <summary>
        /// Constructor. Sets the image's left and top location and the pdf image file to render.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="file">The pdf image file to render</param>
        public PdfImage(float destX, float destY, string file)
            : this(new System.Drawing.RectangleF(destX, destY, -1, -1), file)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's left and top location and width, and the pdf image file to render.
        /// The image's height will be calculated preserving its aspect ratio.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="destWidth">The image width, in points</param>
        /// <param name="file">The pdf image file to render</param>
        public PdfImage(float destX, float destY, float destWidth, string file) :
            this(new System.Drawing.RectangleF(destX, destY, destWidth, -1), file)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's destination rectangle and the pdf image file to render.
        /// The image is rendered preserving its aspect ratio.
        /// </summary>
        /// <param name="destRectangle">The destination rectangle</param>
        /// <param name="file">The pdf image file to render</param>
        public PdfImage(System.Drawing.RectangleF destRectangle, string file) :
            this(destRectangle, true, file)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's destination rectangle and the pdf image file to render.
        /// </summary>
        /// <param name="destRectangle">The destination rectangle</param>
        /// <param name="preserveAspectRatio">True to preserve aspect ratio</param>
        /// <param name="file">The pdf image file to render</param>
        public PdfImage(System.Drawing.RectangleF destRectangle, bool preserveAspectRatio, string file)
        {            
            System.Drawing.Image objImage = null;

            imageLeft = destRectangle.X;
            imageTop = destRectangle.Y;
            imageWidth = destRectangle.Width;
            imageHeight = destRectangle.Height;
            this.preserveAspectRatio = preserveAspectRatio;
                        
            try
            {
                objImage = System.Drawing.Image.FromFile(file);
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3), e.Message));
            }

            try
            {
                sourceImage = (System.Drawing.Image)objImage.Clone();
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3), e.Message));
            }
            finally
            {
                objImage.Dispose();
            }

            try
            {
                imageElement = LanriVia.CertificateStore2.ᜀ(sourceImage);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)));
            }
        }

        /// <summary>
        /// Constructor. Sets the image's left and top location and the image to render.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="image">The image</param>
        public PdfImage(float destX, float destY, System.Drawing.Image image) :
            this(new System.Drawing.RectangleF(destX, destY, -1, -1), image)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's left and top location, image's width, and the image to render.
        /// The image's height will be calculated preserving its aspect ratio.
        /// </summary>
        /// <param name="destX">The left coordinate of the image, in points</param>
        /// <param name="destY">The top coordinate of the image, in points</param>
        /// <param name="destWidth">The image width, in points</param>
        /// <param name="image">The image</param>
        public PdfImage(float destX, float destY, float destWidth, System.Drawing.Image image) :
            this(new System.Drawing.RectangleF(destX, destY, destWidth, -1), image)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's destination rectangle and the image to render.
        /// The image is rendered preserving its aspect ratio.
        /// </summary>
        /// <param name="destRectangle">The destination rectangle</param>
        /// <param name="image">The image</param>
        public PdfImage(System.Drawing.RectangleF destRectangle, System.Drawing.Image image) :
            this(destRectangle, true, image)
        {
        }

        /// <summary>
        /// Constructor. Sets the image's destination rectangle and the image to render.
        /// </summary>
        /// <param name="destRectangle">The destination rectangle</param>
        /// <param name="preserveAspectRatio">True to preserve aspect ratio</param>
        /// <param name="image">The image</param>
        public PdfImage(System.Drawing.RectangleF destRectangle, bool preserveAspectRatio, System.Drawing.Image image)
        {
            imageLeft = destRectangle.X;
            imageTop = destRectangle.Y;
            imageWidth = destRectangle.Width;
            imageHeight = destRectangle.Height;
            this.preserveAspectRatio = preserveAspectRatio;

            try
            {               
                sourceImage = (System.Drawing.Image)image.Clone();
            }
            catch (System.Exception e)
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 18), e.Message));
            }

            try
            {
                imageElement = LanriVia.CertificateStore2.ᜀ(sourceImage);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 18)));
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the image transparency is preserved when rendering.
        /// </summary>
        public bool AlphaBlending
        {
            get 
            {
                return alphaBlending; 
            }
            set 
            {
                alphaBlending = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the image can be cropped.
        /// </summary>
        public bool Cropping
        {
            get
            {
                return cropping;
            }
            set
            {
                cropping = value;                                
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if each frame of a multi-frame image is rendered starting on a new pdf page.
        /// </summary>
        public bool MultiPage
        {
            get 
            {
                return multiPage; 
            }
            set 
            {
                multiPage = value;                
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the image preserves aspect ratio.
        /// </summary>
        public bool PreserveAspectRatio
        {
            get 
            {
                return preserveAspectRatio; 
            }
            set 
            {
                preserveAspectRatio = value;                
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the image can be rendered larger than its natural size.
        /// </summary>
        public bool CanGrow
        {
            get
            {
                return canGrow;
            }
            set
            {
                canGrow = value;
            }
        }

        /// <summary>
        /// Gets or sets the current image frame.
        /// </summary>
        public int SelectedFrame
        {
            get 
            {
                return imageElement.ᥕ(); 
            }
            set 
            {
                imageElement.ᥖ(value);
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the image should always be rendered on new pdf pages.
        /// </summary>
        public bool ForceNewPdfPages
        {
            get
            {
                return forceNewPdfPages;
            }
            set
            {
                forceNewPdfPages = value;
            }
        }

        /// <summary>
        /// Layout the object on the document
        /// </summary>
        /// <param name="objectsContainer">Drawable container object that contains this element</param>
        /// <returns>Returns a layout information object regarding the layout result</returns>
        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
        {
            if (sourceImage == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3));

            LanriVia.ICanvasLayout canvasLayout = objectsContainer.ᜁ;
            LanriVia.IRenderContext renderingContext = Graphics;

            // setup the rendering context
            renderingContext.ᣆ(new LanriVia.ExcludedElementsHandler());
            renderingContext.ᣄ(new LanriVia.ElementStyle());
            renderingContext.ᣃ().ᜋ = ForceNewPdfPages;
            ApplyGraphicsState(canvasLayout);
            renderingContext.ᤀ(true);
            renderingContext.ᣚ(true);
            renderingContext.ᣖ(!Cropping);
            renderingContext.qs(true);
            renderingContext.ᤄ(LanriVia.DrawingOptions.Default2);

            if (IsRotated || IsTranslated || IsScaled)
            {
                renderingContext.ᣖ(false);
                renderingContext.ᣘ(true);
            }

            System.Drawing.RectangleF clipRectangle = ClipRectangle;
            if (!clipRectangle.IsEmpty)
            {
                renderingContext.ᣚ(false);
                renderingContext.ᣖ(false);
            }

            // destination size and location of the image
            float destinationWidth = imageWidth;
            float destinationHeight = imageHeight;
            System.Drawing.PointF startLocation = new System.Drawing.PointF(imageLeft, imageTop);

            int lastPageIndex = -1;
            System.Drawing.RectangleF lastBounds = System.Drawing.RectangleF.Empty;

            if (imageElement.ᥗ() > 1 && multiPage && objectsContainer is PdfPage)
            {
                // render each frame of the image, the next frames starting on new pdf pages
                PdfPage currentPage = objectsContainer as PdfPage;
                int framesCount = imageElement.ᥗ();

                for (int frameIndex = 0; frameIndex < framesCount; frameIndex++)
                {
                    imageElement.ᥖ(frameIndex);
                    float frameWidth = imageElement.sz() / imageElement.ᥓ() * 72f;
                    float frameHeight = imageElement.ta() / imageElement.ᥔ() * 72f;

                    if (imageWidth > 0)
                    {
                        if (!canGrow && frameWidth < destinationWidth)
                            destinationWidth = frameWidth;
                    }
                    else
                    {
                        if (IsRotated || IsTranslated || IsScaled)
                        {
                            destinationWidth = frameWidth;
                        }
                        else
                        {
                            System.Drawing.RectangleF drawableRectangle = objectsContainer.DrawableRectangle;
                            destinationWidth = drawableRectangle.Width - imageLeft;
                            if (frameWidth < destinationWidth)
                                destinationWidth = frameWidth;
                        }

                        if (!(destinationWidth > 0))
                            destinationWidth = 1f;
                    }

                    if (imageHeight > 0)
                    {
                        if (preserveAspectRatio)
                        {
                            if (!canGrow && frameHeight < destinationHeight)
                                destinationHeight = frameHeight;

                            if (frameWidth > destinationWidth && frameHeight > destinationHeight)
                            {
                                float scaleRatio = System.Math.Max(frameWidth / destinationWidth, frameHeight / destinationHeight);
                                destinationWidth = frameWidth / scaleRatio;
                                destinationHeight = frameHeight / scaleRatio;
                            }
                            else if (frameWidth > destinationWidth)
                            {
                                destinationHeight = frameHeight / (frameWidth / destinationWidth);
                            }
                            else if (frameHeight > destinationHeight)
                            {
                                destinationWidth = frameWidth / (frameHeight / destinationHeight);
                            }
                            else if (canGrow && frameWidth > 0 && frameHeight > 0)
                            {
                                float scaleRatio = System.Math.Min(destinationWidth / frameWidth, destinationHeight / frameHeight);
                                destinationWidth = frameWidth * scaleRatio;
                                destinationHeight = frameHeight * scaleRatio;
                            }
                        }
                    }
                    else
                    {
                        destinationHeight = destinationWidth * frameHeight / frameWidth;
                        if (!(destinationHeight > 0))
                            destinationHeight = 1f;
                    }

                    System.Drawing.SizeF frameSize = new System.Drawing.SizeF(destinationWidth, destinationHeight);
                    PdfImageEventRouter frameEventRouter = new PdfImageEventRouter(this, objectsContainer.ParentDocument);

                    if (currentPage != null)
                    {
                        renderingContext.ᣅ().ᜄ(new LanriVia.HeaderFooterHandler(frameEventRouter.Dispatch));
                        renderingContext.ᣅ().ᜄ(new LanriVia.BookmarkHandler(frameEventRouter.Dispatch));
                        renderingContext.ᣅ().ᜄ(new LanriVia.AnnotationHandler(frameEventRouter.Dispatch));
                    }

                    try
                    {
                        canvasLayout.ᡜ(startLocation, imageElement, frameSize, -1f, -1f, renderingContext, ClipRectangle);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)));
                    }
                    finally
                    {
                        if (currentPage != null)
                        {
                            renderingContext.ᣅ().ᜅ(new LanriVia.HeaderFooterHandler(frameEventRouter.Dispatch));
                            renderingContext.ᣅ().ᜅ(new LanriVia.BookmarkHandler(frameEventRouter.Dispatch));
                            renderingContext.ᣅ().ᜄ(new LanriVia.AnnotationHandler(frameEventRouter.Dispatch));
                        }
                    }

                    lastPageIndex = renderingContext.ᣑ();
                    lastBounds = renderingContext.ᣓ();

                    // the next frames start on the top of the next page
                    startLocation.Y = 0f;
                    int nextPageIndex = lastPageIndex + 1;

                    if (frameIndex < framesCount - 1)
                    {
                        if (nextPageIndex < currentPage.ParentDocument.Pages.Count)
                            currentPage = currentPage.ParentDocument.Pages[nextPageIndex];
                        else
                            currentPage = currentPage.ParentDocument.AddPage(currentPage.Margins);

                        canvasLayout = currentPage.ᜁ;
                    }
                }
            }
            else
            {
                PdfPage objectsContainerAsPdfPage = objectsContainer as PdfPage;
                renderingContext.ᣜ(true);

                float naturalWidth = imageElement.sz() / imageElement.ᥓ() * 72f;
                float naturalHeight = imageElement.ta() / imageElement.ᥔ() * 72f;

                if (imageWidth > 0)
                {
                    if (!canGrow && naturalWidth < destinationWidth)
                        destinationWidth = naturalWidth;
                }
                else
                {
                    if (IsRotated || IsTranslated || IsScaled)
                    {
                        destinationWidth = naturalWidth;
                    }
                    else
                    {
                        System.Drawing.RectangleF drawableRectangle = objectsContainer.DrawableRectangle;
                        destinationWidth = drawableRectangle.Width - imageLeft;
                        if (naturalWidth < destinationWidth)
                            destinationWidth = naturalWidth;
                    }

                    if (!(destinationWidth > 0))
                        destinationWidth = 1f;
                }

                if (imageHeight > 0)
                {
                    if (!canGrow && naturalHeight < destinationHeight)
                        destinationHeight = naturalHeight;

                    if (preserveAspectRatio)
                    {
                        if (naturalWidth > destinationWidth && naturalHeight > destinationHeight)
                        {
                            float scaleRatio = System.Math.Max(naturalWidth / destinationWidth, naturalHeight / destinationHeight);
                            destinationWidth = naturalWidth / scaleRatio;
                            destinationHeight = naturalHeight / scaleRatio;
                        }
                        else if (naturalWidth > destinationWidth)
                        {
                            destinationHeight = naturalHeight / (naturalWidth / destinationWidth);
                        }
                        else if (naturalHeight > destinationHeight)
                        {
                            destinationWidth = naturalWidth / (naturalHeight / destinationHeight);
                        }
                        else if (canGrow && naturalWidth > 0 && naturalHeight > 0)
                        {
                            float scaleRatio = System.Math.Min(destinationWidth / naturalWidth, destinationHeight / naturalHeight);
                            destinationWidth = naturalWidth * scaleRatio;
                            destinationHeight = naturalHeight * scaleRatio;
                        }
                    }
                }
                else
                {
                    destinationHeight = destinationWidth * naturalHeight / naturalWidth;
                    if (!(destinationHeight > 0))
                        destinationHeight = 1f;
                }

                System.Drawing.SizeF imageSize = new System.Drawing.SizeF(destinationWidth, destinationHeight);

                bool hasAlphaChannel = System.Drawing.Image.IsAlphaPixelFormat(sourceImage.PixelFormat);
                bool opaquePageBox = objectsContainer.ParentDocument.ᜋ.mw() == LanriVia.IPageBox.Standard ||
                    objectsContainer.ParentDocument.ᜋ.mw() == LanriVia.IPageBox.Alternate;

                PdfImageEventRouter canvasLayoutingEventHandler = new PdfImageEventRouter(this, objectsContainer.ParentDocument);

                if (objectsContainerAsPdfPage != null)
                {
                    renderingContext.ᣅ().ᜄ(new LanriVia.HeaderFooterHandler(canvasLayoutingEventHandler.Dispatch));
                    renderingContext.ᣅ().ᜄ(new LanriVia.BookmarkHandler(canvasLayoutingEventHandler.Dispatch));
                    renderingContext.ᣅ().ᜄ(new LanriVia.AnnotationHandler(canvasLayoutingEventHandler.Dispatch));
                }

                try
                {
                    if (!alphaBlending || !hasAlphaChannel || opaquePageBox)
                    {
                        canvasLayout.ᡜ(startLocation, imageElement, imageSize, -1f, -1f, renderingContext, ClipRectangle);
                    }
                    else
                    {
                        // render the image with its transparency mask
                        System.Drawing.Image alphaMask = CreateAlphaMask(sourceImage);
                        if (alphaMask != null)
                            canvasLayout.ᡱ(startLocation, imageSize, sourceImage, alphaMask, renderingContext, ClipRectangle);
                        else
                            canvasLayout.ᡜ(startLocation, imageElement, imageSize, -1f, -1f, renderingContext, ClipRectangle);
                    }
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3)));
                }
                finally
                {
                    if (objectsContainerAsPdfPage != null)
                    {
                        renderingContext.ᣅ().ᜅ(new LanriVia.HeaderFooterHandler(canvasLayoutingEventHandler.Dispatch));
                        renderingContext.ᣅ().ᜅ(new LanriVia.BookmarkHandler(canvasLayoutingEventHandler.Dispatch));
                        renderingContext.ᣅ().ᜅ(new LanriVia.AnnotationHandler(canvasLayoutingEventHandler.Dispatch));
                    }
                }

                lastPageIndex = renderingContext.ᣑ();
                lastBounds = renderingContext.ᣓ();
            }

            PdfPage lastPage = null;
            if (objectsContainer is PdfPage && lastPageIndex >= 0)
                lastPage = objectsContainer.ParentDocument.Pages[lastPageIndex];

            return new PdfLayoutInfo(lastPageIndex, lastPage, lastBounds);
        }

        System.Drawing.Image CreateAlphaMask(System.Drawing.Image image)
        {
            //create 8bpp-grayscale image
            System.Drawing.Bitmap srcBitmap = image as System.Drawing.Bitmap;
            int width = image.Width;
            int height = image.Height;
            System.Drawing.Bitmap dstBitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            ColorPalette p = CreatePalette(256);
            for (uint index = 0; index < 256; index++)
            {
                p.Entries[(int)index] = Color.FromArgb(255, (int)index, (int)index, (int)index);
            }

            dstBitmap.Palette = p;
            BitmapData lockedBitmap = srcBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, image.PixelFormat);
            BitmapData imageDataLocked = dstBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, dstBitmap.PixelFormat);
            IntPtr dstLoc = imageDataLocked.Scan0;
            IntPtr srcLoc = lockedBitmap.Scan0;
            int srcStride = lockedBitmap.Stride;
            int dstStride = imageDataLocked.Stride;
            int writeOffset = 0;
            int dstRow = 0;
            int pixelsWritten = 0;
            bool hasTransparency = false;
            bool hasFullyTransparent = false;

            // copy the alpha channel to the mask
            for (int i = 0; i < height; i++)
            {
                int offset = srcStride * i;

                for (int j = 0; j < lockedBitmap.Width; j++)
                {
                    byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(srcLoc, offset + j * 4 + 3);
                    if (alpha == 0)
                        hasFullyTransparent = true;
                    if (alpha < 255)
                        hasTransparency = true;

                    System.Runtime.InteropServices.Marshal.WriteByte(dstLoc, writeOffset, alpha);
                    writeOffset++;
                    pixelsWritten++;

                    if (pixelsWritten % imageDataLocked.Width == 0)
                    {
                        dstRow++;
                        writeOffset = dstRow * dstStride;
                    }
                }
            }

            // make the fully transparent pixels white
            if (hasTransparency && hasFullyTransparent)
            {
                for (int i = 0; i < height; i++)
                {
                    int offset = srcStride * i;

                    for (int j = 0; j < lockedBitmap.Width; j++)
                    {
                        if (System.Runtime.InteropServices.Marshal.ReadByte(srcLoc, offset + j * 4 + 3) == 0)
                        {
                            System.Runtime.InteropServices.Marshal.WriteByte(srcLoc, offset + j * 4, (byte)255);
                            System.Runtime.InteropServices.Marshal.WriteByte(srcLoc, offset + j * 4 + 1, (byte)255);
                            System.Runtime.InteropServices.Marshal.WriteByte(srcLoc, offset + j * 4 + 2, (byte)255);
                        }
                    }
                }
            }

            dstBitmap.UnlockBits(imageDataLocked);
            srcBitmap.UnlockBits(lockedBitmap);

            if (hasTransparency)
                return dstBitmap;

            dstBitmap.Dispose();
            return null;
        }

        System.Drawing.Imaging.ColorPalette CreatePalette(uint colorsCount)
        {            
            PixelFormat pixelFormat = PixelFormat.Format1bppIndexed;

            if (colorsCount > 2)
                pixelFormat = PixelFormat.Format4bppIndexed;

            if (colorsCount > 16)
                pixelFormat = PixelFormat.Format8bppIndexed;

            Bitmap bitmap = new Bitmap(1, 1, pixelFormat);
            ColorPalette palette = bitmap.Palette;            
            
            bitmap.Dispose();
            return palette;           
        }

        class PdfImageEventRouter
        {
            PdfDocument document;
            PdfImage owner;

            public PdfImageEventRouter(PdfImage owner, PdfDocument document)
            {
                this.owner = owner;
                this.document = document;
            }

            public void Dispatch(LanriVia.ItemSlot itemSlot)
            {
                if (owner.PageLayoutingEvent == null)
                    return;

                PdfPage pdfPage = itemSlot.ᜅ() >= 0 ? document.Pages[itemSlot.ᜅ()] : null;

                PdfPageLayoutingParams evtParams = new PdfPageLayoutingParams(pdfPage, itemSlot.ᜅ(),
                    itemSlot.ᜄ(), itemSlot.ᜆ());

                owner.PageLayoutingEvent(evtParams);
            }

            public void Dispatch(LanriVia.ItemLayoutRecord layoutRecord)
            {
                if (owner.PageLayoutingEndedEvent == null)
                    return;

                PdfPage pdfPage = layoutRecord.ᜅ() >= 0 ? document.Pages[layoutRecord.ᜅ()] : null;

                PdfPageLayoutingEndedParams evtParams = new PdfPageLayoutingEndedParams(pdfPage, layoutRecord.ᜅ(),
                    layoutRecord.ᜄ(), layoutRecord.ᜆ());

                owner.PageLayoutingEndedEvent(evtParams);
            }

            public void Dispatch(LanriVia.CursorSnapshot cursorSnapshot)
            {
                if (owner.PageCreatingEvent == null)
                    return;

                PdfPage pdfPage = cursorSnapshot.ᜅ() >= 0 ? document.Pages[cursorSnapshot.ᜅ()] : null;

                PdfPageCreatingParams evtParams = new PdfPageCreatingParams(pdfPage, cursorSnapshot.ᜅ(), cursorSnapshot.ᜆ());                
                owner.PageCreatingEvent(evtParams);
                cursorSnapshot.ᜄ(evtParams.CancelConversion);
            }
        }
    }
}
