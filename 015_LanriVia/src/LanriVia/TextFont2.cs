/*
 * Represents a font for PDF output that can come from one of four sources: a family name, a
 * System.Drawing Font, a FontSpec file or raw FontBytes. Setting any source clears the others and
 * reloads through LoadFontData, which reads the font program into a CodecState and derives the
 * FontMetrics and line-height factor. RegisterText and RegisterGlyphs record what is used between
 * load and output. WriteObject first runs PrepareFont, which builds the resource name, descriptor,
 * subset bytes, descendant font dictionary and ToUnicode stream, and then lets the base writer add
 * the entries in AddFontEntries order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace LanriVia
{
	internal class TextFont2 : FontBase
	{
		private FontMetrics metrics;
		/// <summary>
		/// Parser and glyph table created fresh in ReadFontProgram on every load; width and subset
		/// lookups all go through it, so it must be loaded before measuring or writing.
		/// </summary>
		private CodecState fontProgram;
		/// <summary>
		/// Set of used characters: keys are chars and values are always 1, so registering a char
		/// twice leaves one entry. Stays null until the first RegisterText or RegisterGlyphs call,
		/// and GetSubsetBytes treats null as nothing to embed.
		/// </summary>
		private Hashtable usedChars;
		private string resourceName;
		private string familyName;
		private FontStyle style;
		private bool dirtyFlag;
		/// <summary>
		/// Set by ReadFontProgram as (ascent - descent + lineGap) / 1000 and multiplied by the
		/// point size in GetLineHeight.
		/// </summary>
		private float lineHeightFactor;
		private int glyphCount;
		private int byteCount;
		private PageRegion fontDescriptor;
		private PdfFontDict fontDictionary;
		private ContentBase toUnicode;
		/// <summary>
		/// Holds the sorted character codes written by BuildToUnicode, not widths; PrepareFont
		/// turns them into the CID set bitmap and relies on their ascending order.
		/// </summary>
		private int[] glyphWidths;
		private Font sourceFont;
		/// <summary>
		/// True only while a constructor runs, so the setters' calls to LoadFontData return early;
		/// data is then loaded later by Render when metrics are still null.
		/// </summary>
		private bool constructing;
		private static readonly System.Text.Encoding Latin1Encoding;
		private bool usesFontFile;
		private FontSpec fontFile;
		private FontBytes embeddedBytes;
		/// <summary>
		/// Glyph ids registered without a matching character entry; they are added to the subset
		/// and mapped in ToUnicode separately.
		/// </summary>
		private ArrayList usedGlyphs = new ArrayList();

		static TextFont2()
		{
			// Code page 1252 is used both for the BinaryReaders over font data and for the
			// CodecState.
			Latin1Encoding = System.Text.Encoding.GetEncoding(1252);
		}

		public TextFont2()
		{
		}

		public TextFont2(string familyName, float size, FontStyle style)
			: this()
		{
			// Null and empty family names are rejected before any state is touched.
			if (familyName == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			if (familyName == string.Empty)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			// SetFamilyName runs last because it triggers LoadFontData, and ReadFontProgram reads
			// Style2 at that point, so the style must already be set.
			this.SetStyle(style);
			this.SetSize(size);
			this.SetFamilyName(familyName);
		}

		public TextFont2(Font font)
			: this()
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			// The flag defers loading: SetSourceFont would otherwise read the font program
			// straight away, before SetSize runs.
			this.constructing = true;
			this.SetSourceFont(font);
			this.SetSize(font.SizeInPoints);
			this.constructing = false;
		}

		public TextFont2(FontSpec fontFile)
			: this()
		{
			if (fontFile == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 17));
			this.constructing = true;
			this.SetFontFile(fontFile);
			this.SetSize(fontFile.Size());
			this.constructing = false;
		}

		public TextFont2(FontBytes fontBytes)
			: this()
		{
			if (fontBytes == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 19));
			// No constructing guard here, so the font data is read at once from the bytes.
			this.SetEmbeddedBytes(fontBytes);
			this.SetSize(fontBytes.Size());
		}

		public void SetDirtyFlag(bool value)
		{
			this.dirtyFlag = value;
		}

		public string FamilyName()
		{
			return this.familyName;
		}

		public void SetFamilyName(string value)
		{
			// String comparison, so assigning an equal name does not reload; a different name
			// drops the other three sources and reloads from the name.
			if (this.familyName != value)
			{
				this.familyName = value;
				this.sourceFont = null;
				this.fontFile = null;
				this.usesFontFile = false;
				this.embeddedBytes = null;
				this.LoadFontData();
			}
		}

		public FontStyle Style2()
		{
			return this.style;
		}

		public void SetStyle(FontStyle value)
		{
			this.style = value;
		}

		public Font SourceFont()
		{
			return this.sourceFont;
		}

		public void SetSourceFont(Font value)
		{
			// Reference comparison, so passing the same Font object again skips the reload, while
			// an equal but distinct Font reloads.
			if ((object)this.sourceFont != (object)value)
			{
				this.sourceFont = value;
				this.familyName = null;
				this.SetSize(this.sourceFont.SizeInPoints);
				this.fontFile = null;
				this.usesFontFile = false;
				this.embeddedBytes = null;
				this.LoadFontData();
			}
		}

		public FontSpec FontFile()
		{
			return this.fontFile;
		}

		public void SetFontFile(FontSpec value)
		{
			// usesFontFile is set to true only here, and it makes the font-file branch win in
			// LoadFontData, GetFamilyName, ResolvedStyle and CloneCore.
			if ((object)this.fontFile != (object)value)
			{
				this.fontFile = value;
				this.familyName = null;
				this.SetSize(this.fontFile.Size());
				this.sourceFont = null;
				this.usesFontFile = true;
				this.embeddedBytes = null;
				this.LoadFontData();
			}
		}

		public bool UsesFontFileFlag()
		{
			return this.usesFontFile;
		}

		public FontBytes EmbeddedBytes()
		{
			return this.embeddedBytes;
		}

		public void SetEmbeddedBytes(FontBytes value)
		{
			// Unlike the other setters, this one leaves the size as it is; the constructor sets it
			// separately.
			if ((object)this.embeddedBytes != (object)value)
			{
				this.embeddedBytes = value;
				this.familyName = null;
				this.sourceFont = null;
				this.fontFile = null;
				this.usesFontFile = false;
				this.LoadFontData();
			}
		}

		protected internal override float GetAscent()
		{
			// Metrics are in 1/1000 em units, so an ascent of 800 at size 12 gives 800 * 0.001 *
			// 12 = 9.6.
			return this.Metrics().Ascent() * 0.001f * this.Size();
		}

		protected internal override float GetDescent()
		{
			return this.Metrics().Descent() * 0.001f * this.Size();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		internal CodecState FontProgram()
		{
			return this.fontProgram;
		}

		internal void SetFontProgram(CodecState value)
		{
			this.fontProgram = value;
		}

		public FontMetrics Metrics()
		{
			return this.metrics;
		}

		public void SetMetrics(FontMetrics value)
		{
			this.metrics = value;
		}

		private Hashtable UsedChars()
		{
			return this.usedChars;
		}

		private void SetUsedChars(Hashtable value)
		{
			this.usedChars = value;
		}

		private ArrayList UsedGlyphs()
		{
			return this.usedGlyphs;
		}

		protected int GlyphCount()
		{
			return this.glyphCount;
		}

		protected void SetGlyphCount(int value)
		{
			this.glyphCount = value;
		}

		protected int ByteCount()
		{
			return this.byteCount;
		}

		protected void SetByteCount(int value)
		{
			this.byteCount = value;
		}

		protected PageRegion FontDescriptor()
		{
			return this.fontDescriptor;
		}

		protected void SetFontDescriptor(PageRegion value)
		{
			this.fontDescriptor = value;
		}

		internal System.Text.Encoding Encoding3()
		{
			return Latin1Encoding;
		}

		internal ContentBase ToUnicode()
		{
			return this.toUnicode;
		}

		internal void SetToUnicode(ContentBase value)
		{
			this.toUnicode = value;
		}

		internal int[] GlyphWidths()
		{
			return this.glyphWidths;
		}

		internal void SetGlyphWidths(int[] value)
		{
			this.glyphWidths = value;
		}

		internal PdfFontDict FontDictionary()
		{
			return this.fontDictionary;
		}

		internal void SetFontDictionary(PdfFontDict value)
		{
			this.fontDictionary = value;
		}

		private int ComputeFlags()
		{
			// Builds the descriptor Flags value from the PDF bit set: 1 fixed pitch, 4 symbolic or
			// 32 nonsymbolic (exactly one of these two), 64 italic, 262144 force bold. A
			// fixed-pitch, nonsymbolic, bold font gives 1 | 32 | 262144 = 262177.
			int flags = 0;
			if (this.Metrics().IsFixedPitch())
				flags |= 1;
			flags |= this.Metrics().IsSymbolic() ? 4 : 32;
			if ((this.Metrics().StyleFlags() & 2) != 0)
				flags |= 64;
			if ((this.Metrics().StyleFlags() & 1) != 0)
				flags |= 262144;
			return flags;
		}

		public override string GetFamilyName()
		{
			// The font file's name is used when one is present; without any source the parsed
			// metrics supply the name. ResolvedStyle follows the same fallback.
			if (this.usesFontFile)
			{
				if (this.FontFile() == null)
					return this.Metrics().FamilyName();
				return this.FontFile().FontFile().Name();
			}
			if (this.SourceFont() == null)
				return this.Metrics().FamilyName();
			return this.SourceFont().Name;
		}

		internal FontStyle ResolvedStyle()
		{
			if (this.usesFontFile)
			{
				if (this.FontFile() == null)
					return (FontStyle)this.Metrics().StyleFlags();
				return this.FontFile().Style();
			}
			if (this.SourceFont() == null)
				return (FontStyle)this.Metrics().StyleFlags();
			return this.SourceFont().Style;
		}

		public override float GetLineHeight()
		{
			// With ascent 900, descent -200 and line gap 100 the factor is 1.2, so size 10 gives a
			// line height of 12.
			return this.lineHeightFactor * this.Size();
		}

		public override TextFont Clone2(PdfContext context)
		{
			return this.CloneCore();
		}

		public override TextFont CloneCore()
		{
			// Sources are tried in the same priority order as LoadFontData. The size is copied
			// afterwards because the file, Font and bytes constructors take the size from the
			// source.
			TextFont copy = null;
			if (this.usesFontFile)
				copy = new TextFont2(this.FontFile());
			else if (this.SourceFont() != null)
				copy = new TextFont2(this.SourceFont());
			else if (this.FamilyName() != null)
				copy = new TextFont2(this.FamilyName(), this.Size(), this.Style2());
			else if (this.EmbeddedBytes() != null)
				copy = new TextFont2(this.EmbeddedBytes());
			copy.SetSize(this.Size());
			return copy;
		}

		public override float GetCharWidth(char c)
		{
			return this.FontProgram().GetGlyphIndex(c) * 0.001f * this.Size();
		}

		public override float MeasureStringWidth(string text)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 16));
			float width = 0f;
			// Layout is skipped when there is no file or system font, or when the text is plain
			// ASCII; in those cases the base class measures.
			bool hasFontData = this.usesFontFile ? this.FontFile() != null : this.SourceFont() != null;
			if (!hasFontData || !PdfUtilities.HasNonAscii(text))
				return base.MeasureStringWidth(text);
			ushort[] glyphs;
			if (!TextWrapper.TryLayoutText(text, this, false, out glyphs) || glyphs == null)
				return base.MeasureStringWidth(text);
			// Sums the widths of the laid-out glyphs, skipping any without an entry; widths 500
			// and 600 at size 10 give (1100) * 0.001 * 10 = 11.
			for (int i = 0; i < glyphs.Length; i++)
			{
				GlyphEntry entry = this.FontProgram().FindSecondaryEntry(glyphs[i]);
				if (entry != null)
					width += entry.Width();
			}
			width *= 0.001f * this.Size();
			return width;
		}

		public override float MeasureGlyphs(ushort[] glyphs)
		{
			if (glyphs == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 16));
			float width = 0f;
			// Each glyph id's width comes from LookupClamped and is summed in font units before
			// scaling by size / 1000.
			for (int i = 0; i < glyphs.Length; i++)
				width += this.FontProgram().LookupClamped(glyphs[i]);
			width *= 0.001f * this.Size();
			return width;
		}

		public override string GetResourceName()
		{
			return this.resourceName;
		}

		public override bool IsSameFont(FontBase font)
		{
			// Two fonts match only when both are TextFont2 and both do or don't use a font file.
			// Then family name and style are compared, and in the file case the other font's
			// values are read straight from its FontSpec.
			TextFont2 other = (object)font as TextFont2;
			if (other == null)
				return false;
			if (this.UsesFontFileFlag() != other.UsesFontFileFlag())
				return false;
			if (this.UsesFontFileFlag())
				return this.GetFamilyName() == other.FontFile().FontFile().Name() && this.ResolvedStyle() == other.FontFile().Style();
			return this.GetFamilyName() == other.GetFamilyName() && this.ResolvedStyle() == other.ResolvedStyle();
		}

		public override int[] GetWidths()
		{
			return this.Metrics().Widths();
		}

		protected override void AddFontEntries()
		{
			// The helpers run after the base entries, and each one checks for an existing key or a
			// missing prepared value, so nothing is added that is already there or was never
			// built.
			base.AddFontEntries();
			this.AddFontDescriptorEntry();
			this.AddFlagsEntry();
			this.AddAscentEntry();
			this.AddFontFileEntry();
			this.AddStemEntry();
		}

		public override void WriteObject(FilteredStreamWriter writer)
		{
			if (writer == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 3));
			// PrepareFont must run before the base write, because the dictionary entries added
			// during writing depend on the descriptor, font dictionary and ToUnicode stream it
			// builds.
			this.PrepareFont(writer.GetContext());
			base.WriteObject(writer);
		}

		public override Font CreateSystemFont()
		{
			if (this.usesFontFile)
				return null;
			FontStyle fontStyle = (FontStyle)this.Metrics().StyleFlags();
			if (this.IsBold())
				fontStyle |= FontStyle.Underline;
			if (this.IsItalic())
				fontStyle |= FontStyle.Strikeout;
			return new Font(this.Metrics().FamilyName(), this.Size(), fontStyle);
		}

		protected internal override void ApplyContext(PdfContext context)
		{
			// The resource name is only created while Text is null, so repeated preparation keeps
			// the first name given by the context.
			if (TextElement.ValueEquals(this.Text(), (TextElement)null))
			{
				this.resourceName = context.CreateResourceName(this.Metrics().PostScriptName());
				this.resourceName = this.EscapeName(this.resourceName);
				base.SetText(new TextElement(this.resourceName));
			}
		}

		protected internal override void Render(PdfContext context)
		{
			// Fonts built through the Font or FontSpec constructors skip loading while
			// constructing, so this is where their data is first read.
			if (this.metrics == null)
				this.LoadFontData();
			base.Render(context);
		}

		public void LoadFontData()
		{
			// Exactly one branch runs, in priority order: font file, system Font, family name,
			// embedded bytes. With no source at all nothing is loaded.
			if (this.constructing)
				return;
			if (this.usesFontFile)
			{
				if (this.FontFile() == null)
					return;
				// The file stream's buffer is copied into a separate MemoryStream, so parsing
				// cannot move the shared stream; its position is reset to 0 for later readers.
				this.FontFile().FontFile().Stream().Position = 0L;
				byte[] data = new byte[this.FontFile().FontFile().Stream().Length];
				this.FontFile().FontFile().Stream().GetBuffer().CopyTo((Array)data, 0);
				MemoryStream copy = new MemoryStream(data);
				this.FontFile().FontFile().Stream().Position = 0L;
				copy.Position = 0L;
				BinaryReader fileReader = new BinaryReader((Stream)copy, this.Encoding3());
				try
				{
					this.ReadFontProgram(fileReader);
				}
				finally
				{
					if (fileReader != null)
						((IDisposable)fileReader).Dispose();
				}
				return;
			}
			if (this.SourceFont() != null)
			{
				// System fonts are read as a byte copy pulled out of GDI by GetFontData.
				using (Stream stream = this.GetFontData(this.SourceFont()))
				using (BinaryReader reader = new BinaryReader(stream, this.Encoding3()))
				{
					this.ReadFontProgram(reader);
				}
				return;
			}
			// The family name is passed on as a path to open, not looked up among installed fonts.
			if (this.FamilyName() != null && this.FamilyName().Length > 0)
			{
				this.LoadFromFile(this.FamilyName());
				return;
			}
			if (this.EmbeddedBytes() != null)
			{
				using (Stream stream = new MemoryStream(this.EmbeddedBytes().Bytes()))
				using (BinaryReader reader = new BinaryReader(stream, this.Encoding3()))
				{
					this.ReadFontProgram(reader);
				}
			}
		}

		private void ReadFontProgram(BinaryReader reader)
		{
			if (reader == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("᤟ⷱ盒伕ᓗᖙὛ㏝", 11));
			// Kind is set and the dirty flag raised before parsing; the flag is set again below
			// from the parsed metrics.
			this.SetEncodingType();
			this.SetDirtyFlag(true);

			// The requested style comes from whichever source is active, in the same priority
			// order as LoadFontData; it stays null when no source is set.
			FontStyle? requestedStyle = null;
			if (this.usesFontFile)
			{
				if (this.FontFile() != null)
					requestedStyle = this.FontFile().Style();
			}
			else if (this.SourceFont() != null)
				requestedStyle = this.SourceFont().Style;
			else if (this.FamilyName() != null)
				requestedStyle = this.Style2();
			else if (this.EmbeddedBytes() != null)
				requestedStyle = this.EmbeddedBytes().Style();

			if (requestedStyle.HasValue)
			{
				this.SetBold(((int)requestedStyle.Value & 4) > 0);
				this.SetItalic(((int)requestedStyle.Value & 8) > 0);
			}

			// Rewinds the stream, so the parser always starts at the beginning even if the reader
			// was used before.
			if (reader.BaseStream.CanSeek)
				reader.BaseStream.Position = 0L;
			// A new CodecState replaces the old one, which discards any parse state from an
			// earlier source.
			this.SetFontProgram(new CodecState(this.Encoding3(), this));
			this.SetMetrics(this.FontProgram().ReadObject(reader));
			this.lineHeightFactor = (this.Metrics().Ascent() - this.Metrics().Descent() + this.Metrics().LineGap()) * 0.001f;
			// Dirty stays true only for nonsymbolic fonts.
			this.SetDirtyFlag(!this.Metrics().IsSymbolic());

			if (!requestedStyle.HasValue || this.Metrics() == null)
				return;
			if ((requestedStyle.Value & FontStyle.Italic) == FontStyle.Italic && !this.Metrics().IsItalic())
				this.SetUnderline(true);
			if ((requestedStyle.Value & FontStyle.Bold) == FontStyle.Bold && !this.Metrics().IsBold())
				this.SetStrikeout(true);
		}

		private void LoadFromFile(string path)
		{
			if (path == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			if (path.Length == 0)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.SetEncodingType();
			this.SetDirtyFlag(true);
			// CodecState.OpenFileStream opens the path; the stream and reader are disposed once
			// parsing finishes.
			using (Stream stream = CodecState.OpenFileStream(path))
			using (BinaryReader reader = new BinaryReader(stream, this.Encoding3()))
			{
				this.ReadFontProgram(reader);
			}
		}

		private void BuildFontDictionary(PageRegion descriptor)
		{
			bool cffOutlines = this.Metrics().IsCffOutlines();
			// The descendant CID font dictionary is built only for Type0 fonts. CFF outlines
			// select CidFontType0, otherwise CidFontType2, with a default width of 1000.
			if (this.Kind() == FontSubtype.Type0)
			{
				PdfFontDict dictionary = new PdfFontDict();
				dictionary.SetSubtype(cffOutlines ? FontFlags.CidFontType0 : FontFlags.CidFontType2);
				dictionary.SetBaseFont(this.resourceName);
				dictionary.SetFontDescriptor(descriptor);
				dictionary.SetDefaultWidth(1000);
				CidFontInfo systemInfo = new CidFontInfo();
				systemInfo.SetRegistry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				systemInfo.SetOrdering(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
				systemInfo.SetSupplement(0);
				dictionary.SetCidSystemInfo(systemInfo);
				// Without any registered characters the widths array is empty; otherwise
				// CodecState builds it from the used chars and glyphs.
				dictionary.SetWidths(this.UsedChars() == null ? new ElementList() : this.FontProgram().BuildCharMap(this.UsedChars(), this.UsedGlyphs()));
				this.AddCidToGidMap(dictionary, cffOutlines);
				this.SetFontDictionary(dictionary);
			}
			Hashtable unicodeMap = null;
			// An empty or missing character set produces no ToUnicode stream, since BuildToUnicode
			// returns early on a null or empty map.
			if (this.UsedChars() != null && this.UsedChars().Count != 0)
				unicodeMap = this.FontProgram().FlattenTable(this.UsedChars(), true);
			this.BuildToUnicode(unicodeMap);
		}

		private void BuildToUnicode(Hashtable unicodeMap)
		{
			if (unicodeMap == null || unicodeMap.Count == 0)
				return;
			ContentBase stream = new ContentBase();
			stream.SetCompressed(false);
			// Every used glyph that has no Unicode mapping yet is mapped to 32, so each embedded
			// glyph gets an entry in the CMap.
			if (this.UsedGlyphs() != null)
			{
				for (int i = 0; i < this.UsedGlyphs().Count; i++)
				{
					try
					{
						int glyph = (int)this.UsedGlyphs()[i];
						if (!unicodeMap.Contains((object)glyph))
							unicodeMap[(object)glyph] = (object)32;
					}
					catch
					{
					}
				}
			}
			// Codes are sorted so the range header uses the lowest and highest code, and so the
			// stored list is in ascending order for the CID set.
			int[] codes = (int[])new ArrayList(unicodeMap.Keys).ToArray(typeof(int));
			Array.Sort<int>(codes);
			ArrayList keys = new ArrayList(unicodeMap.Keys.Count);
			keys.AddRange(unicodeMap.Keys);
			object[] sortedKeys = keys.ToArray();
			Array.Sort((Array)sortedKeys);
			int firstCode = (int)sortedKeys.GetValue(0);
			int lastCode = (int)sortedKeys.GetValue(keys.Count - 1);
			string range = PdfUtilities.ToPaddedHex(firstCode) + PdfUtilities.ToPaddedHex(lastCode) + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
			System.Text.StringBuilder builder = new System.Text.StringBuilder(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0) + range + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			int remaining = 0;
			// Mappings are written in blocks of at most 100, each starting with its count; 250
			// codes give blocks of 100, 100 and 50.
			for (int i = 0; i < codes.Length; i++)
			{
				if (remaining == 0)
				{
					if (i != 0)
						builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
					remaining = Math.Min(100, codes.Length - i);
					builder.Append(string.Concat((object)remaining, (object)DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
				}
				remaining--;
				int code = codes[i];
				builder.AppendFormat(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (object)code, (object)(int)unicodeMap[(object)code]);
			}
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			stream.SetText(builder.ToString());
			this.SetToUnicode(stream);
			// The sorted codes are stored for PrepareFont to build the CID set bitmap from.
			this.SetGlyphWidths(codes);
		}

		internal void RegisterText(string text)
		{
			// The set is created lazily; each character becomes a key, so duplicates collapse.
			if (this.UsedChars() == null)
				this.SetUsedChars(new Hashtable());
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				this.UsedChars()[(object)c] = (object)1;
			}
		}

		internal void RegisterGlyphs(ushort[] glyphs)
		{
			if (glyphs == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			if (this.UsedChars() == null)
				this.SetUsedChars(new Hashtable());
			for (int i = 0; i < glyphs.Length; i++)
			{
				ushort glyph = glyphs[i];
				// A glyph that resolves to a character is recorded as that char. Otherwise its id
				// goes into the glyph list once, since the Contains check blocks duplicates.
				GlyphEntry entry = this.FontProgram().FindSecondaryEntry((int)glyph);
				if (entry != null)
				{
					char c = (char)entry.CharCode();
					this.UsedChars()[(object)c] = (object)1;
				}
				else if (this.UsedGlyphs() != null && !this.UsedGlyphs().Contains((object)(int)glyph))
				{
					this.UsedGlyphs().Add((object)(int)glyph);
				}
			}
		}

		private MemoryStream GetSubsetBytes(bool cffOutlines)
		{
			byte[] data = null;
			// With nothing registered the embedded data is empty. Otherwise the subset is
			// serialized from the active source, in the same priority order as LoadFontData.
			if (this.UsedChars() == null)
			{
				data = new byte[0];
			}
			else if (this.usesFontFile && this.FontFile() != null)
			{
				// The shared font-file stream is copied and rewound, as in LoadFontData, so
				// subsetting does not disturb its position.
				this.FontFile().FontFile().Stream().Position = 0L;
				byte[] fileData = new byte[this.FontFile().FontFile().Stream().Length];
				this.FontFile().FontFile().Stream().GetBuffer().CopyTo((Array)fileData, 0);
				MemoryStream copy = new MemoryStream(fileData);
				this.FontFile().FontFile().Stream().Position = 0L;
				copy.Position = 0L;
				BinaryReader fileReader = new BinaryReader((Stream)copy, this.Encoding3());
				try
				{
					data = this.FontProgram().SerializeStream(fileReader, this.UsedChars(), false, this.UsedGlyphs(), cffOutlines);
				}
				finally
				{
					if (fileReader != null)
						((IDisposable)fileReader).Dispose();
				}
			}
			else if (this.SourceFont() != null)
			{
				using (Stream stream = this.GetFontData(this.SourceFont()))
				using (BinaryReader reader = new BinaryReader(stream, this.Encoding3()))
				{
					data = this.FontProgram().SerializeStream(reader, this.UsedChars(), false, this.UsedGlyphs(), cffOutlines);
				}
			}
			else if (this.FamilyName() != null)
			{
				data = this.FontProgram().Serialize(this.FamilyName(), this.UsedChars(), false, this.UsedGlyphs(), cffOutlines);
			}
			else if (this.EmbeddedBytes() != null)
			{
				using (Stream stream = new MemoryStream(this.EmbeddedBytes().Bytes()))
				using (BinaryReader reader = new BinaryReader(stream, this.Encoding3()))
				{
					data = this.FontProgram().SerializeStream(reader, this.UsedChars(), false, this.UsedGlyphs(), cffOutlines);
				}
			}
			MemoryStream result = new MemoryStream();
			result.Write(data, 0, data.Length);
			return result;
		}

		private void PrepareFont(PdfContext context)
		{
			// Order matters here: the resource name must exist before the descriptor and base font
			// use it. Byte and glyph counts are reset to 0, so AddFlagsEntry and AddAscentEntry
			// add nothing afterwards.
			this.ApplyContext(context);
			PageRegion descriptor = this.CreateFontDescriptor();
			descriptor.IsEnabled(this.Metrics().IsCffOutlines());
			// Kind is forced to Type0 with Identity-H encoding, so AddFontDescriptorEntry skips
			// the top level and the descriptor is reached only through the descendant dictionary.
			base.SetKind(FontSubtype.Type0);
			this.SetByteCount(0);
			this.SetGlyphCount(0);
			this.SetFontDescriptor(descriptor);
			base.SetEncoding(CMapEncoding.IdentityH);
			MemoryStream fontData = this.GetSubsetBytes(this.Metrics().IsCffOutlines());
			descriptor.Elements(new ContentBase());
			descriptor.Elements().SetData(fontData);
			this.BuildFontDictionary(descriptor);
			if (this.GlyphWidths() == null || this.GlyphWidths().Length == 0)
				return;
			descriptor.Attributes(new ContentBase());
			// One bit per code, most significant bit first, sized from the largest (last) code: a
			// last code of 70 gives 9 bytes, and code 10 sets byte 1 with mask 128 >> 2 = 0x20.
			byte[] cidSet = new byte[this.GlyphWidths()[this.GlyphWidths().Length - 1] / 8 + 1];
			for (int i = 0; i < this.GlyphWidths().Length; i++)
			{
				int cid = this.GlyphWidths()[i];
				cidSet[cid / 8] |= (byte)(128 >> cid % 8);
			}
			descriptor.Attributes().SetData(cidSet);
		}

		private string EscapeName(string name)
		{
			// Null and empty names throw; otherwise a fixed series of replacements is applied in
			// order, and each one sees the output of the one before.
			if (name == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			if (name == string.Empty)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			return name
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19))
				.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
		}

		private PageRegion CreateFontDescriptor()
		{
			PageRegion descriptor = new PageRegion();
			descriptor.Text(this.resourceName);
			descriptor.Index(this.ComputeFlags());
			FontBounds bounds = this.Metrics().Bounds();
			// Width and height are absolute spans: XMin -100 and XMax 1000 give a width of 1100,
			// and the rectangle keeps (XMin, YMin) as its origin.
			int width = Math.Abs(bounds.XMax - bounds.XMin);
			int height = Math.Abs(bounds.YMax - bounds.YMin);
			descriptor.Bounds(new Rectangle(bounds.XMin, bounds.YMin, width, height));
			// Entry 32 of the metrics widths array is used here and again for Top, so that array
			// must have at least 33 entries.
			descriptor.Flags(this.GetWidths()[32]);
			descriptor.Offset((int)this.Metrics().ItalicAngle());
			descriptor.Margin((int)this.Metrics().CapHeight());
			descriptor.Padding((int)this.Metrics().StemV());
			descriptor.Width((int)this.Metrics().AverageWidth());
			descriptor.Bottom((int)this.Metrics().MaxWidth());
			descriptor.Right((int)this.Metrics().XHeight());
			descriptor.Top(this.GetWidths()[32]);
			return descriptor;
		}

		private void AddCidToGidMap(PdfFontDict dictionary, bool cffOutlines)
		{
			if (dictionary == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			TextElement identity = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			// The identity entry is added only for non-CFF outlines, matching the CidFontType2
			// subtype chosen in BuildFontDictionary.
			if (!cffOutlines)
				dictionary.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), (IPdfObject)identity);
		}

		private Stream GetFontData(Font font)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			byte[] data = null;
			// The shared lock serializes GDI font extraction. A memory DC compatible with the
			// screen is created, and the screen DC is released at once because only the memory DC
			// is needed.
			lock (CodecState.FontDataLock)
			{
				IntPtr screenDc = GdiNative.GetDC(IntPtr.Zero);
				IntPtr memoryDc = GdiNative.CreateCompatibleDC(screenDc);
				GdiNative.ReleaseDC(IntPtr.Zero, screenDc);
				// ToHfont creates a new GDI handle, which this method must delete after restoring
				// the DC's previous object.
				IntPtr fontHandle = font.ToHfont();
				IntPtr previousObject = GdiNative.SelectObject(memoryDc, fontHandle);
				// Table 0 with a null buffer asks GDI for the size of the whole font;
				// uint.MaxValue is GDI_ERROR, and on that path the handles are cleaned up before
				// throwing.
				uint size = GdiNative.GetFontData(memoryDc, 0u, 0u, null, 0u);
				if (size == uint.MaxValue)
				{
					KernelNative.GetLastError();
					try
					{
						GdiNative.SelectObject(memoryDc, previousObject);
						GdiNative.DeleteObject(fontHandle);
						GdiNative.DeleteDC(memoryDc);
					}
					catch
					{
					}
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
				}
				data = new byte[(int)size];
				// The second call fills the buffer, and cleanup happens in reverse order of setup:
				// restore the previous object, delete the font, delete the DC.
				GdiNative.GetFontData(memoryDc, 0u, 0u, data, size);
				GdiNative.SelectObject(memoryDc, previousObject);
				GdiNative.DeleteObject(fontHandle);
				GdiNative.DeleteDC(memoryDc);
			}
			// The returned stream is read-only over the copied bytes.
			return new MemoryStream(data, 0, data.Length, false);
		}

		public static MemoryStream ExtractFontFromHandle(IntPtr fontHandle, ref TextBrushInfo outlineMetrics)
		{
			if (fontHandle == IntPtr.Zero)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			byte[] data = null;
			lock (CodecState.FontDataLock)
			{
				IntPtr screenDc = GdiNative.GetDC(IntPtr.Zero);
				IntPtr memoryDc = GdiNative.CreateCompatibleDC(screenDc);
				GdiNative.ReleaseDC(IntPtr.Zero, screenDc);
				// The font handle belongs to the caller, so it is selected and restored but never
				// deleted here.
				IntPtr previousObject = GdiNative.SelectObject(memoryDc, fontHandle);
				uint size = GdiNative.GetFontData(memoryDc, 0u, 0u, null, 0u);
				if (size == uint.MaxValue)
				{
					if (KernelNative.GetLastError() != 0u)
					{
						try
						{
							GdiNative.SelectObject(memoryDc, previousObject);
							GdiNative.DeleteDC(memoryDc);
						}
						catch
						{
						}
					}
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 1));
				}
				data = new byte[(int)size];
				GdiNative.GetFontData(memoryDc, 0u, 0u, data, size);
				// Outline metrics are read into the caller's struct after the font data. On
				// failure the DC is restored and deleted before the exception.
				if (GdiNative.GetOutlineTextMetrics(memoryDc, 212, ref outlineMetrics) == 0)
				{
					KernelNative.GetLastError();
					try
					{
						GdiNative.SelectObject(memoryDc, previousObject);
						GdiNative.DeleteDC(memoryDc);
					}
					catch
					{
					}
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᤏⷑ盓伕ᓗᖙὛ㏝", 1));
				}
				GdiNative.SelectObject(memoryDc, previousObject);
				GdiNative.DeleteDC(memoryDc);
			}
			MemoryStream result = new MemoryStream();
			result.Write(data, 0, data.Length);
			return result;
		}

		protected void AddFontDescriptorEntry()
		{
			if (this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
				return;
			// For Type0 fonts, which PrepareFont always sets, the descriptor reference is not
			// added at the top level.
			if (this.Kind() == FontSubtype.Type0)
				return;
			ContentElement descriptorReference = new ContentElement(this.FontDescriptor());
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), (IPdfObject)descriptorReference);
		}

		protected void AddFlagsEntry()
		{
			if (this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)))
				return;
			// A zero byte count means no entry; PrepareFont always resets it to 0.
			if (this.ByteCount() == 0)
				return;
			IntegerElement value = new IntegerElement((long)this.ByteCount());
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)value);
		}

		protected void AddAscentEntry()
		{
			if (this.ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)))
				return;
			if (this.GlyphCount() == 0)
				return;
			IntegerElement value = new IntegerElement((long)this.GlyphCount());
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), (IPdfObject)value);
		}

		protected void SetEncodingType()
		{
			base.SetKind(FontSubtype.Type0);
		}

		protected void AddStemEntry()
		{
			// Added only when BuildToUnicode produced a stream, that is when at least one
			// character was registered.
			if (this.ToUnicode() == null)
				return;
			ContentElement toUnicodeReference = new ContentElement(this.ToUnicode());
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)toUnicodeReference);
		}

		protected void AddFontFileEntry()
		{
			if (this.FontDictionary() == null)
				return;
			// The descendant font dictionary is wrapped as a reference in a one-element array;
			// nothing is added if BuildFontDictionary did not build a dictionary.
			ElementList descendants = new ElementList();
			ContentElement dictionaryReference = new ContentElement(this.FontDictionary());
			descendants.Add((IPdfObject)dictionaryReference);
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), (IPdfObject)descendants);
		}
	}
}
