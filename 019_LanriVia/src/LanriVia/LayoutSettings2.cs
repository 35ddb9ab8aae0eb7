using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Holds a start, an offset and an end value used in layout.
	/// </summary>
	internal class LayoutSettings2
	{
		private int start;

		public int Offset;

		private int end;

		public int Start
		{
			get
			{
				return start;
			}
			set
			{
				if (start != value)
				{
					start = value;
				}
			}
		}

		public int CurrentOffset
		{
			get
			{
				return Offset;
			}
			set
			{
				if (Offset != value)
				{
					Offset = value;
				}
			}
		}

		public int End
		{
			get
			{
				return end;
			}
			set
			{
				if (end != value)
				{
					end = value;
				}
			}
		}

		public LayoutSettings2()
		{
		}
	}

	/// <summary>
	/// The standard Helvetica Bold font.
	/// </summary>
	internal class HelveticaBoldFont : CanvasElement2
	{
		public HelveticaBoldFont() : base(BuiltInFont.HelveticaBold)
		{
		}

		public override float GetLineHeight()
		{
			return 1.19f * GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.HelveticaBold;
		}

		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
		}

		protected internal override float GetAscender()
		{
			return 0.962f * GetFontSize();
		}

		protected internal override float GetDescender()
		{
			return -0.228f * GetFontSize();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), GetFontSize(), FontStyle.Bold);
		}
	}

	/// <summary>
	/// The standard Helvetica Bold Oblique font.
	/// </summary>
	internal class HelveticaBoldObliqueFont : CanvasElement2
	{
		public HelveticaBoldObliqueFont() : base(BuiltInFont.HelvetivaBoldOblique)
		{
		}

		public override float GetLineHeight()
		{
			return 1.19f * GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.HelveticaBold;
		}

		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6);
		}

		protected internal override float GetAscender()
		{
			return 0.962f * GetFontSize();
		}

		protected internal override float GetDescender()
		{
			return -0.228f * GetFontSize();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), GetFontSize(), FontStyle.Bold | FontStyle.Italic);
		}
	}

	/// <summary>
	/// The standard Helvetica font.
	/// </summary>
	internal class HelveticaFont : CanvasElement2
	{
		public HelveticaFont() : base(BuiltInFont.Helvetica)
		{
		}

		public override float GetLineHeight()
		{
			return 1.156f * GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.Helvetica;
		}

		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
		}

		protected internal override float GetAscender()
		{
			return 0.931f * GetFontSize();
		}

		protected internal override float GetDescender()
		{
			return -0.225f * GetFontSize();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), GetFontSize(), FontStyle.Regular);
		}
	}

	/// <summary>
	/// The standard Helvetica Oblique font.
	/// </summary>
	internal class HelveticaObliqueFont : CanvasElement2
	{
		public HelveticaObliqueFont() : base(BuiltInFont.HelveticaOblique)
		{
		}

		public override float GetLineHeight()
		{
			return 1.156f * GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.Helvetica;
		}

		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
		}

		protected internal override float GetAscender()
		{
			return 0.931f * GetFontSize();
		}

		protected internal override float GetDescender()
		{
			return -0.225f * GetFontSize();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), GetFontSize(), FontStyle.Italic);
		}
	}

	/// <summary>
	/// The standard Symbol font.
	/// </summary>
	internal class SymbolFont : CanvasElement2
	{
		public SymbolFont() : base(BuiltInFont.Symbol)
		{
		}

		public override float GetLineHeight()
		{
			return 1.303f * GetFontSize();
		}

		public override int[] GetCharWidthTable()
		{
			return GlyphWidths.Symbol;
		}

		public override string GetFontResourceKey()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
		}

		protected internal override float GetAscender()
		{
			return 1.01f * GetFontSize();
		}

		protected internal override float GetDescender()
		{
			return -0.293f * GetFontSize();
		}

		protected internal override float GetSpaceWidth()
		{
			return 0f;
		}

		public override Font CreateFont()
		{
			return new Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), GetFontSize(), FontStyle.Regular);
		}

		/// <summary>
		/// The Symbol font uses its built-in encoding, so no entries are added.
		/// </summary>
		protected override void AddEncodingEntries()
		{
		}
	}
}
