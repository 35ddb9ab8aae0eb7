namespace LanriVia
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Text;

    internal class TextElement : CanvasElement2
    {
        private GlyphOutline info;
        private FontTableReader program;
        private Hashtable usedChars;
        private string resourceKey;
        private string text;
        private FontStyle style;
        private bool hasOutline;
        private float lineHeightFactor;
        private int flags;
        private int height;
        private PageRegion fontDescriptor;
        private RepeatingCanvasContent fontDictionary;
        private ContentBuffer toUnicode;
        private int[] glyphIndices;
        private Font sourceFont;
        private bool suppressLoad;
        private static readonly System.Text.Encoding DefaultEncoding;
        private bool isCustomFont;
        private FontDescriptor fontResource;
        private FontDescriptor2 fontSource;
        private ArrayList usedGlyphs = new ArrayList();

        static TextElement()
        {
            System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            DefaultEncoding = System.Text.Encoding.GetEncoding(1252);
        }

        public TextElement()
        {
        }

        public TextElement(string fontName, float fontSize, FontStyle fontStyle) : this()
        {
            if (fontName == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 16));
            }
            if (fontName == string.Empty)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 16));
            }
            this.Style = fontStyle;
            this.SetFontSize(fontSize);
            this.Text = fontName;
        }

        public TextElement(Font font) : this()
        {
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 18));
            }
            this.suppressLoad = true;
            this.SourceFont = font;
            this.SetFontSize(font.SizeInPoints);
            this.suppressLoad = false;
        }

        public TextElement(FontDescriptor resource) : this()
        {
            if (resource == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 18));
            }
            this.suppressLoad = true;
            this.FontResource = resource;
            this.SetFontSize(resource.Size);
            this.suppressLoad = false;
        }

        public TextElement(FontDescriptor2 source) : this()
        {
            if (source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 5));
            }
            this.FontSource = source;
            this.SetFontSize(source.FontSize);
        }

        public bool HasOutline
        {
            set
            {
                if (this.hasOutline != value)
                {
                    this.hasOutline = value;
                }
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    this.sourceFont = null;
                    this.fontResource = null;
                    this.isCustomFont = false;
                    this.fontSource = null;
                    this.LoadFontData();
                }
            }
        }

        public FontStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public Font SourceFont
        {
            get
            {
                return this.sourceFont;
            }
            set
            {
                if (this.sourceFont != value)
                {
                    this.sourceFont = value;
                    this.text = null;
                    this.SetFontSize(this.sourceFont.SizeInPoints);
                    this.fontResource = null;
                    this.isCustomFont = false;
                    this.fontSource = null;
                    this.LoadFontData();
                }
            }
        }

        public FontDescriptor FontResource
        {
            get
            {
                return this.fontResource;
            }
            set
            {
                if (this.fontResource != value)
                {
                    this.fontResource = value;
                    this.text = null;
                    this.SetFontSize(this.fontResource.Size);
                    this.sourceFont = null;
                    this.isCustomFont = true;
                    this.fontSource = null;
                    this.LoadFontData();
                }
            }
        }

        public bool IsCustomFont
        {
            get
            {
                return this.isCustomFont;
            }
        }

        public FontDescriptor2 FontSource
        {
            get
            {
                return this.fontSource;
            }
            set
            {
                if (this.fontSource != value)
                {
                    this.fontSource = value;
                    this.text = null;
                    this.sourceFont = null;
                    this.fontResource = null;
                    this.isCustomFont = false;
                    this.LoadFontData();
                }
            }
        }

        internal FontTableReader Program
        {
            get
            {
                return this.program;
            }
            set
            {
                if (this.program != value)
                {
                    this.program = value;
                }
            }
        }

        public GlyphOutline Info
        {
            get
            {
                return this.info;
            }
            set
            {
                if (this.info != value)
                {
                    this.info = value;
                }
            }
        }

        private Hashtable UsedChars
        {
            get
            {
                return this.usedChars;
            }
            set
            {
                if (this.usedChars != value)
                {
                    this.usedChars = value;
                }
            }
        }

        private ArrayList UsedGlyphs
        {
            get
            {
                return this.usedGlyphs;
            }
        }

        protected int Flags
        {
            get
            {
                return this.flags;
            }
            set
            {
                if (this.flags != value)
                {
                    this.flags = value;
                }
            }
        }

        protected int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                if (this.height != value)
                {
                    this.height = value;
                }
            }
        }

        protected PageRegion FontDescriptor
        {
            get
            {
                return this.fontDescriptor;
            }
            set
            {
                if (this.fontDescriptor != value)
                {
                    this.fontDescriptor = value;
                }
            }
        }

        internal System.Text.Encoding Encoding
        {
            get
            {
                return DefaultEncoding;
            }
        }

        internal ContentBuffer ToUnicode
        {
            get
            {
                return this.toUnicode;
            }
            set
            {
                if (this.toUnicode != value)
                {
                    this.toUnicode = value;
                }
            }
        }

        internal int[] GlyphIndices
        {
            get
            {
                return this.glyphIndices;
            }
            set
            {
                this.glyphIndices = value;
            }
        }

        internal RepeatingCanvasContent FontDictionary
        {
            get
            {
                return this.fontDictionary;
            }
            set
            {
                if (this.fontDictionary != value)
                {
                    this.fontDictionary = value;
                }
            }
        }

        internal FontStyle EffectiveStyle
        {
            get
            {
                if (this.isCustomFont)
                {
                    if (this.FontResource == null)
                    {
                        return (FontStyle)this.Info.StyleFlags();
                    }
                    return this.FontResource.Style;
                }
                if (this.SourceFont == null)
                {
                    return (FontStyle)this.Info.StyleFlags();
                }
                return this.SourceFont.Style;
            }
        }

        protected internal override float GetAscender()
        {
            return this.Info.Ascender() * 0.001f * this.GetFontSize();
        }

        protected internal override float GetDescender()
        {
            return this.Info.Descender() * 0.001f * this.GetFontSize();
        }

        protected internal override float GetSpaceWidth()
        {
            return 0f;
        }

        private int ComputeFlags()
        {
            int result = 0;
            if (this.Info.IsFixedPitch())
            {
                result |= 1;
            }
            result |= this.Info.IsSymbolic() ? 4 : 32;
            if ((this.Info.StyleFlags() & 2) != 0)
            {
                result |= 64;
            }
            if ((this.Info.StyleFlags() & 1) != 0)
            {
                result |= 262144;
            }
            return result;
        }

        public override string GetFontKey()
        {
            if (this.isCustomFont)
            {
                if (this.FontResource == null)
                {
                    return this.Info.FamilyName();
                }
                return this.FontResource.File.FileName;
            }
            if (this.SourceFont == null)
            {
                return this.Info.FamilyName();
            }
            return this.SourceFont.Name;
        }

        public override float GetLineHeight()
        {
            return this.lineHeightFactor * this.GetFontSize();
        }

        public override FontHandle Build(ElementWalker walker)
        {
            return this.CreateCopy();
        }

        public override FontHandle CreateCopy()
        {
            FontHandle copy = null;
            if (this.isCustomFont)
            {
                copy = new TextElement(this.FontResource);
            }
            else if (this.SourceFont != null)
            {
                copy = new TextElement(this.SourceFont);
            }
            else if (this.Text != null)
            {
                copy = new TextElement(this.Text, this.GetFontSize(), this.Style);
            }
            else if (this.FontSource != null)
            {
                copy = new TextElement(this.FontSource);
            }
            copy.SetLineWidth(this.GetFontSize());
            return copy;
        }

        public override float GetCharWidth(char c)
        {
            return this.Program.GetGlyphIndex(c) * 0.001f * this.GetFontSize();
        }

        public override float GetTextWidth(string content)
        {
            if (content == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 0));
            }
            float width = 0f;
            if (this.isCustomFont)
            {
                if (this.FontResource == null)
                {
                    return base.GetTextWidth(content);
                }
            }
            else if (this.SourceFont == null)
            {
                return base.GetTextWidth(content);
            }
            if (!PdfHelper.HasMultiByteChars(content))
            {
                return base.GetTextWidth(content);
            }
            ushort[] glyphs = null;
            if (!TextShaper.TryShapeText(content, this, false, out glyphs) || glyphs == null)
            {
                return base.GetTextWidth(content);
            }
            for (int i = 0; i < glyphs.Length; i++)
            {
                SortKey2 entry = this.Program.LookupFallbackEntry(glyphs[i]);
                if (entry != null)
                {
                    width += entry.Weight();
                }
            }
            width *= 0.001f * this.GetFontSize();
            return width;
        }

        public override float ReadWidths(ushort[] glyphs)
        {
            if (glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 13));
            }
            float width = 0f;
            for (int i = 0; i < glyphs.Length; i++)
            {
                width += this.Program.ItemAt(glyphs[i]);
            }
            width *= 0.001f * this.GetFontSize();
            return width;
        }

        public override string GetFontResourceKey()
        {
            return this.resourceKey;
        }

        public override bool IsEquivalentTo(CanvasElement2 element)
        {
            TextElement other = element as TextElement;
            if (other == null)
            {
                return false;
            }
            if (this.IsCustomFont != other.IsCustomFont)
            {
                return false;
            }
            if (this.IsCustomFont)
            {
                if (this.GetFontKey() != other.FontResource.File.FileName)
                {
                    return false;
                }
                return this.EffectiveStyle == other.FontResource.Style;
            }
            if (this.GetFontKey() != other.GetFontKey())
            {
                return false;
            }
            return this.EffectiveStyle == other.EffectiveStyle;
        }

        public override int[] GetCharWidthTable()
        {
            return this.Info.CharWidths();
        }

        protected override void AddFontEntries()
        {
            base.AddFontEntries();
            this.AddDescriptorEntry();
            this.AddHeightEntry();
            this.AddFlagsEntry();
            this.AddWidthsEntry();
            this.AddToUnicodeEntry();
        }

        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 0));
            }
            this.BuildFont(writer.Owner);
            base.Serialize(writer);
        }

        public override Font CreateFont()
        {
            if (this.isCustomFont)
            {
                return null;
            }
            FontStyle fontStyle = (FontStyle)this.Info.StyleFlags();
            if (this.IsDirty())
            {
                fontStyle |= FontStyle.Underline;
            }
            if (this.IsLocked())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            return new Font(this.Info.FamilyName(), this.GetFontSize(), fontStyle);
        }

        protected internal override void ReadText(ElementWalker walker)
        {
            if (TextValue.SameValue(this.GetText(), null))
            {
                this.resourceKey = walker.GenerateUniqueName(this.Info.PostScriptName());
                this.resourceKey = this.SanitizeName(this.resourceKey);
                base.SetText(new TextValue(this.resourceKey));
            }
        }

        protected internal override void Read(ElementWalker walker)
        {
            if (this.info == null)
            {
                this.LoadFontData();
            }
            base.Read(walker);
        }

        public void LoadFontData()
        {
            if (this.suppressLoad)
            {
                return;
            }
            if (this.isCustomFont)
            {
                if (this.FontResource == null)
                {
                    return;
                }
                MemoryStream source = this.FontResource.File.Stream;
                source.Position = 0L;
                byte[] data = new byte[source.Length];
                source.GetBuffer().CopyTo(data, 0);
                MemoryStream copy = new MemoryStream(data);
                source.Position = 0L;
                copy.Position = 0L;
                using (BinaryReader reader = new BinaryReader(copy, this.Encoding))
                {
                    this.LoadFontProgram(reader);
                }
                return;
            }
            if (this.SourceFont != null)
            {
                using (Stream fontStream = this.ReadFontData(this.SourceFont))
                using (BinaryReader reader = new BinaryReader(fontStream, this.Encoding))
                {
                    this.LoadFontProgram(reader);
                }
                return;
            }
            if (this.Text != null && this.Text.Length > 0)
            {
                this.LoadFontFile(this.Text);
                return;
            }
            if (this.FontSource == null)
            {
                return;
            }
            using (Stream fontStream = new MemoryStream(this.FontSource.FontData))
            using (BinaryReader reader = new BinaryReader(fontStream, this.Encoding))
            {
                this.LoadFontProgram(reader);
            }
        }

        private void LoadFontProgram(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 15));
            }
            this.ApplyType0Subtype();
            this.HasOutline = true;
            if (this.isCustomFont)
            {
                if (this.FontResource != null)
                {
                    this.SetIsDirty(((int)this.FontResource.Style & 4) > 0);
                    this.SetIsLocked(((int)this.FontResource.Style & 8) > 0);
                }
            }
            else if (this.SourceFont != null)
            {
                this.SetIsDirty(((int)this.SourceFont.Style & 4) > 0);
                this.SetIsLocked(((int)this.SourceFont.Style & 8) > 0);
            }
            else if (this.Text != null)
            {
                this.SetIsDirty(((int)this.Style & 4) > 0);
                this.SetIsLocked(((int)this.Style & 8) > 0);
            }
            else if (this.FontSource != null)
            {
                this.SetIsDirty(((int)this.FontSource.Style & 4) > 0);
                this.SetIsLocked(((int)this.FontSource.Style & 8) > 0);
            }
            if (reader.BaseStream.CanSeek)
            {
                reader.BaseStream.Position = 0L;
            }
            this.Program = new FontTableReader(this.Encoding, this);
            this.Info = this.Program.ReadDocument(reader);
            this.lineHeightFactor = (this.Info.Ascender() - this.Info.Descender() + this.Info.LineGap()) * 0.001f;
            this.HasOutline = !this.Info.IsSymbolic();
            if (this.isCustomFont)
            {
                if (this.FontResource != null && ((int)this.FontResource.Style & 2) == 2 && this.Info != null && !this.Info.IsItalic())
                {
                    this.SetIsVisible(true);
                }
                if (this.FontResource != null && ((int)this.FontResource.Style & 1) == 1 && this.Info != null && !this.Info.IsBold())
                {
                    this.SetIsActive(true);
                }
            }
            else if (this.SourceFont != null)
            {
                if (this.SourceFont.Italic && this.Info != null && !this.Info.IsItalic())
                {
                    this.SetIsVisible(true);
                }
                if (this.SourceFont.Bold && this.Info != null && !this.Info.IsBold())
                {
                    this.SetIsActive(true);
                }
            }
            else if (this.Text != null)
            {
                if (((int)this.Style & 2) == 2 && this.Info != null && !this.Info.IsItalic())
                {
                    this.SetIsVisible(true);
                }
                if (((int)this.Style & 1) == 1 && this.Info != null && !this.Info.IsBold())
                {
                    this.SetIsActive(true);
                }
            }
            else if (this.FontSource != null)
            {
                if (((int)this.FontSource.Style & 2) == 2 && this.Info != null && !this.Info.IsItalic())
                {
                    this.SetIsVisible(true);
                }
                if (((int)this.FontSource.Style & 1) == 1 && this.Info != null && !this.Info.IsBold())
                {
                    this.SetIsActive(true);
                }
            }
        }

        private void LoadFontFile(string path)
        {
            if (path == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 11));
            }
            if (path.Length == 0)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 11));
            }
            this.ApplyType0Subtype();
            this.HasOutline = true;
            using (Stream fontStream = FontTableReader.OpenFile(path))
            using (BinaryReader reader = new BinaryReader(fontStream, this.Encoding))
            {
                this.LoadFontProgram(reader);
            }
        }

        private void BuildDescendantFont(PageRegion descriptor)
        {
            bool isCff = this.Info.IsCff();
            if (this.GetFontType() == CidFontType2.Type0)
            {
                RepeatingCanvasContent descendant = new RepeatingCanvasContent();
                descendant.Canvas = isCff ? CidFontType.Type0 : CidFontType.Type2;
                descendant.Label = this.resourceKey;
                descendant.Barcode = descriptor;
                descendant.PageNumber = 1000;
                PageLabel2 systemInfo = new PageLabel2();
                systemInfo.DocumentId = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 15);
                systemInfo.ExternalFileName = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 15);
                systemInfo.ProGuid = 0;
                descendant.Shape = systemInfo;
                descendant.Html = this.UsedChars == null ? new ElementList() : this.Program.MergeEntriesIntoTable(this.UsedChars, this.UsedGlyphs);
                this.AddCidToGidMap(descendant, isCff);
                this.FontDictionary = descendant;
            }
            Hashtable glyphTable = null;
            if (this.UsedChars != null && this.UsedChars.Count != 0)
            {
                glyphTable = this.Program.CopyTableFiltered(this.UsedChars, true);
            }
            this.BuildToUnicodeMap(glyphTable);
        }

        private void BuildToUnicodeMap(Hashtable glyphTable)
        {
            if (glyphTable == null)
            {
                return;
            }
            if (glyphTable.Count == 0)
            {
                return;
            }
            ContentBuffer buffer = new ContentBuffer();
            buffer.SetSplittable(false);
            if (this.UsedGlyphs != null)
            {
                for (int i = 0; i < this.UsedGlyphs.Count; i++)
                {
                    try
                    {
                        int glyph = (int)this.UsedGlyphs[i];
                        if (!glyphTable.Contains(glyph))
                        {
                            glyphTable[glyph] = 32;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            int[] glyphs = (int[])new ArrayList(glyphTable.Keys).ToArray(typeof(int));
            Array.Sort<int>(glyphs);
            ArrayList keys = new ArrayList(glyphTable.Keys.Count);
            keys.AddRange(glyphTable.Keys);
            object[] sortedKeys = keys.ToArray();
            Array.Sort(sortedKeys);
            int first = (int)sortedKeys.GetValue(0);
            int last = (int)sortedKeys.GetValue(keys.Count - 1);
            string range = PdfHelper.FormatHexPadded(first) + PdfHelper.FormatHexPadded(last) + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10);
            StringBuilder cmap = new StringBuilder(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10) + range + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
            int remaining = 0;
            int index = 0;
            int count = glyphs.Length;
            while (index < count)
            {
                if (remaining == 0)
                {
                    if (index != 0)
                    {
                        cmap.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
                    }
                    remaining = Math.Min(100, glyphs.Length - index);
                    cmap.Append(remaining + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
                }
                remaining--;
                int glyph = glyphs[index];
                cmap.AppendFormat(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10), glyph, (int)glyphTable[glyph]);
                index++;
            }
            cmap.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
            buffer.ReplaceContent(cmap.ToString());
            this.ToUnicode = buffer;
            this.GlyphIndices = glyphs;
        }

        internal void RegisterGlyphChars(string chars)
        {
            if (this.UsedChars == null)
            {
                this.UsedChars = new Hashtable();
            }
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                this.UsedChars[c] = 1;
            }
        }

        internal void RegisterGlyphs(ushort[] glyphs)
        {
            if (glyphs == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 9));
            }
            if (this.UsedChars == null)
            {
                this.UsedChars = new Hashtable();
            }
            for (int i = 0; i < glyphs.Length; i++)
            {
                ushort glyph = glyphs[i];
                SortKey2 entry = this.Program.LookupFallbackEntry(glyph);
                if (entry != null)
                {
                    char c = (char)entry.Level();
                    this.UsedChars[c] = 1;
                }
                else if (this.UsedGlyphs != null && !this.UsedGlyphs.Contains((int)glyph))
                {
                    this.UsedGlyphs.Add((int)glyph);
                }
            }
        }

        private MemoryStream CreateFontStream(bool isCff)
        {
            byte[] data = null;
            if (this.UsedChars == null)
            {
                data = new byte[0];
            }
            else if (this.isCustomFont && this.FontResource != null)
            {
                MemoryStream source = this.FontResource.File.Stream;
                source.Position = 0L;
                byte[] buffer = new byte[source.Length];
                source.GetBuffer().CopyTo(buffer, 0);
                MemoryStream copy = new MemoryStream(buffer);
                source.Position = 0L;
                copy.Position = 0L;
                using (BinaryReader reader = new BinaryReader(copy, this.Encoding))
                {
                    data = this.Program.WriteDocumentStream(reader, this.UsedChars, false, this.UsedGlyphs, isCff);
                }
            }
            else if (this.SourceFont != null)
            {
                using (Stream fontStream = this.ReadFontData(this.SourceFont))
                using (BinaryReader reader = new BinaryReader(fontStream, this.Encoding))
                {
                    data = this.Program.WriteDocumentStream(reader, this.UsedChars, false, this.UsedGlyphs, isCff);
                }
            }
            else if (this.Text != null)
            {
                data = this.Program.WriteDocument(this.Text, this.UsedChars, false, this.UsedGlyphs, isCff);
            }
            else if (this.FontSource != null)
            {
                using (Stream fontStream = new MemoryStream(this.FontSource.FontData))
                using (BinaryReader reader = new BinaryReader(fontStream, this.Encoding))
                {
                    data = this.Program.WriteDocumentStream(reader, this.UsedChars, false, this.UsedGlyphs, isCff);
                }
            }
            MemoryStream result = new MemoryStream();
            result.Write(data, 0, data.Length);
            return result;
        }

        private void BuildFont(ElementWalker walker)
        {
            this.ReadText(walker);
            PageRegion descriptor = this.CreateFontDescriptor();
            descriptor.SetUseWrapper(this.Info.IsCff());
            base.SetFontType(CidFontType2.Type0);
            this.Height = 0;
            this.Flags = 0;
            this.FontDescriptor = descriptor;
            base.SetFontEncoding(FontEncoding.IdentityH);
            MemoryStream fontStream = this.CreateFontStream(this.Info.IsCff());
            descriptor.SetItems(new ContentBuffer());
            descriptor.Items().SetBuffer(fontStream);
            this.BuildDescendantFont(descriptor);
            if (this.GlyphIndices == null || this.GlyphIndices.Length == 0)
            {
                return;
            }
            descriptor.SetContainer(new ContentBuffer());
            byte[] cidSet = new byte[this.GlyphIndices[this.GlyphIndices.Length - 1] / 8 + 1];
            for (int i = 0; i < this.GlyphIndices.Length; i++)
            {
                int glyph = this.GlyphIndices[i];
                cidSet[glyph / 8] |= (byte)(128 >> glyph % 8);
            }
            descriptor.Container().SetBytes(cidSet);
        }

        private string SanitizeName(string name)
        {
            if (name == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8));
            }
            if (name == string.Empty)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8));
            }
            return name
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8))
                .Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 8));
        }

        private PageRegion CreateFontDescriptor()
        {
            PageRegion descriptor = new PageRegion();
            descriptor.SetName(this.resourceKey);
            descriptor.SetDepth(this.ComputeFlags());
            Geometry box = this.Info.BoundingBox();
            int width = Math.Abs(box.XMax - box.XMin);
            int boxHeight = Math.Abs(box.YMax - box.YMin);
            descriptor.SetBounds(new Rectangle(box.XMin, box.YMin, width, boxHeight));
            descriptor.SetMarginTop(this.GetCharWidthTable()[32]);
            descriptor.SetWidth((int)this.Info.ItalicAngle());
            descriptor.SetSpacing((int)this.Info.CapHeight());
            descriptor.SetSize((int)this.Info.XHeight());
            descriptor.SetMarginLeft((int)this.Info.StemV());
            descriptor.SetHeight((int)this.Info.StemH());
            descriptor.AddItem((int)this.Info.Leading());
            descriptor.SetHorizontalLine(this.GetCharWidthTable()[32]);
            return descriptor;
        }

        private void AddCidToGidMap(RepeatingCanvasContent descendant, bool isCff)
        {
            if (descendant == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 3));
            }
            TextValue map = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 3));
            if (!isCff)
            {
                descendant.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 3), map);
            }
        }

        private Stream ReadFontData(Font font)
        {
            if (font == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 16));
            }
            byte[] data = null;
            lock (FontTableReader.SyncRoot)
            {
                IntPtr screenDc = GdiNative.GetDC(IntPtr.Zero);
                IntPtr dc = GdiNative.CreateCompatibleDC(screenDc);
                GdiNative.ReleaseDC(IntPtr.Zero, screenDc);
                IntPtr fontHandle = font.ToHfont();
                IntPtr oldFont = GdiNative.SelectObject(dc, fontHandle);
                uint size = GdiNative.GetFontData(dc, 0u, 0u, null, 0u);
                if (size == uint.MaxValue)
                {
                    CharTypeNative.GetLastError();
                    try
                    {
                        GdiNative.SelectObject(dc, oldFont);
                        GdiNative.DeleteObject(fontHandle);
                        GdiNative.DeleteDC(dc);
                    }
                    catch
                    {
                    }
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 16));
                }
                data = new byte[(int)size];
                GdiNative.GetFontData(dc, 0u, 0u, data, size);
                GdiNative.SelectObject(dc, oldFont);
                GdiNative.DeleteObject(fontHandle);
                GdiNative.DeleteDC(dc);
            }
            return new MemoryStream(data, 0, data.Length, false);
        }

        public static MemoryStream GetFontStream(IntPtr fontHandle, ref FontMetricsBlock metrics)
        {
            if (fontHandle == IntPtr.Zero)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
            }
            byte[] data = null;
            lock (FontTableReader.SyncRoot)
            {
                IntPtr screenDc = GdiNative.GetDC(IntPtr.Zero);
                IntPtr dc = GdiNative.CreateCompatibleDC(screenDc);
                GdiNative.ReleaseDC(IntPtr.Zero, screenDc);
                IntPtr oldFont = GdiNative.SelectObject(dc, fontHandle);
                uint size = GdiNative.GetFontData(dc, 0u, 0u, null, 0u);
                if (size == uint.MaxValue)
                {
                    if (CharTypeNative.GetLastError() != 0u)
                    {
                        try
                        {
                            GdiNative.SelectObject(dc, oldFont);
                            GdiNative.DeleteDC(dc);
                        }
                        catch
                        {
                        }
                    }
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
                }
                data = new byte[(int)size];
                GdiNative.GetFontData(dc, 0u, 0u, data, size);
                if (GdiNative.GetOutlineTextMetrics(dc, 212, ref metrics) == 0)
                {
                    CharTypeNative.GetLastError();
                    try
                    {
                        GdiNative.SelectObject(dc, oldFont);
                        GdiNative.DeleteDC(dc);
                    }
                    catch
                    {
                    }
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 10));
                }
                GdiNative.SelectObject(dc, oldFont);
                GdiNative.DeleteDC(dc);
            }
            MemoryStream stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            return stream;
        }

        protected void AddDescriptorEntry()
        {
            if (this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 17)))
            {
                return;
            }
            if (this.GetFontType() == CidFontType2.Type0)
            {
                return;
            }
            PageWrapper reference = new PageWrapper(this.FontDescriptor);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 17), reference);
        }

        protected void AddHeightEntry()
        {
            if (this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 2)))
            {
                return;
            }
            if (this.Height == 0)
            {
                return;
            }
            LongItem value = new LongItem((long)this.Height);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 2), value);
        }

        protected void AddFlagsEntry()
        {
            if (this.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 7)))
            {
                return;
            }
            if (this.Flags == 0)
            {
                return;
            }
            LongItem value = new LongItem((long)this.Flags);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 7), value);
        }

        protected void ApplyType0Subtype()
        {
            base.SetFontType(CidFontType2.Type0);
        }

        protected void AddToUnicodeEntry()
        {
            if (this.ToUnicode == null)
            {
                return;
            }
            PageWrapper reference = new PageWrapper(this.ToUnicode);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 17), reference);
        }

        protected void AddWidthsEntry()
        {
            if (this.FontDictionary == null)
            {
                return;
            }
            ElementList list = new ElementList();
            PageWrapper reference = new PageWrapper(this.FontDictionary);
            list.AddElement(reference);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("Ÿž", 13), list);
        }
    }
}
