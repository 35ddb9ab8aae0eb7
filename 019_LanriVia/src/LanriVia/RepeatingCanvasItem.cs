using System;
using System.Drawing;

namespace LanriVia
{
	internal class RepeatingCanvasItem : CanvasElementBase, FormCheckBoxNative, FormFieldImpl
	{
        private static RectangleF MakeSquare(RectangleF bounds)
		{
            float size = Math.Min(bounds.Height, bounds.Width);
			return new RectangleF(bounds.X, bounds.Y, size, size);
		}
        private bool isLocked;

        public bool GetIsLocked()
		{
            return this.isLocked;
		}

		public void SetIsLocked(bool value)
		{
			bool unchanged = this.isLocked == value;
			if (!unchanged)
			{
                this.isLocked = value;
			}
		}

		public RepeatingCanvasItem(CanvasContext context, RectangleF bounds) : base(context, RepeatingCanvasItem.MakeSquare(bounds))
        {
		}

		protected internal override string GetTitle()
		{
            return "6";
		}

        protected override void PrepareLayout()
		{
            base.PrepareLayout();
			this.AddFirstEntry();
            this.AddSecondEntry();
		}

        protected override RectangleF AdjustLocation(RectangleF bounds)
		{
            float size = Math.Min(bounds.Height, bounds.Width);
			return new RectangleF(0f, 0f, size, size);
		}

		protected override void Bind(ElementWalker walker)
		{
			bool isMissing = walker == null;
			if (isMissing)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			this.EnsureFont(walker);
			if (Style.GetFont() != 0)
			{
				this.DrawBackground((GetSettings().GetStart() as RepeatingCanvas).Layout());
			}
			else
			{
				this.DrawShadow((GetSettings().GetStart() as RepeatingCanvas).Layout());
			}
			if (!HasAppearance() || isLocked)
			{
				RectangleF bounds = CreateLayout().Bounds();
				PdfColor2 rect = Style.GetStrokeBrush();
				CanvasContent physicalGraphics = HasAppearance() ? (GetSettings().GetStart() as RepeatingCanvas).Layout() : (this.FindGroup("6") as RepeatingCanvas).Layout();
				this.DrawCheckMark(walker, bounds, rect, physicalGraphics);
			}
		}

		private void AddFirstEntry()
		{
            TextValue key = MakeKey("7");
            TextValue value = isLocked ? MakeKey("8") : MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            Add(key, value);
		}

        private void AddSecondEntry()
		{
            TextValue key = MakeKey("9");
            TextValue value = isLocked ? MakeKey("10") : MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            Add(key, value);
		}

        private void DrawCheckMark(ElementWalker walker, RectangleF bounds, PdfColor2 color, CanvasContent content)
		{
            float x = 0f;
            float y = 0f;
            FontHandle font = ((ElementCollection3)walker.Resources)[BuiltInFont.ZapfDingbats];
            float margin = bounds.Height * 0.2f;
            font.SetLineWidth(bounds.Height - margin);
            RectangleF area = bounds;
            RenderContext renderContext = content.CreateDefaultOptions();
            if (color.IsEmpty)
            {
                color = PdfColor2.FromColor(Color.Black);
            }
            renderContext.SetShadow(color);
            renderContext.SetDivider(StrokeDefaults.Default);
            SizeF textSize = content.MeasureTextSize("a", font);
            x = (area.Width - textSize.Width) / 2f;
            y = margin / 2f;
            if (HasAppearance())
            {
                x += area.X;
                y += area.Y;
            }
			content.DrawTextAtOnCanvas(x, y, "a", font, renderContext);
		}

		// an appearance given as one stream rather than as a stream for each state
		private bool HasAppearance()
		{
			return GetSettings().GetStart() != null;
		}

		private ElementGroup FindGroup(string name)
		{
            TextValue key = MakeKey(name);
            return ((RepeatingCanvas3)GetSettings()).Elements().GetItem(key);
		}

		private void EnsureFont(ElementWalker walker)
		{
			bool isMissing = ((ElementCollection3)walker.Resources)[BuiltInFont.ZapfDingbats] == null;
			if (isMissing)
			{
                FontHandle physicalFont = walker.Resources.AddPrimitive(BuiltInFont.ZapfDingbats);
                ((ElementFactory)walker.ContentWriter).RegisterFont(physicalFont);
			}
		}
	}
}
