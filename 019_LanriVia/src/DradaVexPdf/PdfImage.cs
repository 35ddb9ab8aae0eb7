using System;
using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Class that encapsulates an image to be added to a document
	/// </summary>
	public class PdfImage : PdfDrawableObject
	{
		#region Fields

		private LanriVia.INode imageReader;
		private float destX;
		private float destY;
		private Image image;
		private bool cropping;
		private bool forceNewPdfPages;
		private PdfPageCreatingDelegate pdfPageCreatingHandler;
		private PdfPageLayoutingDelegate pdfPageLayoutingHandler;
		private PdfPageLayoutingEndedDelegate pdfPageLayoutingEndedHandler;
		private float canvasWidth = -1f;
		private float canvasHeight = -1f;
		private bool multiPage = true;
		private bool alphaBlending = true;
		private bool preserveAspectRatio = true;

		#endregion Fields

		#region Public Events

		/// <summary>
		/// Event that signals a new page was created when drawing this image
		/// </summary>
		public event PdfPageCreatingDelegate PageCreatingEvent
		{
			add
			{
				PdfPageCreatingDelegate existingHandler = this.pdfPageCreatingHandler;
				PdfPageCreatingDelegate previousHandler;
				PdfPageCreatingDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageCreatingDelegate)System.Delegate.Combine(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref this.pdfPageCreatingHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
			remove
			{
				PdfPageCreatingDelegate existingHandler = this.pdfPageCreatingHandler;
				PdfPageCreatingDelegate previousHandler;
				PdfPageCreatingDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageCreatingDelegate)System.Delegate.Remove(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageCreatingDelegate>(ref this.pdfPageCreatingHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
		}

		/// <summary>
		/// Event that signals a page is being layouted when the layout engine adds this drawable object to the pdf page
		/// </summary>
		public event PdfPageLayoutingDelegate PageLayoutingEvent
		{
			add
			{
				PdfPageLayoutingDelegate existingHandler = this.pdfPageLayoutingHandler;
				PdfPageLayoutingDelegate previousHandler;
				PdfPageLayoutingDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageLayoutingDelegate)System.Delegate.Combine(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref this.pdfPageLayoutingHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
			remove
			{
				PdfPageLayoutingDelegate existingHandler = this.pdfPageLayoutingHandler;
				PdfPageLayoutingDelegate previousHandler;
				PdfPageLayoutingDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageLayoutingDelegate)System.Delegate.Remove(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageLayoutingDelegate>(ref this.pdfPageLayoutingHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
		}

		/// <summary>
		/// Event that signals the page was layouted for this drawable object
		/// </summary>
		public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent
		{
			add
			{
				PdfPageLayoutingEndedDelegate existingHandler = this.pdfPageLayoutingEndedHandler;
				PdfPageLayoutingEndedDelegate previousHandler;
				PdfPageLayoutingEndedDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageLayoutingEndedDelegate)System.Delegate.Combine(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref this.pdfPageLayoutingEndedHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
			remove
			{
				PdfPageLayoutingEndedDelegate existingHandler = this.pdfPageLayoutingEndedHandler;
				PdfPageLayoutingEndedDelegate previousHandler;
				PdfPageLayoutingEndedDelegate newValue;
				do
				{
					previousHandler = existingHandler;
					newValue = (PdfPageLayoutingEndedDelegate)System.Delegate.Remove(previousHandler, value);
					existingHandler = System.Threading.Interlocked.CompareExchange<PdfPageLayoutingEndedDelegate>(ref this.pdfPageLayoutingEndedHandler, newValue, previousHandler);
				}
				while ((object)existingHandler != (object)previousHandler);
			}
		}

		#endregion Public Events

		#region Public Properties

		/// <summary>
		/// Gets and sets whether the image alpha channel is used to draw a transparent image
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
		/// Gets and sets whether the image is cropped instead of being split across pages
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
		/// Gets and sets whether each frame of a multi-frame image is drawn on its own pdf page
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
		/// Gets and sets whether the image aspect ratio is preserved to fit in the destination rectangle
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
		/// Gets and sets whether this image can grow beyond its natural size to fill the destination rectangle
		/// </summary>
		public bool CanGrow { get; set; } = true;

		/// <summary>
		/// Gets and sets the selected frame index of a multi-frame image, 0 based
		/// </summary>
		public int SelectedFrame
		{
			get 
			{
				return imageReader.GetCurrentFrame();
			}
			set 
			{
				imageReader.SetCurrentFrame(value);
			}
		}

		/// <summary>
		/// Gets and sets whether to force a new page when the drawable element does not fit on the available pdf page height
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
		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Lays out the object in the pdf page or the current template
		/// </summary>
		/// <param name="objectsContainer">PDF page or template that contain this object</param>
		/// <returns>PdfLayoutInfo containing information about layouted object</returns>
		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			if (this.image == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("圽⛿䡁鉃繅䀇愉本⡋眍䜏屑堓", 15));
			}

			// prepare the rendering state
			LanriVia.CanvasContent canvas = objectsContainer.nativeCanvas;
			LanriVia.RenderContext trans = this.graphicsState;
			trans.SetBackground(new LanriVia.PageEventHub());
			trans.SetFooter(new LanriVia.PathStream());
			trans.GetFooter().IsStroked = this.ForceNewPdfPages;
			base.ApplyStyle(canvas);
			trans.SetIsDrawn(true);
			trans.SetCanBreak(true);
			trans.SetCanSplit(!this.Cropping);
			trans.SetUseLayout(true);
			trans.SetStroke(LanriVia.RenderMode.Image);

			if (base.rotated || base.translated || base.scaled)
			{
				trans.SetCanSplit(false);
				trans.SetHasTransform(true);
			}

			RectangleF clipRect = this.ClipRectangle;
			if (!clipRect.IsEmpty)
			{
				trans.SetCanBreak(false);
				trans.SetCanSplit(false);
			}

			float displayedWidth = this.canvasWidth;
			float displayedHeight = this.canvasHeight;
			PointF position = new PointF(this.destX, this.destY);

			// the current page where the image is drawn
			int pageIndex = -1;
			RectangleF layoutRect = RectangleF.Empty;

			if (this.imageReader.GetFrameCount() > 1 && this.MultiPage && objectsContainer is PdfPage)
			{
				// draw each image frame in its own pdf page
				PdfPage page = objectsContainer as PdfPage;
				int frameCount = this.imageReader.GetFrameCount();

				for (int frame = 0; frame < frameCount; frame++)
				{
					this.imageReader.SetCurrentFrame(frame);
					float frameWidth = this.imageReader.GetPixelWidth() / this.imageReader.GetHorizontalDpi() * 72f;
					float frameHeight = this.imageReader.GetPixelHeight() / this.imageReader.GetVerticalDpi() * 72f;

					// determine the displayed width
					if (this.canvasWidth > 0f)
					{
						if (!this.CanGrow && frameWidth < displayedWidth)
						{
							displayedWidth = frameWidth;
						}
					}
					else
					{
						if (base.rotated || base.translated || base.scaled)
						{
							displayedWidth = frameWidth;
						}
						else
						{
							displayedWidth = objectsContainer.DrawableRectangle.Width - this.destX;
							if (frameWidth < displayedWidth)
							{
								displayedWidth = frameWidth;
							}
						}

						if (!(displayedWidth > 0f))
						{
							displayedWidth = 1f;
						}
					}

					// determine the displayed height
					if (this.canvasHeight > 0f)
					{
						if (this.preserveAspectRatio)
						{
							if (!this.CanGrow && frameHeight < displayedHeight)
							{
								displayedHeight = frameHeight;
							}

							if (frameWidth > displayedWidth && frameHeight > displayedHeight)
							{
								float ratio = Math.Max(frameWidth / displayedWidth, frameHeight / displayedHeight);
								displayedWidth = frameWidth / ratio;
								displayedHeight = frameHeight / ratio;
							}
							else if (frameWidth > displayedWidth)
							{
								float ratio = frameWidth / displayedWidth;
								displayedHeight = frameHeight / ratio;
							}
							else if (frameHeight > displayedHeight)
							{
								float ratio = frameHeight / displayedHeight;
								displayedWidth = frameWidth / ratio;
							}
							else if (this.CanGrow && frameWidth > 0f && frameHeight > 0f)
							{
								float ratio = Math.Min(displayedWidth / frameWidth, displayedHeight / frameHeight);
								displayedWidth = frameWidth * ratio;
								displayedHeight = frameHeight * ratio;
							}
						}
					}
					else
					{
						displayedHeight = displayedWidth * frameHeight / frameWidth;
						if (!(displayedHeight > 0f))
						{
							displayedHeight = 1f;
						}
					}

					SizeF size = new SizeF(displayedWidth, displayedHeight);
					PageEventRelay pdfImageEvents = new PageEventRelay(this, objectsContainer.ParentDocument);

					if (page != null)
					{
						trans.GetBackground().AddPageStartHandler(new LanriVia.HyperlinkFilter(pdfImageEvents.OnPageCreating));
						trans.GetBackground().AddPageEndHandler(new LanriVia.ImageBorderOperation(pdfImageEvents.OnPageLayouting));
						trans.GetBackground().AddTextHandler(new LanriVia.ImageClipOperation(pdfImageEvents.OnPageLayoutingEnded));
					}

					try
					{
						canvas.RenderLayout(position, this.imageReader, size, -1f, -1f, trans, this.ClipRectangle);
					}
					catch
					{
						throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("㝨", 15)));
					}
					finally
					{
						if (page != null)
						{
							trans.GetBackground().RemovePageStartHandler(new LanriVia.HyperlinkFilter(pdfImageEvents.OnPageCreating));
							trans.GetBackground().RemovePageEndHandler(new LanriVia.ImageBorderOperation(pdfImageEvents.OnPageLayouting));
							trans.GetBackground().RemoveTextHandler(new LanriVia.ImageClipOperation(pdfImageEvents.OnPageLayoutingEnded));
						}
					}

					// check the current pdf page again
					pageIndex = trans.GetCurrentPage();
					layoutRect = trans.GetPageBounds();
					position.Y = 0f;

					int nextPageIndex = pageIndex + 1;
					if (frame < frameCount - 1)
					{
						// continue the next frame on the next page
						if (nextPageIndex < page.ParentDocument.Pages.Count)
						{
							page = page.ParentDocument.Pages[nextPageIndex];
						}
						else
						{
							page = page.ParentDocument.AddPage(page.Margins);
						}

						canvas = page.nativeCanvas;
					}
				}
			}
			else
			{
				PdfPage page = objectsContainer as PdfPage;
				trans.SetSingleFrame(true);
				float imageWidth = this.imageReader.GetPixelWidth() / this.imageReader.GetHorizontalDpi() * 72f;
				float imageHeight = this.imageReader.GetPixelHeight() / this.imageReader.GetVerticalDpi() * 72f;

				// determine the displayed width
				if (this.canvasWidth > 0f)
				{
					if (!this.CanGrow && imageWidth < displayedWidth)
					{
						displayedWidth = imageWidth;
					}
				}
				else
				{
					if (base.rotated || base.translated || base.scaled)
					{
						displayedWidth = imageWidth;
					}
					else
					{
						displayedWidth = objectsContainer.DrawableRectangle.Width - this.destX;
						if (imageWidth < displayedWidth)
						{
							displayedWidth = imageWidth;
						}
					}

					if (!(displayedWidth > 0f))
					{
						displayedWidth = 1f;
					}
				}

				// determine the displayed height
				if (this.canvasHeight > 0f)
				{
					if (!this.CanGrow && imageHeight < displayedHeight)
					{
						displayedHeight = imageHeight;
					}

					if (this.preserveAspectRatio)
					{
						if (imageWidth > displayedWidth && imageHeight > displayedHeight)
						{
							float ratio = Math.Max(imageWidth / displayedWidth, imageHeight / displayedHeight);
							displayedWidth = imageWidth / ratio;
							displayedHeight = imageHeight / ratio;
						}
						else if (imageWidth > displayedWidth)
						{
							float ratio = imageWidth / displayedWidth;
							displayedHeight = imageHeight / ratio;
						}
						else if (imageHeight > displayedHeight)
						{
							float ratio = imageHeight / displayedHeight;
							displayedWidth = imageWidth / ratio;
						}
						else if (this.CanGrow && imageWidth > 0f && imageHeight > 0f)
						{
							float ratio = Math.Min(displayedWidth / imageWidth, displayedHeight / imageHeight);
							displayedWidth = imageWidth * ratio;
							displayedHeight = imageHeight * ratio;
						}
					}
				}
				else
				{
					displayedHeight = displayedWidth * imageHeight / imageWidth;
					if (!(displayedHeight > 0f))
					{
						displayedHeight = 1f;
					}
				}

				SizeF size = new SizeF(displayedWidth, displayedHeight);

				bool hasAlpha = this.image != null ? Image.IsAlphaPixelFormat(this.image.PixelFormat) : false;
				bool noTransparency = objectsContainer.ParentDocument.nativeDocument.RepeatMode() == LanriVia.ColorMode.Grayscale
					|| objectsContainer.ParentDocument.nativeDocument.RepeatMode() == LanriVia.ColorMode.Cmyk;

				PageEventRelay pdfImageEvents = new PageEventRelay(this, objectsContainer.ParentDocument);

				if (page != null)
				{
					trans.GetBackground().AddPageStartHandler(new LanriVia.HyperlinkFilter(pdfImageEvents.OnPageCreating));
					trans.GetBackground().AddPageEndHandler(new LanriVia.ImageBorderOperation(pdfImageEvents.OnPageLayouting));
					trans.GetBackground().AddTextHandler(new LanriVia.ImageClipOperation(pdfImageEvents.OnPageLayoutingEnded));
				}

				try
				{
					if (!this.alphaBlending || !hasAlpha || noTransparency)
					{
						canvas.RenderLayout(position, this.imageReader, size, -1f, -1f, trans, this.ClipRectangle);
					}
					else
					{
						// draw the image with its alpha channel as a mask
						Image transparencyMask = CreateTransparent(this.image);
						if (transparencyMask == null)
						{
							canvas.RenderLayout(position, this.imageReader, size, -1f, -1f, trans, this.ClipRectangle);
						}
						else
						{
							canvas.ComposeImages(position, size, this.image, transparencyMask, trans, this.ClipRectangle, false);
						}
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("㝨", 15)));
				}
				finally
				{
					if (page != null)
					{
						trans.GetBackground().RemovePageStartHandler(new LanriVia.HyperlinkFilter(pdfImageEvents.OnPageCreating));
						trans.GetBackground().RemovePageEndHandler(new LanriVia.ImageBorderOperation(pdfImageEvents.OnPageLayouting));
						trans.GetBackground().RemoveTextHandler(new LanriVia.ImageClipOperation(pdfImageEvents.OnPageLayoutingEnded));
					}
				}

				pageIndex = trans.GetCurrentPage();
				layoutRect = trans.GetPageBounds();
			}

			PdfPage resultPage = null;
			if (objectsContainer is PdfPage && pageIndex >= 0)
			{
				resultPage = objectsContainer.ParentDocument.Pages[pageIndex];
			}

			return new PdfLayoutInfo(pageIndex, resultPage, layoutRect);
		}

		/// <summary>
		/// Creates an 8 bit alpha mask from the image alpha channel
		/// </summary>
		/// <param name="original">Original image</param>
		/// <returns>Alpha mask or null when the image has no transparent pixels</returns>
		Image CreateTransparent(System.Drawing.Image original)
		{
			Bitmap imageBitmap = original as Bitmap;
			int width = original.Width;
			int height = original.Height;
			System.Drawing.Bitmap transparentImage = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
			System.Drawing.Imaging.ColorPalette palette = CreatePalette(256U);
			uint pIx = 0U;
			// fill palette
			while (pIx < 256U)
			{
				palette.Entries[(int)pIx] = Color.FromArgb(255, (int)pIx, (int)pIx, (int)pIx);
				pIx += 1U;
			}
			// set the palette
			transparentImage.Palette = palette;

			System.Drawing.Imaging.BitmapData imgd = imageBitmap.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite,
				original.PixelFormat);
			System.Drawing.Imaging.BitmapData tbd = transparentImage.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite,
				transparentImage.PixelFormat);
			IntPtr ptrTrans = tbd.Scan0;
			IntPtr ptrImage = imgd.Scan0;
			int imgStride = imgd.Stride;
			int tranStride = tbd.Stride;
			int tix = 0;
			int tranRow = 0;
			int ix = 0;
			bool hasTransparency = false;
			bool hasFullyTransparent = false;
			for (int y = 0; y < height; y++)
			{
				int iix = imgStride * y;
				for (int x = 0; x < imgd.Width; x++)
				{
					byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(ptrImage, iix + x * 4 + 3);
					if (alpha == 0)
					{
						hasFullyTransparent = true;
					}
					if (alpha < 255)
					{
						hasTransparency = true;
					}

					// write the alpha value in the mask
					System.Runtime.InteropServices.Marshal.WriteByte(ptrTrans, tix, alpha);
					tix++;
					ix++;
					if (ix % tbd.Width == 0)
					{
						tranRow++;
						tix = tranRow * tranStride;
					}
				}
			}

			if (hasTransparency && hasFullyTransparent)
			{
				// make the fully transparent pixels white
				for (int y = 0; y < height; y++)
				{
					int iix = imgStride * y;
					for (int x = 0; x < imgd.Width; x++)
					{
						if (System.Runtime.InteropServices.Marshal.ReadByte(ptrImage, iix + x * 4 + 3) == 0)
						{
							System.Runtime.InteropServices.Marshal.WriteByte(ptrImage, iix + x * 4 + 0, 255);
							System.Runtime.InteropServices.Marshal.WriteByte(ptrImage, iix + x * 4 + 1, 255);
							System.Runtime.InteropServices.Marshal.WriteByte(ptrImage, iix + x * 4 + 2, 255);
						}
					}
				}
			}

			transparentImage.UnlockBits(tbd);
			imageBitmap.UnlockBits(imgd);

			if (hasTransparency)
			{
				return transparentImage;
			}

			transparentImage.Dispose();
			return null;
		}

		/// <summary>
		/// Creates a color palette image to use for transparent images
		/// </summary>
		/// <param name="colors">Number of colors</param>
		/// <returns>Palette</returns>
		System.Drawing.Imaging.ColorPalette CreatePalette(uint colors)
		{
			System.Drawing.Imaging.PixelFormat pf;

			if (colors <= 2U)
				pf = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
			else if (colors <= 16U)
				pf = System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
			else
				pf = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;

			System.Drawing.Bitmap tempBitmap = new System.Drawing.Bitmap(1, 1, pf);
			System.Drawing.Imaging.ColorPalette palette = tempBitmap.Palette;
			tempBitmap.Dispose();

			return palette;
		}

		#endregion Protected Methods

		#region Constructors and Destructors

		/// <summary>
		/// PdfImage default constructor
		/// </summary>
		public PdfImage()
		{
			this.destX = 0f;
			this.destY = 0f;
			this.canvasWidth = -1f;
			this.canvasHeight = -1f;
			this.image = null;
		}

		/// <summary>
		/// Method that sets an image to the image object
		/// </summary>
		/// <param name="destX">X position of the photo from left</param>
		/// <param name="destY">Y position of the photo from top</param>
		/// <param name="destWidth">Destination width; use -1 to let the size to be computed from height</param>
		/// <param name="imageFilePath">Photo file path</param>
		public void SetPdfImage(float destX, float destY, float destWidth, string imageFilePath)
		{
			this.destX = destX;
			this.destY = destY;
			this.canvasWidth = destWidth;
			Image image2 = null;
			try
			{
				image2 = Image.FromFile(imageFilePath);
			}
			catch (System.Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5), ex.Message));
			}
			try
			{
				this.image = (Image)image2.Clone();
			}
			catch (System.Exception ex2)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5), ex2.Message));
			}
			finally
			{
				image2.Dispose();
			}
			try
			{
				this.imageReader = LanriVia.ElementFactory2.CreateFromImage(this.image);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5)));
			}
		}

		/// <summary>
		/// Method that sets an image to the image object
		/// </summary>
		/// <param name="destX">X position of the photo from left</param>
		/// <param name="destY">Y position of the photo from top</param>
		/// <param name="destWidth">Destination width; use -1 to let the size to be computed from height</param>
		/// <param name="destHeight">Destination height; use -1 to let the size to be computed from width</param>
		/// <param name="imageFilePath">Photo file path</param>
		public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, string imageFilePath)
		{
			this.SetPdfImage(destX, destY, destWidth, destHeight, true, imageFilePath);
		}

		/// <summary>
		/// Method that sets an image to the image object
		/// </summary>
		/// <param name="destX">X position of the photo from left</param>
		/// <param name="destY">Y position of the photo from top</param>
		/// <param name="destWidth">Destination width; use -1 to let the size to be computed from height</param>
		/// <param name="destHeight">Destination height; use -1 to let the size to be computed from width</param>
		/// <param name="preserveAspectRatio">true if the the image aspect ratio should be preserved to fit entirely in to the destination rectangle; false otherwise</param>
		/// <param name="imageFilePath">Photo file path</param>
		public void SetPdfImage(float destX, float destY, float destWidth, float destHeight, bool preserveAspectRatio, string imageFilePath)
		{
			this.destX = destX;
			this.destY = destY;
			this.canvasWidth = destWidth;
			this.canvasHeight = destHeight;

			this.preserveAspectRatio = preserveAspectRatio;
			Image image2 = null;
			try
			{
				image2 = Image.FromFile(imageFilePath);
			}
			catch (System.Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5), ex.Message));
			}
			try
			{
				this.image = (Image)image2.Clone();
			}
			catch (System.Exception ex2)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5), ex2.Message));
			}
			finally
			{
				image2.Dispose();
			}
			try
			{
				this.imageReader = LanriVia.ElementFactory2.CreateFromImage(this.image);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("岃狝", 5)));
			}
		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destX">X destination in points</param>
		/// <param name="destY">Y destination in points</param>
		/// <param name="file">Image path on disk</param>
		public PdfImage(float destX, float destY, string file)
			: this(new RectangleF(destX, destY, -1, -1), file)
		{
		}


		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destX">X destination in points</param>
		/// <param name="destY">Y destination in points</param>
		/// <param name="destWidth">Drawing width in points -1 to compute the width using the height to preserve the image aspect ratio</param>
		/// <param name="file">Image path on disk</param>
		public PdfImage(float destX, float destY, float destWidth, string file)
			: this(new RectangleF(destX, destY, destWidth, -1), file)
		{			
		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destRectangle">Destination rectangle in points; destination width should be positive; dest height -1 to compute the height using the width automatically to preserve the image aspect ratio</param>
		/// <param name="file">Image path on disk</param>
		public PdfImage(RectangleF destRectangle, string file)
			: this(destRectangle, true, file)
		{

		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destRectangle">Destination rectangle in points; destination width should be positive; dest height -1 to compute the height using the width automatically to preserve the image aspect ratio</param>
		/// <param name="preserveAspectRatio">If true image aspect ratio will be preserved to fit in destination rectangle</param>
		/// <param name="file">Image path on disk</param>
		public PdfImage(RectangleF destRectangle, bool preserveAspectRatio, string file)
		{
			this.destX = destRectangle.X;
			this.destY = destRectangle.Y;
			this.canvasWidth = destRectangle.Width;
			this.canvasHeight = destRectangle.Height;

			this.preserveAspectRatio = preserveAspectRatio;

			Image image2 = null;
			try
			{
				image2 = Image.FromFile(file);
			}
			catch (System.Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
			}
			try
			{
				this.image = (Image)image2.Clone();
			}
			catch (System.Exception ex2)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex2.Message));
			}
			finally
			{
				image2.Dispose();
			}
			try
			{
				this.imageReader = LanriVia.ElementFactory2.CreateFromImage(this.image);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)));
			}
		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destX">X destination in points</param>
		/// <param name="destY">Y destination in points</param>
		/// <param name="image">Image already loaded</param>
		public PdfImage(float destX, float destY, System.Drawing.Image image)
			: this(new RectangleF(destX, destY, -1, -1), image)
		{
		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destX">X destination in points</param>
		/// <param name="destY">Y destination in points</param>
		/// <param name="destWidth">Drawing width in points -1 to compute the width using the height to preserve the image aspect ratio</param>
		/// <param name="image">Image already loaded</param>
		public PdfImage(float destX, float destY, float destWidth, System.Drawing.Image image)
			: this(new RectangleF(destX, destY, destWidth, -1), image)
		{
		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destRectangle">Destination rectangle in points; destination width should be positive; dest height -1 to compute the height using the width automatically to preserve the image aspect ratio</param>
		/// <param name="image">Image already loaded</param>
		public PdfImage(RectangleF destRectangle, Image image)
			: this(destRectangle, true, image)
		{

		}

		/// <summary>
		/// The constructor for PDF image drawable object
		/// </summary>
		/// <param name="destRectangle">Destination rectangle in points; destination width should be positive; dest height -1 to compute the height using the width automatically to preserve the image aspect ratio</param>
		/// <param name="preserveAspectRatio">If true image aspect ratio will be preserved to fit in destination rectangle</param>
		/// <param name="image">Image already loaded</param>
		public PdfImage(RectangleF destRectangle, bool preserveAspectRatio, Image image)
		{
			this.destX = destRectangle.X;
			this.destY = destRectangle.Y;
			this.canvasWidth = destRectangle.Width;
			this.canvasHeight = destRectangle.Height;

			this.preserveAspectRatio = preserveAspectRatio;

			try
			{
				this.image = (Image)image.Clone();
			}
			catch (System.Exception ex2)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), ex2.Message));
			}
			try
			{
				this.imageReader = LanriVia.ElementFactory2.CreateFromImage(this.image);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)));
			}
		}
		#endregion Constructors and Destructors

		#region Nested Classes

		private class PageEventRelay
		{
			PdfDocument pdfDocument;
			PdfImage pdfImage;

			public PageEventRelay(PdfImage image, PdfDocument document)
			{
				this.pdfImage = image;
				this.pdfDocument = document;
			}

			public void OnPageLayouting(LanriVia.CanvasBand band)
			{
				if (this.pdfImage.pdfPageLayoutingHandler == null)
				{
					return;
				}

				PdfPage pdfPage = null;
				if (band.Index() >= 0)
				{
					pdfPage = this.pdfDocument.Pages[band.Index()];
				}

				PdfPageLayoutingParams parameter = new PdfPageLayoutingParams(pdfPage, band.Index(), band.Bounds(), band.Order());
				this.pdfImage.pdfPageLayoutingHandler(parameter);
			}

			public void OnPageLayoutingEnded(LanriVia.CanvasSlot slot)
			{
				if (this.pdfImage.pdfPageLayoutingEndedHandler == null)
				{
					return;
				}

				PdfPage parentPage = null;
				if (slot.Index() >= 0)
				{
					parentPage = this.pdfDocument.Pages[slot.Index()];
				}

				PdfPageLayoutingEndedParams parameter = new PdfPageLayoutingEndedParams(parentPage, slot.Index(), slot.Bounds(), slot.Order());
				this.pdfImage.pdfPageLayoutingEndedHandler(parameter);
			}

			public void OnPageCreating(LanriVia.SlotState state)
			{
				if (this.pdfImage.pdfPageCreatingHandler == null)
				{
					return;
				}

				PdfPage parentPage = null;
				if (state.Order() >= 0)
				{
					parentPage = this.pdfDocument.Pages[state.Order()];
				}

				PdfPageCreatingParams parameter = new PdfPageCreatingParams(parentPage, state.Order(), state.IsLocked());
				this.pdfImage.pdfPageCreatingHandler(parameter);

				state.IsVisible(parameter.CancelConversion);
			}
		}
		#endregion
	}
}
