/*
 * Line-breaking, alignment and numeric-operand helpers for ElementLayouter. NextTextLine scans
 * text from a start index and returns the next piece as ElementData: either a word that fits
 * maxWidth or a line-break marker. LayoutRow measures a row and shifts x for center or right
 * alignment, or spreads justify spacing through the context inset. It then writes the run and
 * restores the inset. MeasureTextHeight gives the vertical offset for middle or bottom placement.
 * The remaining methods append a formatted number, in some cases converted to page units, followed
 * by fixed tokens, and skip a sentinel or zero value.
 */
using System;
using System.Text;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// The scan stops at a newline, at the first space after a word, or when the candidate
		/// prefix exceeds maxWidth. Leading spaces stay part of the piece. A maxWidth equal to the
		/// sentinel 2.1474836E+09F turns off the width checks, and the width is then measured once
		/// at the end.
		/// </summary>
		private ElementData NextTextLine(int startIndex, string text, FontHandle font, float maxWidth, RenderContext context)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			int newLineLength = 0;
			bool startsWithNewLine = false;
			float width = 0f;
			// Defaults to the rest of the text and is kept when the loop ends without a break.
			int length = text.Length - startIndex;
			bool wordStarted = false;

			for (int index = startIndex; index < text.Length; index++)
			{
				int offset = index - startIndex;
				char current = text[index];

				if (PdfHelper.IsNewLineChar(current))
				{
					// A newline ends the piece before it. Only when the newline is the very first
					// character is startsWithNewLine set and the break length recorded, and the
					// piece text then has length 0.
					length = offset;
					startsWithNewLine = index == startIndex;
					if (startsWithNewLine)
					{
						// a "\r\n" pair counts as a single line break of two characters
						if (current == '\r' && index < text.Length - 1 && text[index + 1] == '\n')
							newLineLength = 2;
						else
							newLineLength = 1;
					}
					break;
				}

				bool isSpace = PdfHelper.IsSpaceChar(current);

				// stop at the first space that follows a word
				if (isSpace && wordStarted)
				{
					length = offset;
					break;
				}

				if (!isSpace)
					wordStarted = true;

				// Each step measures the whole prefix from startIndex, so width ends up as the
				// measured width of the last accepted prefix.
				int candidateLength = offset + 1;
				string candidate = text.Substring(startIndex, candidateLength);

				if (maxWidth != 2.1474836E+09F)
				{
					float measured = font.MeasureString(candidate);
					// Non-space characters get a 0.0001 tolerance, so a word measuring just over
					// maxWidth within that margin still fits. Spaces are compared exactly.
					float compared = isSpace ? measured : measured - 0.0001f;

					// stop if the available width is filled, but keep at least one character
					if (compared > maxWidth)
					{
						// The length never drops below 1, so a caller always advances. Example:
						// maxWidth 10 and "ab" with each letter 6 wide. "a" fits with width 6.
						// "ab" measures 12, which is over 10, so length is 1.
						length = offset == 0 ? 1 : offset;
						break;
					}

					width = measured;
				}

				length = candidateLength;
			}

			string lineText = text.Substring(startIndex, length);

			if (maxWidth == 2.1474836E+09F)
				width = font.MeasureString(lineText);

			width = PdfHelper.RoundTo3(width);

			return new ElementData(startsWithNewLine, newLineLength, width, length, lineText);
		}

		internal void LayoutRow(float x, float y, float availableWidth, TextBlock line, FontHandle font, RenderContext context)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			Alignment2 alignment = GetMargin(context);
			// line.Scale holds a stored width. It is replaced by the measured width, which is
			// written back to the line.
			float lineWidth = line.Scale();

			// The inset is saved so that justify spacing added below affects only this row's text
			// run.
			float savedInset = context != null ? context.GetInset() : 0f;

			lineWidth = MeasureTextLine(line.Text(), lineWidth, font, context);
			line.SetScale(lineWidth);

			bool isEditable = context != null && context.GetIsEditable();

			// Alignment only applies when the line is narrower than the available width. A full or
			// overflowing line is written at x unchanged.
			if (lineWidth < availableWidth)
			{
				switch (alignment)
				{
					// Example: with an available width of 200 and a line of 150, center adds 25 to
					// x and right adds 50.
					case Alignment2.Center:
						x += (availableWidth - lineWidth) / 2f;
						break;
					case Alignment2.Right:
						x += availableWidth - lineWidth;
						break;
					case Alignment2.Justify:
						// A locked justified line is not spread. It is shifted right only when the
						// context is editable.
						if (line.IsLocked())
						{
							if (isEditable)
								x += availableWidth - lineWidth;
						}
						else
						{
							float spacing = ComputeLineSpacing(line, availableWidth);
							// Without a context, a default one is created to carry the spacing.
							// The inset restore at the end then sets this new object back to 0.
							if (context == null)
								context = CreateDefaultOptions();
							context.SetInset(context.GetInset() + spacing);
						}
						break;
				}
			}

			WriteTextRun(x, y, line.Text(), font, context, false);

			if (context != null)
				context.SetInset(savedInset);
		}

		private float ComputeLineSpacing(TextBlock line, float availableWidth)
		{
			float spacing = 0f;

			// The spacing splits the leftover width across the gaps between words. Example:
			// available 200, width 170 and 4 words gives 30 / 3 = 10 per gap. One word or a full
			// line gives 0, which also avoids a division by zero.
			if (line.Scale() < availableWidth && line.WordCount() > 1)
				spacing = (availableWidth - line.Scale()) / (line.WordCount() - 1);

			return spacing;
		}

		private float MeasureTextHeight(float width, float availableHeight, string text, FontHandle font, RenderContext context)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			float offset = 0f;
			Direction direction = GetDisplayMode(context);
			SizeF textSize = MeasureWrappedText(text, font, width, context);
			float textHeight = textSize.Height;

			// Text taller than the available height gets offset 0, so it starts at the top instead
			// of being shifted upward.
			if (textHeight > availableHeight)
				return offset;

			// Example: height 100 and text 40 gives 30 for Middle and 60 for Bottom. Other
			// directions keep 0.
			if (direction == Direction.Middle)
				offset = (availableHeight - textHeight) / 2f;
			else if (direction == Direction.Bottom)
				offset = availableHeight - textHeight;

			return offset;
		}

		private void WritePageNumber(StrokeDefaults value)
		{
			StringBuilder builder;

			// A zero value writes nothing. Otherwise the enum is written as its integer value,
			// followed by three fixed tokens.
			if (value == 0)
				return;

			builder = new StringBuilder();
			builder.Append((int)value);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			this.AppendToPrimary(builder.ToString());
		}

		private void AppendMeasureText(float value)
		{
			StringBuilder builder;

			// Values equal to GetNoIndex produce no output.
			if (value == CanvasSettings.GetNoIndex())
				return;

			builder = new StringBuilder();
			// Unlike AppendMeasureValue and AppendRotatedValue, this number is not passed through
			// ToPageUnit.
			builder.Append(PdfHelper.FormatNumber(value));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			this.AppendToPrimary(builder.ToString());
		}

		private void AppendMeasureValue(float value)
		{
			StringBuilder builder;
			float pageValue;

			if (value == CanvasSettings.GetNoIndex())
				return;

			builder = new StringBuilder();

			pageValue = this.ToPageUnit(value);
			builder.Append(PdfHelper.FormatNumber(pageValue));

			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			this.AppendToPrimary(builder.ToString());
		}

		private void AppendRotatedValue(float value)
		{
			StringBuilder builder;

			if (value == CanvasSettings.GetNoIndex())
				return;

			builder = new StringBuilder();

			builder.Append(PdfHelper.FormatNumber(this.ToPageUnit(value)));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			this.AppendToPrimary(builder.ToString());
		}

		private void WriteValue(float value)
		{
			float pageValue;

			// A zero value emits neither the number nor its tokens.
			if (value == 0f)
				return;

			pageValue = this.ToPageUnit(value);

			this.AppendToPrimary(PdfHelper.FormatNumber(pageValue));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
		}

		/// <summary>
		/// Same steps as WriteValue, but followed by a different set of tokens.
		/// </summary>
		private void WriteScaledValue(float value)
		{
			float pageValue;

			if (value == 0f)
				return;

			pageValue = this.ToPageUnit(value);

			this.AppendToPrimary(PdfHelper.FormatNumber(pageValue));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
		}
	}
}
