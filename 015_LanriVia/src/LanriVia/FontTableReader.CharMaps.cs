using System;
using System.Collections;
using System.IO;

namespace LanriVia
{
    // This class implements a reader for true type font files
    internal sealed partial class FontTableReader
    {
        /// <summary>
        /// Reads the character map subtable found at the given offset inside the cmap table
        /// </summary>
        /// <exception cref="Exception">no file reader</exception>
        /// <param name="br">file reader</param>
        /// <param name="offset">the subtable offset relative to the cmap table</param>
        private void ParseGlyphEntry(BinaryReader br, int offset)
        {
            if (br == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4));

            if (offset <= 0)
                return;

            FontTable cmapTable = FindTableRecord(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4));
            SeekTo(br, cmapTable.ᜄ() + offset);
            int format = BytesToBigEndianInt32(br.ReadBytes(2));
            if (ToFontEnum(format) != FontPlatform.ᜂ)
                return;

            SetCodeToGlyph(ReadCmapSubtable(br, null, 0, CacheSlot.Standard));
        }

        /// <summary>
        /// decodes the data type
        /// </summary>
        /// <param name="nType">the type value as int</param>
        /// <returns>the font type</returns>
        private FontPlatform ToFontEnum(int nType)
        {
            FontPlatform type = FontPlatform.ᜀ;

            foreach (FontPlatform val in Enum.GetValues(typeof(FontPlatform)))
            {
                if ((int)val == nType)
                    return (FontPlatform)nType;
            }

            return type;
        }

        /// <summary>
        /// Gets the encoding kind from the platform and the platform specific encoding id
        /// </summary>
        /// <param name="systemID">the platform id, microsoft, apple</param>
        /// <param name="specificID">the microsoft or apple specific id</param>
        /// <returns>the encoding kind</returns>
        private EncodingKind ResolveEncodingKind(int systemID, int specificID)
        {
            if (3 == systemID && 0 == specificID)
                return EncodingKind.ᜁ;
            else if (3 == systemID && 1 == specificID)
                return EncodingKind.ᜂ;
            else if (1 == systemID && 0 == specificID)
                return EncodingKind.ᜃ;
            return EncodingKind.ᜀ;
        }

        /// <summary>
        /// Reads a segment mapping character map subtable
        /// </summary>
        /// <param name="br">the file reader</param>
        /// <param name="data">unused</param>
        /// <param name="offset">unused</param>
        /// <param name="slot">the cache slot that receives the entries</param>
        /// <returns>the entries keyed by character code</returns>
        private Hashtable ReadCmapSubtable(BinaryReader br, byte[] data, int offset, CacheSlot slot)
        {
            Hashtable map = new Hashtable();

            int tableLength = BytesToBigEndianInt32(br.ReadBytes(2));
            SkipBytes(br, 2);
            int segCount = BytesToBigEndianInt32(br.ReadBytes(2)) / 2;
            SkipBytes(br, 6);

            int[] endCodes = new int[segCount];
            for (int i = 0; i < segCount; i++)
                endCodes[i] = BytesToBigEndianInt32(br.ReadBytes(2));

            SkipBytes(br, 2);

            int[] startCodes = new int[segCount];
            for (int i = 0; i < segCount; i++)
                startCodes[i] = BytesToBigEndianInt32(br.ReadBytes(2));

            int[] idDeltas = new int[segCount];
            for (int i = 0; i < segCount; i++)
                idDeltas[i] = BytesToBigEndianInt32(br.ReadBytes(2));

            int[] idRangeOffsets = new int[segCount];
            for (int i = 0; i < segCount; i++)
                idRangeOffsets[i] = BytesToBigEndianInt32(br.ReadBytes(2));

            int glyphIdCount = tableLength / 2 - 8 - segCount * 4;
            if (glyphIdCount < 0)
                glyphIdCount = 0;
            int[] glyphIds = new int[glyphIdCount];
            for (int i = 0; i < glyphIdCount; i++)
                glyphIds[i] = BytesToBigEndianInt32(br.ReadBytes(2));

            for (int k = 0; k < segCount; k++)
            {
                for (int code = startCodes[k]; code <= endCodes[k]; code++)
                {
                    if (code == 65535)
                        break;

                    int glyph;
                    if (idRangeOffsets[k] == 0)
                    {
                        glyph = (code + idDeltas[k]) & 65535;
                    }
                    else
                    {
                        int index = k + idRangeOffsets[k] / 2 - segCount + code - startCodes[k];
                        if (index < 0 || index >= glyphIds.Length)
                            continue;
                        glyph = (glyphIds[index] + idDeltas[k]) & 65535;
                    }

                    TableEntry entry = new TableEntry();
                    entry.ᜄ(glyph);
                    entry.ᜃ(GetTableValue(entry.ᜄ()));

                    int charCode = code;
                    if (ᜇ() && (code & 65280) == 61440)
                        charCode = code & 255;

                    entry.ᜅ(charCode);
                    map[charCode] = entry;
                    StoreEntry(slot, entry);
                }
            }

            return map;
        }

        /// <summary>
        /// Reads a byte encoding character map subtable
        /// </summary>
        /// <param name="br">the file reader</param>
        /// <param name="data">unused</param>
        /// <param name="offset">unused</param>
        /// <param name="slot">the cache slot that receives the entries</param>
        /// <returns>the entries keyed by character code</returns>
        private Hashtable ReadByteEncodingTable(BinaryReader br, byte[] data, int offset, CacheSlot slot)
        {
            Hashtable map = new Hashtable();
            SkipBytes(br, 4);

            for (int code = 0; code < 256; code++)
            {
                TableEntry entry = new TableEntry();
                entry.ᜄ((int)br.ReadByte());
                entry.ᜃ(GetTableValue(entry.ᜄ()));
                entry.ᜅ(code);
                map.Add(code, entry);
                StoreEntry(slot, entry);
            }

            return map;
        }

        /// <summary>
        /// Reads a trimmed table mapping character map subtable
        /// </summary>
        /// <param name="br">the file reader</param>
        /// <param name="data">unused</param>
        /// <param name="offset">unused</param>
        /// <param name="slot">the cache slot that receives the entries</param>
        /// <returns>the entries keyed by character code</returns>
        private Hashtable ReadWordEncodingTable(BinaryReader br, byte[] data, int offset, CacheSlot slot)
        {
            Hashtable map = new Hashtable();
            SkipBytes(br, 4);

            int firstCode = BytesToBigEndianInt32(br.ReadBytes(2));
            int entryCount = BytesToBigEndianInt32(br.ReadBytes(2));

            for (int k = 0; k < entryCount; k++)
            {
                TableEntry entry = new TableEntry();
                entry.ᜄ(BytesToBigEndianInt32(br.ReadBytes(2)));
                entry.ᜃ(GetTableValue(entry.ᜄ()));
                int code = k + firstCode;
                entry.ᜅ(code);
                map.Add(code, entry);
                StoreEntry(slot, entry);
            }

            return map;
        }

        /// <summary>
        /// Gets the width of a glyph, the last width is used for glyphs past the end of the table
        /// </summary>
        /// <param name="glyph">the glyph index</param>
        /// <returns>the glyph width</returns>
        public int GetTableValue(int glyph)
        {
            if (glyph >= ᜆ().Length)
                glyph = ᜆ().Length - 1;

            return ᜆ()[glyph];
        }

        /// <summary>
        /// Reads the glyph advance widths scaled to 1000 units per em
        /// </summary>
        /// <exception cref="Exception">no file reader</exception>
        /// <param name="br">the file reader</param>
        /// <param name="count">the number of metrics to read</param>
        /// <param name="unitsPerEm">the units per em of the font</param>
        /// <returns>the scaled widths</returns>
        private int[] ReadScaledWidths(BinaryReader br, int count, int unitsPerEm)
        {
            if (br == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 7));

            int[] widths = new int[count];
            ReadTableRecord(br, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 7));

            for (int k = 0; k < count; k++)
            {
                int width = BytesToBigEndianInt32(br.ReadBytes(2));
                widths[k] = width * 1000 / unitsPerEm;
                br.ReadBytes(2);
            }

            return widths;
        }

        /// <summary>
        /// Reads the font header table
        /// </summary>
        /// <exception cref="Exception">no file reader</exception>
        /// <param name="br">the file reader</param>
        /// <returns>the font header</returns>
        private FontHeader ReadFontHeader(BinaryReader br)
        {
            if (br == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19));

            ReadTableRecord(br, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19));
            SkipBytes(br, 4);

            FontHeader header = new FontHeader();
            int first = BytesToBigEndianInt32(br.ReadBytes(2));
            int second = BytesToBigEndianInt32(br.ReadBytes(2));
            header.ᜂ((short)first + second / 65536f);

            SkipBytes(br, 4);
            header.ᜂ(BytesToBigEndianInt32(br.ReadBytes(4)) != 0);
            return header;
        }
    }
}
