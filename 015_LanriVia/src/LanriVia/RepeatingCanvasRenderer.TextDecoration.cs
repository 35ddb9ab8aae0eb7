/*
 * Writes text into the page content stream, either as wrapped lines from a string or as one line
 * converted from glyph codes, and then draws decoration lines for it. RenderTextLines checks its
 * input, writes the font, position and render-state operations, and writes each line with a
 * horizontal advance between lines. Its finally block runs even when writing throws. It converts
 * the origin if needed, then calls DrawTextLine and DrawTextBlock with a temporary line width of
 * one twentieth of the font size. The other helpers return early when the font lacks their style
 * flag, and otherwise measure the text and draw one segment that spans its width.
 */
using System;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
		private void RenderTextLines(float x, float y,
            string text, ushort[] glyphs, bool useGlyphs,
            TextFont font, RenderContext context, bool toPageCoordinates)
		{
			if (!useGlyphs && text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (useGlyphs && glyphs == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			// An empty glyph array returns before any operation has been written, so there is no
			// open state to close.
			if (useGlyphs && glyphs.Length == 0)
			{
				return;
			}

			string[] lines;
			string plainText = null;
			if (useGlyphs)
			{
				TextFont2 glyphFont = (font as FontMetrics2).GetFont() as TextFont2;
				if (glyphFont == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
				}
				// Glyph mode always produces exactly one line, so no word splitting or spacing
				// lookup is needed.
				lines = new string[] { TextWrapper.ToText(glyphFont, glyphs) };
			}
			else
			{
				plainText = text;
				lines = TextWrapper.WrapLines(text, font, context, true);
			}

			string[] words = null;
			// Defaults to 3 and is replaced by the rounded width of a space only when a plain
			// string wraps into more than one line.
			float wordSpacing = 3f;
			if (!useGlyphs && lines.Length > 1)
			{
				wordSpacing = font.GetCharWidth(' ');
				wordSpacing = PdfUtilities.RoundTo3(wordSpacing);
			}

			bool collapseWords = context != null ? context.CollapseWords() : false;
			PointF pos = toPageCoordinates ? ToPagePoint(x, y) : new PointF(x, y);

			if (context != null)
			{
				WriteFirstLine();
			}

			if (!useGlyphs && lines.Length > 1)
			{
				// Splitting with a null separator array splits on whitespace, and words[i - 1]
				// supplies the width used to advance before line i.
				words = text.Split((char[])null);
				if (collapseWords)
				{
					words = TextWrapper.CollectLines(words);
				}
			}

			try
			{
				WriteEmptyLine();
				WriteContainer(font);
				FontMetrics2 metrics = font as FontMetrics2;
				bool isSimpleFont = metrics.GetBaseFont() is TextFont2;

				if (isSimpleFont && metrics.GetBaseFont().IsUnderline())
				{
					Transform transform = new Transform();
					transform.Translate(pos.X, pos.Y);
					transform.Skew(0f, 12f);
					WriteOperandLine(transform);
				}
				else
				{
					WriteOffset(pos.X, pos.Y, context);
				}

				if (context != null && isSimpleFont && metrics.GetBaseFont().IsStrikeout())
				{
					context.SetRenderMode(BrushStyles.FillStroke);
					RenderHeaderElements(context, context.TextColor());
					WriteFloat(0.55f);
				}

				bool isCjkFont = metrics.GetBaseFont() is CjkFont;
				float scale = GetElementHeight(context);

				for (int i = 0; i < lines.Length; i++)
				{
					// Moves right by the previous word's width plus the spacing terms, and only
					// those terms are scaled. For example, width 20, spacing 3, character spacing
					// 1, word spacing 0 and scale 2 give 20 + 8 = 28.
					if (i != 0)
					{
						SizeF wordSize = MeasureGlyphs(words[i - 1], null, false, font, context);
						float charSpacing = context != null ? context.CharacterSpacing() : 0f;
						float extraSpacing = context != null ? context.WordSpacing() : 0f;
						float advance = wordSpacing + charSpacing + extraSpacing;
						if (scale != Canvas.DefaultScale())
						{
							advance *= scale;
						}
						WritePoint(wordSize.Width + advance, 0f);
					}
					WriteText(lines[i], context, isSimpleFont, isCjkFont);
					FinishPage();
				}

				WriteBreak();
			}
			finally
			{
				if (context != null)
				{
					WriteLastLine();
				}
				FinishPage();

				// Decorations are drawn in PDF coordinates, so an origin that was not already
				// converted is converted here.
				if (!toPageCoordinates)
				{
					pos = ToPdfPoint(x, y);
					x = pos.X;
					y = pos.Y;
				}

				// The decoration helpers read and set the line width, so a fresh context is
				// created when the caller passed none.
				if (context == null)
				{
					context = CreatePageOptions();
				}

				// The previous width is restored afterwards, so the decoration width, 0.6 for a
				// 12-point font, does not carry over to later drawing.
				float lineWidth = context.LineWidth();
				context.SetLineWidth(font.Size() / 20f);
				DrawTextLine(x, y, plainText, glyphs, useGlyphs, font, context);
				DrawTextBlock(x, y, plainText, glyphs, useGlyphs, font, context);
				context.SetLineWidth(lineWidth);
				FinishPage();
			}
		}

		private void DrawUnderline(float x, float y, string text, TextFont font, RenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			float lineY = y + context.LineWidth() * 2f;
			if (!font.IsUnderline())
			{
				return;
			}

			SizeF size = MeasureTextLines(text, font, context);
			DrawStyledLineCoords(x, lineY, x + size.Width, lineY, context);
		}

		private void DrawTextLine(float x, float y, string text, ushort[] glyphs, bool useGlyphs, TextFont font, RenderContext context)
		{
			if (!useGlyphs && text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if (useGlyphs && glyphs == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			// The line sits two line widths from y: with width 0.6 the offset is 1.2.
			float lineY = y + context.LineWidth() * 2f;
			if (!font.IsUnderline())
			{
				return;
			}

			// MeasureGlyphs handles both the string and the glyph case, unlike MeasureTextLines.
			SizeF size = MeasureGlyphs(text, glyphs, useGlyphs, font, context);
			DrawStyledLineCoords(x, lineY, x + size.Width, lineY, context);
		}

		private void DrawStrikeThrough(float x, float y, string text, TextFont font, RenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			if (!font.IsStrikeout())
			{
				return;
			}

			SizeF size = MeasureTextLines(text, font, context);
			FontMetrics2 metrics = font as FontMetrics2;
			// With dimension 10, descent -2 and height 12, y moves by -(10 - 2) + 6, which is -2.
			y -= ComputeDimension(font, context) + metrics.GetDescent();
			y += size.Height / 2f;
			DrawStyledLineCoords(x, y, x + size.Width, y, context);
		}
	}
}
