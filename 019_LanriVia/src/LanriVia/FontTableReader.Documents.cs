/*
 * Builds a reduced copy of a font program and reads its metrics. The constructor stores the
 * encoding and text element and seeds the name. WriteDocument opens the file and hands a
 * BinaryReader to WriteDocumentStream, which either returns every byte of the stream or runs a
 * fixed pipeline: ReadTableDirectory, ReadHeadTable, ReadOffsetTable, CollectSymbols,
 * BuildCodeLengths, WriteBlockHeader and Encode, each step relying on state left by the ones
 * before it. CopyTable turns a character table into a glyph-keyed lookup that decides which glyphs
 * are kept, and ReadDocument rewinds the reader and returns the GlyphOutline built by ReadGlyph.
 * The three lazily created hashtables are filled by RegisterEntry and SetSymbolTable while mapping
 * tables are parsed.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
    internal sealed partial class FontTableReader
    {
        private string nameValue = string.Empty;

        private bool cacheEnabled = true;

        /// <summary>
        /// Both arguments are required, and a null one throws before any state is set. The name is
        /// taken from Text only when Text is non-empty, and WriteDocument later replaces it with
        /// the file name.
        /// </summary>
        public FontTableReader(Encoding fontEncoding, TextElement textElement)
        {
            if (fontEncoding == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            if (textElement == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            this.encoding = fontEncoding;
            this.options = textElement;
            this.Initialize(IntPtr.Zero);
            if (textElement.Text != null && textElement.Text != string.Empty)
            {
                this.SetName(textElement.Text);
            }
        }

        /// <summary>
        /// Created on first use, so callers never get null; LookupDirectoryEntry reads it while
        /// GetIsReady is false.
        /// </summary>
        private Hashtable GetSymbolTable()
        {
            if (this.pageMap == null)
            {
                this.pageMap = new Hashtable();
            }
            return this.pageMap;
        }

        /// <summary>
        /// Replaces the table only when a different instance is passed; passing null makes the next
        /// GetSymbolTable call create an empty one.
        /// </summary>
        private void SetSymbolTable(Hashtable table)
        {
            if (this.pageMap != table)
            {
                this.pageMap = table;
            }
        }

        /// <summary>
        /// Created on first use; RegisterEntry files Primary entries here, and LookupFallbackEntry
        /// reads it while GetIsReady is true.
        /// </summary>
        private Hashtable GetObjectTable()
        {
            if (this.fontMap == null)
            {
                this.fontMap = new Hashtable();
            }
            return this.fontMap;
        }

        /// <summary>
        /// Created on first use; it holds Secondary entries from RegisterEntry and serves
        /// LookupFallbackEntry while GetIsReady is false.
        /// </summary>
        private Hashtable GetOffsetTable()
        {
            if (this.glyphMap == null)
            {
                this.glyphMap = new Hashtable();
            }
            return this.glyphMap;
        }

        public byte[] WriteDocument(string fileName, Hashtable table, bool isDirty, ArrayList entries, bool copyWhole)
        {
            string name = RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            if (fileName == null)
            {
                throw new Exception(name);
            }
            if (table == null)
            {
                throw new Exception(name);
            }
            // The name is set before the file is opened, so the error raised by ReadTableDirectory
            // and the name fallback in GetFontName refer to this file; WriteDocumentStream
            // rebuilds the lookup and entries the same way when copyWhole is false.
            this.SetName(fileName);
            this.SetLookup(this.CopyTable(table));
            this.SetIsDirty(isDirty);
            this.SetEntries(new ArrayList(this.GetLookup().Keys));
            byte[] result = null;
            Stream fileStream = OpenFile(fileName);
            try
            {
                // ReadTableDirectory uses the same GetTextEncoding to turn each four tag bytes
                // into the strings used as table keys.
                BinaryReader fontProgReader = new BinaryReader(fileStream, GetTextEncoding());
                try
                {
                    result = this.WriteDocumentStream(fontProgReader, table, isDirty, entries, copyWhole);
                }
                finally
                {
                    if (fontProgReader != null)
                    {
                        ((IDisposable)fontProgReader).Dispose();
                    }
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    ((IDisposable)fileStream).Dispose();
                }
            }
            return result;
        }

        public byte[] WriteDocumentStream(BinaryReader reader, Hashtable table, bool isDirty, ArrayList entries, bool copyWhole)
        {
            string text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
            if (reader == null)
            {
                throw new Exception(text);
            }
            // With copyWhole the table is not checked at all: the whole stream is returned byte
            // for byte from position 0, and no subsetting state is touched.
            if (copyWhole)
            {
                byte[] result = null;
                if (reader.BaseStream.CanSeek)
                {
                    reader.BaseStream.Position = 0L;
                }
                result = new byte[reader.BaseStream.Length];
                reader.BaseStream.Read(result, 0, (int)reader.BaseStream.Length);
                return result;
            }
            if (table == null)
            {
                throw new Exception(text);
            }
            this.SetLookup(this.CopyTable(table));
            this.SetIsDirty(isDirty);
            // The keys of the copied lookup become the list of glyph numbers to keep;
            // CollectSymbols and ReadTableEntry append to both the lookup and this list as more
            // glyphs are needed.
            this.SetEntries(new ArrayList(this.GetLookup().Keys));
            // The directory is parsed from the start of the stream, so a non-seekable stream must
            // already be at its start.
            if (reader.BaseStream.CanSeek)
            {
                reader.BaseStream.Position = 0L;
            }
            // The order is fixed: the directory records locate every table, the offset array must
            // exist before glyphs are collected and copied, WriteBlockHeader serializes the
            // indices that BuildCodeLengths fills, and Encode consumes both buffers.
            this.ReadTableDirectory(reader);
            this.SetSink(this.ReadHeadTable(reader));
            this.SetSource(this.ReadOffsetTable(reader));
            this.CollectSymbols(reader, entries);
            this.BuildCodeLengths(reader);
            this.WriteBlockHeader(reader);
            return this.Encode(reader);
        }

        public Hashtable CopyTable(Hashtable table)
        {
            return this.CopyTableFiltered(table, false);
        }

        /// <summary>
        /// Only the keys of the source table are used, and each key must be a boxed char or the
        /// unboxing cast throws. Characters with no directory entry are dropped. The result maps
        /// entry.Rank() to the character code, so when two characters share a rank, the one
        /// enumerated last wins.
        /// </summary>
        public Hashtable CopyTableFiltered(Hashtable table, bool replaceSpecialChars)
        {
            if (table == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            Hashtable hashtable = new Hashtable();
            IDictionaryEnumerator enumerator = table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                int num = (int)((char)dictionaryEntry.Key);
                SortKey2 entry = null;
                entry = this.LookupDirectoryEntry(num);
                if (entry != null)
                {
                    // With replaceSpecialChars, the soft hyphen 173 is stored as hyphen 45 and the
                    // no-break space 160 as space 32; the directory lookup above still uses the
                    // original code.
                    if (replaceSpecialChars && num == 173)
                    {
                        num = 45;
                    }
                    else if (replaceSpecialChars && num == 160)
                    {
                        num = 32;
                    }
                    hashtable[entry.Rank()] = num;
                }
            }
            return hashtable;
        }

        /// <summary>
        /// When GetIsReady is true, the character is first translated through the GetChars array
        /// built by BuildCharToCodeMap, and codes at or beyond its length give 0. Otherwise the
        /// character code is looked up directly. A missing entry also yields 0.
        /// </summary>
        public int GetGlyphIndex(char character)
        {
            SortKey2 entry;
            if (this.GetIsReady())
            {
                if (this.GetChars().Length > (int)character)
                {
                    entry = this.LookupDirectoryEntry((int)this.GetChars()[(int)character]);
                }
                else
                {
                    entry = null;
                }
            }
            else
            {
                entry = this.LookupDirectoryEntry((int)character);
            }
            if (entry == null)
            {
                return 0;
            }
            return entry.Weight();
        }

        /// <summary>
        /// The reader is rewound because ReadGlyph starts by parsing the table directory at offset
        /// 0.
        /// </summary>
        public GlyphOutline ReadDocument(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (reader.BaseStream.CanSeek)
            {
                reader.BaseStream.Position = 0L;
            }
            return this.ReadGlyph(reader);
        }

        static FontTableReader()
        {
            SyncRoot = new object();
            // These arrays fix which tables Encode writes and in what order: LengthTokens, with 9
            // names, when the reader is not dirty, and DistanceTokens, with 10, when it is.
            LengthTokens = new string[]
            {
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)
            };
            DistanceTokens = new string[]
            {
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12),
                RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)
            };
            // ExtraBitsTable[n] equals floor(log2 n) for n from 1 to 20, and 0 for n = 0. Encode
            // indexes it with its table count to get the entrySelector, so it covers counts up to
            // 20.
            ExtraBitsTable = new int[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
            // On .NET Core and later, the code-pages provider must be registered before
            // Encoding.GetEncoding can return code-page encodings beyond the few built in, which
            // is why this runs before textEncoding is created.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            textEncoding = Encoding.GetEncoding(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
        }
    }
}
