using System;
using System.IO;
using System.Collections;
using System.Text;

namespace LanriVia {
    /// <summary>
    /// This class contains methods and members related to True Type fonts
    /// </summary>
    internal sealed partial class CodecState {
        // member variables

        /// <summary>
        /// This string represents the name of the font
        /// </summary>
        private String name = String.Empty;
        private bool autoClose = true;

        static CodecState() {
            int key = 7;
            FontDataLock = new object();
            StandardNames = new string[] { "MacRomanEncoding", "WinAnsiEncoding",
                "MacExpertEncoding", "StandardEncoding", "PDFDocEncoding",
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key) };
            AlternateNames = new string[] { "Differences", "CMapName", "FontName",
                "CapHeight", "XHeight", "Ascender", "Descender", "StemV", "ItalicAngle",
                "FontBBox" };
            ShiftTable = new int[] {0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4};
            asciiEncoding = Encoding.GetEncoding(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
        }

        private void SetCachedTable(Hashtable value) {
            if (cachedTable != value) {
              cachedTable = value;
            }
        }

        private Hashtable GetMapping() {
            if (mapping == null) {
              mapping = new Hashtable();
            }
            return mapping;
        }

        private void SetMapping(Hashtable value) {
            if (mapping != value) {
              mapping = value;
            }
        }

        private Hashtable GetLookup() {
            if (glyphTable == null) {
              glyphTable = new Hashtable();
            }
            return glyphTable;
        }

        private Hashtable GetIndex() {
            if (index == null) {
              index = new Hashtable();
            }
            return index;
        }

        // member methods

        /// <summary>
        /// CodecState constructor
        /// </summary>
        /// <param name="encoding">the encoding object used to convert charcters to bytes</param>
        /// <param name="ttfd">the true type font descriptor object</param>
        public CodecState(Encoding encoding, TextFont2 ttfd) {
            if (encoding == null) throw new Exception("The encoding object is null");
            if (ttfd == null) throw new Exception("The TrueTypeFontDescriptor object must not be null");
            textEncoding = encoding;
            output = ttfd;
            Handle = IntPtr.Zero;
            if (ttfd.FamilyName() != null) {
                if (ttfd.FamilyName() != String.Empty) {
                    Name = ttfd.FamilyName();
                }
            }
        }
        /// <summary>
        /// This method reads the font data from a CCF stream, starting at its beginning
        /// </summary>
        /// <param name="ccfreader">the binary reader object with CCF data</param>
        /// <returns>the font data read from the stream</returns>
        public FontMetrics ReadObject(BinaryReader ccfreader) {
            if (ccfreader == null) throw new Exception("The CCF stream is null");
            if (ccfreader.BaseStream.CanSeek) ccfreader.BaseStream.Position = (long)0;
            return ReadGlyphRecord(ccfreader);
        }
        /// <summary>
        /// This method generates a TrueType font subset from a font file
        /// </summary>
        /// <param name="fontFilePath">the font file</param>
        /// <param name="usedcharvals">hashtable with character values as keys</param>
        /// <param name="gidzeroincluded">gid zero character is included in the subset</param>
        /// <param name="addchars">additional characters that must be added to the subset</param>
        /// <param name="wholeFont">true to return the whole font data instead of a subset</param>
        /// <returns></returns>
        public byte[] Serialize(String fontFilePath, Hashtable usedcharvals, bool gidzeroincluded,
                    ArrayList addchars, bool wholeFont)
        {
            if (fontFilePath == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            if (usedcharvals == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            Name = fontFilePath;
            Index = PrepareTable(usedcharvals);
            Dirty = gidzeroincluded;
            Entries = new ArrayList(Index.Keys);
            byte[] fontsubsetdata = null;
            Stream input = OpenFileStream(fontFilePath);
            try {
                BinaryReader binput = new BinaryReader(input, TextEncoding);
                try
                {
                    fontsubsetdata = SerializeStream(binput, usedcharvals, gidzeroincluded, addchars, wholeFont);
                }
                finally
                {
                    if (binput != null)
                        binput.Dispose();
                }
            }
            finally
            {
                if (input != null)
                    ((IDisposable)input).Dispose();
            }
            return fontsubsetdata;
        }
        /// <summary>
        /// This method generates a TrueType font subset
        /// </summary>
        /// <param name="fontreader">the binary reader object with the font data</param>
        /// <param name="usedcharvals">hashtable with character values as keys</param>
        /// <param name="gidzeroincluded">gid zero character is included in the subset</param>
        /// <param name="addchars">additional characters that must be added to the subset</param>
        /// <param name="wholeFont">true to return the whole font data instead of a subset</param>
        /// <returns></returns>
        public byte[] SerializeStream(BinaryReader fontreader, Hashtable usedcharvals, 
                bool gidzeroincluded, ArrayList addchars, bool wholeFont) {
            if (fontreader == null) throw new Exception("The True Type or CCF stream is null");
            if (wholeFont) {
                if (fontreader.BaseStream.CanSeek) fontreader.BaseStream.Position = 0L;
                byte[] fileBytes = new byte[fontreader.BaseStream.Length];
                fontreader.BaseStream.Read(fileBytes, 0, (int)fontreader.BaseStream.Length);
                return fileBytes;
            }
            if (usedcharvals == null) throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            Index = PrepareTable(usedcharvals);
            Dirty = gidzeroincluded;
            Entries = new ArrayList(Index.Keys);
            if (fontreader.BaseStream.CanSeek) fontreader.BaseStream.Position = 0L;
            ReadFontDirectory(fontreader);
            Delimiters = ReadFontHeaderTable(fontreader);
            CharWidths = ReadContours(fontreader);
            PopulateLookup(fontreader, addchars);
            BuildHuffmanTable(fontreader);
            WriteHeaderBlock(fontreader);
            return WriteCompressedBlock(fontreader);
        }
        /// <summary>
        /// This method maps the used characters to their glyphs
        /// </summary>
        /// <param name="usedcharvals">hashtable with character values as keys</param>
        /// <returns></returns>
        public Hashtable PrepareTable(Hashtable usedcharvals) {
            return FlattenTable(usedcharvals, false);
        }
        public Hashtable FlattenTable(Hashtable usedcharvals, bool replaceSpecialChars) {
            if (usedcharvals == null) throw new Exception("The User glyph substitutions hash is null");
            Hashtable hashtable = new Hashtable();
            IDictionaryEnumerator enumerator = usedcharvals.GetEnumerator();
            while (enumerator.MoveNext()) {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                int charCode = (char)entry.Key;
                GlyphEntry glyph = FindPrimaryEntry(charCode);
                if (glyph == null) continue;
                if (replaceSpecialChars && charCode == 0xad) charCode = 0x2d;
                if (replaceSpecialChars && charCode == 0xa0) charCode = 0x20;
                hashtable[glyph.ᜄ()] = charCode;
            }
            return hashtable;
        }

        public int GetGlyphIndex(char c) {
            GlyphEntry glyph;
            if (IsLoaded) {
                if (Delimiters.Length > c)
                    glyph = FindPrimaryEntry((int) Delimiters[(int) c]);
                else
                    glyph = null;
            }
            else {
                glyph = FindPrimaryEntry((int) c);
            }
            if (glyph != null) return glyph.ᜃ();
            return 0;
        }
   }
}
