/*
 * Measures text for page layout: wrapped line counts, block heights, overall sizes and a vertical
 * position, plus small factories for contexts, brushes and images. Public methods check their
 * arguments, then forward to a fuller overload, often with a null RenderContext. The measuring
 * work meets in WrapText, GetLineHeight and GetTextBlockHeight. Sizes are worked out in internal
 * units and converted with ToUserUnits just before returning. The top, bottom, left and right edge
 * sizes from PrepareFooterLine and PrepareHeaderLine are added around the text.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : IContentRenderer, IPageLayout
	{
		/// <summary>
		/// Null text or style throws before any measuring, and the block is measured with no render
		/// context.
		/// </summary>
		public TextBlock CreateTextBlock(float x, float y, string text, CanvasStyle style)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			return MeasureText(x, y, text, style, null);
		}

		public int CountWrappedLines(float maxWidth, string text, CanvasStyle style, RenderContext context)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			float width;
			// WrapText also reports the widest wrapped line through width; that value is dropped
			// here and only the line count is returned.
			return WrapText(maxWidth, text, style, context, out width);
		}

		public int CountWrappedLinesDefault(float maxWidth, string text, CanvasStyle style)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			return CountWrappedLines(maxWidth, text, style, null);
		}

		public int CountLines(float width, CanvasStyle style, RenderContext context)
		{
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			// The remaining width is divided by the line height and rounded up, so a partial line
			// counts as a whole one: 50 over a line height of 12 is 4.17, which gives 5.
			double lineHeight = GetLineHeight(style, context);
			return (int)Math.Ceiling(ComputeRemainingWidth(width, style, context) / lineHeight);
		}

		public int CountLinesDefault(float width, CanvasStyle style)
		{
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			return CountLines(width, style, null);
		}

		public float GetTextBlockHeight(int lineCount, CanvasStyle style, RenderContext context)
		{
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			BoxSize footer = PrepareFooterLine(context);
			BoxSize header = PrepareHeaderLine(context);
			float lineHeight = GetLineHeight(style, context);
			// Adds the line heights to the top and bottom edges of both footer and header, all in
			// internal units: 3 lines of 12 with edges 1, 1, 2 and 2 give 42 before ToUserUnits.
			float height = lineCount * lineHeight + (ToInternalUnits(footer.GetTop()) + ToInternalUnits(footer.GetBottom()) + ToInternalUnits(header.GetBottom()) + ToInternalUnits(header.GetTop()));
			return ToUserUnits(height);
		}

		public float GetDefaultAlignedX(float offset)
		{
			return GetAlignedX(offset, null);
		}

		public float GetAlignedX(float offset, RenderContext context)
		{
			BoxSize footer = PrepareFooterLine(context);
			BoxSize header = PrepareHeaderLine(context);
			offset = ToInternalUnits(offset);
			float result;
			// With repeat settings enabled, the result is measured down from the WriteLayout
			// result past the top offset and the top margin. Otherwise it is measured from the
			// available height, less the footer's top and bottom. Because of operator precedence,
			// only the header's edge sum is halved: header edges 4 and 6 subtract 5.
			if (context != null && context.GetRepeatSettings() != null && context.GetRepeatSettings().Enabled)
				result = WriteLayout() - Settings.GetOffsetTop() - Settings.GetMargins().GetTop() - offset;
			else
				result = GetAvailableHeight() - offset - (ToInternalUnits(footer.GetTop()) + ToInternalUnits(footer.GetBottom())) - (ToInternalUnits(header.GetBottom()) + ToInternalUnits(header.GetTop())) / 2f;
			return ToUserUnits(result);
		}

		public SizeF MeasureString(string text, CanvasStyle style)
		{
			return WrapTextSize(text, style, null);
		}

		public SizeF WrapTextSize(string text, CanvasStyle style, RenderContext context)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			SizeF size = SizeF.Empty;
			// Each character of the decoded separator string splits the text, so each piece is
			// measured on its own; empty pieces are skipped.
			string[] lines = text.Split(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4).ToCharArray());
			float width = 0f;
			float maxLineWidth = 0f;
			// style must be a BoxFormat, because with another type the as cast yields null and the
			// first call on format throws.
			BoxFormat format = style as BoxFormat;
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line == null || line.Length <= 0)
					continue;
				float available = format.MeasureWidth(line);
				// Padding on both sides is taken out of the raw width before MeasureLineWidth fits
				// the line into it; width keeps the widest fitted line seen so far.
				available -= 2f * format.GetPadding();
				float lineWidth = MeasureLineWidth(line, available, style, context);
				width = Math.Max(width, lineWidth);
				maxLineWidth = Math.Max(width, available);
			}
			BoxSize footer = PrepareFooterLine(context);
			BoxSize header = PrepareHeaderLine(context);
			// Without a context no edge sizes are added. With full margins, all four left and
			// right edges of footer and header are added; otherwise the header's left and right
			// each count half.
			if (context != null)
			{
				if (context.UsesFullMargins())
					width += ToInternalUnits(footer.GetLeft()) + ToInternalUnits(footer.GetRight()) + ToInternalUnits(header.GetLeft()) + ToInternalUnits(header.GetRight());
				else
					width += ToInternalUnits(footer.GetLeft()) + ToInternalUnits(footer.GetRight()) + ToInternalUnits(header.GetRight()) / 2f + ToInternalUnits(header.GetLeft()) / 2f;
			}
			// Adds back the padding removed per line, once for each side.
			width += 2f * format.GetPadding();
			size.Width = width;
			int lineCount = CountWrappedLines(maxLineWidth, text, style, context);
			// GetTextBlockHeight already returns user units, so only Width still needs converting
			// below.
			size.Height = GetTextBlockHeight(lineCount, style, context);
			size.Width = ToUserUnits(size.Width);
			return size;
		}

		public SizeF MeasureTextWithGlyphs(string text, ushort[] glyphs, bool useGlyphs, CanvasStyle style, RenderContext context)
		{
			// useGlyphs decides which input must be present, the glyph array or the text; the
			// other one may be null.
			if (useGlyphs)
			{
				if (glyphs == null)
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			else if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			SizeF size = SizeF.Empty;
			BoxFormat format = style as BoxFormat;
			float width;
			if (useGlyphs)
				width = ToUserUnits(format.MeasureGlyphs(glyphs));
			else
				width = ToUserUnits(format.MeasureWidth(text));
			size.Width = width;
			// The width is measured without wrapping, so the height is always that of a single
			// line.
			size.Height = GetTextBlockHeight(1, style, context);
			return size;
		}

		public SizeF MeasureWithWidth(string text, CanvasStyle style, float maxWidth, RenderContext context)
		{
			if (text == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			if (style == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			SizeF size = SizeF.Empty;
			float width;
			// One WrapText call counts the lines at maxWidth and returns the widest line through
			// width, which becomes the result's width.
			int lineCount = WrapText(maxWidth, text, style, context, out width);
			size.Height = GetTextBlockHeight(lineCount, style, context);
			size.Width = ToUserUnits(width);
			return size;
		}

		public RenderContext CreateDefaultContext()
		{
			return new DefaultRenderContext();
		}

		public IBrush CreateDefaultBrush()
		{
			return new SolidBrush2();
		}

		public IBrush CreateBrushWithSize(int size)
		{
			return new SolidBrush2(size);
		}

		public IBrush CreateBrush(int size, BlendingModeCode blendingMode)
		{
			return new SolidBrush2(size, blendingMode);
		}

		/// <summary>
		/// Null images throw; any other image is handed to ImageFactory.Create.
		/// </summary>
		public global::ContentElement CreateImageSource(Image image)
		{
			if (image == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			return ImageFactory.Create(image);
		}

		public float ComputeSpacing(float value, Border first, Border second)
		{
			return EnumHelper.GetSpacing(value, first, second);
		}
	}
}
