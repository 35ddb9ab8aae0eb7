/*
 * Produces appearance content for a form field from its appearance string and value. BuildElement
 * measures and draws one string through the page drawer, taking its fill colour from ParseColor
 * and its alignment from GetAlignment. BuildContentStream first rewrites the appearance string
 * with ExpandTemplate, then writes a list content stream that scrolls to and highlights the
 * selected entry. The appearance text found by FindRenderer feeds both paths.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia {

	internal partial class RepeatingCanvasHandler2 : NativeFormField, IPageEventHandler, IDisposable, IPdfObject, IPageWriter {

		#region Private methods

		// removes the entry from the page dictionary and releases the element
		private void RenderPageElements() {
			// Returns early when the entry is absent, so removal and Dispose2 run only for an
			// existing entry.
			if (pageCanvas.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)) == null)
				return;

			pageCanvas.ju(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			Dispose2();
		}

		private void ResetLayout() {
		}

		// draws the field text in the page bounds
		private ContentBase BuildElement() {
			if (!HasStringValue())
				return null;

			string text;
			object value = GetValue2();
			if (value is PdfString)
				text = (value as PdfString).Text;
			else if (value is string)
				text = value as string;
			else
				text = value.ToString();

			PdfString appearance = FindRenderer();
			RectangleF bounds = GetPageBounds(pageCanvas);

			BezierDrawer drawer = GetPageContext().og();
			RenderContext context = drawer.ᢇ();
			context.ᤒ(GetAlignment());
			// Bit 4096 of counter selects wrapping; the same bit decides below whether an overlong
			// line is forced to the left.
			context.ᤔ((counter & 4096) > 0 ? FlagMode.Wrap : FlagMode.NoWrap);
			context.sa(ParseColor(appearance.Text));

			// convert the top coordinate
			SizeF pageSize = GetPageContext().oe();
			// Flips Y against the page height: page height 792, bounds.Y 100 and a computed height
			// of 20 give top 692 and Y 672.
			float top = pageSize.Height - bounds.Y;
			bounds.Y = top - ComputeBounds().Height;

			TextFont font = Content == null ? GetResolvedContent() : Content;
			// A font size of 0 is replaced by 70 percent of the computed height, so a height of 20
			// gives 14.
			if (font.ᢎ() == 0f) {
				// automatic font size
				font.ᢏ(ComputeBounds().Height * 0.7f);
			}
			// The box is never shorter than the value font.abk() returns.
			bounds.Height = Math.Max(bounds.Height, font.abk());

			RectangleF layoutRect = bounds;
			SizeF textSize = drawer.ᢄ(text, font);
			// The layout width becomes 2.1474836e+09, so the drawer gets no practical width limit,
			// while the original bounds are still passed separately to om.
			if ((counter & 4096) == 0 && textSize.Width > layoutRect.Width) {
				// single line text which does not fit is left aligned
				layoutRect.Width = 2.1474836e+09f;
				context.ᤒ(TextAlignment.Left);
			}

			drawer.om(layoutRect, text, font, context, bounds);
			// Drawing happens through the drawer, so null is returned here just as when there is
			// no string value.
			return null;
		}

		// parses the color operators from an appearance string
		private PdfColor2 ParseColor(string appearanceText) {
			// Black is the result for a null or empty string and when no colour operator appears;
			// otherwise the last operator read wins.
			PdfColor2 color = PdfColor2.FromColor(Color.Black);
			if (appearanceText == null || appearanceText == string.Empty)
				return PdfColor2.FromColor(Color.Black);

			PdfSeekableReader reader = new PdfSeekableReader(new MemoryStream(Encoding.ASCII.GetBytes(appearanceText)));
			reader.ᜁ(0L);
			Stack operands = new Stack();
			string token = reader.ReadToken();
			while (token != null && token != string.Empty) {
				if (token == RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
					// gray
					string grayText = operands.Pop() as string;
					float gray = ParseFloat(grayText);
					color = new PdfColor2(gray);
				}
				else if (token == RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
					// RGB
					string componentText = operands.Pop() as string;
					// For operands 0 0.5 1 the pops give blue 255, green (byte)127.5 = 127 and red
					// 0; each value is scaled by 255 and truncated.
					byte blue = (byte)(ParseFloat(componentText) * 255f);
					componentText = operands.Pop() as string;
					byte green = (byte)(ParseFloat(componentText) * 255f);
					componentText = operands.Pop() as string;
					byte red = (byte)(ParseFloat(componentText) * 255f);
					color = new PdfColor2(red, green, blue);
				}
				else if (token == RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)) {
					// CMYK
					string componentText = operands.Pop() as string;
					// Four pops return black, yellow, magenta and cyan, the reverse of the written
					// order.
					float black = ParseFloat(componentText);
					componentText = operands.Pop() as string;
					float yellow = ParseFloat(componentText);
					componentText = operands.Pop() as string;
					float magenta = ParseFloat(componentText);
					componentText = operands.Pop() as string;
					float cyan = ParseFloat(componentText);
					color = new PdfColor2(cyan, magenta, yellow, black);
				}
				else {
					// Non-operator tokens are pushed as strings. Each operator pops its operands
					// last-pushed first, and too few operands make Stack.Pop throw
					// InvalidOperationException.
					operands.Push(token);
				}

				token = reader.ReadToken();
			}

			return color;
		}

		private float ParseFloat(string value) {
			// Invariant culture makes 0.5 parse the same under any locale; non-numeric text throws
			// FormatException.
			return (float)double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		// gets the text alignment of the field
		private TextAlignment GetAlignment() {
			AlignmentKind alignment = ReadState();
			// Right and Center map across; any other kind yields Left.
			switch (alignment) {
				case AlignmentKind.Right:
					return TextAlignment.Right;
				case AlignmentKind.Center:
					return TextAlignment.Center;
				default:
					return TextAlignment.Left;
			}
		}

		// rewrites the appearance string replacing a zero font size
		private string ExpandTemplate(string appearanceText) {
			StringBuilder sb = new StringBuilder();
			PdfSeekableReader reader = new PdfSeekableReader(new MemoryStream(Encoding.ASCII.GetBytes(appearanceText)));
			reader.ᜁ(0L);
			// Walks a two-token window so each token can be checked against the one after it;
			// previous is written only once its successor is known.
			string previous = reader.ReadToken();
			string current = reader.ReadToken();
			while (current != null && current != string.Empty) {
				// Because of &&, the zero test runs only when current matches, so other
				// non-numeric tokens are never parsed.
				if (current == RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)
					&& double.Parse(previous, NumberStyles.Float, CultureInfo.InvariantCulture) == 0d) {
					previous = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
				}

				sb.Append(previous);
				// A separator follows each token unless the token begins with a character the
				// reader treats as a delimiter.
				if (!reader.IsDelimiter(previous[0]))
					sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

				previous = current;
				current = reader.ReadToken();
			}

			// The loop ends with the final token still held in previous, so it is appended here
			// after one more separator.
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			sb.Append(previous);
			return sb.ToString();
		}

		// builds the content stream of a list with the selected entry highlighted
		private ContentBase BuildContentStream() {
			PdfDictionary resources = new PdfDictionary();
			StringBuilder sb = new StringBuilder();
			PdfString appearance = FindRenderer();
			appearance.Text = ExpandTemplate(appearance.Text);
			RectangleF bounds = GetPageBounds(pageCanvas);
			float lineHeight = ParseFloatValue(appearance.Text);
			float lineOffset = -lineHeight;
			string[] entries = ReadStringArray();
			if (entries == null || entries.Length == 0)
				return null;

			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			Transform transform = new Transform();
			transform.Translate(0f, bounds.Height);
			int selectedIndex = -1;
			int firstVisibleIndex = 0;

			string selectedText;
			object value = GetValue2();
			if (value is string)
				selectedText = value as string;
			else if (value is ElementList)
				selectedText = ((value as ElementList).ElementAt(0) as PdfString).Text;
			else if (value is PdfString)
				selectedText = (value as PdfString).Text;
			else
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			selectedText = ExtractTagName(selectedText);
			// When several entries equal the selected text, the loop keeps the last index; no
			// match leaves -1 and draws no highlight.
			for (int i = 0; i < entries.Length; i++) {
				if (entries[i] == selectedText)
					selectedIndex = i;
			}

			// With line height 10, box height 35 and selected index 5, 60 > 35, so the first
			// visible index is 5 - (int)(3.5 - 1) = 3. The selected entry sits on the third row,
			// and its highlight Y is 35 - 3 * 10 - 2 = 3.
			if (selectedIndex > -1) {
				// scroll so that the selected entry is visible
				if (lineHeight * (selectedIndex + 1) > bounds.Height)
					firstVisibleIndex = selectedIndex - (int)(bounds.Height / lineHeight - 1f);

				// highlight rectangle
				float highlightY = bounds.Height - (selectedIndex - firstVisibleIndex + 1) * lineHeight - lineHeight * 0.2f;
				// The highlight is inset by 1 on each side, hence x 1 and width bounds.Width - 2.
				float highlightX = 1f;
				float highlightWidth = bounds.Width - 2f;
				PdfColor2 highlightColor = new PdfColor2(SystemColors.ActiveCaption);
				sb.Append(highlightColor.FormatAs(CanvasOptions.Rgb, false));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(highlightX.ToString(CultureInfo.InvariantCulture));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(highlightY.ToString(CultureInfo.InvariantCulture));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(highlightWidth.ToString(CultureInfo.InvariantCulture));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(lineHeight.ToString(CultureInfo.InvariantCulture));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}

			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(appearance.Text);
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(transform.ToString());
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			// the visible entries
			for (int i = firstVisibleIndex; i < entries.Length; i++) {
				// Entries are appended from the first visible index through the end of the list,
				// with the selected one flagged for AppendElement.
				AppendElement(sb, appearance.Text, lineOffset, entries[i], i == selectedIndex);
			}

			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			sb.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			// Encoding.ASCII turns any non-ASCII character in the entries or appearance text into
			// '?'.
			byte[] contentBytes = Encoding.ASCII.GetBytes(sb.ToString());

			ContentBase content = new ContentBase(resources, contentBytes);
			content.ᥚ(objectResolver.Context().ᜯ() != 0);
			content.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
			content.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));

			// The dictionary given to the constructor stays empty. The root's resources, wrapped
			// in a new PdfDictionary, or a fresh empty one when they are null, receive the proc
			// set and are attached to the content afterwards.
			resources = documentRoot.Content();
			resources = resources == null ? new PdfDictionary() : new PdfDictionary(resources);

			ElementList procSet = new ElementList();
			procSet.Add(new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
			procSet.Add(new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
			procSet.Add(new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)));
			resources.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), procSet);
			content.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), resources);
			return content;
		}

		#endregion
	}
}
