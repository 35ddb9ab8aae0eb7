/*
 * Appends graphics state values and text runs to the page content through AppendToPrimary. Each
 * single-value writer skips an unset value (the GetNoIndex sentinel, null or None), writes the
 * value, then appends three strings returned by DecodeString. WriteStyle passes six context values
 * to their writers in a fixed order. WriteTextRun opens a text object, writes each wrapped line
 * with its horizontal step and closes the object, then draws underline and strikeout at the run's
 * position.
 */
namespace LanriVia {
    using DradaVexPdf;
    using System;
    using System.Drawing;
    using System.Diagnostics.CodeAnalysis;
    	
    internal partial class ElementLayouter: CanvasContent, IRenderable {
		/// <summary>
		/// Writes the specified value to the PDF output unless it is unset
		/// </summary>
		/// <param name="value">the value</param>
		private void WriteInt(int value) {
			
            float b;
            
			
            // The GetNoIndex sentinel means unset, and nothing is written for it.
            if (value == CanvasSettings.GetNoIndex()) {
            
				return;
			}
			
            // The value is converted with ToPageUnit before it is formatted.
            b = this.ToPageUnit((float) value);
            this.AppendToPrimary(PdfHelper.FormatNumber(b));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}
		
		/// <summary>
		/// Writes the specified dash pattern to the PDF output
		/// </summary>
		/// <param name="value">the value</param>
		private void WriteObject(DashPattern value) {
			
			if (value == null) {
			
				return;
			}
			
			// The pattern's own ToString supplies the text written.
			this.AppendToPrimary(value.ToString());
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}
		
		/// <summary>
		/// Writes the specified line join to the PDF output unless it is unset
		/// </summary>
		/// <param name="value">the value</param>
		private void WriteAlignment(PdfLineJoin value) {
			
			if (value == PdfLineJoin.None) {
			
				return;
			}
			
			// The enum's numeric value is written.
			this.AppendToPrimary(((int) value).ToString());
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
		}
		
		/// <summary>
		/// Writes the specified line cap to the PDF output unless it is unset
		/// </summary>
		/// <param name="value">the value</param>
		private void WriteDirection(PdfLineCap value) {
			
			if (value == PdfLineCap.None) {
			
				return;
			}
			
			this.AppendToPrimary(((int) value).ToString());
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}
		
		/// <summary>
		/// Writes the specified value unless it is unset
		/// </summary>
		/// <param name="value">the value</param>
		private void WriteFloat(float value) {
			
            float b;
            
			
            // This is the same sentinel check as WriteInt, done on a float.
            if (value == CanvasSettings.GetNoIndex()) {
            
				return;
			}
			
            b = this.ToPageUnit(value);
            this.AppendToPrimary(PdfHelper.FormatNumber(b));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			this.AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
		}
		
		/// <summary>
		/// Writes the state values of the specified rendering context
		/// </summary>
		/// <param name="context">the rendering context</param>
		private void WriteStyle(RenderContext context) {
			
            // A null context writes nothing. Otherwise offset, inset, gap, scale, divider and
            // ratio are written in that order.
            if (context != null) {
            
				this.WriteScaledValue(context.GetOffset());
				this.WriteValue(context.GetInset());
				this.AppendMeasureText(context.GetGap());
				this.AppendRotatedValue(context.GetScale());
				this.WritePageNumber(context.GetDivider());
				this.AppendMeasureValue(context.GetRatio());
			}
		}
		
		/// <summary>
		/// Renders a piece of text
		/// </summary>
		/// <param name="x">Starting point</param>
		/// <param name="y">Baseline</param>
		/// <param name="text">Text to render</param>
		/// <param name="font">Font</param>
		/// <param name="context">Rendering context</param>
		/// <param name="isAbsolute">Whether the position is already absolute</param>
		private void WriteTextRun(float x, float y, string text, FontHandle font, RenderContext context, bool isAbsolute) {
			
            string runText, line, word;

            string[] lines, words;

            float spaceWidth, lineScale, inset, offset, advance, savedZoom;

            bool reverseWords, isTextElement, isCjk;

            System.Drawing.PointF position;

            CanvasProxy proxy;

            int index, count;

            System.Drawing.SizeF wordSize;

            TransformMatrix matrix;


			// Null text or font throws. The font must also be a CanvasProxy, because proxy members
			// are read after the cast below.
			if (text == null) {
			
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (font == null) {
			
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			
			runText = text;
			// Words are split only when there is more than one wrapped line. With a single line,
			// words stays null and the loop never reads it.
			lines = TextShaper.WrapTextLines(text, font, context, false);
			words = null;
			spaceWidth = font.MeasureChar(' ');
			spaceWidth = PdfHelper.RoundTo3(spaceWidth);
			reverseWords = ((context != null) ? context.GetIsEditable() : false);
			// With isAbsolute the point is converted by ToAbsolutePoint. Otherwise it is used as
			// given here and converted by ToOffsetPoint later for the decorations.
			position = (isAbsolute ? this.ToAbsolutePoint(x, y) : new System.Drawing.PointF(x, y));
			if (context != null) {
			
				WriteWarning();
			}
			if (lines.Length > 1) {
			
				// A null separator set splits on whitespace. Word index-1 gives the width for the
				// step before line index, so there must be at least one word fewer than there are
				// lines.
				words = text.Split((char[]) null);
				if (reverseWords) {
				
					// An editable context reverses the word order.
					words = TextShaper.ReverseWordOrder(words);
				}
			}
			
			this.BeginText();
			this.SetFont(font);
			proxy = font as CanvasProxy;
			isTextElement = (proxy.GetSyncedCanvas() is TextElement);
			// For a TextElement canvas whose page metrics are visible, the text matrix is a
			// translation plus a skew of 12 on the second axis. Otherwise only the position is
			// written.
			if (isTextElement && proxy.GetPageMetrics().IsVisible()) {
			
				matrix = new TransformMatrix();
				matrix.Translate(position.X, position.Y);
				matrix.Skew(0f, 12f);
				this.FormatValue(matrix);
			}
			else {
			
				this.FormatPoint(position.X, position.Y);
			}
			// On the same canvas, active page metrics switch the context to fill and stroke and
			// render its glow. They also write 0.55 through WriteFloat, which converts it to page
			// units.
			if ((context != null) && isTextElement && proxy.GetPageMetrics().IsActive()) {
			
				context.SetDivider(StrokeDefaults.FillAndStroke);
				this.RenderElement(context, context.GetGlow());
				this.WriteFloat(0.55f);
			}
			
			isCjk = (proxy.GetSyncedCanvas() is CjkFont);
			lineScale = this.MeasureElementHeight(context);
			count = lines.Length;
			for (index = 0; (index < count); index++) {
			
				// Example: space 2.5, inset 1, offset 0.5 and lineScale 2 give an advance of 8.
				// With a previous word 20 wide, the next line starts 28 to the right.
				if (index != 0) {
				
					word = words[(index - 1)];
					wordSize = MeasureTextBlock(word, font, context);
					inset = ((context != null) ? context.GetInset() : 0f);
					offset = ((context != null) ? context.GetOffset() : 0f);
					advance = (spaceWidth + inset + offset);
					// The scale is skipped when it equals the GetNoIndex sentinel.
					if (lineScale != CanvasSettings.GetNoIndex()) {
					
						advance *= lineScale;
					}
					this.FormatPoint((wordSize.Width + advance), 0f);
				}
				line = lines[index];
				// TextElement and CJK canvases pass true for both WriteText flags.
				this.WriteText(line, context, isTextElement || isCjk, isTextElement || isCjk);
				CommitRepeatingPage();
			}
			
			this.EndText();
			if (context != null) {
			
				WriteError();
			}
			CommitRepeatingPage();
			if (!isAbsolute) {
			
				position = this.ToOffsetPoint(x, y);
				x = position.X;
				y = position.Y;
			}
			
			// The decorations need a context, so a default one is created when none was given.
			context = ((context != null) ? context : CreateDefaultOptions());
			savedZoom = context.GetZoom();
			// Zoom is set to the font's line width divided by 20 (10 gives 0.5) only while
			// underline and strikeout are drawn, and is then restored.
			context.SetZoom((font.GetLineWidth() / 20f));
			this.DrawUnderline(x, y, runText, font, context);
			this.DrawStrikeout(x, y, runText, font, context);
			context.SetZoom(savedZoom);
			CommitRepeatingPage();
		}
	}
}
