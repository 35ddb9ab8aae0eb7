using System;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Creates the pdf fonts used in PDF writer
	/// </summary>
	internal sealed class FontFactory
	{
		/// <summary>
		/// Creates a Pdf font base instance from a standard pdf font
		/// </summary>
		/// <param name="standardFont">standard pdf font</param>
		/// <returns>pdf font instance</returns>
		public static FontHandle CreateStandardFont(BuiltInFont standardFont)
		{
			return new CanvasProxy(CreateStandardFontDefinition(standardFont));
		}

		/// <summary>
		/// Creates a Pdf font base instance from a system Font instance
		/// </summary>
		/// <param name="font">System font</param>
		/// <returns>pdf font instance</returns>
		public static FontHandle CreateFromSystemFont(Font font, FontDescriptor descriptor, bool useDescriptor, bool embedFont)
		{
			CanvasElement2 fontElement;

			if (!useDescriptor && font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			if (useDescriptor)
			{
				if (descriptor == null)
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

				fontElement = new TextElement(descriptor);
				fontElement.SetStyle(TextStyle.TrueTypeEmbedded);
			}
			else if (embedFont)
			{
				fontElement = new TextElement(font);
				fontElement.SetStyle(TextStyle.TrueTypeEmbedded);
			}
			else
			{
				fontElement = new SystemFontSource(font);
				fontElement.SetStyle(TextStyle.TrueType);
			}

			return new CanvasProxy(fontElement);
		}

		public static FontHandle CreateFromName(string fontName, float fontSize, FontStyle fontStyle)
		{
			if (fontName == null || fontName == string.Empty)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			TextElement tt = new TextElement(fontName, fontSize, fontStyle);
			tt.SetStyle(TextStyle.TrueTypeEmbedded);

			return new CanvasProxy(tt);
		}

		public static FontHandle CreateFromStream(FontDescriptor2 fontSource)
		{
			if (fontSource == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

			TextElement tt = new TextElement(fontSource);
			tt.SetStyle(TextStyle.TrueTypeEmbedded);

			return new CanvasProxy(tt);
		}

		public static FontHandle CreateCjk(CjkFontName cjkFontName)
		{
			CjkFont cfont = new CjkFont(cjkFontName);
			cfont.SetStyle(TextStyle.Cjk);

			return new CanvasProxy(cfont);
		}

		internal static FontHandle ResolveFontObject(PdfDictionary fontDictionary, PdfWriter writer)
		{
			FontHandle result = null;
			TextValue fontName = null;
			bool isStandardFont = false;
			TextValue encoding = null;

			if (fontDictionary == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			fontName = ResolveIndirect(writer, fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as TextValue;

			if (TextValue.NotSameValue(fontName, null)
				&& fontName.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7))
			{
				fontName = ResolveIndirect(writer, fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as TextValue;

				if (TextValue.NotSameValue(fontName, null) && fontName.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7))
				{
					fontName = ResolveIndirect(writer, fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as TextValue;

					isStandardFont = true;
					isStandardFont &= fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)] == null;
					isStandardFont &= fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)] == null;
					isStandardFont &= fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)] == null;
					isStandardFont &= fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)] == null;

					if (TextValue.NotSameValue(fontName, null) && fontName.Text != null & isStandardFont)
					{
						try
						{
							string fontTypeName = fontName.Text;
							int dashIndex = fontTypeName.IndexOf('-');

							if (dashIndex >= 0)
							{
								fontTypeName = fontTypeName.Remove(dashIndex, 1);
							}

							result = CreateStandardFontDefinition((BuiltInFont)Enum.Parse(typeof(BuiltInFont), fontTypeName));

							if (writer != null)
							{
								writer.MapReference((IPdfElement)fontDictionary, (IPdfElement)(result as CanvasElement2));
							}
						}
						catch (Exception)
						{
							result = null;
						}
					}
				}
			}

			if (result == null)
			{
				return result;
			}

			encoding = ResolveIndirect(writer, fontDictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)]) as TextValue;

			if (TextValue.NotSameValue(encoding, null))
			{
				(result as CanvasElement2).SetText(encoding);
			}

			result = new CanvasProxy(result);

			return result;
		}

		private static IPdfElement ResolveIndirect(PdfWriter writer, IPdfElement element)
		{
			PageWrapper wrapper = element as PageWrapper;
			PdfReference reference = element as PdfReference;

			if (wrapper != null)
			{
				return wrapper.Inner;
			}

			if (reference != null)
			{
				if (writer == null)
				{
					return null;
				}

				return writer.ResolveObject(element);
			}

			return element;
		}

		internal static FontHandle CreateStandardFontDefinition(BuiltInFont standardFont)
		{
			CanvasElement2 result = default(CanvasElement2);

			switch (standardFont)
			{
				case BuiltInFont.Helvetica:
					result = new HelveticaFont();
					break;
				case BuiltInFont.HelveticaBold:
					result = new HelveticaBoldFont();
					break;
				case BuiltInFont.HelveticaOblique:
					result = new HelveticaObliqueFont();
					break;
				case BuiltInFont.HelvetivaBoldOblique:
					result = new HelveticaBoldObliqueFont();
					break;
				case BuiltInFont.Courier:
					result = new CourierFont();
					break;
				case BuiltInFont.CourierBold:
					result = new CourierBoldFont();
					break;
				case BuiltInFont.CourierOblique:
					result = new CourierObliqueFont();
					break;
				case BuiltInFont.CourierBoldOblique:
					result = new CourierBoldObliqueFont();
					break;
				case BuiltInFont.TimesRoman:
					result = new TimesRomanFont();
					break;
				case BuiltInFont.TimesBold:
					result = new TimesBoldFont();
					break;
				case BuiltInFont.TimesBoldItalic:
					result = new TimesBoldItalicFont();
					break;
				case BuiltInFont.Symbol:
					result = new SymbolFont();
					break;
				case BuiltInFont.TimesItalic:
					result = new TimesItalicFont();
					break;
				case BuiltInFont.ZapfDingbats:
					result = new DingbatsFont();
					break;
				default:
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15) + standardFont.ToString());
			}

			result.SetStyle(TextStyle.Standard);

			return result;
		}
	}
}
