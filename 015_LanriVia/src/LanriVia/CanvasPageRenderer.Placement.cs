using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		#region Public methods

		/// <summary>
		/// Places the two elements at a location, without a containing size.
		/// </summary>
		public ICanvasElement PlaceAtPoint(
			PointF location,
			ICanvasElement headerDocument,
			ICanvasElement footerDocument)
		{
			if (headerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5));
			}
			if (footerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5));
			}

			return PlaceElementPair(location, SizeF.Empty, headerDocument, footerDocument, null);
		}

		/// <summary>
		/// Places the two elements at a location within a containing size.
		/// </summary>
		public ICanvasElement PlaceInSize(
			PointF location,
			SizeF size,
			ICanvasElement headerDocument,
			ICanvasElement footerDocument)
		{
			if (headerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));
			}
			if (footerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));
			}

			return PlaceElementPair(location, size, headerDocument, footerDocument, null);
		}

		/// <summary>
		/// Places two images at a location within a containing size.
		/// </summary>
		public ICanvasElement PlaceImages(
			PointF location,
			SizeF size,
			System.Drawing.Image headerImage,
			System.Drawing.Image footerImage,
			IRenderContext canvasOptions)
		{
			if (headerImage == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 2));
			}
			if (footerImage == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 2));
			}

			return PlaceClonedImages(location, size, headerImage, footerImage, canvasOptions,
				RectangleF.Empty);
		}

		/// <summary>
		/// Clones the two images, wraps them as elements and places them.
		/// </summary>
		public ICanvasElement PlaceClonedImages(
			PointF location,
			SizeF size,
			System.Drawing.Image headerImage,
			System.Drawing.Image footerImage,
			IRenderContext canvasOptions,
			RectangleF pdfContentBounds)
		{
			Image headerImageCopy;
			Image footerImageCopy;
			ICanvasElement headerDocumentCopy;
			ICanvasElement footerDocumentCopy;

			if (headerImage == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
			}
			if (footerImage == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
			}

			headerImageCopy = headerImage.Clone() as Image;
			footerImageCopy = footerImage.Clone() as Image;
			headerDocumentCopy = LanriVia.ImageFactory.ᜀ(headerImageCopy);
			footerDocumentCopy = LanriVia.ImageFactory.ᜀ(footerImageCopy);

			return PlaceInBounds(location, size, headerDocumentCopy, footerDocumentCopy, canvasOptions,
				pdfContentBounds);
		}

		/// <summary>
		/// Places the two elements at a location within a containing size.
		/// </summary>
		public ICanvasElement PlaceElementPair(
			PointF location,
			SizeF size,
			ICanvasElement headerDocument,
			ICanvasElement footerDocument,
			IRenderContext canvasOptions)
		{
			if (headerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 3));
			}
			if (footerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 3));
			}

			return PlaceInBounds(location, size, headerDocument, footerDocument, canvasOptions,
				RectangleF.Empty);
		}

		/// <summary>
		/// Lays the elements out in page-height slices, moving on to the next page while content remains.
		/// </summary>
		/// <returns>The first element, or null when the layout was abandoned.</returns>
		public ICanvasElement PlaceInBounds(
			PointF location,
			SizeF size,
			ICanvasElement headerDocument,
			ICanvasElement footerDocument,
			IRenderContext canvasOptions,
			RectangleF pdfContentBounds)
		{
			if (headerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
			}
			if (footerDocument == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 6));
			}
			if (headerDocument.tc())
			{
				return null;
			}

			bool repeat = canvasOptions != null && canvasOptions.rf();
			float stepHeight = GetAlignedX(location.Y, canvasOptions);
			ICanvasLayout layout = this;
			ElementNode node = Settings;
			bool forceBreak = canvasOptions != null && canvasOptions.ᣃ() != null && canvasOptions.ᣃ().ᜋ;
			float offset = 0f;
			float totalHeight = size.Height > 0f
				? size.Height
				: EnumHelper.ᜀ((float)headerDocument.ta(), LayoutConstants.ᜅ, ot());

			bool split = true;
			if (canvasOptions != null)
			{
				split = canvasOptions.ᣕ();
				if (canvasOptions.ᣗ())
				{
					split = false;
				}
			}

			int pageCount = Measurer.mm().Count;

			if (node is IElementKey)
			{
				int nodePage = Measurer.mm().tv(node as IElementKey);
				CursorSnapshot snapshot = new CursorSnapshot(false, nodePage, Measurer);
				if (canvasOptions != null && canvasOptions.ᣅ() != null)
				{
					canvasOptions.ᣅ().ᜄ(snapshot);
				}
				if (snapshot.ᜄ())
				{
					int removeIndex = pageCount;
					while (removeIndex < Measurer.mm().Count)
					{
						Measurer.mm().tw(Measurer.mm().tk(removeIndex));
					}
					return null;
				}
			}

			int pageIndex = -1;
			RectangleF bounds = RectangleF.Empty;
			bool isFirst = true;

			while (offset < totalHeight)
			{
				CanvasPageRenderer renderer = layout as CanvasPageRenderer;
				float sliceHeight = Math.Min(stepHeight, totalHeight - offset);
				RectangleF sliceBounds = new RectangleF(
					isFirst ? location : new PointF(location.X, 0f),
					new SizeF(size.Width, sliceHeight));
				if (canvasOptions != null && canvasOptions.ᣙ() && !canvasOptions.ᣗ())
				{
					pdfContentBounds = sliceBounds;
				}
				bounds = sliceBounds;
				if (node is IElementKey)
				{
					pageIndex = Measurer.mm().tv(node as IElementKey);
				}
				if (canvasOptions != null)
				{
					canvasOptions.ᣔ(bounds);
					canvasOptions.ᣒ(pageIndex);
				}

				ItemSlot slot = new ItemSlot(pageIndex, bounds, -1, Measurer);
				if (canvasOptions != null && canvasOptions.ᣅ() != null)
				{
					canvasOptions.ᣅ().ᜄ(slot);
				}

				renderer.LayoutElement(location, size, headerDocument, footerDocument, canvasOptions,
					pdfContentBounds);

				ItemLayoutRecord record = new ItemLayoutRecord(pageIndex, bounds, -1, Measurer);
				if (canvasOptions != null && canvasOptions.ᣅ() != null)
				{
					canvasOptions.ᣅ().ᜄ(record);
				}

				if (!split || !(Settings is IElementKey))
				{
					return headerDocument;
				}

				offset += stepHeight;

				if (!repeat || !(offset < totalHeight))
				{
					return headerDocument;
				}

				bool newPage = false;
				pageCount = Measurer.mm().Count;
				if (node is IElementKey)
				{
					int nextPage = Measurer.mm().tv(node as IElementKey) + 1;
					newPage = forceBreak || nextPage > pageCount - 1;
				}

				node = ᜅ(node, forceBreak);

				int nodePageIndex = node is IElementKey ? Measurer.mm().tv(node as IElementKey) : -1;
				CursorSnapshot nextSnapshot = new CursorSnapshot(newPage, nodePageIndex, Measurer);
				if (canvasOptions != null && canvasOptions.ᣅ() != null)
				{
					canvasOptions.ᣅ().ᜄ(nextSnapshot);
				}
				if (nextSnapshot.ᜄ())
				{
					int removeIndex = Math.Max(nodePageIndex, pageCount);
					while (removeIndex < Measurer.mm().Count)
					{
						Measurer.mm().tw(Measurer.mm().tk(removeIndex));
					}
					return null;
				}

				location.Y = -offset;
				stepHeight = node.og().GetAlignedX(0f, canvasOptions);
				layout = node.og();
				isFirst = false;
			}

			return headerDocument;
		}

		#endregion
	}
}
