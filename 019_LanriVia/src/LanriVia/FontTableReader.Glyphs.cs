/*
 * Reads glyph-level data and character mappings. ReadGlyph parses the directory and header tables
 * and fills a GlyphOutline scaled to 1000 units. Along the way, ReadNameTable picks mapping
 * subtables that set GetMap or the symbol table and the GetIsReady flag. LookupDirectoryEntry and
 * LookupFallbackEntry choose between two hashtables by that flag, and BuildCharToCodeMap uses the
 * first to map each byte value. For subsetting, ReadOffsetTable yields each glyph's byte range and
 * ReadTableEntry adds the components of composite glyphs to the lookup.
 */
namespace LanriVia
{
	using System;
	using System.Text;
	
	internal sealed partial class FontTableReader
	{
		private void ReadTableEntry(System.IO.BinaryReader reader, int glyphIndex)
		{
			// Glyph numbers out of range, and glyphs whose start and end offsets are equal (no
			// data), are ignored.
			if (glyphIndex < 0 || glyphIndex + 1 >= this.GetSource().Values().Length)
			{
				return;
			}
			int start = this.GetSource().Values()[glyphIndex];
			if (start == this.GetSource().Values()[glyphIndex + 1])
			{
				return;
			}
			this.ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			// The glyph is read start bytes past where ReadNamedTable leaves the stream; a
			// non-negative first 16-bit value marks a glyph without components.
			this.SeekRelative(reader, start);
			if (this.ReadInt16(reader) >= 0)
			{
				return;
			}
			// A negative value marks a composite glyph; 8 bytes are skipped to reach the first
			// component record.
			this.SeekRelative(reader, 8);
			int skip = 0;
			while (true)
			{
				int flags = this.ReadUInt16(reader);
				int component = this.ReadUInt16(reader);
				if (!this.GetLookup().ContainsKey(component))
				{
					this.GetLookup().Add(component, null);
					this.GetEntries().Add(component);
				}
				// Flag 32 means another component follows; without it, the scan stops after this
				// component.
				if ((flags & 32) == 0)
				{
					return;
				}
				// The bytes skipped after flags and glyph index: arguments take 4 bytes with flag
				// 1 or 2 without it, plus 2 for flag 8, or otherwise 4 for flag 64, plus 8 more
				// for flag 128. For example, flags 41 give 4 + 2 = 6.
				skip = (flags & 1) != 0 ? 4 : 2;
				if ((flags & 8) != 0)
				{
					skip += 2;
				}
				else if ((flags & 64) != 0)
				{
					skip += 4;
				}
				if ((flags & 128) != 0)
				{
					skip += 8;
				}
				this.SeekRelative(reader, skip);
			}
		}
		
		private IntBuffer ReadOffsetTable(System.IO.BinaryReader reader)
		{
			int messageIndex = 10;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
			}
			LayoutSettings2 record = this.ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
			IntBuffer offsets = new IntBuffer();
			// In the short form each 16-bit entry is doubled, so a 10-byte table gives 5 offsets
			// and a stored 16 becomes 32. In the long form End / 4 32-bit offsets are read as
			// stored.
			if (GetIsEmpty())
			{
				int count = record.End / 2;
				offsets.Values(new int[count]);
				for (int i = 0; i < count; i++)
				{
					offsets.Values()[i] = this.ReadUInt16(reader) * 2;
				}
			}
			else
			{
				int count = record.End / 4;
				offsets.Values(new int[count]);
				for (int i = 0; i < count; i++)
				{
					offsets.Values()[i] = this.ReadInt32(reader);
				}
			}
			return offsets;
		}
		
		/// <summary>
		/// Returns the Weight of the entry for each byte value 0 to 255, or 0 when none is found.
		/// In ready mode the byte is looked up directly. Otherwise each byte is decoded with
		/// textEncoding, the char is saved in GetChars for GetGlyphIndex, and a char without an
		/// entry falls back to the entry for 32.
		/// </summary>
		private int[] BuildCharToCodeMap()
		{
			int[] result = new int[256];
			this.SetChars(new char[256]);
			if (this.GetIsReady())
			{
				for (int code = 0; code < 256; code++)
				{
					SortKey2 entry = this.LookupDirectoryEntry(code);
					result[code] = entry == null ? 0 : entry.Weight();
				}
				return result;
			}
			byte[] single = new byte[1];
			for (int code = 0; code < 256; code++)
			{
				single[0] = (byte)code;
				string text = textEncoding.GetString(single);
				// A byte that decodes to no character is treated as '?'.
				char ch = text.Length > 0 ? text[0] : '?';
				this.GetChars()[code] = ch;
				SortKey2 entry = this.LookupDirectoryEntry((int)ch);
				if (entry == null)
				{
					entry = this.LookupDirectoryEntry(32);
					result[code] = entry == null ? 0 : entry.Weight();
				}
				else
				{
					result[code] = entry.Weight();
				}
			}
			return result;
		}
		
		/// <summary>
		/// While GetIsReady is false, the symbol table answers, and because GetSymbolTable creates
		/// it on demand, that branch always returns. Once ready, GetMap is used when set, and null
		/// is returned otherwise.
		/// </summary>
		internal SortKey2 LookupDirectoryEntry(int code)
		{
			SortKey2 result = null;
			if (!this.GetIsReady() && this.GetSymbolTable() != null)
			{
				result = (SortKey2)this.GetSymbolTable()[code];
				return result;
			}
			if (this.GetIsReady() && this.GetMap() != null)
			{
				result = (SortKey2)this.GetMap()[code];
			}
			return result;
		}
		
		/// <summary>
		/// Mirrors LookupDirectoryEntry, using the Secondary table when not ready and the Primary
		/// table when ready.
		/// </summary>
		internal SortKey2 LookupFallbackEntry(int code)
		{
			SortKey2 result = null;
			if (!this.GetIsReady() && this.GetOffsetTable() != null)
			{
				result = (SortKey2)this.GetOffsetTable()[code];
				return result;
			}
			if (this.GetIsReady() && this.GetObjectTable() != null)
			{
				result = (SortKey2)this.GetObjectTable()[code];
			}
			return result;
		}
		
		private GlyphOutline ReadGlyph(System.IO.BinaryReader reader)
		{
			int messageIndex = 0;
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
			}
			// The directory comes first because every later table read locates its table through
			// the records it stores.
			this.ReadTableDirectory(reader);
			GlyphOutline result = new GlyphOutline();
			result.SetFamilyName(this.GetFontName(reader, false));
			result.SetPostScriptName(this.GetFontName(reader, true));
			try
			{
				// A failure while reading the font type leaves it unset instead of aborting the
				// whole read.
				result.SetFontType((int)this.ReadUInt162(reader));
			}
			catch
			{
			}
			ImageHeader head = this.ReadHeadTable(reader);
			Options hhea = this.ReadProfileTable(reader);
			FontTableHeader os2 = this.ReadOs2Table(reader, (int)head.Mode());
			RenderState post = this.ReadEntryHeader(reader);
			if (post == null)
			{
				post = new RenderState();
				// Without the entry header, the angle is derived as -atan2(shift, index) in
				// degrees; shift 1 and index 1 give -45.
				float angle = (float)-Math.Atan2(hhea.shift, hhea.index);
				post.LineWidth = (float)PdfHelper.RadiansToDegrees(angle);
			}
			this.SetCodes(this.ReadScaledArray(reader, hhea.count, (int)head.Mode()));
			// This must precede SetSymbolic and BuildCharToCodeMap, because it sets GetIsReady and
			// the mapping tables they read.
			this.ReadNameTable(reader);
			result.SetFixedPitch(post.Visible);
			result.SetItalicAngle((float)(int)post.LineWidth);
			result.SetSymbolic(this.GetIsReady());
			result.SetMacStyle((int)head.Status());
			result.SetItalic((head.Status() & 2) != 0);
			result.SetBold((head.Status() & 1) != 0);
			// Metrics are scaled to 1000 units: a Mode of 2048 gives 0.48828125, so an ascent of
			// 1854 becomes about 905.3. A Mode of 0 gives an infinite float scale rather than an
			// exception.
			float scale = 1000f / head.Mode();
			result.SetXMaxExtent(os2.XMaxExtent * scale);
			result.SetAscent(hhea.code * scale);
			result.SetGlyphDataFormat(os2.GlyphDataFormat * scale);
			result.SetAscenderHeight(os2.AscenderHeight * scale);
			result.SetDescent(hhea.mark * scale);
			result.SetCaretSlopeRise(os2.CaretSlopeRise * scale);
			result.SetLineGap((int)Math.Ceiling((double)(hhea.step * scale)));
			// Left and right are truncated, bottom is rounded up from descent plus line gap, and
			// top is the truncated ascent.
			int left = (int)(head.Flags() * scale);
			int bottom = (int)Math.Ceiling((double)(result.GetDescent() + result.GetLineGap()));
			int right = (int)(head.Kind() * scale);
			int top = (int)result.GetAscent();
			result.SetBoundingBox(new Geometry(left, bottom, right, top));
			result.SetStemV(80f);
			result.SetGlyphWidths(this.GetCodes());
			result.SetCharWidths(this.BuildCharToCodeMap());
			// Records whether the directory listed one particular table.
			result.SetHasTable(this.GetPending()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex)] != null);
			return result;
		}
		
		/// <summary>
		/// Each 8-byte record holds a platform, an encoding and a 4-byte offset. ResolveMode sorts
		/// each record into a kind, the last record of each kind wins, and a Symbol record also
		/// turns on GetIsReady. A kind without a record keeps offset 0, which the readers below
		/// treat as absent.
		/// </summary>
		private void ReadNameTable(System.IO.BinaryReader reader)
		{
			this.ReadNamedTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			this.SeekRelative(reader, 2);
			int count = this.ToBigEndianInt32(reader.ReadBytes(2));
			this.SetIsReady(false);
			int unicodeOffset = 0;
			int macintoshOffset = 0;
			int symbolOffset = 0;
			for (int i = 0; i < count; i++)
			{
				int platformId = this.ToBigEndianInt32(reader.ReadBytes(2));
				int encodingId = this.ToBigEndianInt32(reader.ReadBytes(2));
				int offset = this.ToBigEndianInt32(reader.ReadBytes(4));
				switch (this.ResolveMode(platformId, encodingId))
				{
				case RecordKind.Symbol:
					this.SetIsReady(true);
					symbolOffset = offset;
					break;
				case RecordKind.Macintosh:
					macintoshOffset = offset;
					break;
				case RecordKind.Unicode:
					unicodeOffset = offset;
					break;
				}
			}
			this.ReadCompoundGlyph(reader, unicodeOffset);
			this.ReadHorizontalMetrics(reader, macintoshOffset);
			this.ParseStructure(reader, symbolOffset);
		}
		
		/// <summary>
		/// Offsets are relative to the table start, and a non-positive offset skips parsing. Three
		/// formats are handled, each replacing GetMap and reading with Primary context; any other
		/// format leaves GetMap as it was.
		/// </summary>
		private void ReadCompoundGlyph(System.IO.BinaryReader reader, int offset)
		{
			LayoutSettings2 record = this.FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			if (offset <= 0)
			{
				return;
			}
			this.SeekAbsolute(reader, record.Offset + offset);
			int format = this.ToBigEndianInt32(reader.ReadBytes(2));
			LoadResult kind = this.FindKindByValue(format);
			if (kind == LoadResult.Simple)
			{
				this.SetMap(this.ReadSimpleTable(reader, null, 0, FontTableReader.ReadContext.Primary));
				return;
			}
			if (kind == LoadResult.Segmented)
			{
				this.SetMap(this.ReadOffsetTable(reader, null, 0, FontTableReader.ReadContext.Primary));
				return;
			}
			if (kind == LoadResult.Trimmed)
			{
				this.SetMap(this.ReadIndexedTable(reader, null, 0, FontTableReader.ReadContext.Primary));
			}
		}
		
		/// <summary>
		/// Only the Segmented format is read, into the symbol table with Secondary context; other
		/// formats and an offset of 0 leave that table unchanged.
		/// </summary>
		private void ReadHorizontalMetrics(System.IO.BinaryReader reader, int offset)
		{
			LayoutSettings2 record = this.FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			if (offset <= 0)
			{
				return;
			}
			this.SeekAbsolute(reader, record.Offset + offset);
			int format = this.ToBigEndianInt32(reader.ReadBytes(2));
			if (this.FindKindByValue(format) == LoadResult.Segmented)
			{
				this.SetSymbolTable(this.ReadOffsetTable(reader, null, 0, FontTableReader.ReadContext.Secondary));
			}
		}
	}
}
