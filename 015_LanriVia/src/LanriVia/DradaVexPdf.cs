using System.Drawing;

namespace LanriVia
{
	internal class FontTable
	{
		private int offset;

		public int Scale;

		private int length;

		public int Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				if (this.offset == value)
				{
					return;
				}
				this.offset = value;
			}
		}

		public int CurrentScale
		{
			get
			{
				return this.Scale;
			}
			set
			{
				if (this.Scale == value)
				{
					return;
				}
				this.Scale = value;
			}
		}

		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				if (this.length == value)
				{
					return;
				}
				this.length = value;
			}
		}

		public FontTable()
		{
		}
	}

	internal class HeaderStyle : CanvasSection
	{
		public override float GetScale()
		{
			return 1.303f * ᢎ();
		}

		public override int[] GetBounds()
		{
			return FontTables.ᜉ;
		}

		public override string GetLabel()
		{
			int num = 8;
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", num);
		}

		protected internal override float GetLineHeight()
		{
			return 1.01f * ᢎ();
		}

		protected internal override float GetBaselineOffset()
		{
			return -0.293f * ᢎ();
		}

		protected internal override float GetSpacing()
		{
			return 0f;
		}

		public HeaderStyle()
			: base(StandardFontCode.Symbol)
		{
		}

		public override System.Drawing.Font CreateFont()
		{
			int num = 13;
			return new System.Drawing.Font(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("", num), ᢎ(), System.Drawing.FontStyle.Regular);
		}

		protected override void Initialize()
		{
		}
	}
}
