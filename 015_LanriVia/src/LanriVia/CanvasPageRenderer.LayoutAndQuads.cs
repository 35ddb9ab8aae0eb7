namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		public ICanvasElement LayoutElement(System.Drawing.PointF location, System.Drawing.SizeF size, ICanvasElement element, ICanvasElement maskElement, IRenderContext context, System.Drawing.RectangleF clipBounds)
		{
			ContainerElement container = default(ContainerElement);
			ContainerElement maskContainer = default(ContainerElement);
			IDrawingState state = default(IDrawingState);
			IDrawingState maskState = default(IDrawingState);
			if (element == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			}
			if (maskElement == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			}
			if (DrawSizedItem(location, size, element, maskElement, context, clipBounds))
			{
				return null;
			}
			container = element as ContainerElement;
			maskContainer = maskElement as ContainerElement;
			state = container.GetState();
			maskState = maskContainer.GetState();
			state.SetInline(false);
			maskState.SetInline(false);
			if (ContentTemplate.AreEqual(state.GetReference(), null))
			{
				container = Measurer.GetDocument().ImportElement(container) as ContainerElement;
			}
			if (ContentTemplate.AreEqual(maskState.GetReference(), null))
			{
				maskContainer = Measurer.GetDocument().ImportElement(maskContainer) as ContainerElement;
			}
			state = container.GetState();
			location = ApplyOffset(location);
			size = ScaleSize(size);
			maskState = maskContainer.GetState();
			ContentTemplate key = new ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 5));
			state.Add(key, new ArrayElement(maskState));
			state.SetFlags(state.GetFlags());
			if (context != null)
			{
				state.SetFlags(context.GetFlags());
			}
			maskState.SetFlags(maskState.GetFlags());
			maskState.SetMaskEnabled(true);
			maskState.SetMetadata(IMetadata.Default);
			if ((context != null && context.HasTransparency()) || (UsesTransparency() && UsesSoftMask()))
			{
				state.Register(Measurer);
				maskState.Register(Measurer);
			}
			if (context == null)
			{
				context = CreateDefaultContext();
			}
			SaveState(context, clipBounds);
			if (size.Width <= 0f)
			{
				size.Width = EnumHelper.ConvertUnits((float)element.GetWidth(), LayoutConstants.Pixel, LayoutConstants.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = EnumHelper.ConvertUnits((float)element.GetHeight(), LayoutConstants.Pixel, LayoutConstants.Point);
			}
			location = ToPageCoordinates(location);
			location.Y -= size.Height;
			PathBuilder path = new PathBuilder();
			path.SetLocation(location.X, location.Y);
			path.SetSize(size.Width, size.Height);
			AppendPath(path);
			WriteDiagnostic(state.GetReference());
			RestoreState(context);
			FinishPage();
			Settings.GetChildren().Append(container);
			return state;
		}

		public ICanvasElement LayoutImages(System.Drawing.PointF location, System.Drawing.SizeF size, System.Drawing.Image sourceImage, System.Drawing.Image sourceMask, IRenderContext context, System.Drawing.RectangleF clipBounds, bool maskFlag)
		{
			if (sourceImage == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
			}
			if (sourceMask == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
			}
			System.Drawing.Image image = (sourceImage.Clone() as System.Drawing.Image);
			System.Drawing.Image image2 = (sourceMask.Clone() as System.Drawing.Image);
			ICanvasElement element = ImageFactory.Create(image);
			ICanvasElement maskElement = ImageFactory.Create(image2);
			return LayoutPrepared(location, size, element, maskElement, context, clipBounds, maskFlag);
		}

		public ICanvasElement LayoutPrepared(System.Drawing.PointF location, System.Drawing.SizeF size, ICanvasElement element, ICanvasElement maskElement, IRenderContext context, System.Drawing.RectangleF clipBounds, bool maskFlag)
		{
			ContainerElement container = default(ContainerElement);
			ContainerElement maskContainer = default(ContainerElement);
			IDrawingState state = default(IDrawingState);
			IDrawingState maskState = default(IDrawingState);
			if (element == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19));
			}
			if (maskElement == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19));
			}
			container = element as ContainerElement;
			maskContainer = maskElement as ContainerElement;
			state = container.GetState();
			maskState = maskContainer.GetState();
			state.SetInline(false);
			maskState.SetInline(false);
			if (ContentTemplate.AreEqual(state.GetReference(), null))
			{
				container = Measurer.GetDocument().ImportElement(container) as ContainerElement;
			}
			if (ContentTemplate.AreEqual(maskState.GetReference(), null))
			{
				maskContainer = Measurer.GetDocument().ImportElement(maskContainer) as ContainerElement;
			}
			state = container.GetState();
			location = ApplyOffset(location);
			size = ScaleSize(size);
			maskState = maskContainer.GetState();
			ContentTemplate key = new ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19));
			state.Add(key, new ArrayElement(maskState));
			state.SetFlags(state.GetFlags());
			if (context != null)
			{
				state.SetFlags(context.GetFlags());
			}
			maskState.SetFlags(1);
			maskState.SetSoftMask(true);
			maskState.SetMaskOption(maskFlag);
			maskState.SetMetadata(IMetadata.Default);
			if ((context != null && context.HasTransparency()) || (UsesTransparency() && UsesSoftMask()))
			{
				state.Register(Measurer);
				maskState.Register(Measurer);
			}
			if (context == null)
			{
				IRenderContext defaultContext = CreateDefaultContext();
				context = defaultContext;
			}
			SaveState(context, clipBounds);
			if (size.Width <= 0f)
			{
				size.Width = EnumHelper.ConvertUnits((float)element.GetWidth(), LayoutConstants.Pixel, LayoutConstants.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = EnumHelper.ConvertUnits((float)element.GetHeight(), LayoutConstants.Pixel, LayoutConstants.Point);
			}
			location = ToPageCoordinates(location);
			location.Y -= size.Height;
			PathBuilder path = new PathBuilder();
			path.SetLocation(location.X, location.Y);
			path.SetSize(size.Width, size.Height);
			AppendPath(path);
			WriteDiagnostic(state.GetReference());
			RestoreState(context);
			FinishPage();
			Settings.GetChildren().Append(container);
			return state;
		}

		public void DrawQuad(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3, System.Drawing.PointF point4)
		{
			DrawQuadInBounds(point1, point2, point3, point4, null, System.Drawing.RectangleF.Empty);
		}

		public void DrawQuadWithOptions(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3, System.Drawing.PointF point4, IRenderContext context)
		{
			DrawQuadInBounds(point1, point2, point3, point4, context, System.Drawing.RectangleF.Empty);
		}

		public void DrawQuadInBounds(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3, System.Drawing.PointF point4, IRenderContext context, System.Drawing.RectangleF clipBounds)
		{
			if (DrawQuad(point1, point2, point3, point4, context, clipBounds))
			{
				return;
			}
			if (HasRenderState(clipBounds, context))
			{
				SaveState(context, clipBounds);
				if (context != null)
				{
					ApplyGraphicsState(context.GetGraphicsState());
					RenderBox(context, clipBounds);
				}
			}
			point1 = ApplyOffset(point1);
			point2 = ApplyOffset(point2);
			point3 = ApplyOffset(point3);
			point4 = ApplyOffset(point4);
			point1 = ToPageCoordinates(point1);
			point2 = ToPageCoordinates(point2);
			point3 = ToPageCoordinates(point3);
			point4 = ToPageCoordinates(point4);
			BeginShape(context);
			WriteQuad(point1, point2, point3, point4, context);
			EndShape(context);
			if (HasRenderState(clipBounds, context))
			{
				RestoreState(context);
			}
			FinishPage();
		}

		public void DrawQuadCoords(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			System.Drawing.PointF point1 = new System.Drawing.PointF(x1, y1);
			System.Drawing.PointF point2 = new System.Drawing.PointF(x2, y2);
			System.Drawing.PointF point3 = new System.Drawing.PointF(x3, y3);
			System.Drawing.PointF point4 = new System.Drawing.PointF(x4, y4);
			DrawQuadInBounds(point1, point2, point3, point4, null, System.Drawing.RectangleF.Empty);
		}

		public void DrawQuadCoordsWithOptions(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, IRenderContext context)
		{
			System.Drawing.PointF point1 = new System.Drawing.PointF(x1, y1);
			System.Drawing.PointF point2 = new System.Drawing.PointF(x2, y2);
			System.Drawing.PointF point3 = new System.Drawing.PointF(x3, y3);
			System.Drawing.PointF point4 = new System.Drawing.PointF(x4, y4);
			DrawQuadInBounds(point1, point2, point3, point4, context, System.Drawing.RectangleF.Empty);
		}

		public void DrawQuadCoordsInBounds(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, IRenderContext context, System.Drawing.RectangleF clipBounds)
		{
			System.Drawing.PointF point1 = new System.Drawing.PointF(x1, y1);
			System.Drawing.PointF point2 = new System.Drawing.PointF(x2, y2);
			System.Drawing.PointF point3 = new System.Drawing.PointF(x3, y3);
			System.Drawing.PointF point4 = new System.Drawing.PointF(x4, y4);
			DrawQuadInBounds(point1, point2, point3, point4, context, clipBounds);
		}

		public TextBlock MeasureText(float top, float width, string text, StyleInfo style, IRenderContext context)
		{
			if (text == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10));
			}
			if (style == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10));
			}
			top = ToPageY(top);
			float firstPageHeight = GetSpaceBetween(GetContentTop(), top);
			int lineCount = CountWrappedLines(width, text, style, context);
			int firstPageLines = CountLines(firstPageHeight, style, context);
			int pageLines = CountLines(GetContentHeight(), style, context);
			int pageCount = 1;
			if (lineCount > firstPageLines)
			{
				pageCount++;
				lineCount -= firstPageLines;
			}
			while (lineCount > pageLines)
			{
				pageCount++;
				lineCount -= pageLines;
			}
			float lastPageHeight = GetTextBlockHeight(lineCount, style, context);
			return new TextBlock(pageCount, lastPageHeight);
		}
	}
}
