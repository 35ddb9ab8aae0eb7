/*
 * Base for PDF font dictionaries that keeps a font's family, subtype, encoding, size and style
 * flags, measures text with a per-character width table, and writes its entries into itself before
 * serializing. Both constructors run Initialize to set defaults, and ApplyContext (reached through
 * Render) or SetText must give the font its name element before WriteObject, because
 * AddFontEntries reads that element through GetTextString. MeasureText splits text into lines and
 * relies on MeasureStringWidth, which in turn sums GetCharWidth over GetWidths, so a subclass can
 * change every measurement by overriding GetWidths and Size.
 */
using DradaVexPdf;
using System;
using System.Drawing;

namespace LanriVia
{
    internal abstract class FontBase : PdfDictionary, TextFont
    {
        /// <summary>
        /// Name element for the font; it stays null until SetText or ApplyContext assigns it, and
        /// GetTextString dereferences it.
        /// </summary>
        private TextElement text;
        private float size;
        private FontSubtype kind;
        private FontReference family;
        private CMapEncoding encoding;
        private bool prepared;
        /// <summary>
        /// Starts true, unlike the other flags, which start false.
        /// </summary>
        private bool loaded = true;
        private TextStyle style;
        private bool bold;
        private bool italic;
        private bool underline;
        private bool strikeout;
        private bool embedded;
        [System.Runtime.CompilerServices.SpecialName]
        public abstract float GetLineHeight();

        [System.Runtime.CompilerServices.SpecialName]
        public FontReference Family()
        {
            return family;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public FontSubtype Kind()
        {
            return kind;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected internal abstract float GetAscent();

        [System.Runtime.CompilerServices.SpecialName]
        protected internal abstract float GetDescent();

        [System.Runtime.CompilerServices.SpecialName]
        protected internal abstract float GetSpaceWidth();

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsBold()
        {
            return bold;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetBold(bool value)
        {
            if (bold != value)
            {
                bold = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsItalic()
        {
            return italic;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetItalic(bool value)
        {
            if (italic != value)
            {
                italic = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsUnderline()
        {
            return underline;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetUnderline(bool value)
        {
            if (underline != value)
            {
                underline = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsStrikeout()
        {
            return strikeout;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetStrikeout(bool value)
        {
            if (strikeout != value)
            {
                strikeout = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public CMapEncoding Encoding()
        {
            return encoding;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEncoding(CMapEncoding value)
        {
            if (encoding != value)
            {
                encoding = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPrepared(bool value)
        {
            if (prepared != value)
            {
                prepared = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLoaded()
        {
            return loaded;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetLoaded(bool value)
        {
            if (loaded != value)
            {
                loaded = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string GetFamilyName()
        {
            return PdfUtilities.EnumToString(Family());
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected internal TextElement Text()
        {
            return text;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected internal void SetText(TextElement value)
        {
            // Null is checked through TextElement.ValueEquals rather than a plain reference test,
            // so a null name is rejected with an exception and the previous name is kept.
            if (TextElement.ValueEquals(value, null))
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }

            text = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal TextStyle Style()
        {
            return style;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetStyle(TextStyle value)
        {
            if (style != value)
            {
                style = value;
            }
        }

        public FontBase()
        {
            family = FontReference.Helvetica;
            // Initialize also adds a dictionary entry, and it is only added when its key is
            // missing, so both constructors can call it without creating a duplicate.
            Initialize();
        }

        protected FontBase(FontReference fontFamily)
        {
            family = fontFamily;
            Initialize();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal string GetTextString()
        {
            // Throws NullReferenceException if neither SetText nor ApplyContext has run yet.
            return text.GetValue();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetEmbedded(bool value)
        {
            if (embedded != value)
            {
                embedded = value;
            }
        }

        /// <summary>
        /// Null is rejected, but an empty string measures as SizeF.Empty without consulting the
        /// width table.
        /// </summary>
        public SizeF MeasureText(string value)
        {
            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            if (value.Length == 0)
            {
                return SizeF.Empty;
            }

            SizeF sizeF = SizeF.Empty;
            // Width is the widest non-empty piece, while height counts every piece, empty ones
            // included; for three pieces with a line height of 14, the height is 3 * 14 = 42.
            string[] array = PdfUtilities.ExtractMatches(value);
            float num = 0f;
            for (int num2 = 0; num2 < array.Length; num2++)
            {
                string line = array[num2];
                if (line != null && line.Length > 0)
                {
                    num = Math.Max(num, this.MeasureStringWidth(line));
                }
            }

            sizeF.Width = num;
            sizeF.Height = (float)array.Length * GetLineHeight();
            return sizeF;
        }

        public virtual float GetCharWidth(char c)
        {
            // Widths are indexed from the space character (32), so 'A' (65) reads entry 33;
            // control characters below 32 are clamped to entry 0 and measure as wide as a space.
            int num = c - 32;
            if (num < 0)
            {
                num = 0;
            }

            // Characters past the end of the table, such as most non-Latin ones, throw instead of
            // measuring as zero.
            if (num >= GetWidths().Length)
            {
                throw new IndexOutOfRangeException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // Table entries are in thousandths of the font size: an entry of 500 at size 12 gives
            // 500 * 0.001 * 12 = 6 points.
            return GetWidths()[num] * 0.001f * this.Size();
        }

        public virtual float MeasureStringWidth(string value)
        {
            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            float num = 0f;
            for (int num2 = 0; num2 < value.Length; num2++)
            {
                char c = value[num2];
                // Newline characters add no width, so a string that still contains line breaks
                // measures as one line.
                if (!PdfUtilities.IsNewLine(c))
                {
                    num += GetCharWidth(c);
                }
            }

            // Two space widths are added as padding on top of the glyph sum, so even a string
            // holding only newlines measures 2 * GetSpaceWidth().
            num += 2f * GetSpaceWidth();
            return num;
        }

        public virtual float MeasureGlyphs(ushort[] glyphs)
        {
            int num = 0;
            throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string GetResourceName()
        {
            return RepeatingCanvasInPdfPageEventParams.DecodeString("", 4);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual int[] GetWidths()
        {
            // Subclasses override this to supply their own metrics; GetCharWidth and
            // MeasureStringWidth read it on every character.
            return FontWidthTables.DefaultWidths;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual float Size()
        {
            return size;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetSize(float value)
        {
            // The lock is taken only when the value actually changes, so repeated calls with the
            // same size do not contend.
            if (!(size == value))
            {
                lock (this)
                {
                    size = value;
                }
            }
        }

        public virtual Font CreateSystemFont()
        {
            return new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), 10f, GraphicsUnit.Point);
        }

        public virtual TextFont Clone2(PdfContext context)
        {
            return CloneCore();
        }

        public virtual TextFont CloneCore()
        {
            // Any non-default style makes cloning return null, so callers must be ready for a null
            // result.
            if (this.Style() != default(TextStyle))
            {
                return null;
            }

            // The clone is rebuilt from the family and size alone; bold, italic, underline,
            // strikeout, encoding and the name element are not carried over.
            TextFont textFont = FontFactory.CreateFont(this.Family());
            textFont.SetSize(this.Size());
            return textFont;
        }

        /// <summary>
        /// A null argument gives false; otherwise fonts match on family name and style only, so
        /// differing sizes or flags still count as the same font.
        /// </summary>
        public virtual bool IsSameFont(FontBase other)
        {
            bool result = default(bool);
            if (other != null)
            {
                if (GetFamilyName() != other.GetFamilyName())
                    return false;
                if (this.Style() != other.Style())
                    return false;
                return true;
            }

            return result;
        }

        public override void WriteObject(FilteredStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            // Entries are added before base.WriteObject so they are part of the serialized
            // dictionary; the embedded flag is set only after serialization returns.
            AddFontEntries();
            AddEncodingEntries();
            base.WriteObject(writer);
            SetEmbedded(true);
        }

        protected internal virtual void Render(PdfContext context)
        {
            // Rendering only assigns a fresh name from the context, which must be non-null, since
            // ApplyContext calls it directly.
            ApplyContext(context);
        }

        private void Initialize()
        {
            // Defaults are Type1 subtype, WinAnsiEncoding and size 12, and constructors give no
            // other values, so subclasses change the subtype afterwards through SetKind.
            kind = FontSubtype.Type1;
            encoding = CMapEncoding.WinAnsiEncoding;
            size = 12f;
            if (!ContainsKey(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
            {
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), new TextElement(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)));
            }
        }

        protected internal virtual void ApplyContext(PdfContext context)
        {
            // Each call takes a new name from the context and replaces the previous name element,
            // so rendering one font twice gives it two names.
            string name = context.GetNextFontName();
            text = new TextElement(name);
        }

        protected void SetKind(FontSubtype value)
        {
            kind = value;
        }

        protected virtual void AddFontEntries()
        {
            // Subtype, name element and resource name are each wrapped in a TextElement;
            // GetTextString throws here if no name was assigned first.
            FontSubtype subtype = this.Kind();
            TextElement value = new TextElement(subtype.ToString());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), value);
            TextElement value2 = new TextElement(this.GetTextString());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), value2);
            TextElement value3 = new TextElement(GetResourceName());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), value3);
        }

        protected virtual void AddEncodingEntries()
        {
            string value = default(string);
            // Nothing is written when the encoding is the enum's default value; IdentityH gets a
            // dedicated string, and every other value is written as its enum name.
            if (this.Encoding() != default(CMapEncoding))
            {
                switch (this.Encoding())
                {
                    case CMapEncoding.IdentityH:
                        value = RepeatingCanvasInPdfPageEventParams.DecodeString("", 7);
                        break;
                    default:
                        value = this.Encoding().ToString();
                        break;
                }

                TextElement value2 = new TextElement(value);
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), value2);
            }
        }
    }
}
