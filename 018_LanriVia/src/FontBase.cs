using DradaVexPdf;
using System;
using System.Drawing;

namespace LanriVia
{
    internal abstract class FontBase : BaseElement, IFont
    {
		private ChildEntry baseFont;

		private float fontSize;

		private FontSubtype fontType;

		private StandardFont fontFamily;

		private FontEncoding encoding;

		private bool isStandard;

		private FontDescriptor2 fontDescriptor;

		private bool isSymbolic;

		private bool isItalic;

		private bool isFixedPitch;

		private bool isEmbedded;

		private bool isInitialized;

		public abstract float LineHeight();

		protected internal abstract float Ascender();

		protected internal abstract float Descender();

		protected internal abstract float SpaceWidth();

		public StandardFont GetFontFamily()
		{
			return this.fontFamily;
		}

		public FontSubtype GetFontType()
		{
			return this.fontType;
		}

		public virtual bool GetIsSymbolic()
		{
			return this.isSymbolic;
		}

		public virtual void SetIsSymbolic(bool value)
		{
			if (this.isSymbolic != value)
			{
                this.isSymbolic = value;
			}
		}

		public virtual bool GetIsItalic()
		{
			return this.isItalic;
		}

		public virtual void SetIsItalic(bool value)
		{
			if (this.isItalic != value)
			{
				this.isItalic = value;
			}
		}

		public virtual bool GetIsFixedPitch()
		{
			return this.isFixedPitch;
		}

		public virtual void SetIsFixedPitch(bool value)
		{
			if (this.isFixedPitch != value)
			{
				this.isFixedPitch = value;
			}
		}

		public virtual bool GetIsEmbedded()
		{
			return this.isEmbedded;
		}

		public virtual void SetIsEmbedded(bool value)
		{
			if (this.isEmbedded != value)
			{
				this.isEmbedded = value;
			}
		}

		public FontEncoding GetEncoding()
		{
			return this.encoding;
		}

		public void SetEncoding(FontEncoding value)
		{
			if (this.encoding != value)
			{
				this.encoding = value;
			}
		}

		public void SetIsStandard(bool value)
		{
			if (this.isStandard != value)
			{
				this.isStandard = value;
			}
		}

		public bool GetIsVertical()
		{
			return this.isVertical;
		}

		public void SetIsVertical(bool value)
		{
			if (this.isVertical != value)
			{
				this.isVertical = value;
			}
		}

		public virtual string GetFontFamilyName()
		{
			return PdfNumberFormatter.GetName(this.GetFontFamily());
		}

		protected internal ChildEntry GetBaseFont()
		{
			return this.baseFont;
		}

		protected internal void SetBaseFont(ChildEntry value)
		{
			if (value == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 4));
			}
			this.baseFont = value;
		}

		internal FontDescriptor2 GetFontDescriptor()
		{
			return this.fontDescriptor;
		}

		internal void SetFontDescriptor(FontDescriptor2 value)
		{
			if (this.fontDescriptor != value)
			{
				this.fontDescriptor = value;
			}
		}

		internal string GetBaseFontName()
		{
			return this.baseFont.GetName();
		}

		internal void SetInitialized(bool value)
		{
			if (this.isInitialized != value)
			{
				this.isInitialized = value;
			}
		}

		private bool isVertical = true;

		public FontBase()
        {
            this.fontFamily = StandardFont.Helvetica;
            this.Initialize();
        }

        protected FontBase(StandardFont family)
        {
            this.fontFamily = family;
            this.Initialize();
        }

        public SizeF MeasureString(string text)
        {
            if (text == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 0));
            }
            if (text.Length == 0)
            {
                return SizeF.Empty;
            }
            SizeF result = SizeF.Empty;
            string[] array = PdfNumberFormatter.SplitLines(text);
            float num = 0f;
            for (int num2 = 0; num2 < array.Length; num2++)
            {
                string line = array[num2];
                if (line != null && line.Length > 0)
                {
                    num = Math.Max(num, this.MeasureWidth(line));
                }
            }
            result.Width = num;
            result.Height = array.Length * this.LineHeight();
            return result;
        }

        public virtual float GetCharWidth(char c)
        {
            int num = c - ' ';
            if (num < 0)
            {
                num = 0;
            }
            if (num >= this.GetWidthTable().Length)
            {
                throw new IndexOutOfRangeException(PdfDocumentControl.DecryptString("", 2));
            }
            return this.GetWidthTable()[num] * 0.001f * this.GetFontSize();
        }

        public virtual float MeasureWidth(string text)
        {
            if (text == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 14));
            }
            float num = 0f;
            for (int num2 = 0; num2 < text.Length; num2++)
            {
                char c = text[num2];
                if (!PdfNumberFormatter.IsControlChar(c))
                {
                    num += this.GetCharWidth(c);
                }
            }
            num += 2f * this.SpaceWidth();
            return num;
        }

        public virtual float GetWidths(ushort[] glyphs)
        {
            throw new Exception(PdfDocumentControl.DecryptString("", 10));
        }

        public virtual string GetName()
        {
            return PdfDocumentControl.DecryptString("", 14);
        }

        public virtual int[] GetWidthTable()
        {
            return FontWidthTables.DefaultWidths;
        }

        public virtual float GetFontSize()
        {
            return this.fontSize;
        }

        public virtual void SetFontSize(float value)
        {
            if (this.fontSize != value)
            {
                lock (this)
                {
                    this.fontSize = value;
                }
            }
        }

        public virtual Font CreateFont()
        {
            return new Font(PdfDocumentControl.DecryptString("", 16), 10f, GraphicsUnit.Point);
        }

        public virtual IFont CreateFrom(DocumentContext context)
        {
            return this.CreateClone();
        }

        public virtual IFont CreateClone()
        {
            IFont result = null;
            if (this.GetFontDescriptor() == default(FontDescriptor2))
            {
                result = FontFactory.BuildStandardFont(this.GetFontFamily());
                result.SetFontSize(this.GetFontSize());
            }
            return result;
        }

        public virtual bool IsSameFont(FontBase other)
        {
            bool result = false;
            if (other != null)
            {
                if (this.GetFontFamilyName() == other.GetFontFamilyName())
                {
                    result = this.GetFontDescriptor() == other.GetFontDescriptor();
                }
            }
            return result;
        }

        public override void Render(RenderContext context)
        {
            if (context == null)
            {
                throw new Exception(PdfDocumentControl.DecryptString("", 0));
            }
            this.AddNameEntries();
            AddFontEntries();
            base.Render(context);
            this.SetInitialized(true);
        }

        protected internal virtual void ReadFrom(DocumentContext context)
        {
            this.LoadBaseFont(context);
        }

        private void Initialize()
        {
            this.fontType = FontSubtype.Type1;
            this.encoding = FontEncoding.WinAnsiEncoding;
            this.fontSize = 12f;
            if (!this.ContainsKey(PdfDocumentControl.DecryptString("", 10)))
            {
                ChildEntry entry = new ChildEntry(PdfDocumentControl.DecryptString("", 10));
                base.Add(PdfDocumentControl.DecryptString("", 10), entry);
            }
        }

        protected internal virtual void LoadBaseFont(DocumentContext context)
        {
            string @string = context.ReadName();
            this.baseFont = new ChildEntry(@string);
        }

        protected void SetFontType(FontSubtype type)
        {
            this.fontType = type;
        }

        protected virtual void AddNameEntries()
        {
            ChildEntry entry = new ChildEntry(this.GetFontType().ToString());
            base.Add(PdfDocumentControl.DecryptString("", 1), entry);
            ChildEntry entry2 = new ChildEntry(this.GetBaseFontName());
            base.Add(PdfDocumentControl.DecryptString("", 1), entry2);
            ChildEntry entry3 = new ChildEntry(this.GetName());
            base.Add(PdfDocumentControl.DecryptString("", 1), entry3);
        }

        protected virtual void AddFontEntries()
        {
            if (this.GetEncoding() == default(FontEncoding))
            {
                return;
            }
            string text;
            if (this.GetEncoding() == FontEncoding.IdentityH)
            {
                text = PdfDocumentControl.DecryptString("", 13);
            }
            else
            {
                text = this.GetEncoding().ToString();
            }
            ChildEntry value = new ChildEntry(text);
            base.Add(PdfDocumentControl.DecryptString("", 13), value);
        }
    }
}
