using System;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	#region HTML images

	/// <summary>
	/// The converted HTML image object that converts a html snippet, a HTML page given by its URL or the HTML from an internet browser 
	/// window to a PDF image consisting in one or more document pages and places it inside a rectangle area to be inserted in a PDF document
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public sealed class PdfHtmlImage : HtmlObjectBase
	{
		#region Construction

		/// <summary>
		/// Creates a new PdfHtmlImage object
		/// </summary>
		public PdfHtmlImage()
		{
			this.destX = 0;
			this.destY = 0;
			this.destWidth = -1;
			this.destHeight = -1;
			this.html = String.Empty;
			this.baseUrl = null;
			this.isUrl = false;
			RenderSvgFonts = true;
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the URL for the image
		/// </summary>
		/// <param name="url">The URL of the HTML image to create</param>
		public PdfHtmlImage(string url) : this(0f, 0f, -1f, -1f, url)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document and the URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="url">The URL of the HTML image to create</param>
		public PdfHtmlImage(float destX, float destY, string url) : this(destX, destY, -1f, -1f, url)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document, the width and the URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="destWidth">The width of the image </param>
		/// <param name="url">The URL of the HTML image to create</param>
		public PdfHtmlImage(float destX, float destY, float destWidth, string url) : this(destX, destY, destWidth, -1f, url)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document, the size and the URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="destWidth">The width of the image </param>
		/// <param name="destHeight">The height of the image </param>
		/// <param name="url">The URL of the HTML image to create</param>
		public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string url)
		{
			this.destX = destX;
			this.destY = destY;
			this.destWidth = destWidth;
			this.destHeight = destHeight;
			this.url = url;
			this.isUrl = true;
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the HTML snippet and the base URL for the image
		/// </summary>
		/// <param name="html">The html snippet of the HTML image to create</param>
		/// <param name="baseUrl">The base URL of the HTML snippet</param>
		public PdfHtmlImage(string html, string baseUrl) : this(0f, 0f, -1f, -1f, html, baseUrl)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document, the HTML snippet and the base URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="html">The html snippet of the HTML image to create</param>
		/// <param name="baseUrl">The base URL of the HTML snippet</param>
		public PdfHtmlImage(float destX, float destY, string html, string baseUrl) : this(destX, destY, -1f, -1f, html, baseUrl)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document, the width, the HTML snippet and the base URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="destWidth">The width of the image </param>
		/// <param name="html">The html snippet of the HTML image to create</param>
		/// <param name="baseUrl">The base URL of the HTML snippet</param>
		public PdfHtmlImage(float destX, float destY, float destWidth, string html, string baseUrl) : this(destX, destY, destWidth, -1f, html, baseUrl)
		{
		}

		/// <summary>
		/// Creates a new PdfHtmlImage object specifying the position in the PDF document, the size, the HTML snippet and the base URL for the image
		/// </summary>
		/// <param name="destX">The X coordinate of the upper left corder of the image</param>
		/// <param name="destY">The Y coordinate of the upper left corder of the image</param>
		/// <param name="destWidth">The width of the image </param>
		/// <param name="destHeight">The height of the image </param>
		/// <param name="html">The html snippet of the HTML image to create</param>
		/// <param name="baseUrl">The base URL of the HTML snippet</param>
		public PdfHtmlImage(float destX, float destY, float destWidth, float destHeight, string html, string baseUrl)
		{
			this.destX = destX;
			this.destY = destY;
			this.destWidth = destWidth;
			this.destHeight = destHeight;
			this.html = html;
			this.baseUrl = baseUrl;
			this.isUrl = false;
		}

		#endregion

		#region Data Members


		private float destWidth = -1;
		private float destHeight = -1;

		private float destX = 0;
		private float destY = 0;
		private float topPadding = 0;
		private float bottomPadding = 0;
		private string url;
		private string html;
		private string baseUrl = null;
		private bool isUrl = true;
		private bool cropping = false;
		private bool renderOption = true;
		private bool enableTableOfContents = true;

		#endregion

		#region Events

		private PdfPageCreatingDelegate pageCreatingDelegate;

		/// <summary>
		/// Occurs when a new PDF page is created ahead of time for the HTML image
		/// </summary>
		public event PdfPageCreatingDelegate PageCreatingEvent
		{
			add { pageCreatingDelegate = (PdfPageCreatingDelegate)System.Delegate.Combine(pageCreatingDelegate, value); }
			remove { pageCreatingDelegate = (PdfPageCreatingDelegate)System.Delegate.Remove(pageCreatingDelegate, value); }
		}

		private PdfPageLayoutingDelegate pageLayoutingDelegate;

		/// <summary>
		/// Occurs before the layout algorihtm puts an element on page in the HTML image
		/// </summary>
		public event PdfPageLayoutingDelegate PageLayoutingEvent
		{
			add { pageLayoutingDelegate = (PdfPageLayoutingDelegate)System.Delegate.Combine(pageLayoutingDelegate, value); }
			remove { pageLayoutingDelegate = (PdfPageLayoutingDelegate)System.Delegate.Remove(pageLayoutingDelegate, value); }
		}

		private PdfPageLayoutingEndedDelegate pageLayoutingEndedDelegate;

		/// <summary>
		/// Occurs after the layout algorihtm puts an element in the HTML image and it's position returned corresponds to the actual position where the element is being drawn
		/// </summary>
		public event PdfPageLayoutingEndedDelegate PageLayoutingEndedEvent
		{
			add { pageLayoutingEndedDelegate = (PdfPageLayoutingEndedDelegate)System.Delegate.Combine(pageLayoutingEndedDelegate, value); }
			remove { pageLayoutingEndedDelegate = (PdfPageLayoutingEndedDelegate)System.Delegate.Remove(pageLayoutingEndedDelegate, value); }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the url of the HTML to convert
		/// </summary>
		public string UrlToConvert
		{
			get
			{
				if (isUrl)
					return url;
				return null;
			}

			set
			{
				url = value;
				isUrl = true;
			}
		}

		/// <summary>
		/// Gets or sets the html snippet to convert
		/// </summary>
		public string HtmlToConvert
		{
			get
			{
				if (!isUrl)
					return html;
				return null;
			}

			set
			{
				html = value;
				isUrl = false;
			}
		}

		/// <summary>
		/// Gets or sets the base url for the HTML given as a snippet
		/// </summary>
		public string BaseUrl
		{
			get
			{
				return baseUrl;
			}

			set
			{
				baseUrl = value;
			}
		}

		/// <summary>
		/// Gets or sets the x coordinate of the upper left corner of the PDF image where the HTML image will be drawn, in points
		/// </summary>
		public float DestX
		{
			get { return destX; }
			set { destX = value; }
		}

		/// <summary>
		/// Gets or sets the y coordinate of the upper left corner of the PDF image where the HTML image will be drawn, in points
		/// </summary>
		public float DestY
		{
			get { return destY; }
			set { destY = value; }
		}

		/// <summary>
		/// Gets or sets the width of the PDF image where the HTML image will be drawn, in points
		/// </summary>
		public float DestWidth
		{
			get { return destWidth; }
			set { destWidth = value; }
		}

		/// <summary>
		/// Gets or sets the height of the PDF image where the HTML image will be drawn, in points
		/// </summary>
		public float DestHeight
		{
			get { return destHeight; }
			set { destHeight = value; }
		}

		/// <summary>
		/// Gets or sets the top padding for the HTML image
		/// </summary>
		public float TopPadding
		{
			get { return topPadding; }
			set { topPadding = value; }
		}

		/// <summary>
		/// Gets or sets the bottom padding for the HTML image
		/// </summary>
		public float BottomPadding
		{
			get { return bottomPadding; }
			set { bottomPadding = value; }
		}

		/// <summary>
		/// True if the converted HTML must be cropped at DestWidth and DestHeight
		/// </summary>
		public bool Cropping
		{
			get { return cropping; }
			set { cropping = value; }
		}

		/// <summary>
		/// Gets or sets a boolean indicating if the outlines will be added at the beginning of the PDF document when table of contents
		/// is used and the converted HTML contains headings converted to table of contents entries
		/// </summary>
		public bool EnableTableOfContents
		{
			get
			{
				return enableTableOfContents;
			}
			set
			{
				enableTableOfContents = value;
			}
		}

		#endregion

		#region Conversion

		internal LanriVia.PageImageTile[] RenderImageTiles(out LanriVia.LineInfo docHeader, bool tiled, PdfPage page)
		{
			LanriVia.PageImageTile[] tiles = null;

			HtmlToImage htmlToImageConverter = new HtmlToImage();
			htmlToImageConverter.BrowserWidth = BrowserWidth;
			htmlToImageConverter.BrowserHeight = BrowserHeight;
			htmlToImageConverter.BrowserZoom = BrowserZoom;
			htmlToImageConverter.DefaultCharset = DefaultCharset;
			htmlToImageConverter.TrimToBrowserWidth = TrimToBrowserWidth;
			htmlToImageConverter.MaxBrowserHeight = MaxBrowserHeight;
			htmlToImageConverter.MinBrowserHeight = MinBrowserHeight;
			htmlToImageConverter.StartBrowserHeight = StartBrowserHeight;
			htmlToImageConverter.MaxImageTileHeight = MaxImageTileHeight;
			htmlToImageConverter.WaitBeforeConvert = WaitBeforeConvert;
			htmlToImageConverter.ManualTriggerWaitBeforeConvert = ManualTriggerWaitBeforeConvert;
			htmlToImageConverter.TriggerMode = TriggerMode;
			htmlToImageConverter.HtmlLoadedTimeout = HtmlLoadedTimeout;
			((HtmlConverterBase)htmlToImageConverter).SetHttpHeaders(HttpHeaders);
			htmlToImageConverter.RepeatHttpHeaders = RepeatHttpHeaders;
			((HtmlConverterBase)htmlToImageConverter).SetHttpCookies(HttpCookies);
			((HtmlConverterBase)htmlToImageConverter).SetHttpPostFields(HttpPostFields);
			htmlToImageConverter.IgnoreSslErrors = false;
			htmlToImageConverter.LangsEnabled = false;
			htmlToImageConverter.SetDepFilePath(depFilePath);
			htmlToImageConverter.RunExtensions = RunExtensions;
			htmlToImageConverter.ForceResourcesDownload = ForceResourcesDownload;
			htmlToImageConverter.ProbeLayout = ProbeLayout;
			htmlToImageConverter.FontEmbedding = false;
			htmlToImageConverter.RunJavaScript = RunJavaScript;
			htmlToImageConverter.Transform3DEnabled = Transform3DEnabled;
			htmlToImageConverter.WebGLEnabled = WebGLEnabled;
			htmlToImageConverter.AcceleratedCanvasEnabled = AcceleratedCanvasEnabled;
			htmlToImageConverter.LocalStorageEnabled = LocalStorageEnabled;
			htmlToImageConverter.LocalFilesLoadEnabled = LocalFilesLoadEnabled;
			htmlToImageConverter.StopSlowScripts = StopSlowScripts;
			htmlToImageConverter.Authentication.Username = Authentication.Username;
			htmlToImageConverter.Authentication.Password = Authentication.Password;
			htmlToImageConverter.Authentication.UseCurrentUserCredentials = Authentication.UseCurrentUserCredentials;
			htmlToImageConverter.Impersonation.ImpersonateCurrentUser = Impersonation.ImpersonateCurrentUser;
			htmlToImageConverter.Impersonation.Username = Impersonation.Username;
			htmlToImageConverter.Impersonation.UserDomain = Impersonation.UserDomain;
			htmlToImageConverter.Impersonation.Password = Impersonation.Password;
			htmlToImageConverter.Impersonation.AutoLogon = Impersonation.AutoLogon;
			htmlToImageConverter.Outlines = Outlines;

			if (page != null && enableTableOfContents)
				htmlToImageConverter.TableOfContents = (PdfTableOfContents)page.Document.TableOfContents;

			htmlToImageConverter.SelectedHtmlElements = SelectedHtmlElements;
			htmlToImageConverter.HiddenHtmlElements = null;
			htmlToImageConverter.Proxy.Protocol = Proxy.Protocol;
			htmlToImageConverter.Proxy.Host = Proxy.Host;
			htmlToImageConverter.Proxy.Port = Proxy.Port;
			htmlToImageConverter.Proxy.Username = Proxy.Username;
			htmlToImageConverter.Proxy.Password = Proxy.Password;
			htmlToImageConverter.Proxy.ExcludedHosts = Proxy.ExcludedHosts;
			htmlToImageConverter.ConvertedHtmlElementSelector = ConvertedHtmlElementSelector;
			htmlToImageConverter.MediaType = MediaType;
			htmlToImageConverter.RenderSvgFonts = RenderSvgFonts;
			htmlToImageConverter.RenderWebFonts = RenderWebFonts;
			htmlToImageConverter.Http2Enabled = Http2Enabled;
			htmlToImageConverter.LayoutWithHinting = LayoutWithHinting;
			htmlToImageConverter.ImagesCutAllowed = ImagesCutAllowed;
			htmlToImageConverter.BreakInsideAvoidHtmlElements = BreakInsideAvoidHtmlElements;
			htmlToImageConverter.BreakBeforeHtmlElements = BreakBeforeHtmlElements;
			htmlToImageConverter.BreakAfterHtmlElements = BreakAfterHtmlElements;
			htmlToImageConverter.BrowserUserAgent = BrowserUserAgent;

			if (isUrl && url == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 16));
			if (!isUrl && html == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 16));

			if (isUrl)
				tiles = htmlToImageConverter.RenderUrlPages(url, true, out docHeader, false, renderOption, false);
			else
				tiles = htmlToImageConverter.RenderHtmlPages(html, baseUrl, baseUrl, true, out docHeader, false, renderOption, false);

			return tiles;
		}

		internal override PdfLayoutInfo LayoutObject(PdfCanvas objectsContainer)
		{
			conversionInfo = null;

			if (isUrl && url == null)
				throw new DradaVexPdfException("Url for conversion to PDF cannot be null");
			if (!isUrl && html == null)
				throw new DradaVexPdfException("Html string to convert to PDF cannot be null");

			LanriVia.IRenderContext loader = null;
			int lastPageIndex = -1;
			System.Drawing.RectangleF actualPosition = System.Drawing.RectangleF.Empty;
			System.Drawing.RectangleF[] convertedPagesRegions = null;
			PdfPage lastPage = objectsContainer as PdfPage;
			LanriVia.ICanvasLayout objectDrawer = objectsContainer.CanvasLayout;

			#region Load the HTML

			// load and assemble the document
			loader = Graphics;

			ApplyGraphicsState(objectDrawer);

			loader.EnableImages(true);
			loader.EnableBackgrounds(true);
			loader.SetPageBreaksEnabled(!cropping);
			loader.EnableText(true);
			loader.SetAvoidImageBreak(!ImagesCutAllowed);
			loader.SetDrawingOptions(LanriVia.DrawingOptions.Default2);
			loader.SetConvertHttpLinks(ConvertHttpLinks);
			loader.SetConvertInternalLinks(ConvertInternalLinks);
			loader.SetLiveExcludedElements(LiveExcludedElements);
			loader.SetRetrieveExcludedElements(RetrieveExcludedElements);
			loader.EnableHtmlLayout(true);
			loader.SetTopPadding(TopPadding);
			loader.SetBottomPadding(BottomPadding);
			loader.SetExcludedElementsHandler(new LanriVia.ExcludedElementsHandler());
			loader.SetElementStyle(new LanriVia.ElementStyle());

			loader.GetPageSettings().ForceNewPages = ForceNewPdfPages;

			if (IsRotated || IsTranslated || IsScaled)
			{
				loader.SetPageBreaksEnabled(false);
				loader.SetTransformed(true);
			}

			#endregion

			System.Drawing.Image[] converted = null;
			System.Drawing.Size[] convertedImageSizes = null;
			LanriVia.PageImageTile[] tiles = null;
			HtmlDocumentHeader docDef = null;
			HtmlElementInfoCollection convertedHtmlElementsInfo = new HtmlElementInfoCollection();

			try
			{
				#region Convert the HTML to an image

				LanriVia.LineInfo docHeader = null;

				tiles = RenderImageTiles(out docHeader, true, lastPage);

				converted = new System.Drawing.Image[tiles.Length];
				convertedImageSizes = new System.Drawing.Size[tiles.Length];
				for (int t = 0; t < tiles.Length; t++)
				{
					converted[t] = tiles[t].GetImage();
					convertedImageSizes[t] = new System.Drawing.Size(tiles[t].GetWidth(), tiles[t].GetHeight());
				}

				docDef = new HtmlDocumentHeader();
				if (docHeader != null)
				{
					docDef.Title = docHeader.GetTitle();
					docDef.Keywords = docHeader.GetKeywords();
					docDef.Description = docHeader.GetDescription();
					docDef.Subject = docHeader.GetSubject();
					docDef.Author = docHeader.GetAuthor();
				}

				#endregion

				#region Draw the HTML

				loader.SetDocumentHeader(docHeader);

				float width = destWidth;
				float height = destHeight;
				bool drawOnThisPage = false;

				if (destWidth <= 0)
				{
					width = objectsContainer.DrawableRectangle.Width - destX;
					if (width <= 0)
						width = 1;
				}

				if (FitDestHeight && destHeight <= 0)
				{
					height = objectsContainer.DrawableRectangle.Height - destY - BottomPadding;
					drawOnThisPage = true;
					if (height <= 0)
						height = 0;
				}

				if (converted == null || converted.Length == 0)
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 13));

				System.Drawing.Size convertedImageSize = convertedImageSizes[0];

				try
				{
					System.Drawing.PointF destPoint = new System.Drawing.PointF(destX, destY);
					System.Drawing.SizeF destImageSize = new System.Drawing.SizeF();
					float totalWidth = convertedImageSize.Width;
					float totalHeight = 0;

					for (int imageIndex = 0; imageIndex < converted.Length; imageIndex++)
						totalHeight = totalHeight + convertedImageSizes[imageIndex].Height;

					float convertedHeight = objectDrawer.ConvertLength(totalHeight, LanriVia.LayoutConstants.Pixel, objectDrawer.GetResolution());
					float convertedWidth = objectDrawer.ConvertLength(totalWidth, LanriVia.LayoutConstants.Pixel, objectDrawer.GetResolution());
					float convertedImageWidth = objectDrawer.ConvertLength(convertedImageSize.Width, LanriVia.LayoutConstants.Pixel, objectDrawer.GetResolution());
					objectDrawer.ConvertLength(convertedImageSize.Height, LanriVia.LayoutConstants.Pixel, objectDrawer.GetResolution());
					destImageSize = new System.Drawing.SizeF(convertedWidth, convertedHeight);

					if (height > 0 && FitDestWidth && FitDestHeight)
					{
						loader.SetFixedHeight(!drawOnThisPage);

						if (convertedWidth > width || convertedHeight > height)
						{
							if (convertedWidth > width && convertedHeight > height)
							{     // fit both
								float f = (convertedHeight + 1) / height;
								float dr = convertedWidth / width;

								float destFactor = Math.Max(f, dr);

								float newDirectImageWidth = convertedWidth / destFactor;
								float newDirectImageHeight = convertedHeight / destFactor;
								destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
							}
							else if (convertedWidth > width)
							{     // fit the width
								float destFactor = convertedWidth / width;

								float newDirectImageWidth = convertedWidth / destFactor;
								float newDirectImageHeight = convertedHeight / destFactor;
								destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
							}
							else
							{     // fit the height
								float destFactor = (convertedHeight + 1) / height;

								float newDirectImageWidth = convertedWidth / destFactor;
								float newDirectImageHeight = convertedHeight / destFactor;
								destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
							}
						}
						else if (ForceFitDestWidth)
						{     // enlarge to fit
							float f = height / convertedHeight;
							float dr = width / (convertedWidth + 1);

							float destFactor = Math.Min(f, dr);

							float newDirectImageWidth = convertedWidth * destFactor;
							float newDirectImageHeight = convertedHeight * destFactor;
							destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
						}
					}
					else if (height > 0 && FitDestHeight)
					{
						loader.SetFixedHeight(!drawOnThisPage);

						if (convertedHeight > height)
						{     // fit the height
							float destFactor = (convertedHeight + 1) / height;

							float newDirectImageWidth = convertedWidth / destFactor;
							float newDirectImageHeight = convertedHeight / destFactor;
							destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
						}
					}
					else if (FitDestWidth)
					{
						if (convertedImageWidth > width || (ForceFitDestWidth && convertedImageWidth < width))
						{     // fit the width
							float newDirectImageWidth = width;
							float newDirectImageHeight = (float)convertedImageSize.Height / (float)convertedImageSize.Width * newDirectImageWidth;
							destImageSize = new System.Drawing.SizeF(newDirectImageWidth, newDirectImageHeight);
						}
					}

					float cropWidth = Math.Min(destImageSize.Width, width);
					float drawHeight = height <= 0 ? -1f : height;

					PageEventRelay eventRelay = new PageEventRelay(this, objectsContainer.ParentDocument, tiles);

					if (lastPage != null)
					{
						loader.GetPageEvents().AddHandler(new LanriVia.HeaderFooterHandler(eventRelay.OnPageCreating));
						loader.GetPageEvents().AddHandler(new LanriVia.BookmarkHandler(eventRelay.OnPageLayouting));
						loader.GetPageEvents().AddHandler(new LanriVia.AnnotationHandler(eventRelay.OnPageLayoutingEnded));
						loader.GetPageEvents().AddHandler(new LanriVia.FormFieldHandler(eventRelay.DisposeImageTiles));
					}

					try
					{
						objectDrawer.DrawImageTiles(destPoint, converted, convertedImageSizes, destImageSize.Width, drawHeight, cropWidth, loader, ClipRectangle,
							out lastPageIndex, out actualPosition, out convertedPagesRegions);
					}
					catch (Exception ex)
					{
						throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 13), ex.Message));
					}
					finally
					{
						if (lastPage != null)
						{
							loader.GetPageEvents().RemoveHandler(new LanriVia.HeaderFooterHandler(eventRelay.OnPageCreating));
							loader.GetPageEvents().RemoveHandler(new LanriVia.BookmarkHandler(eventRelay.OnPageLayouting));
							loader.GetPageEvents().RemoveHandler(new LanriVia.AnnotationHandler(eventRelay.OnPageLayoutingEnded));
							loader.GetPageEvents().RemoveHandler(new LanriVia.FormFieldHandler(eventRelay.DisposeImageTiles));
						}
					}
				}
				finally
				{
					for (int t = 0; t < converted.Length; t++)
					{
						if (converted[t] != null)
						{
							try
							{
								converted[t].Dispose();
								converted[t] = null;
							}
							catch
							{
							}
						}
					}
				}

				#endregion
			}
			finally
			{
				#region release any native resources

				if (tiles != null)
				{
					for (int t = 0; t < tiles.Length; t++)
					{
						if (tiles[t] != null)
						{
							tiles[t].Dispose();
							tiles[t] = null;
						}
					}
				}

				#endregion
			}

			if (loader.GetConversionResult() != null)
			{
				#region Table of contents

				if (lastPage != null && enableTableOfContents)
					lastPage.Document.ConversionResults.Add(loader.GetConversionResult());

				#endregion

				#region Converted HTML elements

				if (loader.GetConversionResult().GetSelectedElements() != null)
				{
					for (int e = 0; e < loader.GetConversionResult().GetSelectedElements().Count; e++)
					{
						LanriVia.ElementRegionData elementData = (LanriVia.ElementRegionData)loader.GetConversionResult().GetSelectedElements().GetByIndex(e);
						if (elementData.GetPageIndexes().Count == 0)
							continue;

						PdfPageRegion[] convertedHtmlElementsPageRegions = new PdfPageRegion[elementData.GetPageIndexes().Count];
						for (int k = 0; k < elementData.GetPageIndexes().Count; k++)
						{
							int pageIndex = (int)elementData.GetPageIndexes()[k];
							convertedHtmlElementsPageRegions[k] = new PdfPageRegion(pageIndex, objectsContainer is PdfPage && pageIndex >= 0 ? objectsContainer.ParentDocument.Pages[pageIndex] : null,
								(System.Drawing.RectangleF)elementData.GetPageRectangles()[k]);
						}

						HtmlElementInfo elementInfo = new HtmlElementInfo(elementData.GetElementId(), elementData.GetElementTag(),
							convertedHtmlElementsPageRegions, elementData.GetElementText(), elementData.GetElementHtml(), elementData.GetElementCssClass(),
							elementData.GetElementAttributes(), elementData.GetElementStyle(), elementData.GetElementLevel());
						convertedHtmlElementsInfo.AddElement(elementInfo);
					}
				}

				#endregion
			}

			PdfPageRegion[] convertedHtmlPageRegions = null;

			bool hasDocumentTemplate = lastPage != null;
			int pageFirstIndex = hasDocumentTemplate ? lastPage.Index : -1;

			convertedHtmlPageRegions = new PdfPageRegion[convertedPagesRegions.Length];
			for (int i = 0; i < convertedPagesRegions.Length; i++)
			{
				int pageIndex = hasDocumentTemplate ? pageFirstIndex + i : -1;
				PdfPage convertedPage = (objectsContainer is PdfPage) && pageIndex >= 0 ? objectsContainer.ParentDocument.Pages[pageIndex] : null;
				convertedHtmlPageRegions[i] = new PdfPageRegion(pageIndex, convertedPage, convertedPagesRegions[i]);
			}

			conversionInfo = new HtmlConversionInfo(docDef, convertedHtmlElementsInfo, convertedHtmlPageRegions);

			return new PdfLayoutInfo(lastPageIndex, (objectsContainer is PdfPage) && lastPageIndex >= 0 ? objectsContainer.ParentDocument.Pages[lastPageIndex] : null, actualPosition);
		}

		#endregion

        private class PageEventRelay
        {
            private PdfDocument document;
            private PdfHtmlImage owner;
            private LanriVia.PageImageTile[] tiles;

            public PageEventRelay(PdfHtmlImage owner, PdfDocument document, LanriVia.PageImageTile[] tiles)
            {
                this.owner = owner;
                this.document = document;
                this.tiles = tiles;
            }

            public void OnPageCreating(LanriVia.CursorSnapshot pageInfo)
            {
                #region OnPageCreating

                if (this.owner.pageCreatingDelegate == null)
                    return;

                PdfPage page = (pageInfo.GetPageIndex() < 0) ? null : document.Pages[pageInfo.GetPageIndex()];
                PdfPageCreatingParams pageCreatingParams = new PdfPageCreatingParams(page, pageInfo.GetPageIndex(), pageInfo.GetPageBounds());
                
                this.owner.pageCreatingDelegate(pageCreatingParams);
                
                pageInfo.SetCancelConversion(pageCreatingParams.CancelConversion);

                #endregion
            }

            public void DisposeImageTiles(LanriVia.ItemIndex tileInfo)
            {
                #region Reset the image

                int tileIndex = tileInfo.GetTileIndex();

                if (tiles == null)
                    return;

                if (tileIndex >= tiles.Length)
                    return;

                if (tiles[tileIndex] != null)
                {
                    tiles[tileIndex].Dispose();
                    tiles[tileIndex] = null;
                }

                #endregion
            }

            public void OnPageLayouting(LanriVia.ItemSlot layoutInfo)
            {
                #region OnPageLayouting
                
                if (this.owner.pageLayoutingDelegate == null)
                    return;

                PdfPage page = (layoutInfo.GetPageIndex() < 0) ? null : document.Pages[layoutInfo.GetPageIndex()];
                PdfPageLayoutingParams pageLayoutingParams = new PdfPageLayoutingParams(page, layoutInfo.GetPageIndex(), layoutInfo.GetElementBounds(), layoutInfo.GetPageBounds());
                
                this.owner.pageLayoutingDelegate(pageLayoutingParams);

                #endregion
            }

            public void OnPageLayoutingEnded(LanriVia.ItemLayoutRecord layoutInfo)
            {
                #region  OnPageLayoutingEnded

                if (this.owner.pageLayoutingEndedDelegate == null)
                    return;

                PdfPage page = (layoutInfo.GetPageIndex() < 0) ? null : document.Pages[layoutInfo.GetPageIndex()];
                PdfPageLayoutingEndedParams pageLayoutingEndedParams = new PdfPageLayoutingEndedParams(page, layoutInfo.GetPageIndex(), layoutInfo.GetElementBounds(), layoutInfo.GetPageBounds());

                this.owner.pageLayoutingEndedDelegate(pageLayoutingEndedParams);
                #endregion
            }
        }
    }

	#endregion
}
