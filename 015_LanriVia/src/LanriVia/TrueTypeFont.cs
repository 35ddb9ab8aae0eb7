using System;
using System.Collections;
using System.Drawing;
using System.Text;
using static DradaVexPdf.RepeatingCanvasInPdfPageEventParams;

namespace LanriVia
{
    //////////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Represents a TrueType pdf font
    /// </summary>
    /// <remarks>
    /// </remarks>
    //////////////////////////////////////////////////////////////////////////////////////////////////////
    internal class TrueTypeFont : FontBase
    {
        //
        // Private variables
        //
        Font fFont = null;
        string fPostScriptName = null;

        int[] fGlyphWidths;

        TextBrushInfo otm;
        int fLastChar;
        int fFirstChar;
        PageRegion fFontDictionary;
        float fLineHeight;

        float maxABCAcoord;

        static readonly Encoding standardEncoding = Encoding.GetEncoding(1252); // Windows-1252 -- Western European (Windows)

        Graphics fGraphics;

        static string[] subsetPrefixes = { "AAAAAA+", "BAAAAA+", "CAAAAA+", "DAAAAA+", "EAAAAA+" };
        static int[] subsetPrefixNumbers = { 231, 389, 500, 631, 631, 500 };

        /// <summary>
        /// Constructor
        /// </summary>
        public TrueTypeFont() : base()
        {
            Bitmap bmap = new Bitmap(1, 1);
            fGraphics = Graphics.FromImage(bmap);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public TrueTypeFont(Font font)
            : this()
        {
            if (font == null)
                throw new Exception(DecodeString("", 10));

            fFont = font;
            fPostScriptName = GetPostScriptName(fFont);

            SetSize(fFont.SizeInPoints);
        }


        /// <summary>
        /// Gets the Font
        /// </summary>
        public Font Font()
        {
            return fFont;
        }


        /// <summary>
        /// Gets whether the font is striken out
        /// </summary>
        public override bool IsItalic()
        {
            return fFont.Strikeout;
        }


        /// <summary>
        /// Gets whether the font isunderlined
        /// </summary>
        public override bool IsBold()
        {
            return fFont.Underline;
        }


        /// <summary>
        /// Always false for this font
        /// </summary>
        public override bool IsUnderline()
        {
            return false;
        }


        /// <summary>
        /// Always false for this font
        /// </summary>
        public override bool IsStrikeout()
        {
            return false;
        }


        /// <summary>
        /// Gets the text metrics of the font
        /// </summary>
        FontMetrics TextMetrics
        {
            get { return otm.otmTextMetrics; }
        }


        /// <summary>
        /// Gets whether the font uses the symbol character set
        /// </summary>
        bool IsSymbolic
        {
            get { return TextMetrics.tmCharSet == 2; }
        }


        /// <summary>
        /// Gets whether the font is monospaced
        /// </summary>
        bool IsMonoSpaced
        {
            get { return ((otm.otmTextMetrics.tmPitchAndFamily & 1) != 1); }
        }


        /// <summary>
        /// Gets whether the font family is a script family
        /// </summary>
        bool IsScript
        {
            get { return (TextMetrics.tmPitchAndFamily & 64) == 64; }
        }


        /// <summary>
        /// Gets whether the font family is a sans serif family
        /// </summary>
        bool IsSansSerif
        {
            get { return (TextMetrics.tmPitchAndFamily & 32) == 32; }
        }


        /// <summary>
        /// Gets whether the PANOSE proportion marks the font as monospaced
        /// </summary>
        bool IsPanoseMonospaced
        {
            get { return FontPanose.bProportion == 9; }
        }


        /// <summary>
        /// Gets the font PANOSE data
        /// </summary>
        PanoseInfo FontPanose
        {
            get { return otm.otmPanoseNumber; }
        }


        /// <summary>
        /// Gets the first character defined in the font
        /// </summary>
        int FirstCharInFont
        {
            get { return TextMetrics.tmFirstChar; }
        }


        /// <summary>
        /// Gets the last character defined in the font
        /// </summary>
        int LastCharInFont
        {
            get { return TextMetrics.tmLastChar; }
        }


        /// <summary>
        /// Gets the last character code
        /// </summary>
        protected int LastCharCode()
        {
            return fLastChar;
        }


        /// <summary>
        /// Sets the last character code
        /// </summary>
        protected void SetLastCharCode(int lastChar)
        {
            if (fLastChar != lastChar)
                fLastChar = lastChar;
        }


        /// <summary>
        /// Gets the first character code
        /// </summary>
        protected int FirstCharCode()
        {
            return fFirstChar;
        }


        /// <summary>
        /// Sets the first character code
        /// </summary>
        protected void SetFirstCharCode(int firstChar)
        {
            if (fFirstChar != firstChar)
                fFirstChar = firstChar;
        }


        /// <summary>
        /// Gets the font dictionary
        /// </summary>
        protected PageRegion FontDictionary()
        {
            return fFontDictionary;
        }


        /// <summary>
        /// Sets the font dictionary
        /// </summary>
        protected void SetFontDictionary(PageRegion fontDictionary)
        {
            if ((object)fFontDictionary != (object)fontDictionary)
                fFontDictionary = fontDictionary;
        }


        /// <summary>
        /// Gets the flags value of this font
        /// </summary>
        int FlagValues
        {
            get
            {
                int flags = 0;

                // fixed pitch
                if (IsMonoSpaced)
                    flags |= 1;

                // serif
                if (!IsSansSerif)
                    flags |= 2;

                // symbolic
                if (IsSymbolic)
                    flags |= 4;

                // script
                if (IsScript)
                    flags |= 8;

                // non symbolic
                if (!IsSymbolic)
                    flags |= 32;

                // italic
                if (fFont.Italic)
                    flags |= 64;

                return flags;
            }
        }


        /// <summary>
        /// Gets a Rectangle object containing the font bounding box value
        /// </summary>
        Rectangle FontBoundingBox
        {
            get
            {
                int left = otm.otmrcFontBox.Left;
                int right = otm.otmrcFontBox.Right;
                int bottom = otm.otmMacDescent;
                int top = otm.otmMacAscent + (int)otm.otmMacLineGap;

                return new Rectangle(left, bottom, right - left, top - bottom);
            }
        }


        /// <summary>
        /// Gets the ascent
        /// </summary>
        protected internal override float GetAscent()
        {
            return otm.otmMacAscent * 0.001f * Size();
        }


        /// <summary>
        /// Gets the descent
        /// </summary>
        protected internal override float GetDescent()
        {
            return otm.otmMacDescent * 0.001f * Size();
        }


        /// <summary>
        /// Gets the space width
        /// </summary>
        protected internal override float GetSpaceWidth()
        {
            return 0f;
        }


        /// <summary>
        /// Gets the encoding used to produce the font names
        /// </summary>
        internal Encoding Encoding2()
        {
            return standardEncoding;
        }


        /// <summary>
        /// Gets the font family name
        /// </summary>
        public override string GetFamilyName()
        {
            return Font().FontFamily.Name;
        }


        /// <summary>
        /// Gets the width of a character
        /// </summary>
        public override float GetCharWidth(char c)
        {
            int index = c - FirstCharInFont;
            float width = 0f;

            if (index >= 0 && index < GetWidths().Length)
                width = GetWidths()[index];
            else if (FontDictionary() != null)
                width = FontDictionary().Top();

            return width * 0.001f * Size();
        }


        /// <summary>
        /// Gets widths of the font characters
        /// </summary>
        public override int[] GetWidths()
        {
            return fGlyphWidths;
        }


        /// <summary>
        /// Gets the resource name of the font
        /// </summary>
        public override string GetResourceName()
        {
            return fPostScriptName;
        }


        /// <summary>
        /// Clones the font
        /// </summary>
        public override TextFont Clone2(PdfContext context)
        {
            return CloneCore();
        }


        /// <summary>
        /// Clones the font
        /// </summary>
        public override TextFont CloneCore()
        {
            TextFont2 copy = new TextFont2(fFont);
            ((TextFont)copy).SetSize(Size());
            return copy;
        }


        /// <summary>
        /// Gets whether another font has the same resource name
        /// </summary>
        public override bool IsSameFont(FontBase font)
        {
            if (font == null)
                return false;

            return GetResourceName() == font.GetResourceName();
        }


        /// <summary>
        /// Gets the line height
        /// </summary>
        public override float GetLineHeight()
        {
            return fLineHeight * Size();
        }


        /// <summary>
        /// Adds the font entries
        /// </summary>
        protected override void AddFontEntries()
        {
            base.AddFontEntries();
            AddFontDescriptorEntry();
            AddFirstCharEntry();
            AddLastCharEntry();
            AddWidthsEntry();
        }


        /// <summary>
        /// Creates the system font
        /// </summary>
        public override Font CreateSystemFont()
        {
            if (Font() == null)
                return base.CreateSystemFont();

            FontStyle style = Font().Style;

            if (IsBold())
                style |= FontStyle.Underline;

            if (IsItalic())
                style |= FontStyle.Strikeout;

            return new Font(Font().Name, Size(), style);
        }


        /// <summary>
        /// Renders the font
        /// </summary>
        protected internal override void Render(PdfContext context)
        {
            base.Render(context);
            InitializeFontMetrics();
        }


        /// <summary>
        /// Initializes the font metrics
        /// </summary>
        void InitializeFontMetrics()
        {
            SetTrueTypeSubtype();
            SetBold((Font().Style & FontStyle.Underline) > 0);
            SetItalic((Font().Style & FontStyle.Strikeout) > 0);
            SetSize(fFont.SizeInPoints);
            fPostScriptName = GetPostScriptName(fFont);

            otm.otmSize = 212u;
            float scale = 72000f / fGraphics.DpiX;
            Font adjustedFont = new Font(fFont.Name, scale, fFont.Style, GraphicsUnit.Point);

            IntPtr hdc = fGraphics.GetHdc();
            IntPtr hfont = adjustedFont.ToHfont();
            IntPtr old = GdiNative.SelectObject(hdc, hfont);

            if (GdiNative.GetOutlineTextMetrics(hdc, 212, ref otm) != 0)
            {
                fFirstChar = FirstCharInFont;
                fLastChar = LastCharInFont;

                fLineHeight = (otm.otmMacAscent - otm.otmMacDescent + (int)otm.otmMacLineGap) * 0.001f;

                MeasureChars(hdc);
                maxABCAcoord *= 0.001f;
            }

            GdiNative.SelectObject(hdc, old);
            GdiNative.DeleteObject(hfont);

            fGraphics.ReleaseHdc(hdc);
            adjustedFont.Dispose();

            InitializeFontDictionary();
        }


        /// <summary>
        /// Measures the font characters
        /// </summary>
        void MeasureChars(IntPtr hdc)
        {
            int count = fLastChar - fFirstChar + 1;
            fGlyphWidths = new int[count];
            CharAbcWidths charABCWidths = default(CharAbcWidths);
            int charCode = fFirstChar;

            if ((int)Environment.OSVersion.Platform < 2)
            {
                //Win9x

                System.Drawing.Size measure = System.Drawing.Size.Empty;
                int i = 0;
                int length = fGlyphWidths.Length;

                while (i < length)
                {
                    int c = FirstCharCode() + i;
                    string str = c.ToString();
                    GdiNative.GetTextExtentPoint32(hdc, str, str.Length, ref measure);
                    fGlyphWidths[i] = measure.Width;

                    if (GdiNative.GetCharABCWidths(hdc, charCode, charCode, ref charABCWidths))
                        maxABCAcoord = Math.Max(maxABCAcoord, Math.Abs(charABCWidths.abcA));

                    charCode++;
                    i++;
                }
            }
            else
            {
                GdiNative.GetCharWidth32(hdc, FirstCharCode(), LastCharCode(), fGlyphWidths);

                int i = 0;

                while (i < count)
                {
                    if (GdiNative.GetCharABCWidths(hdc, charCode, charCode, ref charABCWidths))
                        maxABCAcoord = Math.Max(maxABCAcoord, Math.Abs(charABCWidths.abcA));

                    charCode++;
                    i++;
                }
            }
        }


        /// <summary>
        /// Initializes the font dictionary
        /// </summary>
        void InitializeFontDictionary()
        {
            if (FontDictionary() != null)
                return;

            PageRegion descriptor = CreateFontDescriptor();

            // SHIFTJIS_CHARSET
            if (fFont.GdiCharSet == 128)
            {
                descriptor.Content(new NamedItemList());
                descriptor.Content().ApplyName(GetPanoseString());
            }

            int firstChar = FirstCharInFont;
            int lastChar = LastCharInFont;

            if (IsMonoSpaced)
                lastChar = firstChar;

            if (fFont.GdiCharSet == 128)
                InitializeType0Font(descriptor);
            else if (fFont.Name != DecodeString("", 13))
                base.SetEncoding(CMapEncoding.WinAnsiEncoding);

            SetFontDictionary(descriptor);
            SetFirstCharCode(firstChar);
            SetLastCharCode(lastChar);
            fGlyphWidths = GetWidthsArray(firstChar == lastChar);
        }


        /// <summary>
        /// Escapes the characters not valid for a PostScript font name
        /// </summary>
        string EscapeUnwantedChars(string str)
        {
            if (str == null)
                throw new Exception(DecodeString("", 16));

            StringBuilder builder = new StringBuilder();
            byte[] bytes = Encoding2().GetBytes(str);

            int i = 0;
            int strLength = bytes.Length;
            byte ch;

            while (i < strLength)
            {
                ch = bytes[i];
                if (IsWordByte(ch))
                    builder.Append((char)ch);
                else
                    builder.AppendFormat(DecodeString("", 16), ch);

                i++;
            }

            return builder.ToString();
        }


        /// <summary>
        /// Gets the widths array, reduced to the first width for a single character
        /// </summary>
        int[] GetWidthsArray(bool singleWidth)
        {
            if (singleWidth)
                return new int[] { fGlyphWidths[0] };

            return fGlyphWidths;
        }


        /// <summary>
        /// Creates the widths array of the CID font
        /// </summary>
        ElementList CreateWidthsArray()
        {
            ElementList widths = new ElementList();

            if (IsMonoSpaced)
            {
                widths.AddRange(IntegerElement.Create(subsetPrefixNumbers));
                return widths;
            }

            if (fGlyphWidths.Length > 194)
            {
                ElementList range = new ElementList();
                range.Add(IntegerElement.Create(FirstCharInFont - 29));

                int i = 0;
                while (i < 94)
                {
                    range.Add(IntegerElement.Create(fGlyphWidths[i + 2]));
                    i++;
                }

                widths.Add(range);

                range = new ElementList();

                i = 0;
                while (i < 64)
                {
                    range.Add(IntegerElement.Create(fGlyphWidths[i + 130]));
                    i++;
                }

                widths.Add(range);
            }
            else
            {
                int i = 0;
                int count = fGlyphWidths.Length;

                while (i < count)
                {
                    widths.Add(IntegerElement.Create(fGlyphWidths[i]));
                    i++;
                }
            }

            return widths;
        }


        /// <summary>
        /// Initializes the type0 font with its descendant CID font
        /// </summary>
        void InitializeType0Font(PageRegion descriptor)
        {
            if (descriptor == null)
                throw new Exception(DecodeString("", 18));

            PdfFontDict cidFont = new PdfFontDict();
            cidFont.SetSubtype(FontFlags.CIDFontType2);
            cidFont.SetBaseFont(fPostScriptName);
            cidFont.SetFontDescriptor(descriptor);

            CidFontInfo systemInfo = new CidFontInfo();
            systemInfo.SetRegistry(DecodeString("", 18));
            systemInfo.SetOrdering(DecodeString("", 18));
            systemInfo.SetSupplement(2);
            cidFont.SetCidSystemInfo(systemInfo);

            cidFont.SetDefaultWidth(otm.otmrcFontBox.Left + otm.otmrcFontBox.Right);
            cidFont.SetWidths(CreateWidthsArray());

            FontInfo type0Font = new FontInfo();
            type0Font.SetBaseFont(fPostScriptName);

            ElementList descendantFonts = new ElementList();
            descendantFonts.Add(new ContentElement(cidFont));
            type0Font.SetDescendantFonts(descendantFonts);

            int prefixIndex = (IsMonoSpaced ? 1 : 3) + (fFont.GdiVerticalFont ? 1 : 0);
            type0Font.SetEncoding(subsetPrefixes[prefixIndex]);
        }


        /// <summary>
        /// Gets the PANOSE data as a string
        /// </summary>
        string GetPanoseString()
        {
            StringBuilder builder = new StringBuilder(DecodeString("", 4));
            builder.Append(FontPanose.bFamilyType.ToString(DecodeString("", 4)));
            builder.Append(FontPanose.bSerifStyle.ToString(DecodeString("", 4)));
            builder.Append(FontPanose.bWeight.ToString(DecodeString("", 4)));
            builder.Append(IsPanoseMonospaced ? DecodeString("", 4) : DecodeString("", 4));
            builder.Append(DecodeString("", 4));

            return builder.ToString();
        }


        /// <summary>
        /// Creates the font descriptor
        /// </summary>
        PageRegion CreateFontDescriptor()
        {
            PageRegion descriptor = new PageRegion();
            descriptor.Text(fPostScriptName);
            descriptor.Index(FlagValues);
            descriptor.Bounds(FontBoundingBox);
            descriptor.Flags(TextMetrics.tmAveCharWidth);
            descriptor.Offset(fFont.Bold ? 144 : 72);
            descriptor.Alignment(fFont.Bold ? 144 : 72);
            descriptor.Margin(fFont.Italic ? otm.otmItalicAngle / 10 : 0);
            descriptor.Padding((int)otm.otmsCapEmHeight);
            descriptor.Height((int)otm.otmsXHeight);
            descriptor.Width(otm.otmAscent);
            descriptor.Bottom(otm.otmDescent);
            descriptor.Right(otm.otmMacAscent - otm.otmMacDescent + (int)otm.otmMacLineGap);
            descriptor.Left(TextMetrics.tmMaxCharWidth);
            descriptor.Top(TextMetrics.tmAveCharWidth);

            return descriptor;
        }


        /// <summary>
        /// Gets post script name of a font
        /// </summary>
        string GetPostScriptName(Font font)
        {
            if (font == null)
                throw new Exception(DecodeString("", 5));

            StringBuilder builder = new StringBuilder();
            builder.Append(EscapeUnwantedChars(font.Name));

            if (font.Bold && font.Italic)
                builder.Append("-BoldItalic");
            else if (font.Bold)
                builder.Append("-Bold");
            else if (font.Italic)
                builder.Append("-Italic");

            return builder.ToString();
        }


        /// <summary>
        /// Sets the TrueType font subtype
        /// </summary>
        protected void SetTrueTypeSubtype()
        {
            base.SetKind(FontSubtype.TrueType);
        }


        /// <summary>
        /// Gets whether a character is valid in a PostScript font name
        /// </summary>
        protected bool IsWordChar(char ch)
        {
            if (char.IsLetter(ch))
                return true;

            return char.IsNumber(ch);
        }


        /// <summary>
        /// Gets whether a byte is valid in a PostScript font name
        /// </summary>
        protected bool IsWordByte(byte ch)
        {
            char charValue = (char)ch;
            return IsWordChar(charValue);
        }


        /// <summary>
        /// Adds the font descriptor entry
        /// </summary>
        protected void AddFontDescriptorEntry()
        {
            if (ContainsKey(DecodeString("", 15)))
                return;

            if (Kind() == FontSubtype.Type0)
                return;

            ContentElement descriptor = new ContentElement(FontDictionary());
            Add(DecodeString("", 15), descriptor);
        }


        /// <summary>
        /// Adds the first char entry
        /// </summary>
        protected void AddFirstCharEntry()
        {
            if (ContainsKey(DecodeString("", 11)))
                return;

            if (FirstCharCode() == 0)
                return;

            IntegerElement firstChar = new IntegerElement((long)FirstCharCode());
            Add(DecodeString("", 11), firstChar);
        }


        /// <summary>
        /// Adds the last char entry
        /// </summary>
        protected void AddLastCharEntry()
        {
            if (ContainsKey(DecodeString("", 3)))
                return;

            if (LastCharCode() == 0)
                return;

            IntegerElement lastChar = new IntegerElement((long)LastCharCode());
            Add(DecodeString("", 3), lastChar);
        }


        /// <summary>
        /// Adds the widths entry
        /// </summary>
        protected void AddWidthsEntry()
        {
            if (ContainsKey(DecodeString("", 1)))
                return;

            IntegerElement[] widths = new IntegerElement[GetWidths().Length];

            int i = 0;
            int count = GetWidths().Length;

            while (i < count)
            {
                widths[i] = new IntegerElement((long)GetWidths()[i]);
                i++;
            }

            ElementList array = new ElementList(new EntryListBase((ICollection)widths));
            Add(DecodeString("", 1), array);
        }
    }
}
