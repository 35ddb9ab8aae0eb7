#pragma warning disable 1591

using System;
using System.Drawing;

namespace LanriVia
{
	internal abstract class CanvasElement2 : PdfDictionary, FontHandle
	{
		private TextValue text;
		
		private float fontSize;

		private CidFontType2 fontType;
		private BuiltInFont fontName;
		private FontEncoding fontEncoding;
		private bool isPrepared;
		private bool isInitialized = true;
		private TextStyle style;
		private bool isDirty;
		private bool isLocked;
		private bool isVisible;
		private bool isActive;
		private bool isReady;

		public abstract float GetLineHeight();

		protected internal abstract float GetAscender();

		protected internal abstract float GetDescender();

		protected internal abstract float GetSpaceWidth();

		public BuiltInFont GetFontName()
		{
			return this.fontName;
		}

		public CidFontType2 GetFontType()
		{
			return this.fontType;
		}

		public virtual bool IsDirty()
		{
			return this.isDirty;
		}

		public virtual void SetIsDirty(bool A_0)
		{
			if (this.isDirty != A_0)
			{
				this.isDirty = A_0;
			}
		}

		public virtual bool IsLocked()
		{
			return this.isLocked;
		}

		public virtual void SetIsLocked(bool A_0)
		{
			if (this.isLocked != A_0)
			{
				this.isLocked = A_0;
			}
		}

		public virtual bool IsVisible()
		{
			return this.isVisible;
		}

		public virtual void SetIsVisible(bool A_0)
		{
			if (this.isVisible != A_0)
			{
				this.isVisible = A_0;
			}
		}

		public virtual bool IsActive()
		{
			return this.isActive;
		}

		public virtual void SetIsActive(bool A_0)
		{
			if (this.isActive != A_0)
			{
				this.isActive = A_0;
			}
		}

		public FontEncoding GetFontEncoding()
		{
			return this.fontEncoding;
		}

		public void SetFontEncoding(FontEncoding A_0)
		{
			if (this.fontEncoding != A_0)
			{
				this.fontEncoding = A_0;
			}
		}

		public void SetIsPrepared(bool A_0)
		{
			if (this.isPrepared != A_0)
			{
				this.isPrepared = A_0;
			}
		}

		public bool IsInitialized()
		{
			return this.isInitialized;
		}

		public void SetIsInitialized(bool A_0)
		{
			if (this.isInitialized != A_0)
			{
				this.isInitialized = A_0;
			}
		}

		public virtual string GetFontKey()
		{
			return PdfHelper.EnumToString(GetFontName());
		}

		protected internal TextValue GetText()
		{
			return text;
		}

		protected internal void SetText(TextValue A_0)
		{
			if (TextValue.SameValue(A_0, null))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			text = A_0;
		}

		internal TextStyle GetStyle()
		{
			return this.style;
		}

		internal void SetStyle(TextStyle A_0)
		{
			if (this.style != A_0)
			{
				this.style = A_0;
			}
		}

		internal string GetTextString()
		{
			return text.Text;
		}

		internal void SetIsReady(bool A_0)
		{
			if (this.isReady != A_0)
			{
				this.isReady = A_0;
			}
		}

		public CanvasElement2()
		{
			this.fontName = BuiltInFont.Helvetica;
			this.Initialize();
		}

		protected CanvasElement2(BuiltInFont A_0)
		{
			this.fontName = A_0;
			this.Initialize();
		}

		public SizeF MeasureText(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			if (A_0.Length == 0)
			{
				return SizeF.Empty;
			}
			SizeF result = SizeF.Empty;
			string[] lines = PdfHelper.MatchGroupValues(A_0);
			float maxWidth = 0f;
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line != null && line.Length > 0)
				{
					maxWidth = Math.Max(maxWidth, GetTextWidth(line));
				}
			}
			result.Width = maxWidth;
			result.Height = lines.Length * GetLineHeight();
			return result;
		}

		public virtual float GetCharWidth(char A_0)
		{
			int index = A_0 - 32;
			if (index < 0)
			{
				index = 0;
			}
			if (index >= GetCharWidthTable().Length)
			{
				throw new IndexOutOfRangeException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			return GetCharWidthTable()[index] * 0.001f * GetFontSize();
		}

		public virtual float GetTextWidth(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			float result = 0f;
			for (int i = 0; i < A_0.Length; i++)
			{
				char c = A_0[i];
				if (!PdfHelper.IsNewLineChar(c))
				{
					result += GetCharWidth(c);
				}
			}
			result += 2f * GetSpaceWidth();
			return result;
		}

		public virtual float ReadWidths(ushort[] A_0)
		{
			throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
		}

		public virtual string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
		}

		public virtual int[] GetCharWidthTable()
		{
			return GlyphWidths.DefaultWidths;
		}

		public virtual float GetFontSize()
		{
			return this.fontSize;
		}

		public virtual void SetFontSize(float A_0)
		{
			if (this.fontSize != A_0)
			{
				lock (this)
				{
					this.fontSize = A_0;
				}
			}
		}

		public virtual System.Drawing.Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), 10f, GraphicsUnit.Point);
		}

		string FontHandle.GetName() { return GetFontKey(); }
		float FontHandle.GetWidth() { return GetLineHeight(); }
		float FontHandle.GetLineWidth() { return GetFontSize(); }
		void FontHandle.SetLineWidth(float A_0) { SetFontSize(A_0); }
		bool FontHandle.IsClipped() { return IsDirty(); }
		bool FontHandle.IsStroked() { return IsLocked(); }
		bool FontHandle.IsDashed() { return IsVisible(); }
		bool FontHandle.IsShadowed() { return IsActive(); }
		BuiltInFont FontHandle.GetBounds() { return GetFontName(); }
		float FontHandle.MeasureChar(char A_0) { return GetCharWidth(A_0); }
		float FontHandle.MeasureString(string A_0) { return GetTextWidth(A_0); }
		float FontHandle.MeasureGlyphs(ushort[] A_0) { return ReadWidths(A_0); }
		SizeF FontHandle.MeasureTextSize(string A_0) { return MeasureText(A_0); }
		Font FontHandle.GetFont() { return CreateFont(); }
		FontHandle FontHandle.CreateNestedCanvas(ElementWalker A_0) { return Build(A_0); }

		public virtual FontHandle Build(ElementWalker A_0)
		{
			return CreateCopy();
		}

		public virtual FontHandle CreateCopy()
		{
			FontHandle result = null;
			if (this.GetStyle() == default(TextStyle))
			{
				result = FontFactory.CreateStandardFontDefinition(GetFontName());
				result.SetLineWidth(GetFontSize());
			}
			return result;
		}

		public virtual bool IsEquivalentTo(CanvasElement2 A_0)
		{
			if (A_0 == null)
			{
				return false;
			}
			if (!(GetFontKey() == A_0.GetFontKey()))
			{
				return false;
			}
			return this.GetStyle() == A_0.GetStyle();
		}

		public override void Serialize(PdfStreamWriter A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			AddFontEntries();
			AddEncodingEntries();
			base.Serialize(A_0);
			this.SetIsReady(true);
		}

		protected internal virtual void Read(ElementWalker A_0)
		{
			ReadText(A_0);
		}

		private void Initialize()
		{
			this.fontType = CidFontType2.Type1;
			this.fontEncoding = FontEncoding.WinAnsiEncoding;
			this.fontSize = 12f;
			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
			{
				TextValue value = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), value);
			}
		}

		protected internal virtual void ReadText(ElementWalker A_0)
		{
			string id = A_0.GenerateId();
			text = new TextValue(id);
		}

		protected void SetFontType(CidFontType2 A_0)
		{
			if (this.fontType != A_0)
			{
				this.fontType = A_0;
			}
		}

		protected virtual void AddFontEntries()
		{
			int a_ = 9;
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", a_), new TextValue(this.GetFontType().ToString()));
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", a_), new TextValue(this.GetTextString()));
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", a_), new TextValue(this.GetFontResourceKey()));
		}

		protected virtual void AddEncodingEntries()
		{
			if (this.GetFontEncoding() == default(FontEncoding))
			{
				return;
			}
			string value;
			if (this.GetFontEncoding() == FontEncoding.IdentityH)
			{
				value = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
			}
			else
			{
				FontEncoding x = this.GetFontEncoding();
				value = x.ToString();
			}
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new TextValue(value));
		}
	}
}
