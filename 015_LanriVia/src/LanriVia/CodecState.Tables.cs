/*
 * Reads glyph locations, composite glyph components and font-wide metrics, and builds the
 * character maps and the 256-entry width table. ReadGlyphRecord sets the order. It reads names,
 * the header, horizontal and bounds data, and sets CharWidths. Then ReadFontHeader parses the
 * encoding records and loads up to three subtables, and only after that is the encoding width
 * table built. IsLoaded, set when a symbol record is seen, decides whether FindPrimaryEntry and
 * FindSecondaryEntry read GlyphCache and GetLookup or GetMapping and GetIndex. ReadCompositeGlyph
 * appends the component glyph indexes it finds to Index and Entries.
 */
using System;
using System.IO;

namespace LanriVia
{
	internal sealed partial class CodecState
	{
		private void ReadCompositeGlyph(BinaryReader reader, int glyphIndex)
		{
			// The next glyph's offset is needed as an end marker. Equal start and end offsets mean
			// the glyph has no data, so there is nothing to read.
			if (glyphIndex < 0 || glyphIndex + 1 >= this.Reader.GetOffsets().Length)
			{
				return;
			}
			int start = this.Reader.GetOffsets()[glyphIndex];
			if (start == this.Reader.GetOffsets()[glyphIndex + 1])
			{
				return;
			}
			this.ReadTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			// start is relative to the table, so skipping start bytes from where ReadTable leaves
			// the reader reaches this glyph.
			this.SkipBytes(reader, start);
			// A non-negative first short ends the read. Only a negative value leads into the
			// component loop, after the next 8 bytes are skipped.
			if (this.ReadShort(reader) >= 0)
			{
				return;
			}
			this.SkipBytes(reader, 8);
			while (true)
			{
				int flags = this.ReadUShort(reader);
				int component = this.ReadUShort(reader);
				// Each component index is recorded once: Index guards against duplicates, and
				// Entries keeps the order in which components were first seen.
				if (!this.Index.ContainsKey(component))
				{
					this.Index.Add(component, null);
					this.Entries.Add(component);
				}
				// The loop goes on only while bit 32 of the flags is set.
				if ((flags & 32) == 0)
				{
					return;
				}
				// Works out the bytes to skip before the next record. It is 4 if bit 1 is set,
				// else 2. Add 2 for bit 8, or 4 for bit 64 when bit 8 is clear, and 8 more for bit
				// 128. For example, flags 1, 8 and 32 together skip 6 bytes.
				int skip = (flags & 1) != 0 ? 4 : 2;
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
				this.SkipBytes(reader, skip);
			}
		}

		private StreamSource ReadContours(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			FontTable table = this.ReadTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			StreamSource locations = new StreamSource();
			// IsEmpty picks 2-byte entries, stored halved and doubled on reading, over 4-byte
			// entries: a 20-byte table gives 10 offsets in the first case and 5 in the second.
			if (this.IsEmpty)
			{
				int count = table.GetLength() / 2;
				locations.SetOffsets(new int[count]);
				for (int i = 0; i < count; i++)
				{
					locations.GetOffsets()[i] = this.ReadUShort(reader) * 2;
				}
			}
			else
			{
				int count = table.GetLength() / 4;
				locations.SetOffsets(new int[count]);
				for (int i = 0; i < count; i++)
				{
					locations.GetOffsets()[i] = this.ReadInt32(reader);
				}
			}
			return locations;
		}

		private int[] BuildEncodingTable()
		{
			int[] widths = new int[256];
			this.Delimiters = new char[256];
			// When IsLoaded is set, widths come straight from cached entries by code, missing
			// codes get 0, and Delimiters is left all '\0'.
			if (this.IsLoaded)
			{
				for (int i = 0; i < 256; i++)
				{
					GlyphEntry entry = this.FindPrimaryEntry(i);
					widths[i] = entry == null ? 0 : entry.GetWidth();
				}
				return widths;
			}
			byte[] buffer = new byte[1];
			for (int code = 0; code < 256; code++)
			{
				buffer[0] = (byte)code;
				string text = asciiEncoding.GetString(buffer);
				// Otherwise each byte value is decoded to a character; an empty decode falls back
				// to '?'. That character is recorded in Delimiters and used as the lookup key.
				char c = text.Length > 0 ? text[0] : '?';
				this.Delimiters[code] = c;
				GlyphEntry entry = this.FindPrimaryEntry((int)c);
				if (entry != null)
				{
					widths[code] = entry.GetWidth();
				}
				else
				{
					// A character with no entry takes the width of code 32's entry, or 0 if that
					// entry is missing too.
					entry = this.FindPrimaryEntry(32);
					widths[code] = entry == null ? 0 : entry.GetWidth();
				}
			}
			return widths;
		}

		internal GlyphEntry FindPrimaryEntry(int code)
		{
			GlyphEntry entry = null;
			// IsLoaded picks which map is read; the result is null when the selected map is absent
			// or lacks the code.
			if (!this.IsLoaded && this.GetMapping() != null)
			{
				entry = (GlyphEntry)this.GetMapping()[code];
			}
			else if (this.IsLoaded && this.GlyphCache != null)
			{
				entry = (GlyphEntry)this.GlyphCache[code];
			}
			return entry;
		}

		internal GlyphEntry FindSecondaryEntry(int code)
		{
			GlyphEntry entry = null;
			if (!this.IsLoaded && this.GetIndex() != null)
			{
				entry = (GlyphEntry)this.GetIndex()[code];
			}
			else if (this.IsLoaded && this.GetLookup() != null)
			{
				entry = (GlyphEntry)this.GetLookup()[code];
			}
			return entry;
		}

		private FontMetrics ReadGlyphRecord(BinaryReader reader)
		{
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			this.ReadFontDirectory(reader);
			FontMetrics metrics = new FontMetrics();
			metrics.SetFamilyName(this.ReadFontName(reader, false));
			metrics.SetFullName(this.ReadFontName(reader, true));
			try
			{
				// A failure while reading the weight is swallowed, and the weight keeps its
				// default.
				metrics.SetWeight((int)this.ReadUnsignedShort(reader));
			}
			catch
			{
			}
			FontEngine header = this.ReadFontHeaderTable(reader);
			GlyphPosition horizontal = this.ReadOffsetTable(reader);
			GlyphBounds bounds = this.ReadGlyphRecord(reader, (int)header.GetUnitsPerEm());
			HeadTable post = this.ReadHeadTable(reader);
			// When no table is returned, the italic angle is derived from the caret slope as
			// -atan2(run, rise) in degrees, so a run of 0 gives 0.
			if (post == null)
			{
				post = new HeadTable();
				float angle = (float)(-Math.Atan2((double)horizontal.CaretSlopeRun, (double)horizontal.CaretSlopeRise));
				post.SetItalicAngle((float)PdfUtilities.ToDegrees(angle));
			}
			// CharWidths must be filled before ReadFontHeader, because the subtable readers call
			// LookupClamped for each entry's width.
			this.CharWidths = this.ReadAdvanceWidths(reader, horizontal.MetricCount, (int)header.GetUnitsPerEm());
			this.ReadFontHeader(reader);
			metrics.SetItalicAngle(post.GetItalicAngle());
			metrics.SetUnderlinePosition((float)(int)post.GetUnderlinePosition());
			metrics.SetSymbolic(this.IsLoaded);
			metrics.SetStyle((int)header.GetMacStyle());
			metrics.SetItalic((header.GetMacStyle() & 2) != 0);
			metrics.SetBold((header.GetMacStyle() & 1) != 0);
			// Scales font units to 1000 per em: 2048 units per em and an ascender of 1854 give
			// 905.27.
			float scale = 1000f / header.GetUnitsPerEm();
			metrics.SetCapHeight(bounds.CapHeight * scale);
			metrics.SetAscent(horizontal.Ascender * scale);
			metrics.SetTypoAscender(bounds.TypoAscender * scale);
			metrics.SetTypoDescender(bounds.TypoDescender * scale);
			metrics.SetDescent(horizontal.Descender * scale);
			metrics.SetTypoLineGap(bounds.TypoLineGap * scale);
			metrics.SetMaxAdvanceWidth((int)Math.Ceiling((double)(horizontal.MaxAdvanceWidth * scale)));
			int left = (int)(header.GetXMin() * scale);
			// Uses the descent just stored, plus leading, rounded up.
			int bottom = (int)Math.Ceiling((double)(metrics.GetDescent() + metrics.GetLeading()));
			int right = (int)(header.GetXMax() * scale);
			int top = (int)metrics.GetAscent();
			metrics.SetBoundingBox(new FontBounds(left, bottom, right, top));
			metrics.SetStemV(80f);
			metrics.SetGlyphWidths(this.CharWidths);
			// Runs after ReadFontHeader, because the table depends on IsLoaded and on the maps
			// filled there.
			metrics.SetWidths(this.BuildEncodingTable());
			metrics.SetHasTable(this.Lookup[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)] != null);
			return metrics;
		}

		private void ReadFontHeader(BinaryReader reader)
		{
			this.ReadTable(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.SkipBytes(reader, 2);
			int count = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			// IsLoaded is reset on each call and is set again only if a symbol record appears.
			this.IsLoaded = false;
			int macintoshOffset = 0;
			int unicodeOffset = 0;
			int symbolOffset = 0;
			for (int i = 0; i < count; i++)
			{
				// Each encoding record is 8 bytes: platform, encoding and a 4-byte offset. When
				// several records share a kind, the last one's offset is kept.
				int platformId = this.ConvertBigEndianBytes(reader.ReadBytes(2));
				int encodingId = this.ConvertBigEndianBytes(reader.ReadBytes(2));
				int offset = this.ConvertBigEndianBytes(reader.ReadBytes(4));
				PlatformKind kind = this.MapPlatform(platformId, encodingId);
				switch (kind)
				{
					case PlatformKind.Symbol:
						this.IsLoaded = true;
						symbolOffset = offset;
						break;
					case PlatformKind.Unicode:
						unicodeOffset = offset;
						break;
					case PlatformKind.Macintosh:
						macintoshOffset = offset;
						break;
				}
			}
			// Readers run in the order Macintosh, Unicode, symbol, and zero offsets are skipped.
			// ParseTable runs last, so its cached table replaces one set by ReadTableEntries.
			this.ReadTableEntries(reader, macintoshOffset);
			this.ReadSubtable(reader, unicodeOffset);
			this.ParseTable(reader, symbolOffset);
		}

		private void ReadTableEntries(BinaryReader reader, int offset)
		{
			FontTable table = this.FindTableEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			if (offset <= 0)
			{
				return;
			}
			this.SeekAbsolute(reader, table.GetOffset() + offset);
			int format = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			FontFormatKind kind = this.FindEnumByValue(format);
			if (kind == FontFormatKind.ByteEncoding)
			{
				this.SetCachedTable(this.ReadByteEncodingMap(reader, (byte[])null, 0, CacheTarget.Primary));
			}
			else if (kind == FontFormatKind.SegmentMapping)
			{
				this.SetCachedTable(this.ReadSegmentMap(reader, (byte[])null, 0, CacheTarget.Primary));
			}
			else if (kind == FontFormatKind.TrimmedTable)
			{
				this.SetCachedTable(this.ReadTrimmedEncodingMap(reader, (byte[])null, 0, CacheTarget.Primary));
			}
		}

		private void ReadSubtable(BinaryReader reader, int offset)
		{
			FontTable table = this.FindTableEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			if (offset <= 0)
			{
				return;
			}
			this.SeekAbsolute(reader, table.GetOffset() + offset);
			int format = this.ConvertBigEndianBytes(reader.ReadBytes(2));
			// Only segment mapping is accepted here, and the result goes to SetMapping with the
			// Secondary cache target rather than to the cached table.
			if (this.FindEnumByValue(format) != FontFormatKind.SegmentMapping)
			{
				return;
			}
			this.SetMapping(this.ReadSegmentMap(reader, (byte[])null, 0, CacheTarget.Secondary));
		}
	}
}
