/*
 * Builds a reduced font file from a source stream in stages that share state on this instance.
 * PopulateLookup collects the requested glyph ids into Entries. BuildHuffmanTable copies those
 * glyphs' data into Trailer and records new per-glyph offsets. WriteHeaderBlock encodes those
 * offsets into Header. WriteCompressedBlock then writes a table directory and the table bodies, so
 * it must run last, after Header, Trailer, Count and Position are set.
 */
using System;
using System.Collections;
using System.IO;

namespace LanriVia
{
    internal sealed partial class CodecState
    {
        private byte[] WriteCompressedBlock(BinaryReader A_0)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            // The count starts at 2 for the two specially named tables, which the first loop skips
            // because their sizes come from Header and Trailer instead.
            int tableCount = 2;
            int totalLength = 0;
            string[] names = Dirty ? AlternateNames : StandardNames;

            foreach (string name in names)
            {
                if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) ||
                    name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
                    continue;

                FontTable table = FindTableEntry(name);
                if (table == null)
                    continue;

                tableCount++;
                totalLength += AlignToFourBytes(table.Length);
            }

            totalLength += Header.Length;
            totalLength += Trailer.Length;
            // The directory is a 12-byte header plus one 16-byte record per table, so table data
            // begins here; with 10 tables that is 172.
            int offset = tableCount * 16 + 12;
            totalLength += offset;

            BufferWriter writer = new BufferWriter(new byte[totalLength]);
            // The fields are version, table count, search range, entry selector and range shift;
            // if ShiftTable gives 3 for 10 tables, search range is 128 and range shift is 32.
            writer.WriteInt32(65536);
            writer.WriteInt16(tableCount);
            int shift = ShiftTable[tableCount];
            writer.WriteInt16((1 << shift) * 16);
            writer.WriteInt16(shift);
            writer.WriteInt16((tableCount - (1 << shift)) * 16);

            foreach (string name in names)
            {
                FontTable table = FindTableEntry(name);
                if (table == null)
                    continue;

                writer.WriteString(name);

                int length;
                if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
                {
                    writer.WriteInt32(ComputeChecksum(Trailer));
                    // The unpadded glyph data size from BuildHuffmanTable, while offset advances
                    // by the padded size so each body starts on a four-byte boundary.
                    length = Count;
                }
                else if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
                {
                    writer.WriteInt32(ComputeChecksum(Header));
                    length = Position;
                }
                else
                {
                    writer.WriteInt32(table.Checksum);
                    length = table.Length;
                }

                writer.WriteInt32(offset);
                writer.WriteInt32(length);
                offset += AlignToFourBytes(length);
            }

            foreach (string name in names)
            {
                FontTable table = FindTableEntry(name);
                if (table == null)
                    continue;

                if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
                {
                    writer.WriteBytes(Trailer);
                    // Header and Trailer are released once copied, so this method cannot be run a
                    // second time without rebuilding them.
                    Trailer = null;
                }
                else if (name == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9))
                {
                    writer.WriteBytes(Header);
                    Header = null;
                }
                else
                {
                    // Other tables are copied unchanged from their place in the source stream.
                    SeekAbsolute(A_0, table.Offset);
                    writer.ReadFrom(A_0, table.Length);
                }
            }

            return writer.GetBuffer();
        }

        private void BuildHuffmanTable(BinaryReader A_0)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            // One slot per source offset entry, including the final end entry, so every glyph id
            // keeps its position in the new offset list.
            Offsets = new int[Reader.GetGlyphOffsets().Length];

            int[] glyphs = new int[Entries.Count];
            for (int i = 0; i < glyphs.Length; i++)
            {
                // Ids beyond the source glyph range fall back to glyph 0.
                if ((int)Entries[i] < Reader.GetGlyphOffsets().Length)
                    glyphs[i] = (int)Entries[i];
                else
                    glyphs[i] = 0;
            }

            // Sorting puts duplicates next to each other and lets the copy loop below walk glyph
            // ids in ascending order.
            Array.Sort<int>(glyphs);

            int dataLength = 0;
            foreach (int glyph in glyphs)
            {
                try
                {
                    // An index past the end of the offset list throws here; that glyph then adds
                    // nothing to the size.
                    dataLength += Reader.GetGlyphOffsets()[glyph + 1] - Reader.GetGlyphOffsets()[glyph];
                }
                catch
                {
                }
            }

            // Count keeps the exact byte count, while Trailer is padded to a multiple of four.
            Count = dataLength;
            dataLength = AlignToFourBytes(dataLength);
            Trailer = new byte[dataLength];

            int position = 0;
            int next = 0;
            FontTable glyphTable = FindTableEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            for (int glyph = 0; glyph < Offsets.Length; glyph++)
            {
                // Every glyph id, kept or not, gets the current write position, so dropped glyphs
                // end up with zero length in the new offsets.
                Offsets[glyph] = position;

                if (next >= glyphs.Length || glyphs[next] != glyph)
                    continue;

                next++;
                // Skips repeats of the same id so its data is copied only once.
                while (next < glyphs.Length && glyphs[next] == glyph)
                    next++;

                int start = Reader.GetGlyphOffsets()[glyph];
                int length = Reader.GetGlyphOffsets()[glyph + 1] - start;
                if (length <= 0)
                    continue;

                SeekAbsolute(A_0, glyphTable.Offset + start);
                ReadFully(A_0, Trailer, position, length);
                position += length;
            }
        }

        private void WriteHeaderBlock(BinaryReader A_0)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            int size;
            // With IsEmpty set, offsets are stored as 16-bit values halved, so each takes 2 bytes;
            // otherwise they are full 32-bit values. For example, 5 offsets in the short form take
            // 10 bytes, padded to 12.
            if (IsEmpty)
                size = Offsets.Length * 2;
            else
                size = Offsets.Length * 4;

            Position = size;
            Header = new byte[AlignToFourBytes(Position)];

            BufferWriter writer = new BufferWriter(Header);
            for (int i = 0; i < Offsets.Length; i++)
            {
                if (IsEmpty)
                    writer.WriteInt16(Offsets[i] / 2);
                else
                    writer.WriteInt32(Offsets[i]);
            }
        }

        public ushort ReadUnsignedShort(BinaryReader A_0)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

            // Returns 0 when the table is absent; otherwise the value is the 16-bit field 4 bytes
            // into the table.
            if (ReadTable(A_0, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) == null)
                return 0;

            SkipBytes(A_0, 4);
            return ReadUShort(A_0);
        }

        private void PopulateLookup(BinaryReader A_0, ArrayList A_1)
        {
            if (A_0 == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            // Glyph 0 is always kept and is added first, so it heads Entries.
            if (!Index.ContainsKey(0))
            {
                Index.Add(0, null);
                Entries.Add(0);
            }

            if (A_1 != null)
            {
                for (int i = 0; i < A_1.Count; i++)
                {
                    try
                    {
                        // Index serves as a set to drop duplicates, and any id that fails to add
                        // is silently ignored.
                        if (!Index.Contains(A_1[i]))
                        {
                            Index.Add(A_1[i], null);
                            Entries.Add(A_1[i]);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // The count is fixed before the loop, so entries appended while it runs are not
            // visited here; a failure on one glyph does not stop the rest.
            int count = Entries.Count;
            for (int i = 0; i < count; i++)
            {
                int glyph = (int)Entries[i];
                try
                {
                    ReadCompositeGlyph(A_0, glyph);
                }
                catch
                {
                }
            }
        }
    }
}
