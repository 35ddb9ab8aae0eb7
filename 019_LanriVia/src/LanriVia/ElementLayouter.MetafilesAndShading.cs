/*
 * Turns image and metafile nodes into page content, and builds two-color linear shading objects.
 * RenderElement first lets RenderPicture try the node. If RenderPicture does not handle it,
 * RenderElement registers the node's image, writes a translate-and-scale matrix for the target
 * rectangle and commits the page. Each metafile helper wraps a MetafileCanvas around a
 * BrushedImagePainter, runs TryRender and disposes the canvas in a finally block. The two Create
 * variants also store the rendered content as the tag of a new RepeatingCanvas.
 * CreateColorFunction and CreateShadingPattern together yield an RGB shading whose axis endpoints
 * come from the gradient mode and the rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		//-------------------------------------------------------------
		private INode RenderElement(System.Drawing.PointF location, INode element, System.Drawing.SizeF size, RenderContext context, System.Drawing.RectangleF bounds)
		{
			ForwardingNode node = null;
			PdfImage2 image = null;

			if (element == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			// When RenderPicture handles the element, the method returns null and none of the
			// image steps below run.
			if (this.RenderPicture(location, element, size, context, bounds))
				return null;

			node = element as ForwardingNode;
			// A labelled node is registered with the child layout here, before its image is
			// resolved; the node is passed to TryAddIndirect again after the page is committed.
			if (node.GetLabel() != null)
				this.layoutState.GetChildLayout().TryAddIndirect(node);

			// An image with no color space name causes the node to be added to the page elements,
			// and the node returned by AddElement replaces it for the rest of the method.
			if (TextValue.SameValue(node.GetImage().GetColorSpaceName(), null))
				node = pageState.Elements().AddElement(node) as ForwardingNode;

			image = node.GetImage();
			// Location and size are converted to page units here; location goes through
			// ToPagePoint again before the matrix is built.
			location = this.ToPagePoint2(location);
			size = this.ToPageSize(size);
			if (image == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			image.SetPixelFormat(image.GetPixelFormat());
			// Only a caller-supplied context sets the image color space; a missing context is
			// replaced by a default CanvasSettings afterwards, so the default never affects the
			// color space.
			if (context != null)
				image.SetColorSpace(context.GetTextStyle());

			if (context == null)
				context = this.CreateDefaultOptions();
			this.RenderRectangleElement(context, bounds);

			// check if size needs computation             
			if (size.Width <= 0)
				size.Width = PdfHelper.ConvertUnits((float)element.GetPixelWidth(), DpiSettings.Pixel, DpiSettings.Point); // use the canvas width by default
			if (size.Height <= 0)
				size.Height = PdfHelper.ConvertUnits((float)element.GetPixelHeight(), DpiSettings.Pixel, DpiSettings.Point);

			// apply transforms
			location = this.ToPagePoint(location);
			// The translation point is moved down by the height, e.g. Y 700 with a height of 100
			// translates to Y 600.
			location.Y -= size.Height;

			// Translation and then scaling stretch the image to Width by Height at the adjusted
			// location; the matrix is written before the color space name is logged.
			TransformMatrix ic = new TransformMatrix();
			ic.Translate(location.X, location.Y);
			ic.Scale(size.Width, size.Height);
			this.WriteValue(ic);

			this.LogValue(image.GetColorSpaceName());

			this.ProcessElement(context);

			this.CommitRepeatingPage();
			this.layoutState.GetChildLayout().TryAddIndirect(node);

			return image;
		}

		//-------------------------------------------------------------
		private RepeatingCanvas CreateMetafileImage(System.Drawing.Imaging.Metafile metafile, System.Drawing.SizeF size)
		{
			// Allocates a RepeatingCanvas of the given size from the page state, renders the
			// metafile into that canvas's layout, and keeps the painter canvas's Content as the
			// tag.
			RepeatingCanvas og = null;
			MetafileCanvas pg = null;
			try
			{
				if (metafile == null)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

				og = (RepeatingCanvas)pageState.WrapSizeBox(size);
				pg = new MetafileCanvas(new BrushedImagePainter(pageState, og.Layout()), metafile);
				pg.TryRender();
				og.SetTag(pg.Content);
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				// The MetafileCanvas is disposed whether rendering succeeds or throws; the
				// exception propagates unchanged.
				if (pg != null)
					pg.Dispose();
			}

			return og;
		}

		//-------------------------------------------------------------
		private RepeatingCanvas CreateMetafileImageInContext(System.Drawing.Imaging.Metafile metafile, System.Drawing.SizeF size, RenderContext context)
		{
			// Same flow as CreateMetafileImage, but the layout is made visible and locked by the
			// context's selection flag, and the context goes to both painter and canvas; context
			// must be non-null here.
			RepeatingCanvas og = null;
			MetafileCanvas pg = null;

			try
			{
				if (metafile == null)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));


				og = (RepeatingCanvas)pageState.WrapSizeBox(size);
				og.Layout().IsVisible = true;
				og.Layout().IsLocked = context.GetIsSelected();
			
				pg = new MetafileCanvas(new BrushedImagePainter(pageState, og.Layout(), context), metafile, context);
				pg.TryRender();
				og.SetTag(pg.Content);
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				if (pg != null)
					pg.Dispose();
			}

			return og;
		}
		//-------------------------------------------------------------
		private void DrawMetafile(System.Drawing.Imaging.Metafile metafile, RenderContext context)
		{
			// Renders with no target CanvasContent, so no RepeatingCanvas is allocated and nothing
			// is kept after disposal.
			MetafileCanvas pg = null;
			try
			{
				if (metafile == null)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

				pg = new MetafileCanvas(new BrushedImagePainter(pageState, (CanvasContent)null, context), metafile, context);
				pg.TryRender();
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				if (pg != null)
					pg.Dispose();
			}
		}
		//-------------------------------------------------------------
		private void DrawMetafileInContext(System.Drawing.Imaging.Metafile metafile, RenderContext context)
		{
			MetafileCanvas pg = null;
		
			try
			{
				if (metafile == null)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

				pg = new MetafileCanvas(new BrushedImagePainter(pageState, (CanvasContent)null, context), metafile, context);
				pg.TryRender();
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				if (pg != null)
					pg.Dispose();
			}
		}

		//-------------------------------------------------------------
		private BitmapData2 GetCurrentPage()
		{
			// Resolves the current page through WrapPage and ResolvePage, passing false as
			// FindPageElement's flag.
			return this.WrapPage(this.layoutState);
		}

		//-------------------------------------------------------------
		private BitmapData2 WrapPage(BitmapData2 page)
		{
			return this.ResolvePage(page, false);
		}

		//-------------------------------------------------------------
		private BitmapData2 ResolvePage(BitmapData2 page, bool create)
		{
			if (page == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			return page.FindPageElement(create);
		}
		//-------------------------------------------------------------
		private bool IsVectorElement(RenderContext context)
		{
			// All three render-mode checks return false for a null context; otherwise they compare
			// GetStroke with one RenderMode value.
			if (context == null)
				return false;

			return context.GetStroke() == RenderMode.Vector;
		}
		//-------------------------------------------------------------
		private bool IsTextElement(RenderContext context)
		{
			if (context == null)
				return false;

			return context.GetStroke() == RenderMode.Text;
		}
		//-------------------------------------------------------------
		private bool IsImageElement(RenderContext context)
		{
			if (context == null)
				return false;

			return context.GetStroke() == RenderMode.Image;
		}

		//-------------------------------------------------------------
		private PdfRepeatingContent CreateColorFunction(System.Drawing.Color startColor, System.Drawing.Color endColor)
		{
			PdfRepeatingContent sv = PdfRepeatingContent.CreateDefault();

			// Six bytes, start R, G, B and then end R, G, B; e.g. red to blue gives
			// 255,0,0,0,0,255. Alpha is not stored.
			sv.SetBytes(new byte[] { startColor.R, startColor.G, startColor.B, endColor.R, endColor.G, endColor.B });
			return sv;
		}

		//-------------------------------------------------------------
		private CanvasElementCollection CreateShadingPattern(PdfRepeatingContent function, IGradientStyle gradient, System.Drawing.RectangleF rectangle, RenderContext context)
		{
			CanvasElementCollection rp = null;

			if (function == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			// uf is null when the context is not a CanvasSettings, and then the transform step is
			// skipped.
			var uf = context as CanvasSettings;
			rp = this.pageState.CreateImageEncoder(ImageKind.Shading) as CanvasElementCollection;

			// DeviceRGB matches the three-bytes-per-color layout from CreateColorFunction.
			rp.SetSelectedItem(ColorSpaces.DeviceRGB);

			rp.SetPageNumber((ContentSourceBase)function);

			// compute the gradient direction
			var tp = System.Drawing.Point.Empty;
			var vp = System.Drawing.Point.Empty;
			// Ceiling rounds X, Y, Width and Height up to integers, so the endpoints below are
			// whole numbers.
			var xp = System.Drawing.Rectangle.Ceiling(rectangle);
			var direction = gradient.GetGradientMode();
			// For the rectangle (10, 20, 100, 50): Horizontal gives (10,45) to (110,45); Vertical
			// gives (60,20) to (60,70); ForwardDiagonal gives (10,20) to (110,70);
			// BackwardDiagonal gives (110,20) to (10,70). Any other mode leaves both points at the
			// origin. The halving uses integer division.
			switch (direction)
			{
				case System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal:
					tp = new System.Drawing.Point(xp.X + xp.Width, xp.Y);
					vp = new System.Drawing.Point(xp.X, xp.Y + xp.Height);
					break;
				case System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal:
					tp = new System.Drawing.Point(xp.X, xp.Y);
					vp = new System.Drawing.Point(xp.X + xp.Width, xp.Y + xp.Height);
					break;
				case System.Drawing.Drawing2D.LinearGradientMode.Horizontal:
					tp = new System.Drawing.Point(xp.X, xp.Y + xp.Height / 2);
					vp = new System.Drawing.Point(xp.X + xp.Width, xp.Y + xp.Height / 2);
					break;
				case System.Drawing.Drawing2D.LinearGradientMode.Vertical:
					tp = new System.Drawing.Point(xp.X + xp.Width / 2, xp.Y);
					vp = new System.Drawing.Point(xp.X + xp.Width / 2, xp.Y + xp.Height);
					break;
			}

			if (uf != null && uf.GetTransform() != null)
			{
				var zp = new System.Drawing.PointF[] { tp, vp };
				ElementLayouter.TransformPoints(uf.GetTransform().CurrentMatrix(), zp);
				// Transformed endpoints are rounded up to whole points again.
				tp = System.Drawing.Point.Ceiling(zp[0]);
				vp = System.Drawing.Point.Ceiling(zp[1]);
			}

			// set coordinates array
			tp = this.ToRoundedPagePoint(tp);
			vp = this.ToRoundedPagePoint(vp);
			// The header holds the axis as x0, y0, x1, y1 in page coordinates.
			rp.SetHeader(new ElementList(new int[] { tp.X, tp.Y, vp.X, vp.Y }));

			var bg = new ElementList();
			rp.SetFooter(bg);

			// The context's tiling must be a GradientBrush; its second flag is stored before its
			// first.
			var cg = context.GetTiling() as GradientBrush;
			rp.GetFooter().AddElement(new BooleanItem(cg.GetSecondFlag()));
			rp.GetFooter().AddElement(new BooleanItem(cg.GetFirstFlag()));
			return rp;
		}

		//-------------------------------------------------------------
		private StyledText CreateXObject(PageLayerCanvas layer)
		{
			StyledText rp = null;
		
			if (layer == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			// Wraps the layer in a StyledText configured from the page state, then makes a
			// CanvasAdder holding it the child layout's page target.
			rp = new StyledText(layer);
			rp.ApplySettings(this.pageState);

			var zp = new CanvasAdder();
			zp.AddText(rp);

			this.layoutState.GetChildLayout().SetPageTarget(zp);
			return rp;
		}
	}
}
