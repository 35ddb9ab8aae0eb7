/*
 * Reads character-to-glyph mapping subtables and a few fixed-layout records from a font program
 * through a BinaryReader, moving its position with SeekAbsolute, SeekRelative and ReadNamedTable.
 * ParseStructure seeks into a named table and reads the two-byte subtable format. Only for the
 * segment-mapped format does it build a code-keyed Hashtable with ReadOffsetTable and pass it to
 * SetMap. Each map reader creates one SortKey2 per code, setting Rank to the glyph index, Weight
 * to ItemAt of that index and Level to the code key, then registers the entry under the given
 * ReadContext. All reads are sequential, so every skip count must match the byte layout.
 */
using System;
using System.Collections;
using System.IO;

namespace LanriVia
{
    internal sealed partial class FontTableReader
    {
        private void ParseStructure(BinaryReader A_0, int A_1)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            // A non-positive subtable offset is treated as absent, so no map is set.
            if (A_1 <= 0)
                return;
            LayoutSettings2 record = this.FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            // The subtable offset is relative to the start of the table record, so the absolute
            // position is the record offset plus A_1.
            this.SeekAbsolute(A_0, record.Offset + A_1);
            int format = this.ToBigEndianInt32(A_0.ReadBytes(2));
            // A format value that no LoadResult member defines comes back as Unknown, so only
            // SegmentMapping continues; any other format leaves the current map unchanged.
            if (this.FindKindByValue(format) != LoadResult.SegmentMapping)
                return;
            this.SetMap(this.ReadOffsetTable(A_0, (byte[])null, 0, FontTableReader.ReadContext.Primary));
        }

        /// <summary>
        /// Returns A_0 cast to LoadResult only when some defined member has that numeric value, and
        /// otherwise Unknown.
        /// </summary>
        private LoadResult FindKindByValue(int A_0)
        {
            LoadResult result = LoadResult.Unknown;
            Array values = Enum.GetValues(typeof(LoadResult));
            int count = values.Length;
            for (int i = 0; i < count; i++)
            {
                if ((int)values.GetValue(i) == A_0)
                {
                    result = (LoadResult)A_0;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the first and second arguments as a pair: (3, 0) gives WindowsSymbol, (3, 1) gives
        /// WindowsUnicode and (1, 0) gives MacRoman; every other pair gives Unknown.
        /// </summary>
        private RecordKind ResolveMode(int A_0, int A_1)
        {
            RecordKind result = RecordKind.Unknown;
            if (A_0 == 3)
            {
                if (A_1 == 0)
                    result = RecordKind.WindowsSymbol;
                else if (A_1 == 1)
                    result = RecordKind.WindowsUnicode;
            }
            else if (A_0 == 1 && A_1 == 0)
            {
                result = RecordKind.MacRoman;
            }
            return result;
        }

        /// <summary>
        /// Expects the reader just past the format field; the parameters A_1 and A_2 are not read
        /// here.
        /// </summary>
        private Hashtable ReadOffsetTable(BinaryReader A_0, byte[] A_1, int A_2, FontTableReader.ReadContext A_3)
        {
            Hashtable table = new Hashtable();
            int length = this.ToBigEndianInt32(A_0.ReadBytes(2));
            this.SeekRelative(A_0, 2);
            // The stored value is twice the segment count, so it is halved; a negative result
            // clamps to zero.
            int segmentCount = Math.Max(0, this.ToBigEndianInt32(A_0.ReadBytes(2)) / 2);
            // Skips three 16-bit search fields that the walk below does not need.
            this.SeekRelative(A_0, 6);

            int[] endCodes = new int[segmentCount];
            for (int i = 0; i < segmentCount; i++)
                endCodes[i] = this.ToBigEndianInt32(A_0.ReadBytes(2));

            // Skips the two-byte pad between the end code and start code arrays.
            this.SeekRelative(A_0, 2);
            int[] startCodes = new int[segmentCount];
            for (int i = 0; i < segmentCount; i++)
                startCodes[i] = this.ToBigEndianInt32(A_0.ReadBytes(2));

            int[] deltas = new int[segmentCount];
            for (int i = 0; i < segmentCount; i++)
                deltas[i] = this.ToBigEndianInt32(A_0.ReadBytes(2));

            int[] rangeOffsets = new int[segmentCount];
            for (int i = 0; i < segmentCount; i++)
                rangeOffsets[i] = this.ToBigEndianInt32(A_0.ReadBytes(2));

            // Whatever remains after the 16 header and pad bytes (8 words) and the four arrays of
            // segmentCount words is the glyph id array; for example, length 64 with 4 segments
            // gives 32 - 8 - 16 = 8 ids.
            int glyphIdCount = Math.Max(0, length / 2 - 8 - segmentCount * 4);
            int[] glyphIds = new int[glyphIdCount];
            for (int i = 0; i < glyphIdCount; i++)
                glyphIds[i] = this.ToBigEndianInt32(A_0.ReadBytes(2));

            int glyph = 0;
            int glyphIdIndex = 0;
            for (int segment = 0; segment < segmentCount; segment++)
            {
                for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
                {
                    // Code 65535 stops the walk of its segment, so that code is never mapped.
                    if (code == 65535)
                        break;
                    if (rangeOffsets[segment] == 0)
                    {
                        // With no range offset, the glyph is the code plus the delta modulo 65536;
                        // for example, code 65 with delta 65507 gives 65572 & 65535 = 36.
                        glyph = code + deltas[segment] & 65535;
                    }
                    else
                    {
                        // The range offset counts bytes from this segment's own slot in
                        // rangeOffsets, so subtracting the slots left after it gives an index into
                        // glyphIds; with 4 segments, segment 1, offset 8 and code start+2, this is
                        // 1 + 4 - 4 + 2 = 3.
                        glyphIdIndex = segment + rangeOffsets[segment] / 2 - segmentCount + code - startCodes[segment];
                        // An index outside the glyph ids that were read skips the code instead of
                        // throwing.
                        if (glyphIdIndex < 0 || glyphIdIndex >= glyphIds.Length)
                            continue;
                        glyph = glyphIds[glyphIdIndex] + deltas[segment] & 65535;
                    }

                    SortKey2 entry = new SortKey2();
                    entry.Rank(glyph);
                    entry.Weight(this.ItemAt(entry.Rank()));

                    int key;
                    // When GetIsReady() is true, codes 0xF000 to 0xF0FF are keyed by their low
                    // byte, so 0xF041 becomes 0x41.
                    if (this.GetIsReady() && (code & 65280) == 61440)
                        key = code & 255;
                    else
                        key = code;

                    entry.Level(key);
                    // The indexer overwrites, so when two codes fold to the same key, the later
                    // entry wins.
                    table[(object)key] = (object)entry;
                    this.RegisterEntry(A_3, entry);
                }
            }
            return table;
        }

        /// <summary>
        /// Skips two 16-bit fields, then reads 256 one-byte glyph indexes, one for each code from 0
        /// to 255 in order.
        /// </summary>
        private Hashtable ReadSimpleTable(BinaryReader A_0, byte[] A_1, int A_2, FontTableReader.ReadContext A_3)
        {
            Hashtable table = new Hashtable();
            this.SeekRelative(A_0, 4);
            for (int code = 0; code < 256; code++)
            {
                SortKey2 entry = new SortKey2();
                entry.Rank((int)A_0.ReadByte());
                entry.Weight(this.ItemAt(entry.Rank()));
                entry.Level(code);
                table.Add((object)code, (object)entry);
                this.RegisterEntry(A_3, entry);
            }
            return table;
        }

        /// <summary>
        /// After two skipped 16-bit fields, reads a first code and a count, then count 16-bit glyph
        /// indexes for consecutive codes; a first code of 32 with a count of 3 gives codes 32, 33
        /// and 34.
        /// </summary>
        private Hashtable ReadIndexedTable(BinaryReader A_0, byte[] A_1, int A_2, FontTableReader.ReadContext A_3)
        {
            Hashtable table = new Hashtable();
            this.SeekRelative(A_0, 4);
            int firstCode = this.ToBigEndianInt32(A_0.ReadBytes(2));
            int entryCount = this.ToBigEndianInt32(A_0.ReadBytes(2));
            for (int i = 0; i < entryCount; i++)
            {
                SortKey2 entry = new SortKey2();
                entry.Rank(this.ToBigEndianInt32(A_0.ReadBytes(2)));
                entry.Weight(this.ItemAt(entry.Rank()));
                int code = i + firstCode;
                entry.Level(code);
                // Hashtable.Add throws on a duplicate key, but codes here are consecutive, so none
                // repeat.
                table.Add((object)code, (object)entry);
                this.RegisterEntry(A_3, entry);
            }
            return table;
        }

        /// <summary>
        /// Clamps A_0 into the bounds of GetCodes() before indexing: with 300 entries, 500 reads
        /// index 299 and -4 reads index 0. An empty array still throws.
        /// </summary>
        public int ItemAt(int A_0)
        {
            if (A_0 >= this.GetCodes().Length)
                A_0 = this.GetCodes().Length - 1;
            if (A_0 < 0)
                A_0 = 0;
            return this.GetCodes()[A_0];
        }

        /// <summary>
        /// Reads A_1 pairs of 16-bit values from the named table, keeps the first value of each
        /// pair and scales it by 1000 / A_2 with truncating integer division; 1024 with A_2 of 2048
        /// gives 500. An A_2 of zero throws DivideByZeroException.
        /// </summary>
        private int[] ReadScaledArray(BinaryReader A_0, int A_1, int A_2)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            int[] values = new int[A_1];
            this.ReadNamedTable(A_0, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            for (int i = 0; i < A_1; i++)
            {
                int value = this.ToBigEndianInt32(A_0.ReadBytes(2));
                values[i] = value * 1000 / A_2;
                // The second value of each pair is read only to advance past it.
                A_0.ReadBytes(2);
            }
            return values;
        }

        private RenderState ReadEntryHeader(BinaryReader A_0)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.ReadNamedTable(A_0, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            this.SeekRelative(A_0, 4);
            RenderState state = new RenderState();
            int first = this.ToBigEndianInt32(A_0.ReadBytes(2));
            int second = this.ToBigEndianInt32(A_0.ReadBytes(2));
            // The two halves form a 16.16 fixed value, and the short cast makes a first half above
            // 32767 negative: 65526 and 32768 give -10 + 0.5 = -9.5.
            state.LineWidth = (short)first + second / 65536f;
            this.SeekRelative(A_0, 4);
            // Any nonzero four-byte value sets Visible.
            state.Visible = this.ToBigEndianInt32(A_0.ReadBytes(4)) != 0;
            return state;
        }
    }
}
