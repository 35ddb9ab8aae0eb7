/*
 * Places an image together with a mask image on the page, and draws four-point shapes.
 * ComposeElement and ComposeLayout run the same pipeline: clear the frame flags, register any
 * image whose colour-space name is null, attach the mask to the image, apply options, fill in
 * missing sizes from pixel sizes, write a translate-and-scale transform, then commit. They differ
 * in how the mask is set up and in whether RenderImage may first redirect the call. ComposeImages
 * clones System.Drawing images into nodes and passes them to ComposeLayout. The quadrilateral
 * overloads build points and pass them to RenderQuad, which may hand the call to RenderQuad2.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// Returns null when RenderImage has taken the call. Otherwise it returns the source's
		/// PdfImage2 with the mask attached. Both nodes are used as ForwardingNode.
		/// </summary>
		public INode ComposeElement(PointF location, SizeF size, INode source, INode mask, RenderContext context, RectangleF clipRectangle)
		{
			if (source == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (mask == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			// When RenderImage returns true, nothing is drawn on this layouter.
			if (this.RenderImage(location, size, source, mask, context, clipRectangle))
			{
				return null;
			}

			ForwardingNode sourceNode = source as ForwardingNode;
			ForwardingNode maskNode = mask as ForwardingNode;
			PdfImage2 image = sourceNode.GetImage();
			PdfImage2 maskImage = maskNode.GetImage();
			image.SetHasFrames(false);
			maskImage.SetHasFrames(false);

			// An image whose colour-space name matches null is registered with the page's
			// elements, and the node that comes back replaces the local one. This is why the image
			// is read again from the node further down.
			if (TextValue.SameValue(image.GetColorSpaceName(), null))
			{
				sourceNode = this.pageState.Elements().AddElement(sourceNode) as ForwardingNode;
			}
			if (TextValue.SameValue(maskImage.GetColorSpaceName(), null))
			{
				maskNode = this.pageState.Elements().AddElement(maskNode) as ForwardingNode;
			}

			image = sourceNode.GetImage();
			location = this.ToPagePoint2(location);
			size = this.ToPageSize(size);
			maskImage = maskNode.GetImage();
			// The mask is stored in the image, wrapped in a PageWrapper, under the key built from
			// DecodeString.
			TextValue key = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			image.Add(key, new PageWrapper(maskImage));
			image.SetPixelFormat(image.GetPixelFormat());
			if (context != null)
			{
				image.SetPixelFormat(image.GetPixelFormat());
			}

			maskImage.SetPixelFormat(maskImage.GetPixelFormat());
			maskImage.SetIsCompressed(true);
			// This variant marks the mask as compressed and DeviceGray.
			maskImage.SetColorSpace(ColorSpaceKind.DeviceGray);

			// Options are applied to both images when the context is marked as drawn, or when this
			// layouter is both visible and locked.
			if ((context != null && context.GetIsDrawn()) || (this.IsVisible && this.IsLocked))
			{
				image.ApplyOptions(this.pageState);
				maskImage.ApplyOptions(this.pageState);
			}

			// A default context is created only after the option test, so that test still sees the
			// caller's null.
			if (context == null)
			{
				context = CreateDefaultOptions();
			}
			this.RenderRectangleElement(context, clipRectangle);

			// A width or height of zero or less is replaced by the source's pixel size converted
			// from pixels to points. For example, a Width of 0 becomes the pixel width in points.
			if (size.Width <= 0f)
			{
				size.Width = PdfHelper.ConvertUnits((float)source.GetPixelWidth(), DpiSettings.Pixel, DpiSettings.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = PdfHelper.ConvertUnits((float)source.GetPixelHeight(), DpiSettings.Pixel, DpiSettings.Point);
			}

			// The location has already been through ToPagePoint2 and now goes through ToPagePoint.
			// It is lowered by the height, so the translation sets the image's bottom-left corner
			// and the scale stretches the image to width by height. For example, a point of (50,
			// 700) with a height of 100 gives a translation of (50, 600).
			location = this.ToPagePoint(location);
			location.Y -= size.Height;
			TransformMatrix transform = new TransformMatrix();
			transform.Translate(location.X, location.Y);
			transform.Scale(size.Width, size.Height);
			this.WriteValue(transform);
			this.LogValue(image.GetColorSpaceName());
			this.ProcessElement(context);
			CommitRepeatingPage();
			// After the commit, the source node is offered to the child layout as an indirect
			// object.
			this.layoutState.GetChildLayout().TryAddIndirect(sourceNode);
			return image;
		}

		/// <summary>
		/// Both images are cloned before they are wrapped into nodes, and markMaskDirty is passed
		/// on to ComposeLayout unchanged.
		/// </summary>
		public INode ComposeImages(PointF location, SizeF size, Image image, Image maskImage, RenderContext context, RectangleF clipRectangle, bool markMaskDirty)
		{
			if (image == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (maskImage == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			Image imageCopy = image.Clone() as Image;
			Image maskCopy = maskImage.Clone() as Image;
			INode imageNode = ImageNodeFactory.CreateFromImage(imageCopy);
			INode maskNode = ImageNodeFactory.CreateFromImage(maskCopy);
			return ComposeLayout(location, size, imageNode, maskNode, context, clipRectangle, markMaskDirty);
		}

		/// <summary>
		/// Same pipeline as ComposeElement, but it does not try RenderImage first, so it always
		/// draws on this layouter. It also sets up the mask differently.
		/// </summary>
		public INode ComposeLayout(PointF location, SizeF size, INode source, INode mask, RenderContext context, RectangleF clipRectangle, bool markMaskDirty)
		{
			if (source == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (mask == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}

			ForwardingNode sourceNode = source as ForwardingNode;
			ForwardingNode maskNode = mask as ForwardingNode;
			PdfImage2 image = sourceNode.GetImage();
			PdfImage2 maskImage = maskNode.GetImage();
			image.SetHasFrames(false);
			maskImage.SetHasFrames(false);

			if (TextValue.SameValue(image.GetColorSpaceName(), null))
			{
				sourceNode = this.pageState.Elements().AddElement(sourceNode) as ForwardingNode;
			}
			if (TextValue.SameValue(maskImage.GetColorSpaceName(), null))
			{
				maskNode = this.pageState.Elements().AddElement(maskNode) as ForwardingNode;
			}

			image = sourceNode.GetImage();
			location = this.ToPagePoint2(location);
			size = this.ToPageSize(size);
			maskImage = maskNode.GetImage();
			TextValue key = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			image.Add(key, new PageWrapper(maskImage));
			image.SetPixelFormat(image.GetPixelFormat());
			if (context != null)
			{
				image.SetPixelFormat(image.GetPixelFormat());
			}

			// This variant makes the mask 1 bit per component, sets its alpha flag, takes its
			// dirty flag from the caller and makes it DeviceGray.
			maskImage.SetBitsPerComponent(1);
			maskImage.SetHasAlpha(true);
			maskImage.SetIsDirty(markMaskDirty);
			maskImage.SetColorSpace(ColorSpaceKind.DeviceGray);

			if ((context != null && context.GetIsDrawn()) || (this.IsVisible && this.IsLocked))
			{
				image.ApplyOptions(this.pageState);
				maskImage.ApplyOptions(this.pageState);
			}

			if (context == null)
			{
				context = CreateDefaultOptions();
			}
			this.RenderRectangleElement(context, clipRectangle);

			if (size.Width <= 0f)
			{
				size.Width = PdfHelper.ConvertUnits((float)source.GetPixelWidth(), DpiSettings.Pixel, DpiSettings.Point);
			}
			if (size.Height <= 0f)
			{
				size.Height = PdfHelper.ConvertUnits((float)source.GetPixelHeight(), DpiSettings.Pixel, DpiSettings.Point);
			}

			location = this.ToPagePoint(location);
			location.Y -= size.Height;
			TransformMatrix transform = new TransformMatrix();
			transform.Translate(location.X, location.Y);
			transform.Scale(size.Width, size.Height);
			this.WriteValue(transform);
			this.LogValue(image.GetColorSpaceName());
			this.ProcessElement(context);
			CommitRepeatingPage();
			this.layoutState.GetChildLayout().TryAddIndirect(sourceNode);
			return image;
		}

		public void DrawQuadrilateral(PointF point1, PointF point2, PointF point3, PointF point4)
		{
			this.RenderQuad(point1, point2, point3, point4, null, RectangleF.Empty);
		}

		public void DrawStyledQuadrilateral(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext context)
		{
			this.RenderQuad(point1, point2, point3, point4, context, RectangleF.Empty);
		}

		/// <summary>
		/// Draws a four-point shape. If RenderQuad2 handles the call (for example on another page),
		/// this method returns at once.
		/// </summary>
		public void RenderQuad(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext context, RectangleF clipRectangle)
		{
			if (this.RenderQuad2(point1, point2, point3, point4, context, clipRectangle))
			{
				return;
			}

			// When a target exists, the rectangle element is opened. With a context, the element
			// height is also measured on a clone of the context and the cell is rendered.
			if (this.HasRectangleTarget(clipRectangle, context))
			{
				this.RenderRectangleElement(context, clipRectangle);
				if (context != null)
				{
					this.MeasureElementHeight(context.Clone());
					this.RenderCell(context, clipRectangle);
				}
			}

			// Each point goes through ToPagePoint2 and then ToPagePoint, as in the image methods.
			point1 = this.ToPagePoint2(point1);
			point2 = this.ToPagePoint2(point2);
			point3 = this.ToPagePoint2(point3);
			point4 = this.ToPagePoint2(point4);
			point1 = this.ToPagePoint(point1);
			point2 = this.ToPagePoint(point2);
			point3 = this.ToPagePoint(point3);
			point4 = this.ToPagePoint(point4);
			this.DrawElement(context);
			// The four converted points are written between DrawElement and DrawOutline.
			this.DrawBezier(point1, point2, point3, point4, context);
			this.DrawOutline(context);

			// The target is closed only under the same HasRectangleTarget test that opened it.
			if (this.HasRectangleTarget(clipRectangle, context))
			{
				this.ProcessElement(context);
			}
			CommitRepeatingPage();
		}

		/// <summary>
		/// Builds the four points from raw coordinates and draws them with no context and no clip.
		/// </summary>
		public void DrawQuadFromCoordinates(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			RenderQuad(point1, point2, point3, point4, null, RectangleF.Empty);
		}

		public void DrawStyledQuadFromCoordinates(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, RenderContext context)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			RenderQuad(point1, point2, point3, point4, context, RectangleF.Empty);
		}

		/// <summary>
		/// Like the other coordinate overloads, but passes the caller's context and clip rectangle
		/// through.
		/// </summary>
		public void RenderQuadFromCoordinates(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, RenderContext context, RectangleF clipRectangle)
		{
			PointF point1 = new PointF(x1, y1);
			PointF point2 = new PointF(x2, y2);
			PointF point3 = new PointF(x3, y3);
			PointF point4 = new PointF(x4, y4);
			RenderQuad(point1, point2, point3, point4, context, clipRectangle);
		}
	}
}
