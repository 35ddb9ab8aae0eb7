/*
 * Models a check box form field drawn on a canvas, with its bounds forced to a square. A selected
 * flag drives two entries that BuildLayout adds after the base layout. DrawWith makes sure the
 * ZapfDingbats font is present first. It then draws either the content or the outline, and unless
 * the element is ready and unselected, centres a glyph from that font inside the cursor bounds.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal class CheckBoxElement : CanvasElement, CheckBoxImpl, NativeFormField
	{
		private bool selected;

		/// <summary>
		/// Keeps the top-left corner and cuts the longer side, so 30x20 at (5,5) becomes 20x20 at
		/// (5,5); the constructor passes this square to the base.
		/// </summary>
		private static RectangleF MakeSquare(RectangleF bounds)
		{
			float side = Math.Min(bounds.Height, bounds.Width);
			return new RectangleF(bounds.X, bounds.Y, side, side);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsSelected()
		{
			return selected;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetSelected(bool value)
		{
			// Setting the current value again returns at once and changes nothing.
			if (selected == value)
			{
				return;
			}
			selected = value;
		}

		public CheckBoxElement(AnnotationParent parent, RectangleF bounds) : base(parent, MakeSquare(bounds))
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override string GetHeaderText()
		{
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12);
		}

		protected override void BuildLayout()
		{
			base.BuildLayout();
			this.AddSelectionEntry();
			this.AddStateEntry();
		}

		/// <summary>
		/// Unlike MakeSquare, this moves the square to the origin, so 30x20 at (5,5) becomes 20x20
		/// at (0,0).
		/// </summary>
		protected override RectangleF NormalizeBounds(RectangleF bounds)
		{
			float side = Math.Min(bounds.Height, bounds.Width);
			return new RectangleF(0f, 0f, side, side);
		}

		protected override void DrawWith(PdfContext context)
		{
			if (context == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			// Must run before DrawCheckMark, which looks this font up and sizes it.
			this.EnsureSymbolFont(context);
			if ((int)GetCurrentState().ᦲ() != 0)
			{
				this.DrawContent(GetCanvas().og());
			}
			else
			{
				DrawOutline(GetCanvas().og());
			}
			// A ready, unselected box stops here; otherwise the mark goes onto the canvas when
			// ready, or onto a newly created appearance when not.
			if (IsReady() && !IsSelected())
			{
				return;
			}
			RectangleF bounds = GetCursor().ᜀ();
			PdfColor2 color = GetCurrentState().ᦶ();
			BezierDrawer drawer;
			if (IsReady())
			{
				drawer = GetCanvas().og();
			}
			else
			{
				drawer = this.CreateAppearance(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)).og();
			}
			this.DrawCheckMark(context, bounds, color, drawer);
		}

		private void AddSelectionEntry()
		{
			TextElement key = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			TextElement value;
			if (selected)
			{
				value = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			else
			{
				value = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			Add(key, (IPdfObject)value);
		}

		private void AddStateEntry()
		{
			TextElement key = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			TextElement value;
			if (selected)
			{
				value = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			else
			{
				value = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			Add(key, (IPdfObject)value);
		}

		private void DrawCheckMark(PdfContext context, RectangleF bounds, PdfColor2 color, BezierDrawer drawer)
		{
			TextFont font = (context.mn() as FontCollection).FindItem(FontReference.ZapfDingbats);
			// With a height of 20, the margin is 4 and the glyph size is set to 16.
			float margin = bounds.Height * 0.2f;
			font.ᢏ(bounds.Height - margin);
			RenderContext renderContext = context.ᝂ();
			PdfColor2 markColor;
			// An empty colour falls back to black.
			if (color.IsEmpty())
			{
				markColor = PdfColor2.FromColor(Color.Black);
			}
			else
			{
				markColor = color;
			}
			renderContext.sa(markColor);
			renderContext.ᤄ(DrawFlags.ᜁ);
			SizeF markSize = drawer.ᢄ(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), font);
			// This centres the mark horizontally and puts half the margin above it: width 20 and
			// mark width 12 give x = 4, and a margin of 4 gives y = 2.
			float x = (bounds.Width - markSize.Width) / 2f;
			float y = margin / 2f;
			// The bounds origin is added only when the mark is drawn on the element's own canvas.
			if (IsReady())
			{
				x += bounds.X;
				y += bounds.Y;
			}
			drawer.ᠡ(x, y, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), font, renderContext);
		}

		private ElementCloneResult CreateAppearance(string stateName)
		{
			TextElement name = jy(stateName);
			return (this.GetRenderInfo() as IFontProvider).aif().ᜮ(name);
		}

		private void EnsureSymbolFont(PdfContext context)
		{
			// The font is added and registered only once, so later calls find it and return.
			if ((context.mn() as FontCollection).FindItem(FontReference.ZapfDingbats) != null)
			{
				return;
			}
			TextFont font = context.mn().AddFromFontHandle(FontReference.ZapfDingbats);
			(context.ᜧ() as PageBuilder).RegisterFont(font);
		}
	}
}
