using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	/// <summary>
	///  Class that treats metafile images sizing and rendering
	/// </summary>
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		#region Private methods
		private void DrawMetafile(ElementBox element, System.Drawing.Size pixelSize, DrawContext context, System.Drawing.RectangleF bounds)
		{
			System.Drawing.Imaging.Metafile metafile = null;

			ImageData imageData = null;

			System.Drawing.SizeF size;

			ImageSize measuredSize = null;

			if (element == null)
			{
				return;
			}

			metafile = element.ᦺ();

			if (metafile == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("a√ìHªp√õ«ÉùĝǞĸçƿáļĐø", 6));
			}

			PdfImage pdfImage = element as PdfImage;

			imageData = pdfImage.ᡟ();

			size = new System.Drawing.SizeF(pixelSize.Width, pixelSize.Height);

			if (!imageData.ᡪ())
			{
				measuredSize = this.ᜅ(metafile, size, context);

				imageData.ᝮ(measuredSize);
			}
		}

		private void RenderWithinFlaggedScope(ElementBox element, DrawContext context, System.Drawing.RectangleF bounds)
		{
			if (element == null)
			{
				return;
			}

			System.Drawing.Imaging.Metafile metafile = element.ᦺ();

			if (metafile == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("a≤à¶ƑŠŻÌæď©Ř«ȒĸźƾøĈĐ", 11));
			}

			context.asf().ᜁ = true;

			this.ᜆ(metafile, context);

			context.asf().ᜁ = false;
		}

		private void RenderMetafile(ElementBox element, DrawContext context, System.Drawing.RectangleF bounds)
		{
			if (element == null)
			{
				return;
			}

			System.Drawing.Imaging.Metafile metafile = element.ᦺ();

			if (metafile == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("aüðÜðØý×ċÖĔøħÚ", 2));
			}

			this.ᜅ(metafile, context);
		}

		private ElementBox FitImageToBounds(System.Drawing.PointF location, ElementBox element, System.Drawing.Size pixelSize, System.Drawing.SizeF targetSize, DrawContext context, System.Drawing.RectangleF bounds)
		{
			if (element == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("a££Ñĺ", 16));
			}

			System.Drawing.Imaging.Metafile metafile = element.ᦺ();

			if (metafile == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("a££Ñĺ", 16));
			}

			if (this.RenderBlock(location, element, targetSize, context, bounds))
			{
				return null;
			}

			PdfImage pdfImage = element as PdfImage;

			ImageData imageData = pdfImage.ᡟ();

			ImageSize measuredSize = null;

			System.Drawing.SizeF size = new System.Drawing.SizeF(pixelSize.Width, pixelSize.Height);

			float width = targetSize.Width, height = targetSize.Height, aspect = size.Width / size.Height;

			if (width <= 0f && height <= 0f)
			{
				targetSize.Width = PdfNumberFormatter.ᜀ(size.Width, LayoutMode.ᜆ);
				targetSize.Height = PdfNumberFormatter.ᜀ(size.Height, LayoutMode.ᜆ);
			}
			else if (width <= 0f)
			{
				targetSize.Width = targetSize.Height * aspect;
			}
			else if (height <= 0f)
			{
				targetSize.Height = targetSize.Width / aspect;
			}

			if (imageData.ᡪ())
			{
				measuredSize = imageData.ᡩ();
			}
			else
			{
				measuredSize = this.ᜅ(metafile, size);

				imageData.ᝮ(measuredSize);
			}

			this.ᜅ(location, targetSize, (ArrangeMode)measuredSize, context, bounds);

			return element;
		}
		#endregion
	}
}
