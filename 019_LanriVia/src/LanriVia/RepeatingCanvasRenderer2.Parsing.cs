/*
 * Builds the appearance stream for the Overlay state: a column of option strings drawn from the
 * top of the field box, with the selected option highlighted and scrolled into view. The line
 * height comes from the default appearance text. The selected option comes from the raw field
 * value, and the row text is assembled in a StringBuilder. The result is wrapped as ASCII bytes in
 * a ContentBuffer with resources based on the owner's page dictionary. Helper methods tokenize
 * appearance strings with PdfStreamReader to pull out numbers that sit before a marker token.
 */
#pragma warning disable 1591

namespace LanriVia
{
	using global::System;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Text;

	internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, System.IDisposable, IPdfElement, IPageRenderer
	{
		private ContentBuffer CreateOverlayContent()
		{
			int stringKey = 19;
			PdfDictionary resources = new PdfDictionary();
			StringBuilder content = new StringBuilder();
			PdfString defaultAppearance = RenderSettings;
			// The template-resolved text is written back into the PdfString from RenderSettings,
			// so the field's own appearance string changes as a side effect.
			defaultAppearance.SetText(ResolveTemplate(defaultAppearance.GetText()));
			RectangleF bounds = this.GetBounds(dataStore);
			// A zero result means no line height was found. Each row then gets offset 0, and the
			// scroll check below never divides.
			float lineHeight = this.ParseFloatValue(defaultAppearance.GetText());
			float textOffset = 0f - lineHeight;
			string[] options = ReadStringArray();
			// A missing or invalid options list, or an empty one, returns null, which makes
			// CollectBoxes return null so nothing is drawn.
			if (options == null)
			{
				return null;
			}
			if (options.Length == 0)
			{
				return null;
			}
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			TransformMatrix matrix = new TransformMatrix();
			matrix.Translate(0f, bounds.Height);
			int selectedIndex = -1;
			int firstVisible = 0;
			// Uses the raw value, not NormalizeValue, so a list value contributes the text of its
			// first item. Any other type throws.
			object value = this.GetOrCreateValue();
			string selectedValue;
			if (value is string)
			{
				selectedValue = value as string;
			}
			else if (value is ElementList)
			{
				selectedValue = ((value as ElementList).GetItem(0) as PdfString).GetText();
			}
			else if (value is PdfString)
			{
				selectedValue = (value as PdfString).GetText();
			}
			else
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			}
			// The value must be non-empty, because UnwrapToken reads its first character.
			selectedValue = UnwrapToken(selectedValue);
			int optionCount = options.Length;
			// No break, so the last match wins: options [A, B, A] with value A select index 2.
			for (int i = 0; i < optionCount; i++)
			{
				if (options[i] == selectedValue)
				{
					selectedIndex = i;
				}
			}
			if (selectedIndex > -1)
			{
				if (lineHeight * (selectedIndex + 1) > bounds.Height)
				{
					firstVisible = selectedIndex - (int)(bounds.Height / lineHeight - 1f);
				}
				float highlightY = bounds.Height - (selectedIndex - firstVisible + 1) * lineHeight - lineHeight * 0.2f;
				float highlightX = 1f;
				float highlightWidth = bounds.Width - 2f;
				// Highlight and selected-text colors come from the system colors of the running
				// machine, so output can differ between machines.
				PdfColor2 highlightColor = new PdfColor2(SystemColors.ActiveCaption);
				content.Append(highlightColor.FormatAs(ColorSpaceKind.Rgb, false));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(highlightX.ToString(CultureInfo.InvariantCulture));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(highlightY.ToString(CultureInfo.InvariantCulture));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(highlightWidth.ToString(CultureInfo.InvariantCulture));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(lineHeight.ToString(CultureInfo.InvariantCulture));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
				content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			}
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(defaultAppearance.GetText());
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(matrix.ToString());
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			int rowCount = options.Length;
			// Every option from firstVisible to the end is written. Rows beyond the box height are
			// not dropped here.
			for (int row = firstVisible; row < rowCount; row++)
			{
				this.AppendRowText(content, defaultAppearance.GetText(), textOffset, options[row], row == selectedIndex);
			}
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			content.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			// Encoding.ASCII turns each non-ASCII character in option text into '?'.
			byte[] bytes = Encoding.ASCII.GetBytes(content.ToString());
			ContentBuffer buffer = new ContentBuffer(resources, bytes);
			// Zoom is truncated first, so a zoom of 0.5 counts as 0 and disables splitting.
			buffer.SetSplittable((int)resolver.GetCurrentPage().Zoom != 0);
			buffer.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
			buffer.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
			// The resources actually attached are built from the owner's page dictionary, or are
			// empty when there is none. They get a three-name list, replacing the dictionary
			// passed to the ContentBuffer constructor.
			resources = owner.GetPageDictionary();
			PdfDictionary resourcesCopy;
			if (resources == null)
			{
				resourcesCopy = new PdfDictionary();
			}
			else
			{
				resourcesCopy = new PdfDictionary(resources);
			}
			resources = resourcesCopy;
			ElementList procedureSets = new ElementList();
			procedureSets.AddElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
			procedureSets.AddElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
			procedureSets.AddElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)));
			resources.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), procedureSets);
			buffer.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey), resources);
			return buffer;
		}

		/// <summary>
		/// "(Apple)" becomes "Apple" because the first and last characters are dropped without
		/// checking the last. "/Apple" becomes "Apple". Hex-style "&lt;" tokens throw, and an empty
		/// string throws on the index.
		/// </summary>
		private string UnwrapToken(string token)
		{
			int stringKey = 14;
			if (token[0] == '(')
			{
				int innerLength = token.Length - 2;
				char[] innerChars = new char[innerLength];
				token.CopyTo(1, innerChars, 0, innerLength);
				return new string(innerChars);
			}
			if (token[0] == '<')
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			}
			if (token[0] == '/')
			{
				int nameLength = token.Length - 1;
				char[] nameChars = new char[nameLength];
				token.CopyTo(1, nameChars, 0, nameLength);
				return new string(nameChars);
			}
			return token;
		}

		/// <summary>
		/// Only the color depends on selection: black, or the system caption text color. The offset
		/// and the text are appended as given.
		/// </summary>
		private void AppendRowText(StringBuilder builder, string appearance, float offset, string text, bool selected)
		{
			int stringKey = 2;
			PdfColor2 textColor = new PdfColor2((byte)0, (byte)0, (byte)0);
			PdfColor2 selectedTextColor = new PdfColor2(SystemColors.ActiveCaptionText);
			if (selected)
			{
				builder.Append(selectedTextColor.FormatAs(ColorSpaceKind.Rgb, false));
				builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			}
			else
			{
				builder.Append(textColor.FormatAs(ColorSpaceKind.Rgb, false));
				builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			}
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(offset.ToString(CultureInfo.InvariantCulture));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(text);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
		}

		/// <summary>
		/// The first token is skipped. The second is also never compared, because each pass reads
		/// the next token before testing. Any later token equal to one of the three decoded
		/// constants returns false, and empty text returns true.
		/// </summary>
		private bool IsBlankValue(string text)
		{
			int stringKey = 5;
			PdfStreamReader reader = new PdfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text)));
			reader.StreamPosition = 0L;
			reader.ReadToken();
			string token = reader.ReadToken();
			while (token != null && token != string.Empty)
			{
				token = reader.ReadToken();
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey))
				{
					return false;
				}
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey))
				{
					return false;
				}
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each item must be a string or a list whose second element is a string. Any other item
		/// makes the whole result null, not a partial array.
		/// </summary>
		private string[] ReadStringArray()
		{
			int stringKey = 9;
			IPdfElement element = dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey)];
			if (element == null)
			{
				return null;
			}
			ElementList list = resolver.ResolveObject(element) as ElementList;
			if (list == null)
			{
				return null;
			}
			string[] values = new string[list.Count];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				element = resolver.ResolveObject(list.GetItem(i));
				if (element is PdfString)
				{
					values[i] = (element as PdfString).GetText();
				}
				else if (element is ElementList)
				{
					values[i] = (resolver.ResolveObject((element as ElementList).GetItem(1)) as PdfString).GetText();
				}
				else
				{
					return null;
				}
			}
			return values;
		}

		/// <summary>
		/// Returns the number just before the last marker token, or 0 if there is none. Tokens [p,
		/// 12, marker] give 12. A marker right after the first token is never matched, and
		/// non-numeric text before a marker throws FormatException.
		/// </summary>
		private float ParseFloatValue(string text)
		{
			int stringKey = 2;
			PdfStreamReader reader = new PdfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text)));
			reader.StreamPosition = 0L;
			float value = 0f;
			string previous = reader.ReadToken();
			string token = reader.ReadToken();
			while (token != null && token != string.Empty)
			{
				previous = token;
				token = reader.ReadToken();
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey))
				{
					value = (float)double.Parse(previous, NumberStyles.Float, CultureInfo.InvariantCulture);
				}
			}
			return value;
		}

		/// <summary>
		/// Same scan as ParseFloatValue, also keeping the token two places before the marker.
		/// Tokens [x, L, 9, marker] give Label L and Size 9. With no marker the result is default:
		/// a null label and size 0.
		/// </summary>
		private RepeatingCanvasRenderer2.LabelSize ParseLineDefinition(string text)
		{
			int stringKey = 15;
			PdfStreamReader reader = new PdfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text)));
			reader.StreamPosition = 0L;
			float size = 0f;
			string previous = reader.ReadToken();
			string token = reader.ReadToken();
			string label = null;
			RepeatingCanvasRenderer2.LabelSize result = default(RepeatingCanvasRenderer2.LabelSize);
			while (token != null && token != string.Empty)
			{
				label = previous;
				previous = token;
				token = reader.ReadToken();
				if (token == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey))
				{
					size = (float)double.Parse(previous, NumberStyles.Float, CultureInfo.InvariantCulture);
					result.Label = label;
					result.Size = size;
				}
			}
			return result;
		}
	}
}
