/*
 * Builds font objects for the PDF layer, and every public creator returns its font wrapped in a
 * FontReference. Each creator picks a concrete font class from its source (standard face, system
 * font or handle, name, descriptor or CJK data) and sets the FontDescriptor2 kind that matches
 * that choice before wrapping. ResolveFont works in the other direction: it inspects a parsed
 * element and resolves indirect values through ResolveObject. Only when every check passes does it
 * turn the element's font name into a StandardFont value and build that face through
 * BuildStandardFont.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	// Summary:
	//     Contains functions for creating font objects.
	internal sealed class FontFactory
	{
		// Summary:
		//     Creates a standard font that is not embedded in the PDF document.
		//
		// Parameters:
		//   standardFont:
		//     Standard font name.
		//
		// Returns:
		//     A font object.
		public static IFont CreateStandardResult(StandardFont standardFont)
		{
			// BuildStandardFont returns the face unwrapped and has already set the Standard
			// descriptor kind, so only the wrapper is added here.
			return new FontReference(BuildStandardFont(standardFont));
		}

		/// <summary>
		/// Creates a TrueType font from a system font or from a font handle.
		/// </summary>
		/// <param name="font">System font</param>
		/// <param name="fontHandle">Font handle used when fromHandle is true</param>
		/// <param name="fromHandle">True to create the font from the font handle</param>
		/// <param name="embedded">True to embed the font glyphs in PDF document</param>
		/// <returns>Font object</returns>
		public static IFont CreateFromSystemFont(System.Drawing.Font font, FontHandle fontHandle, bool fromHandle, bool embedded)
		{
			FontBase fd = null;
			// fromHandle takes precedence: when it is true, font and embedded are ignored and the
			// result is always an embedded TrueType font built from the handle.
			if(fromHandle)
			{
				// Each branch checks only the input it uses, so a null font is accepted when
				// fromHandle is true, and a null handle when it is false.
				if(fontHandle == null)
					throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ蘁৙昼╓㔛㠮杴a\u1f6dڧĮ\u0e5c㇙㼎宲\ua241肨Ƚ㞞捧⛁뵓踞ब㫪쫜뉡ꚙ\u07baÁ㐔娃", 18));
				fd = new IPdfFontElement(fontHandle);
				fd.SetFontDescriptor(FontDescriptor2.TrueTypeEmbedded);
			}
			else
			{
				if(font == null)
					throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ蘁৙昼╓㔛㠮杴a\u1f6dڧĮ\u0e5c㇙㼎宲\ua241肨Ƚ㞞捧⛁뵓踞ब㫪쫜뉡ꚙ\u07baÁ㐔娃", 18));
				// Not embedding selects a different class, TrueTypeFont, with the plain TrueType
				// kind; embedding reuses the same class as the handle branch.
				if(embedded)
				{
					fd = new IPdfFontElement(font);
					fd.SetFontDescriptor(FontDescriptor2.TrueTypeEmbedded);
				}
				else
				{
					fd = new TrueTypeFont(font);
					fd.SetFontDescriptor(FontDescriptor2.TrueType);
				}
			}
			return new FontReference(fd);
		}

		/// <summary>
		/// Creates an embedded TrueType font with the specified name, size and style.
		/// </summary>
		/// <param name="name">TrueType font name</param>
		/// <param name="size">Font size</param>
		/// <param name="style">Font style</param>
		/// <returns>Font object</returns>
		public static IFont CreateFromName(string name, float size, System.Drawing.FontStyle style)
		{
			// Null and empty names are rejected separately; a name made only of spaces passes both
			// checks and reaches the constructor.
			if(name == null)
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ蘁ৱ昷╢≗ꅕ㥳棽枯\u0e65ſ哋㷸娳笱c癲子㝷撜㵽ྟ翟ௗꩅꗸ징⼆凫㛴悬䝝錛", 9));
			if(name == string.Empty)
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ蘁ৱ昷╢⌖㥭㗇椃੝傸禺螦춞㵹歐\u053dᶺ齸쳌Ե㮽毄䰅ἄ蓀ぎ蜼ཡྍ꧆匵½䌏䨚Ḷ⢺ࢹෞþ湣⹄籘", 9));
			// There is no embedding choice here: a font created from a name is always marked
			// TrueTypeEmbedded.
			IPdfFontElement trueTypeFont = new IPdfFontElement(name, size, style);
			((FontBase)trueTypeFont).SetFontDescriptor(FontDescriptor2.TrueTypeEmbedded);
			return new FontReference(trueTypeFont);
		}

		/// <summary>
		/// Creates an embedded TrueType font from the specified font descriptor.
		/// </summary>
		/// <param name="descriptor">The font descriptor</param>
		/// <returns>Font object</returns>
		public static IFont CreateEmbedded(FontDescriptor descriptor)
		{
			if(descriptor == null)
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ蘁ৱ昷╢⌖㥭㗇椃੝傸禺螦춞㵹歐\u053dᶺ齸쳌Ե㮽毄䰅ἄ蓀ぎ蜼ཡྍ꧆匵½䌏䨚Ḷ⢺ࢹෞþ湣⹄籘", 15));

			// Only null is rejected; the descriptor is otherwise passed straight to the
			// constructor.
			IPdfFontElement trueTypeFont = new IPdfFontElement(descriptor);
			((FontBase)trueTypeFont).SetFontDescriptor(FontDescriptor2.TrueTypeEmbedded);
			return new FontReference(trueTypeFont);
		}

		/// <summary>
		/// Creates a CJK font.
		/// </summary>
		/// <param name="cjkFont">CJK font</param>
		/// <returns>Font object</returns>
		public static IFont CreateCjk(CjkDescriptor cjkFont)
		{
			// cjkFont is not checked for null here, so handling of null is left to the
			// constructor.
			IPdfGraphicsState pdfType0Font = new IPdfGraphicsState(cjkFont);
			pdfType0Font.SetFontDescriptor(FontDescriptor2.Cjk);
			return new FontReference(pdfType0Font);
		}

		/// <summary>
		/// Tries to recognise an element as one of the standard faces and returns it wrapped, or
		/// null when any check fails. The element must pass two ChildEntry value checks, name a
		/// ChildEntry with a non-null value, and lack all four entries probed below; only then is
		/// the name parsed.
		/// </summary>
		internal static IFont ResolveFont(BaseElement element, InfoRegistry registry)
		{
			IFont font = null;
			ChildEntry entry;
			bool noMetrics;
			ChildEntry baseFont;
			PdfObject obj;
			string fontName;
			int dashIndex;
			StandardFont standardFont;

			// A null element throws, while every failed check further down returns null instead.
			if (element == null)
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));

			// Each looked-up value goes through ResolveObject first, so an indirect reference with
			// no registry becomes null and fails the check.
			obj = ResolveObject(registry, element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9)));
			entry = obj as ChildEntry;
			if (entry == null || entry.ᜄ() != DradaVexPdf.PdfDocumentControl.DecryptString("", 9))
				return null;

			obj = ResolveObject(registry, element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9)));
			entry = obj as ChildEntry;
			if (entry == null || entry.ᜄ() != DradaVexPdf.PdfDocumentControl.DecryptString("", 9))
				return null;

			obj = ResolveObject(registry, element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9)));
			entry = obj as ChildEntry;
			// noMetrics stays true only if all four lookups are absent. These are read directly,
			// not through ResolveObject, so a reference that would resolve to nothing still counts
			// as present.
			noMetrics = true;
			obj = element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			noMetrics &= obj == null;
			obj = element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			noMetrics &= obj == null;
			obj = element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			noMetrics &= obj == null;
			obj = element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			noMetrics &= obj == null;

			// An element that carries any of those four entries is not treated as a standard face.
			if (entry == null || entry.ᜄ() == null || !noMetrics)
				return null;

			// Parse failures, and the exception that BuildStandardFont throws for an undefined
			// value, both land in the catch and become null.
			try
			{
				fontName = entry.ᜄ();
				// Only the first dash is removed: "Helvetica-Bold" becomes "HelveticaBold" and
				// parses, while a name with a second dash keeps that dash, and Enum.Parse rejects
				// it.
				dashIndex = fontName.IndexOf('-');
				if (dashIndex >= 0)
				{
					fontName = fontName.Remove(dashIndex, 1);
				}
				// Enum.Parse is case-sensitive here, so "helvetica" fails. It also accepts numeric
				// text such as "3", which then reaches BuildStandardFont as that number.
				standardFont = (StandardFont)System.Enum.Parse(typeof(StandardFont), fontName);
				font = BuildStandardFont(standardFont);
				// With no registry the registry call is skipped, but the font is still returned.
				if (registry != null)
				{
					registry.ᜁ((PdfObject)element, (PdfObject)(font as FontBase));
				}
			}
			catch(System.Exception)
			{
				font = null;
			}

			if (font == null)
				return null;

			// The base-font entry is looked up only after the font is built; a result that is not
			// a ChildEntry leaves the base font unset.
			baseFont = ResolveObject(registry, element.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", 9))) as ChildEntry;
			if (baseFont != null)
			{
				(font as FontBase).SetBaseFont(baseFont);
			}
			// Wrapping happens last, after the registry call has already received the unwrapped
			// font object.
			font = new FontReference(font);
			return font;
		}

		/// <summary>
		/// Unwraps one level. An EntryWrapper yields its ᜃ() result, and any value that is not an
		/// ObjectEntry, null included, is returned as is. An ObjectEntry is passed to the registry,
		/// or becomes null when there is no registry.
		/// </summary>
		private static PdfObject ResolveObject(InfoRegistry registry, PdfObject obj)
		{
			EntryWrapper wrapper = obj as EntryWrapper;
			ObjectEntry reference = obj as ObjectEntry;

			if (wrapper != null)
				return wrapper.ᜃ();
			if (reference == null)
				return obj;
			if (registry == null)
				return null;
			return registry.ᜂ(obj);
		}

		/// <summary>
		/// Maps each of the fourteen StandardFont values tested below to its font class. Any other
		/// value throws with the value's ToString appended, so an undefined value appends its
		/// number.
		/// </summary>
		internal static IFont BuildStandardFont(StandardFont standardFont)
		{
			FontBase font = null;

			if (standardFont == StandardFont.Helvetica)
			{
				font = new HelveticaFont();
			}
			else if (standardFont == StandardFont.HelveticaBold)
			{
				font = new HelveticaBoldFont();
			}
			else if (standardFont == StandardFont.HelveticaOblique)
			{
				font = new HelveticaObliqueFont();
			}
			else if (standardFont == StandardFont.HelvetivaBoldOblique)
			{
				font = new HelveticaBoldObliqueFont();
			}
			else if (standardFont == StandardFont.Courier)
			{
				font = new CourierFont();
			}
			else if (standardFont == StandardFont.CourierBold)
			{
				font = new CourierBoldFont();
			}
			else if (standardFont == StandardFont.CourierOblique)
			{
				font = new CourierObliqueFont();
			}
			else if (standardFont == StandardFont.CourierBoldOblique)
			{
				font = new CourierBoldObliqueFont();
			}
			else if (standardFont == StandardFont.TimesRoman)
			{
				font = new TimesRomanFont();
			}
			else if (standardFont == StandardFont.TimesBold)
			{
				font = new TimesBoldFont();
			}
			else if (standardFont == StandardFont.TimesBoldItalic)
			{
				font = new TimesBoldItalicFont();
			}
			else if (standardFont == StandardFont.TimesItalic)
			{
				font = new TimesItalicFont();
			}
			else if (standardFont == StandardFont.Symbol)
			{
				font = new SymbolFont();
			}
			else if (standardFont == StandardFont.ZapfDingbats)
			{
				font = new ZapfDingbatsFont();
			}
			else
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("ma!!ꛙ\u1e85Ѫम䱦ꭋ薅৭昩╕≒ꅊ㥜棩⒯ⵎᇆ∕♼⓸⢶ꏕ㬯¯扳坆楷湖ҭट侜濯漍𐍚赡ཇꩋἙ\ue6ffडढ⍤⭾⮡くはぎさけ\ud81cう䖓", 13) + standardFont.ToString());

			// The descriptor is set once after the chain, so every matched branch gets the
			// Standard kind; the throwing branch never reaches it.
			font.SetFontDescriptor(FontDescriptor2.Standard);
			return font;
		}
	}
}
