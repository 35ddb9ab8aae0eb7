using System;
using System.Text;
using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		private int LayoutText(float x, float y, float width, string text, StyleInfo style, IRenderContext context, out float maxLineWidth)
		{
			int num = 6;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			}
			if (style == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			}
			maxLineWidth = 0f;
			ContentElement box = style as ContentElement;
			float padding = box.GetHorizontalPadding();
			width -= 2f * padding;
			width = EnumHelper.Normalize(width);
			if (width <= 0f)
			{
				return 0;
			}
			float lineHeight = this.GetLineHeight(style, context);
			PointF origin;
			if (context == null || context.IsTopDown())
			{
				origin = this.TransformPoint(x + padding, y + box.GetTopOffset());
			}
			else
			{
				origin = this.TransformPoint(x + padding, y + box.GetBaselineOffset());
			}
			int position = 0;
			float spaceWidth = (float)style.GetCharWidth(' ');
			char space = ' ';
			spaceWidth = this.AdjustTextWidth(space.ToString(), spaceWidth, style, context);
			string lineText = string.Empty;
			float lineWidth = 0f;
			int lineCount = 0;
			y = origin.Y;
			while (position < text.Length)
			{
				TextToken token = this.ScanToken(position, text, style, width, context);
				string tokenText = text.Substring(position, token.GetLength());
				if (token.IsLineBreak())
				{
					lineCount++;
					y = this.AdvanceLine(y, lineHeight);
					position += tokenText.Length + token.GetBreakLength();
					lineText = string.Empty;
					lineWidth = 0f;
					continue;
				}
				bool wraps = EnumHelper.Normalize(lineWidth + token.GetWidth()) > width;
				if (wraps)
				{
					lineCount++;
					lineText = string.Empty;
					lineWidth = 0f;
					y = this.AdvanceLine(y, lineHeight);
				}
				position += tokenText.Length + token.GetBreakLength();
				if (wraps)
				{
					int length = tokenText.Length;
					tokenText = tokenText.TrimStart(new char[]
					{
						' '
					});
					int trimmed = length - tokenText.Length;
					token.SetWidth(token.GetWidth() - trimmed * spaceWidth);
				}
				lineWidth += token.GetWidth();
				lineText += tokenText;
				lineWidth = EnumHelper.Normalize(lineWidth);
				maxLineWidth = Math.Max(maxLineWidth, lineWidth);
				if (position >= text.Length)
				{
					lineCount++;
				}
			}
			maxLineWidth += 2f * padding;
			return lineCount;
		}

		private void RenderBox(IRenderContext context, RectangleF bounds)
		{
			if (context == null)
			{
				return;
			}
			this.WriteNumber(context.GetLineWidth());
			this.WriteItem(context.GetFill());
			this.WriteItem(context.GetStroke());
			this.WriteItem(context.GetFont());
		}

		private void AppendPrimary(string text)
		{
			int num = 1;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("搊同挎栐梒洔漖", num));
			}
			GetPrimaryBuffer().Append(text);
		}

		private void AppendTextTo(string text, StringBuilder builder)
		{
			int num = 5;
			if (text == null || builder == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("搊同挎栐梒洔漖", num));
			}
			builder.Append(text);
		}

		private void AppendSecondary(string text)
		{
			int num = 8;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("萠莜謤譒歆鸤", num));
			}
			GetSecondaryBuffer().Append(text);
		}

		private void Reset()
		{
			StringBuilder stringBuilder = GetPrimaryBuffer();
			stringBuilder.Length = 0;
			GetSecondaryBuffer().Length = 0;
			this.SetCurrentElement(null);
		}

		private TextToken ScanToken(int start, string text, StyleInfo style, float maxWidth, IRenderContext context)
		{
			int num = 3;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("萠莜謤譒歆鸤", num));
			}
			if (style == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", num));
			}
			int breakLength = 0;
			bool isBreak = false;
			float tokenWidth = 0f;
			int length = text.Length - start;
			bool hasContent = false;
			int end = text.Length;
			for (int i = start; i < end; i++)
			{
				int count = i - start;
				char c = text[i];
				if (EnumHelper.IsLineBreak(c))
				{
					length = count;
					isBreak = i == start;
					if (isBreak)
					{
						if (c == '\r' && i < text.Length - 1 && text[i + 1] == '\n')
						{
							breakLength = 2;
						}
						else
						{
							breakLength = 1;
						}
					}
					break;
				}
				bool isWhiteSpace = EnumHelper.IsWhiteSpace(c);
				if (isWhiteSpace && hasContent)
				{
					length = count;
					break;
				}
				if (!isWhiteSpace)
				{
					hasContent = true;
				}
				int candidateLength = count + 1;
				string candidate = text.Substring(start, candidateLength);
				if (maxWidth != 2.1474836E+09f)
				{
					float candidateWidth = style.MeasureString(candidate);
					float compareWidth = isWhiteSpace ? candidateWidth : candidateWidth - 0.0001f;
					if (compareWidth > maxWidth)
					{
						length = count == 0 ? 1 : count;
						break;
					}
					tokenWidth = candidateWidth;
				}
				length = candidateLength;
			}
			string tokenText = text.Substring(start, length);
			if (maxWidth == 2.1474836E+09f)
			{
				tokenWidth = style.MeasureString(tokenText);
			}
			tokenWidth = EnumHelper.Normalize(tokenWidth);
			return new TextToken(isBreak, breakLength, tokenWidth, length, tokenText);
		}

		internal void RenderRun(float x, float y, float width, TextLine line, StyleInfo style, IRenderContext context)
		{
			if (style == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("蠮蚰蔲蚴蔲蜶掶", 4));
			}
			TextAlign textAlign = GetTextAlignment(context);
			float lineWidth = line.GetWidth();
			float savedSpacing;
			if (context != null)
			{
				savedSpacing = context.GetWordSpacing();
			}
			else
			{
				savedSpacing = 0f;
			}
			lineWidth = this.AdjustTextWidth(line.GetText(), lineWidth, style, context);
			line.SetWidth(lineWidth);
			bool rightToLeft;
			if (context != null)
			{
				rightToLeft = context.IsRightToLeft();
			}
			else
			{
				rightToLeft = false;
			}
			if (lineWidth < width)
			{
				if (textAlign == TextAlign.Center)
				{
					x += (width - lineWidth) / 2f;
				}
				else if (textAlign == TextAlign.Right)
				{
					x += width - lineWidth;
				}
				else if (textAlign == TextAlign.Justify)
				{
					if (line.IsLastLine())
					{
						if (rightToLeft)
						{
							x += width - lineWidth;
						}
					}
					else
					{
						float spacing = this.GetLineOffset(line, width);
						IRenderContext renderContext;
						if (context != null)
						{
							renderContext = context;
						}
						else
						{
							renderContext = this.CreateDefaultContext();
						}
						context = renderContext;
						context.SetWordSpacing(context.GetWordSpacing() + spacing);
					}
				}
			}
			this.RenderText(x, y, line.GetText(), style, context, false);
			if (context != null)
			{
				context.SetWordSpacing(savedSpacing);
			}
		}

		private float GetLineOffset(TextLine line, float width)
		{
			float offset = 0f;
			if (line.GetWidth() < width && line.GetWordCount() > 1)
			{
				offset = (width - line.GetWidth()) / (line.GetWordCount() - 1);
			}
			return offset;
		}
	}
}
