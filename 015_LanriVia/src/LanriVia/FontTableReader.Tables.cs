/*
 * Reads a font's binary tables through a shared BinaryReader and turns them into glyph offsets,
 * code-to-glyph maps, per-code widths and a filled-in font metrics object. ReadGlyphMetrics drives
 * the order: the table directory and names first, then the head record, because its units-per-em
 * value scales every later metric. ReadSubtables then sets the symbolic flag and the lookup maps
 * that ReadCharMap, FindCachedEntry and FindEntry depend on. ParseTable uses the index table's
 * offsets to walk one glyph's component records, adding each new component to the shared subset
 * dictionary and list.
 */
using System;
using System.IO;

namespace LanriVia
{
    internal sealed partial class FontTableReader
    {
        private void ParseTable(BinaryReader reader, int glyph)
        {
            int[] offsets = this.GetIndexTable().GetOffsets();
            // Entry glyph spans offsets[glyph] to offsets[glyph + 1], so the last valid glyph is
            // Length - 2; out-of-range glyphs are ignored rather than thrown on.
            if (glyph < 0 || glyph >= offsets.Length - 1)
            {
                return;
            }
            int start = offsets[glyph];
            // Equal neighbouring offsets mean the glyph has no data, so there is nothing to read.
            if (start == offsets[glyph + 1])
            {
                return;
            }
            this.ReadTableRecord(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            this.SkipBytes(reader, start);
            // Only a negative leading 16-bit value continues to the component records; zero or
            // positive returns with nothing added.
            if (this.ReadInt16(reader) >= 0)
            {
                return;
            }
            // Skips the remaining 8 header bytes so the reader sits on the first component's flags
            // word.
            this.SkipBytes(reader, 8);
            while (true)
            {
                int flags = this.ReadUInt16(reader);
                int componentGlyph = this.ReadUInt16(reader);
                if (!this.GetSubsetGlyphs().ContainsKey(componentGlyph))
                {
                    this.GetSubsetGlyphs().Add(componentGlyph, null);
                    this.GetSubsetGlyphList().Add(componentGlyph);
                }
                // Flag bit 32 means another component follows; without it this component is the
                // last one.
                if ((flags & 32) == 0)
                {
                    return;
                }
                // Bit 1 selects 4 bytes of arguments instead of 2; bits 8, 64 and 128 add 2, 4 or
                // 8 bytes. For example, flags 1 | 8 skip 4 + 2 = 6 bytes, reaching the next flags
                // word.
                int skip = ((flags & 1) != 0) ? 4 : 2;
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

        private IndexTable ReadIndexTable(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            FontTable table = this.ReadTableRecord(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            IndexTable index = new IndexTable();
            // Short offsets are 16-bit words holding half the byte offset, so the entry count is
            // length / 2; long offsets are 32-bit, giving length / 4.
            if (this.UsesShortOffsets())
            {
                int count = table.GetLength() / 2;
                index.SetOffsets(new int[count]);
                for (int i = 0; i < count; i++)
                {
                    // A stored value of 150 becomes byte offset 300.
                    index.GetOffsets()[i] = this.ReadUInt16(reader) * 2;
                }
            }
            else
            {
                int count = table.GetLength() / 4;
                index.SetOffsets(new int[count]);
                for (int i = 0; i < count; i++)
                {
                    index.GetOffsets()[i] = this.ReadInt32(reader);
                }
            }
            return index;
        }

        /// <summary>
        /// Returns 256 widths indexed by single-byte code and fills the shared char-code array as a
        /// side effect; it relies on the maps and symbolic flag set by ReadSubtables.
        /// </summary>
        private int[] ReadCharMap()
        {
            int[] widths = new int[256];
            this.SetCharCodes(new char[256]);
            // Symbolic fonts look each byte code up directly, with 0 for codes that have no entry.
            if (this.IsSymbolic())
            {
                for (int code = 0; code < 256; code++)
                {
                    TableEntry entry = this.FindCachedEntry(code);
                    widths[code] = (entry == null) ? 0 : entry.GetWidth();
                }
                return widths;
            }
            byte[] buffer = new byte[1];
            for (int code = 0; code < 256; code++)
            {
                buffer[0] = (byte)code;
                string text = DefaultEncoding.GetString(buffer);
                // A byte the encoding cannot map to any character is recorded as '?'.
                char character = (text.Length > 0) ? text[0] : '?';
                this.GetCharCodes()[code] = character;
                TableEntry entry = this.FindCachedEntry(character);
                if (entry != null)
                {
                    widths[code] = entry.GetWidth();
                }
                else
                {
                    // Characters without an entry take the width of code 32, or 0 if that is
                    // missing too.
                    entry = this.FindCachedEntry(32);
                    widths[code] = (entry == null) ? 0 : entry.GetWidth();
                }
            }
            return widths;
        }

        /// <summary>
        /// Picks the map by the symbolic flag; a null map for the active mode yields null instead
        /// of falling back to the other map.
        /// </summary>
        internal TableEntry FindCachedEntry(int code)
        {
            TableEntry entry = null;
            if (!this.IsSymbolic() && this.GetGlyphToCode() != null)
            {
                entry = (TableEntry)this.GetGlyphToCode()[code];
            }
            else if (this.IsSymbolic() && this.GetSymbolMap() != null)
            {
                entry = (TableEntry)this.GetSymbolMap()[code];
            }
            return entry;
        }

        /// <summary>
        /// Same selection rule as FindCachedEntry, but against the reverse map and the used-glyph
        /// map.
        /// </summary>
        internal TableEntry FindEntry(int code)
        {
            TableEntry entry = null;
            if (!this.IsSymbolic() && this.GetReverseMap() != null)
            {
                entry = (TableEntry)this.GetReverseMap()[code];
            }
            else if (this.IsSymbolic() && this.GetUsedGlyphs() != null)
            {
                entry = (TableEntry)this.GetUsedGlyphs()[code];
            }
            return entry;
        }

        private global::FontTable ReadGlyphMetrics(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            // The table directory must be loaded before any named table below can be located.
            this.ReadFontTables(reader);
            global::FontTable font = new global::FontTable();
            font.SetFontName(this.ReadName(reader, false));
            font.SetFamilyName(this.ReadName(reader, true));
            try
            {
                font.SetWeightClass(this.ReadUShort(reader));
            }
            catch
            {
            }
            HeadTable head = this.ReadHeadTable(reader);
            Os2Table metrics = this.ReadOs2Table(reader);
            // The glyph header needs units-per-em, so the head record has to be read first.
            GlyphDataHeader glyphHeader = this.ReadGlyphHeader(reader, (int)head.GetUnitsPerEm());
            FontHeader fontHeader = this.ReadFontHeader(reader);
            if (fontHeader == null)
            {
                fontHeader = new FontHeader();
                // With no font header, the italic angle comes from the caret slope: run 0 and rise
                // 1 give atan2(0, 1) = 0, an upright 0 degrees.
                float angle = (float)(-Math.Atan2(metrics.CaretSlopeRun, metrics.CaretSlopeRise));
                fontHeader.SetItalicAngle((float)EnumHelper.ToDegrees(angle));
            }
            // Widths are scaled by units-per-em and stored before ReadCharMap, which reads them
            // through the cached entries.
            this.SetGlyphWidths(this.ReadScaledWidths(reader, metrics.NumberOfHMetrics, (int)head.GetUnitsPerEm()));
            // Must run before SetSymbolic and ReadCharMap below, because it resets and sets the
            // symbolic flag and builds the lookup maps.
            this.ReadSubtables(reader);
            font.SetItalicAngle(fontHeader.GetItalicAngle());
            font.SetUnderlinePosition((float)(int)fontHeader.GetUnderlinePosition());
            font.SetSymbolic(this.IsSymbolic());
            font.SetMacStyle((int)head.GetMacStyle());
            font.SetItalic((head.GetMacStyle() & 2) != 0);
            font.SetBold((head.GetMacStyle() & 1) != 0);
            // Converts font units to a 1000-unit em: with 2048 units per em, an ascender of 1854
            // becomes about 905.3.
            float scale = 1000f / head.GetUnitsPerEm();
            font.SetCapHeight(glyphHeader.CapHeight * scale);
            font.SetAscent(metrics.Ascender * scale);
            font.SetTypoAscender(glyphHeader.TypoAscender * scale);
            font.SetTypoDescender(glyphHeader.TypoDescender * scale);
            font.SetDescent(metrics.Descender * scale);
            font.SetXHeight(glyphHeader.XHeight * scale);
            font.SetLineGap((int)Math.Ceiling(metrics.LineGap * scale));
            int left = (int)(head.GetXMin() * scale);
            // The top edge is the ascent plus line gap, rounded up, not the head record's vertical
            // maximum.
            int top = (int)Math.Ceiling(font.GetAscent() + font.GetLineGap());
            int right = (int)(head.GetXMax() * scale);
            int bottom = (int)font.GetDescent();
            font.SetBoundingBox(new PointData(left, top, right, bottom));
            font.SetStemV(80f);
            font.SetCharMetrics(this.GetCharMetrics());
            font.SetCharWidths(this.ReadCharMap());
            font.SetHasTable(this.GetTables()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)] != null);
            return font;
        }

        private void ReadSubtables(BinaryReader reader)
        {
            this.ReadTableRecord(reader, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            this.SkipBytes(reader, 2);
            int count = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            // Symbolic is cleared first, so only a symbol-kind record in this font can set it.
            this.SetSymbolic(false);
            int unicodeOffset = 0;
            int fullUnicodeOffset = 0;
            int symbolOffset = 0;
            // Each record is 8 bytes: platform, encoding, then a 4-byte offset. A later record of
            // the same kind overwrites an earlier offset.
            for (int i = 0; i < count; i++)
            {
                int platformId = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                int encodingId = this.BytesToBigEndianInt32(reader.ReadBytes(2));
                int offset = this.BytesToBigEndianInt32(reader.ReadBytes(4));
                switch (this.ResolveEncodingKind(platformId, encodingId))
                {
                case EncodingKind.Symbol:
                    this.SetSymbolic(true);
                    symbolOffset = offset;
                    break;
                case EncodingKind.UnicodeFull:
                    fullUnicodeOffset = offset;
                    break;
                case EncodingKind.UnicodeBmp:
                    unicodeOffset = offset;
                    break;
                }
            }
            // An offset left at 0 means no such record was found; each reader returns early on
            // offsets of 0 or less.
            this.ReadTableRecords(reader, unicodeOffset);
            this.ReadStringRecords(reader, fullUnicodeOffset);
            this.ParseGlyphEntry(reader, symbolOffset);
        }

        private void ReadTableRecords(BinaryReader reader, int offset)
        {
            FontTable table = this.FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            // The table record is looked up before this check, so the lookup happens even when the
            // subtable is absent.
            if (offset <= 0)
            {
                return;
            }
            this.SeekTo(reader, table.GetOffset() + offset);
            int format = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            // A format that matches none of the three kinds leaves the code-to-glyph map as it
            // was.
            FontPlatform kind = this.ToFontEnum(format);
            if (kind == FontPlatform.ByteEncoding)
            {
                this.SetCodeToGlyph(this.ReadByteEncodingTable(reader, null, 0, CacheSlot.Standard));
            }
            else if (kind == FontPlatform.SegmentedCoverage)
            {
                this.SetCodeToGlyph(this.ReadCmapSubtable(reader, null, 0, CacheSlot.Standard));
            }
            else if (kind == FontPlatform.SegmentMapping)
            {
                this.SetCodeToGlyph(this.ReadWordEncodingTable(reader, null, 0, CacheSlot.Standard));
            }
        }

        private void ReadStringRecords(BinaryReader reader, int offset)
        {
            FontTable table = this.FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            if (offset <= 0)
            {
                return;
            }
            this.SeekTo(reader, table.GetOffset() + offset);
            int format = this.BytesToBigEndianInt32(reader.ReadBytes(2));
            // Only the segmented-coverage format is read here; any other format leaves the
            // glyph-to-code map unchanged.
            if (this.ToFontEnum(format) != FontPlatform.SegmentedCoverage)
            {
                return;
            }
            this.SetGlyphToCode(this.ReadCmapSubtable(reader, null, 0, CacheSlot.Alternate));
        }
    }
}
