/*
 * Sends rectangle outlines and text to several drawing targets: either every header clip region
 * canvas (when isVisible is set) or the page itself, then every band run canvas and every
 * decoration run canvas. Both drawing methods check their arguments, build one render context from
 * the pen or brush, call RenderPathSegments, and then issue the same draw call to each target with
 * CurrentBounds(). DrawTextWithFormat forwards to a wider DrawText overload.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
	{
		#region Public methods

		/// <summary>
		/// Rectangles are handled in array order, and each one goes to the header or page target,
		/// then the bands, then the layers, before the next rectangle starts. An empty array still
		/// reaches RenderPathSegments but draws nothing.
		/// </summary>
		public void DrawRepeatingElements(Pen borderPen, RectangleF[] rectangles)
		{
			if (borderPen == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			if (rectangles == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			// This return and the zero-alpha return below both leave before RenderPathSegments, so
			// nothing is rendered for an invisible pen.
			if (CanvasHelper.IsInvisiblePen(this, borderPen))
				return;

			RenderContext context = CanvasHelper.CreateContext(this, borderPen);
			if (context != null && context.GetStroke() != null && context.GetStroke().GetAlpha() == 0)
				return;

			RenderPathSegments();

			RectangleF split;
			// One counter is reused by all three inner loops.
			int rectanglesColl1;

			for (int index = 0; index < rectangles.Length; index++)
			{
				split = rectangles[index];

				// When isVisible is set but headerElements is null or empty, the rectangle skips
				// both the headers and the page and reaches only bands and layers.
				if (isVisible)
				{
					if (headerElements != null && headerElements.Length != 0)
					{
						ClipRegion[] elements = headerElements;
						for (rectanglesColl1 = 0; rectanglesColl1 < elements.Length; rectanglesColl1++)
							elements[rectanglesColl1].GetCanvas().DrawRectangle(split, context, CurrentBounds());
					}
				}
				else
				{
					Page().DrawRectangle(split, context, CurrentBounds());
				}

				if (curveSegments != null)
				{
					BandRun[] bands = curveSegments;
					for (rectanglesColl1 = 0; rectanglesColl1 < bands.Length; rectanglesColl1++)
						bands[rectanglesColl1].GetCanvas().DrawRectangle(split, context, CurrentBounds());
				}

				if (imageLayers != null)
				{
					DecorationRun[] layers = imageLayers;
					for (rectanglesColl1 = 0; rectanglesColl1 < layers.Length; rectanglesColl1++)
						layers[rectanglesColl1].GetCanvas().DrawRectangle(split, context, CurrentBounds());
				}
			}
		}

		public void DrawText(string text, Font dimensionFont, Brush pageTextBrush, RectangleF layoutRectangle)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			if (dimensionFont == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			if (pageTextBrush == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			RenderContext context = CanvasHelper.CreateContext(this, pageTextBrush);
			TextFont textFont = CreateFontResource(text, dimensionFont);

			// Only the first header canvas's unit is used for the size conversion, although the
			// string is later drawn on every header canvas. With no header elements the size stays
			// unchanged.
			if (isVisible)
			{
				if (headerElements != null && headerElements.Length != 0)
				{
					ClipRegion[] elements = headerElements;
					textFont.SetSize(elements[0].GetCanvas().ConvertToUnit(textFont.GetSize(), elements[0].GetCanvas().GetUnit(), LayoutSettings.Point));
				}
			}
			else
			{
				textFont.SetSize(Page().ConvertToUnit(textFont.GetSize(), Page().GetUnit(), LayoutSettings.Point));
			}

			FitTextToRectangle(text, textFont, layoutRectangle, context);
			// The width is overwritten after fitting, so the zero-size check below can fire only
			// on zero height. MeasureString then replaces both width and height.
			layoutRectangle.Width = 2.1474836E+09f;

			PdfColor2 fillColor = context.GetFillColor();
			// A non-empty fill color becomes the text color and the fill is cleared, so the string
			// is drawn with the brush color as text only.
			if (!fillColor.IsEmpty())
			{
				context.SetTextColor(context.GetFillColor());
				context.SetFillColor(PdfColor2.Empty());
			}

			RenderPathSegments();

			if (layoutRectangle.Width == 0f || layoutRectangle.Height == 0f)
			{
				if (isVisible)
				{
					if (headerElements != null && headerElements.Length != 0)
					{
						ClipRegion[] elements = headerElements;
						layoutRectangle.Size = elements[0].GetCanvas().MeasureString(text, textFont, null);
					}
				}
				else
				{
					layoutRectangle.Size = Page().MeasureString(text, textFont, null);
				}
			}

			if (isVisible)
			{
				if (headerElements != null && headerElements.Length != 0)
				{
					ClipRegion[] elements = headerElements;
					for (int @do = 0; @do < elements.Length; @do++)
						elements[@do].GetCanvas().DrawString(layoutRectangle, text, textFont, context, CurrentBounds());
				}
			}
			else
			{
				Page().DrawString(layoutRectangle, text, textFont, context, CurrentBounds());
			}

			if (curveSegments != null)
			{
				BandRun[] bands = curveSegments;
				for (int @do = 0; @do < bands.Length; @do++)
					bands[@do].GetCanvas().DrawString(layoutRectangle, text, textFont, context, CurrentBounds());
			}

			if (imageLayers != null)
			{
				DecorationRun[] layers = imageLayers;
				for (int @do = 0; @do < layers.Length; @do++)
					layers[@do].GetCanvas().DrawString(layoutRectangle, text, textFont, context, CurrentBounds());
			}
		}

		public void DrawTextWithFormat(string text, Font dimensionFont, Brush pageTextBrush, RectangleF layoutRectangle, StringFormat dimensionStringFormat)
		{
			// All extra parameters of the wider overload get fixed values here: no glyph array, no
			// font spec, zero, true and an empty rectangle.
			this.DrawText(text, (ushort[])null, false, dimensionFont, (FontSpec)null, false,
				pageTextBrush, layoutRectangle, dimensionStringFormat, 0f, true, RectangleF.Empty);
		}

		#endregion
	}
}
