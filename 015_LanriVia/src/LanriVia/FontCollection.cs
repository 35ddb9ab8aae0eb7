/*
 * Keeps a PDF context's list of text fonts and lets fonts that match on IsSameFont share one
 * rendered FontBase. The name, byte and handle variants build a font through FontFactory and pass
 * it to AddItem, and Add does so through AddFontInternal. AddItem rejects anything that is not a
 * FontMetrics2. For a font not yet in the list, it reuses a matching FontBase or renders and
 * registers a new one, then appends the font. GetOrCreateItem takes the same path but appends only
 * when no match exists. Lookups and removal go to the base list.
 */
using System;
using System.Collections;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class FontCollection : ElementListBase, IElementList, ICollection, IEnumerable
	{
		public TextFont GetItem(int A_0)
		{
			return (TextFont)this.ᜑ(A_0);
		}

		public TextFont FindItem(FontReference A_0)
		{
			FontMetrics2 font;
			for (int i = 0; i < base.Count; i++)
			{
				font = (this.ᜑ(i) as FontMetrics2);
				// The first entry whose family equals the handle and whose FontBase has style 0 is
				// returned. Entries that are not FontMetrics2 are skipped, and null is returned
				// when nothing matches.
				if (font != null && font.ᜆ().Family() == A_0 && font.ᜇ() != null && font.ᜇ().Style() == 0)
				{
					return font;
				}
			}
			return null;
		}

		public FontCollection(PdfContext A_0) : base(A_0)
		{
		}

		public TextFont AddFontByName(string A_0)
		{
			// The name-only overload uses size 10 and regular style, as AddFontFromBytes does.
			return this.AddFontByNameStyled(A_0, 10f, FontStyle.Regular);
		}

		public TextFont AddFontByNameStyled(string A_0, float A_1, FontStyle A_2)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("Qù×±táñ£ñyÙ×ð§ýõåöñýÞØÖù", 3));
			}
			return this.AddItem(FontFactory.ᜀ(A_0, A_1, A_2));
		}

		public TextFont AddFontFromBytes(byte[] A_0)
		{
			return this.AddFontFromBytesStyled(A_0, 10f, FontStyle.Regular);
		}

		public TextFont AddFontFromBytesStyled(byte[] A_0, float A_1, FontStyle A_2)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãõýÿñÞÚôðíÙÞâØóõÙáôóõÞÎîñÞðõùÿòå0", 10));
			}
			FontBytes fontBytes = new FontBytes(A_0, A_1, A_2);
			return this.AddItem(FontFactory.ᜀ(fontBytes));
		}

		public TextFont Add(Font font)
		{
			return this.AddFontInternal(font, false);
		}

		public TextFont AddFontInternal(Font A_0, bool A_1)
		{
			if (A_0 != null)
			{
				// When the context's mw() is nonzero, the caller's flag is replaced with true, and
				// GetOrCreateItem does the same.
				if (this.ᜑ().mw() != 0)
				{
					A_1 = true;
				}
				return this.AddItem(FontFactory.ᜀ(A_0, (FontSpec)null, false, A_1));
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("Qù×±táñ£ñyÙ×ô¦ùNÄ×åóêùßÙ", 3));
		}

		public TextFont AddFromFontHandle(FontReference A_0)
		{
			return this.AddItem(FontFactory.ᜁ(A_0));
		}

		public TextFont AddFromStream(FontStreamSource A_0)
		{
			return this.AddItem(FontFactory.ᜀ(A_0));
		}

		public TextFont AddItem(TextFont A_0)
		{
			FontMetrics2 font = A_0 as FontMetrics2;
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãõýÿñÞÚôðíÙÞâØóõÙáôóõÞÎîñÞðõùÿòå0", 17));
			}
			PdfContext context = this.ᜑ();
			// A font already in the list skips the sharing search and the append, but it still
			// reaches context.mf and the flag check below.
			if (this.IndexOf(font) == -1)
			{
				FontBase existing = null;
				// The first entry whose FontBase IsSameFont-matches the new one supplies its
				// FontBase to font.ᜃ. The shared data is then rendered and registered only once.
				for (int x = 0; x < base.Count; x++)
				{
					FontMetrics2 item = InnerList[x] as FontMetrics2;
					if (item.ᜇ().IsSameFont(font.ᜇ()))
					{
						existing = item.ᜇ();
						font.ᜃ(existing);
						break;
					}
				}
				if (existing == null)
				{
					FontBase fontBase = font.ᜇ();
					// A FontBase with no match is rendered against the context before bai().baj
					// registers it.
					fontBase.Render(context);
					this.bai().baj(fontBase);
				}
				// The font is appended whether or not it shares a FontBase, so several entries can
				// point at one FontBase.
				InnerList.Add(font);
			}
			context.mf(font);
			if (font.ᜇ() != null)
			{
				TextFont2 textFont = font.ᜇ() as TextFont2;
				// mg(true) is called on the context when the font's metrics report art().
				if (textFont != null && this.ᜑ() != null && textFont.Metrics().art())
				{
					this.ᜑ().mg(true);
				}
			}
			return font;
		}

		public TextFont GetOrCreateItem(Font A_0, FontSpec A_1, bool A_2, bool A_3)
		{
			// With A_2 false a Font is required, and with A_2 true a FontSpec is required.
			if (!A_2 && A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãõýÿñÞÚôðíÙÞâØóõÙáôóõÞÎîñÞðõùÿòå0", 16));
			}
			if (A_2 && A_1 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãõýÿñÞÚôðíÙÞâØóõÙáôóõÞÎîñÞðõùÿòå0", 16));
			}
			if (this.ᜑ().mw() != 0)
			{
				A_3 = true;
			}
			FontMetrics2 font = (FontFactory.ᜀ(A_0, A_1, A_2, A_3) as FontMetrics2);
			if (font == null)
			{
				// A factory result that is not a FontMetrics2 yields null instead of an exception.
				return null;
			}
			PdfContext context = this.ᜑ();
			FontBase existing = null;
			for (int i = 0; i < base.Count; i++)
			{
				FontMetrics2 item = InnerList[i] as FontMetrics2;
				if (item.ᜇ().IsSameFont(font.ᜇ()))
				{
					existing = item.ᜇ();
					break;
				}
			}
			// Unlike AddItem, a matching font is not appended. The returned wrapper shares the
			// existing FontBase, and the list stays unchanged.
			if (existing != null)
			{
				font.ᜃ(existing);
			}
			else
			{
				FontBase fontBase = font.ᜇ();
				fontBase.Render(context);
				this.bai().baj(fontBase);
				InnerList.Add(font);
			}
			context.mf(font);
			if (font.ᜇ() != null)
			{
				TextFont2 textFont = font.ᜇ() as TextFont2;
				if (textFont != null && this.ᜑ() != null && textFont.Metrics().art())
				{
					this.ᜑ().mg(true);
				}
			}
			return font;
		}

		public void AddRange(TextFont[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("Qù×±yÖ¹ùö¯Ö¿úùò÷ÞÃö£õ»öÿñ£áõÝêöùßÝ~", 18));
			}
			// Each element goes through AddItem, so an element that throws leaves the earlier ones
			// already added.
			for (int x = 0; x < A_0.Length; x++)
			{
				this.AddItem(A_0[x]);
			}
		}

		public bool Contains(TextFont A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãýðêÙ×â÷òÙ×âôÕñýñõekß×§ôêåjÙõ×ýîñþÿ¨£", 9));
			}
			return this.IndexOf(A_0) != -1;
		}

		public int IndexOf(TextFont A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãýðêÙ×â÷òÙ×âõæÙþ¥§ôêåjÙõ×ýîñþÿ¨£", 9));
			}
			// The result is -1 when the font is absent, and Contains and AddItem test for that
			// value.
			return this.ᜑ(A_0 as IPdfObject);
		}

		public void Remove(TextFont A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1ÙãýðêÙ×â÷òÙ×â÷òÝÙÞÚó{", 1));
			}
			base.bal(A_0 as IPdfObject);
		}

		public void Insert(int A_0, TextFont A_1)
		{
			FontMetrics2 font = A_1 as FontMetrics2;
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			// The font goes in at the index with no duplicate or sharing check. Its FontBase is
			// registered only when this.ᜐ returns false for it.
			InnerList.Insert(A_0, font);
			if (!this.ᜐ(font.ᜇ()))
			{
				this.bai().baj(font.ᜇ());
			}
		}

		public IElementEnumerator GetEnumerator()
		{
			return new ElementEnumerator2(this);
		}
	}
}
