using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;
using LanriVia;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	#region PdfImage

	/// <summary>
	/// Represents an image inserted in the PDF document
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfImage : PdfDrawableObject
	{
        /// <summary>
        /// Event raised to allow the user to perform actions at the layout start for each page created during the image insertion
        /// </summary>
        public event PdfPageCreatingDelegate PageCreatingEvent;

        /// <summary>
        /// Event raised to allow the user to perform actions at the layout start for each page where the image is laid out
        /// </summary>
        public event PdfPageLayoutingDelegate PageLayoutingEvent;

        /// <summary>
        /// Event raised to allow the user to perform actions at the layout end for each page where the image is laid out
        /// </summary>
        public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent;

		#region Fields

		float _x = 0;
		float _y = 0;
		float _width = -1;
		float _height = -1;
		Image _image = null;
		bool _cropping = false;
		bool _multiPage = true;
		bool _preserveAspectRatio = true;
		bool _alphaBlending = true;
		bool _canGrow = true;
        bool _forceNewPdfPages = false;
        // image frames
        FrameSequence _frames;

		#endregion

		#region Construction

		/// <summary>
		/// Create a Pdf image object
		/// </summary>
		public PdfImage()
		{
			_x = 0;
			_y = 0;
			_width = -1;
			_height = -1;
			_image = null;
		}

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="file">the file of the image to be inserted in the Pdf document</param>
        public PdfImage(float destX, float destY, String file)
            : this(new RectangleF(destX, destY, -1, -1), file)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="destWidth">width of the destination rectangle. If the value is -1 the width is computed automatically and the height is adjusted to preserve the aspect ratio</param>
        /// <param name="file">the file of the image to be inserted in the Pdf document</param>
        public PdfImage(float destX, float destY, float destWidth, String file)
            : this(new RectangleF(destX, destY, destWidth, -1), file)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destRectangle">the destination rectangle in points</param>
        /// <param name="file">the file of the image to be inserted in the Pdf document</param>
        public PdfImage(RectangleF destRectangle, String file)
            : this(destRectangle, true, file)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destRectangle">the destination rectangle in points</param>
        /// <param name="preserveAspectRatio">true to preserve the image aspect ratio inside the specified destination rectangle, false otherwise</param>
        /// <param name="file">the file of the image to be inserted in the Pdf document</param>
        public PdfImage(RectangleF destRectangle, bool preserveAspectRatio, String file)
        {
            _x = destRectangle.X;
            _y = destRectangle.Y;
            _width = destRectangle.Width;
            _height = destRectangle.Height;
            _preserveAspectRatio = preserveAspectRatio;
            Image img = null;
            try
            {
                img = Image.FromFile(file);
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            try
            {
                _image = (Image)img.Clone();
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            finally
            {
                img.Dispose();
            }
            try
            {
                _frames = ImageFrameFactory.Create(_image);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: "));
            }
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="image">the image to be inserted in the Pdf document</param>
        public PdfImage(float destX, float destY, Image image)
            : this(new RectangleF(destX, destY, -1, -1), image)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="destWidth">width of the destination rectangle. If the value is -1 the width is computed automatically and the height is adjusted to preserve the aspect ratio</param>
        /// <param name="image">the image to be inserted in the Pdf document</param>
        public PdfImage(float destX, float destY, float destWidth, Image image)
            : this(new RectangleF(destX, destY, destWidth, -1), image)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destRectangle">the destination rectangle in points</param>
        /// <param name="image">the image to be inserted in the Pdf document</param>
        public PdfImage(RectangleF destRectangle, Image image)
            : this(destRectangle, true, image)
        {
        }

        /// <summary>
        /// Create a Pdf image object
        /// </summary>
        /// <param name="destRectangle">the destination rectangle in points</param>
        /// <param name="preserveAspectRatio">true to preserve the image aspect ratio inside the specified destination rectangle, false otherwise</param>
        /// <param name="image">the image to be inserted in the Pdf document</param>
        public PdfImage(RectangleF destRectangle, bool preserveAspectRatio, Image image)
        {
            _x = destRectangle.X;
            _y = destRectangle.Y;
            _width = destRectangle.Width;
            _height = destRectangle.Height;
            _preserveAspectRatio = preserveAspectRatio;
            try
            {
                _image = (Image)image.Clone();
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            try
            {
                _frames = ImageFrameFactory.Create(_image);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: "));
            }
        }

		#endregion

		#region Properties

        /// <summary>
        /// Gets and sets a flag indicating if the alpha channel of the image is used as a transparency mask
        /// when the image is inserted in the PDF document
        /// </summary>
        public bool AlphaBlending
        {
            get { return _alphaBlending; }
            set { _alphaBlending = value; }
        }

        /// <summary>
        /// Gets and sets a flag indicating if the image is cropped instead of being continued on the next pages
        /// </summary>
        public bool Cropping
        {
            get { return _cropping; }
            set { _cropping = value; }
        }

		/// <summary>
		/// Gets and sets a flag indicating if each frame of a multi frame image is laid out on a separate PDF page
		/// </summary>
		public bool MultiPage
		{
			get { return _multiPage; }
			set { _multiPage = value; }
		}

		/// <summary>
		/// Gets and sets the parameter that controls if the image is scaled preserving the aspect ratio of the original image
		/// when width and height of the containing rectangle are not -1 and don't have the same aspect ratio with the original
		/// image.
		/// If true and width and height are specified and don't have the same aspect ratio with the source image then the image
		/// is scaled down as much as possible so that it is still contained inside the given rectangle, otherwise the image is
		/// stretched
		/// </summary>
		public bool PreserveAspectRatio
		{
			get { return _preserveAspectRatio; }
			set { _preserveAspectRatio = value; }
		}

        /// <summary>
        /// Gets and sets a flag indicating if the image can be enlarged beyond its original size to fill the destination rectangle
        /// </summary>
        public bool CanGrow
        {
            get { return _canGrow; }
            set { _canGrow = value; }
        }

        /// <summary>
        /// Gets or sets the frame index from TIFF multi frame image. This parameter is taken in consideration only for TIFF multi frames images
        /// </summary>
        public int SelectedFrame
        {
            get
            {
                return _frames.SelectedFrameIndex();
            }
            set
            {
                _frames.SelectFrame(value);
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if new PDF pages are forced during the image layout
        /// </summary>
        public bool ForceNewPdfPages
        {
            get { return _forceNewPdfPages; }
            set { _forceNewPdfPages = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Set the image to be inserted in the Pdf document
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="destWidth">width of the destination rectangle. If the value is -1 the width is computed automatically</param>
        /// <param name="imageFilePath">the file of the image to be inserted in the Pdf document</param>
        public void SetPdfImage(float destX, float destY, float destWidth, String imageFilePath)
        {
            Image newImage = null;
            _x = destX;
            _y = destY;
            _width = destWidth;
            try
            {
                newImage = Image.FromFile(imageFilePath);
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            try
            {
                _image = (Image)newImage.Clone();
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            finally
            {
                newImage.Dispose();
            }
            try
            {
                _frames = ImageFrameFactory.Create(_image);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: "));
            }
        }
        
        /// <summary>
        /// Set the image to be inserted in the Pdf document
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="destWidth">width of the destination rectangle</param>
        /// <param name="destHeight">height of the destination rectangle</param>
        /// <param name="imageFilePath">the file of the image to be inserted in the Pdf document</param>    
        public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, String imageFilePath)
        {
            SetPdfImage(destX, destY, destWidth, destHeight, true, imageFilePath);
        }

        /// <summary>
        /// Set the image to be inserted in the Pdf document
        /// </summary>
        /// <param name="destX">x coordinate of the destination rectangle</param>
        /// <param name="destY">y coordinate of the destination rectangle</param>
        /// <param name="destWidth">width of the destination rectangle</param>
        /// <param name="destHeight">height of the destination rectangle</param>
        /// <param name="preserveAspectRatio">true to preserve the image aspect ratio inside the specified destination rectangle, false otherwise</param>
        /// <param name="imageFilePath">the file of the image to be inserted in the Pdf document</param>
        public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, bool preserveAspectRatio, String imageFilePath)
        {
            Image newImage = null;
            _x = destX;
            _y = destY;
            _width = destWidth;
            _height = destHeight;
            _preserveAspectRatio = preserveAspectRatio;
            try
            {
                newImage = Image.FromFile(imageFilePath);
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            try
            {
                _image = (Image)newImage.Clone();
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: {0}", ex.Message));
            }
            finally
            {
                newImage.Dispose();
            }
            try
            {
                _frames = ImageFrameFactory.Create(_image);
            }
            catch
            {
                throw new DradaVexPdfException(String.Format("Image setup failed: "));
            }
        }

        #endregion

        #region Protected methods

        internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
            if (_image == null)
                throw new DradaVexPdfException("No image to insert");

            BezierDrawer drawer = objectsContainer.Engine;
            RenderContext canvLp = renderer;

            // setup drawing
            canvLp.SetPaintHandler(new PaintHandler());
            canvLp.SetPathReader(new PathReader());
            canvLp.GetPathReader().Reversed = ForceNewPdfPages;
            Render(drawer);
            // enable only the needed drawing options
            canvLp.SetRenderingEnabled(true);
            canvLp.SetPagingEnabled(true);
            canvLp.SetSplittingEnabled(!Cropping);
            canvLp.SetAutoLayout(true);
            canvLp.SetDrawFlags(DrawFlags.Image);

            if (IsRotated || IsTranslated || IsScaled)
            {
                canvLp.SetSplittingEnabled(false);
                canvLp.SetTransformed(true);
            }

            RectangleF clipRect = ClipRectangle;
            if (!clipRect.IsEmpty)
            {
                canvLp.SetPagingEnabled(false);
                canvLp.SetSplittingEnabled(false);
            }

			float destWidth = _width;
            float destHeight = _height;
            PointF destPoint = new System.Drawing.PointF(_x, _y);
            int startPageIndex = -1;
            RectangleF clippingRect = RectangleF.Empty;

            if (_frames.FrameCount() > 1 && _multiPage && objectsContainer is PdfPage)
            {
                // multi frame image: each frame on a separate Pdf page
                PdfPage page = objectsContainer as PdfPage;
                int pageToStartIndex = page.Index;
                int frameCount = _frames.FrameCount();

                for (int imgFrameIndex = 0; imgFrameIndex < frameCount; imgFrameIndex++)
                {
                    // select current drawing frame from image
                    _frames.SelectFrame(imgFrameIndex);
                    float frameWidth = _frames.PixelWidth() / _frames.HorizontalResolution() * 72f;
                    float frameHeight = _frames.PixelHeight() / _frames.VerticalResolution() * 72f;

                    destWidth = _width;
                    destHeight = _height;

                    // compute destination width
                    if (_width > 0)
                    {
                        if (!_canGrow && frameWidth < destWidth)
                            destWidth = frameWidth;
                    }
                    else
                    {
                        if (IsRotated || IsTranslated || IsScaled)
                        {
                            destWidth = frameWidth;
                        }
                        else
                        {
                            destWidth = objectsContainer.DrawableRectangle.Width - _x;
                            if (frameWidth < destWidth)
                                destWidth = frameWidth;
                        }
                        if (destWidth <= 0)
                            destWidth = 1;
                    }

                    // compute destination height
                    if (_height > 0)
                    {
                        if (_preserveAspectRatio)
                        {
                            if (!_canGrow && frameHeight < destHeight)
                                destHeight = frameHeight;

                            if (frameWidth > destWidth && frameHeight > destHeight)
                            {
                                float ratio = Math.Max(frameWidth / destWidth, frameHeight / destHeight);
                                destWidth = frameWidth / ratio;
                                destHeight = frameHeight / ratio;
                            }
                            else if (frameWidth > destWidth)
                            {
                                destHeight = frameHeight / (frameWidth / destWidth);
                            }
                            else if (frameHeight > destHeight)
                            {
                                destWidth = frameWidth / (frameHeight / destHeight);
                            }
                            else if (_canGrow && frameWidth > 0 && frameHeight > 0)
                            {
                                float ratio = Math.Min(destWidth / frameWidth, destHeight / frameHeight);
                                destWidth = frameWidth * ratio;
                                destHeight = frameHeight * ratio;
                            }
                        }
                    }
                    else
                    {
                        destHeight = destWidth * frameHeight / frameWidth;
                        if (destHeight <= 0)
                            destHeight = 1;
                    }

                    SizeF destinationSize = new SizeF(destWidth, destHeight);
                    PageEventRelay relay = new PageEventRelay(this, objectsContainer.ParentDocument);
                    if (page != null)
                    {
                        canvLp.Handlers().Add(new ClipPath(relay.RaisePageCreating));
                        canvLp.Handlers().Add(new ClipRegion2(relay.RaisePageLayouting));
                        canvLp.Handlers().Add(new ClipMask(relay.RaisePageLayoutingEnded));
                    }
                    try
                    {
                        drawer.DrawFrame(destPoint, _frames, destinationSize, -1, -1, canvLp, ClipRectangle);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(String.Format("Image setup failed: "));
                    }
                    finally
                    {
                        // detach the page events
                        if (page != null)
                        {
                            canvLp.Handlers().Remove(new ClipPath(relay.RaisePageCreating));
                            canvLp.Handlers().Remove(new ClipRegion2(relay.RaisePageLayouting));
                            canvLp.Handlers().Remove(new ClipMask(relay.RaisePageLayoutingEnded));
                        }
                    }

                    startPageIndex = canvLp.LastPageIndex();
                    clippingRect = canvLp.LastPageRectangle();

                    // the next frame starts at the top of a new page
                    destPoint.Y = 0;
                    pageToStartIndex = startPageIndex + 1;

                    if (imgFrameIndex < frameCount - 1)
                    {
                        if (pageToStartIndex >= page.ParentDocument.Pages.Count)
                            page = page.ParentDocument.AddPage(page.Margins);
                        else
                            page = page.ParentDocument.Pages[pageToStartIndex];
                        drawer = page.Engine;
                    }
                }
            }
            else
            {
                PdfPage containerPage = objectsContainer as PdfPage;
                canvLp.SetSingleFrame(true);
                float imageWidth = _frames.PixelWidth() / _frames.HorizontalResolution() * 72f;
                float imageHeight = _frames.PixelHeight() / _frames.VerticalResolution() * 72f;

                // compute destination width
                if (_width > 0)
                {
                    if (!_canGrow && imageWidth < destWidth)
                        destWidth = imageWidth;
                }
                else
                {
                    if (IsRotated || IsTranslated || IsScaled)
                    {
                        destWidth = imageWidth;
                    }
                    else
                    {
                        destWidth = objectsContainer.DrawableRectangle.Width - _x;
                        if (imageWidth < destWidth)
                            destWidth = imageWidth;
                    }
                    if (destWidth <= 0)
                        destWidth = 1;
                }

                // compute destination height
                if (_height > 0)
                {
                    if (!_canGrow && imageHeight < destHeight)
                        destHeight = imageHeight;

                    if (_preserveAspectRatio)
                    {
                        if (imageWidth > destWidth && imageHeight > destHeight)
                        {
                            float ratio = Math.Max(imageWidth / destWidth, imageHeight / destHeight);
                            destWidth = imageWidth / ratio;
                            destHeight = imageHeight / ratio;
                        }
                        else if (imageWidth > destWidth)
                        {
                            destHeight = imageHeight / (imageWidth / destWidth);
                        }
                        else if (imageHeight > destHeight)
                        {
                            destWidth = imageWidth / (imageHeight / destHeight);
                        }
                        else if (_canGrow && imageWidth > 0 && imageHeight > 0)
                        {
                            float ratio = Math.Min(destWidth / imageWidth, destHeight / imageHeight);
                            destWidth = imageWidth * ratio;
                            destHeight = imageHeight * ratio;
                        }
                    }
                }
                else
                {
                    destHeight = destWidth * imageHeight / imageWidth;
                    if (destHeight <= 0)
                        destHeight = 1;
                }

                SizeF destinationSize = new SizeF(destWidth, destHeight);

                bool hasAlpha = _image == null ? false : Image.IsAlphaPixelFormat(_image.PixelFormat);
                BoxMode boxMode = objectsContainer.ParentDocument.nativeDocument.GetBoxMode();
                bool noMask = boxMode == BoxMode.None2 || boxMode == BoxMode.Fixed;
                bool opaque = _alphaBlending ? !hasAlpha : true;

                PageEventRelay relay = new PageEventRelay(this, objectsContainer.ParentDocument);
                if (containerPage != null)
                {
                    canvLp.Handlers().Add(new ClipPath(relay.RaisePageCreating));
                    canvLp.Handlers().Add(new ClipRegion2(relay.RaisePageLayouting));
                    canvLp.Handlers().Add(new ClipMask(relay.RaisePageLayoutingEnded));
                }
                try
                {
                    if (opaque || noMask)
                    {
                        drawer.DrawFrame(destPoint, _frames, destinationSize, -1, -1, canvLp, ClipRectangle);
                    }
                    else
                    {
                        Image alphaMask = CreateAlphaMask(_image);
                        if (alphaMask != null)
                            drawer.DrawMaskedImage(destPoint, destinationSize, _image, alphaMask, canvLp, ClipRectangle);
                        else
                            drawer.DrawFrame(destPoint, _frames, destinationSize, -1, -1, canvLp, ClipRectangle);
                    }
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format("Image setup failed: "));
                }
                finally
                {
                    // detach the page events
                    if (containerPage != null)
                    {
                        canvLp.Handlers().Remove(new ClipPath(relay.RaisePageCreating));
                        canvLp.Handlers().Remove(new ClipRegion2(relay.RaisePageLayouting));
                        canvLp.Handlers().Remove(new ClipMask(relay.RaisePageLayoutingEnded));
                    }
                }

                startPageIndex = canvLp.LastPageIndex();
                clippingRect = canvLp.LastPageRectangle();
            }

            PdfPage startPage = null;
            if (objectsContainer is PdfPage && startPageIndex >= 0)
                startPage = objectsContainer.ParentDocument.Pages[startPageIndex];

			return new PdfLayoutInfo(startPageIndex, startPage, clippingRect);
		}

		private Image CreateAlphaMask(Image image)
		{
			Bitmap bmp = image as Bitmap;
			int nWidth = image.Width;
			int nHeight = image.Height;
			Bitmap converted = new Bitmap(nWidth, nHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

			System.Drawing.Imaging.ColorPalette pal8bpp = CreatePalette(256);
			for (uint i = 0; i < 256; ++i)
				pal8bpp.Entries[i] = Color.FromArgb(255, (int)i, (int)i, (int)i);
			converted.Palette = pal8bpp;

			System.Drawing.Imaging.BitmapData sourceData = bmp.LockBits(new Rectangle(0, 0, nWidth, nHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
			System.Drawing.Imaging.BitmapData destData = converted.LockBits(new Rectangle(0, 0, nWidth, nHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, converted.PixelFormat);

			IntPtr destPointer = destData.Scan0;
			IntPtr sourcePointer = sourceData.Scan0;

			int sourceStride = sourceData.Stride;
			int destStride = destData.Stride;

			int dest = 0;
			int destRow = 0;
			int written = 0;

			bool hasTranslucent = false;
			bool hasTransparent = false;

			// copy the alpha channel to the mask
			for (int y = 0; y < nHeight; ++y)
			{
				int source = sourceStride * y;
				for (int x = 0; x < nWidth; ++x)
				{
					byte alpha = Marshal.ReadByte(sourcePointer, source + x * 4 + 3);
					if (alpha == 0)
						hasTransparent = true;
					if (alpha < 255)
						hasTranslucent = true;

					Marshal.WriteByte(destPointer, dest, alpha);
					dest++;
					written++;
					if (written % destData.Width == 0)
					{
						destRow++;
						dest = destRow * destStride;
					}
				}
			}

			// make the fully transparent pixels white
			if (hasTranslucent && hasTransparent)
			{
				for (int y = 0; y < nHeight; ++y)
				{
					int source = sourceStride * y;
					for (int x = 0; x < nWidth; ++x)
					{
						if (Marshal.ReadByte(sourcePointer, source + x * 4 + 3) == 0)
						{
							Marshal.WriteByte(sourcePointer, source + x * 4, 255);
							Marshal.WriteByte(sourcePointer, source + x * 4 + 1, 255);
							Marshal.WriteByte(sourcePointer, source + x * 4 + 2, 255);
						}
					}
				}
			}

			converted.UnlockBits(destData);
			bmp.UnlockBits(sourceData);

			if (hasTranslucent)
				return converted;

			converted.Dispose();
			return null;
		}

		private System.Drawing.Imaging.ColorPalette CreatePalette(uint colors)
		{
			System.Drawing.Imaging.ColorPalette pal = null;
			foreach (System.Drawing.Imaging.PixelFormat pf in new System.Drawing.Imaging.PixelFormat[] {
					  System.Drawing.Imaging.PixelFormat.Format1bppIndexed,
					  System.Drawing.Imaging.PixelFormat.Format4bppIndexed,
					  System.Drawing.Imaging.PixelFormat.Format8bppIndexed })
			{
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(1, 1, pf))
                {
                    pal = bmp.Palette;
                }
                if (colors <= (uint)pal.Entries.Length)
                    break;
            }
            return pal;
		}

        #endregion

		#region PageEventRelay

        private class PageEventRelay
        {
            private PdfDocument document;
            private PdfImage owner;

            public PageEventRelay(PdfImage image, PdfDocument pdfDocument)
            {
                owner = image;
                document = pdfDocument;
            }
            
            #region Events

            public void RaisePageLayouting(LayoutBox layoutBox)
            {
                if (owner.PageLayoutingEvent != null)
                {
                    PdfPage page;
                    if (layoutBox.Column() >= 0)
                        page = document.Pages[layoutBox.Column()];
                    else
                        page = null;

                    PdfPageLayoutingParams args = new PdfPageLayoutingParams(page, layoutBox.Column(), layoutBox.Bounds(), layoutBox.Row());
                    owner.PageLayoutingEvent(args);
                }
            }

            public void RaisePageLayoutingEnded(ImageRegion region)
            {
                if (owner.PageLayoutingEndedEvent != null)
                {
                    PdfPage page;
                    if (region.PageIndex() >= 0)
                        page = document.Pages[region.PageIndex()];
                    else
                        page = null;

                    PdfPageLayoutingEndedParams args = new PdfPageLayoutingEndedParams(page, region.PageIndex(), region.LayoutBounds(), region.DrawnBounds());
                    owner.PageLayoutingEndedEvent(args);
                }
            }

            public void RaisePageCreating(RenderState state)
            {
                if (owner.PageCreatingEvent != null)
                {
                    PdfPage page;
                    if (state.Level() >= 0)
                        page = document.Pages[state.Level()];
                    else
                        page = null;

                    PdfPageCreatingParams args = new PdfPageCreatingParams(page, state.Level(), state.IsVisible());
                    owner.PageCreatingEvent(args);
                    state.SetCanceled(args.CancelConversion);
                }
            }
            #endregion

        }

        #endregion
    }

	#endregion
}
