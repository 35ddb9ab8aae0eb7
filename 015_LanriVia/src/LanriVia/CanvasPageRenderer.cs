using LanriVia;
using System;
using System.Drawing;
using DradaVexPdf;
namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		public string RenderInRect(PointF location, SizeF size, string text, StyleInfo style, RectangleF clip)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 17));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 17));
			}
			RectangleF bounds = new RectangleF(location, size);
			return this.RenderCore(bounds, text, style, null, clip);
		}
		public string RenderWithWidth(PointF location, float width, string text, StyleInfo style, IRenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 1));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 1));
			}
			SizeF measured = this.MeasureWithWidth(text, style, width, context);
			RectangleF bounds = new RectangleF(location, new SizeF(width, measured.Height));
			return this.RenderCore(bounds, text, style, context, RectangleF.Empty);
		}
		public string RenderWithCanvas(PointF location, SizeF size, string text, StyleInfo style, RectangleF clip, IRenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 15));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 15));
			}
			RectangleF bounds = new RectangleF(location, size);
			return this.RenderCore(bounds, text, style, context, clip);
		}
		public string RenderInBounds(RectangleF bounds, string text, StyleInfo style)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 19));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 19));
			}
			return this.RenderCore(bounds, text, style, null, RectangleF.Empty);
		}
		public string RenderOnCanvas(RectangleF bounds, string text, StyleInfo style, IRenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 9));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 9));
			}
			if (context == null)
			{
				context = this.CreateDefaultContext();
			}
			return this.RenderCore(bounds, text, style, context, RectangleF.Empty);
		}
		public string RenderWithClip(RectangleF bounds, string text, StyleInfo style, RectangleF clip)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 8));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 8));
			}
			return this.RenderCore(bounds, text, style, null, clip);
		}
		public string RenderCore(RectangleF bounds, string text, StyleInfo style, IRenderContext context, RectangleF clip)
		{
			if (context != null)
			{
				context.ᣔ(RectangleF.Empty);
				context.ᣒ(-1);
			}
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 19));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 19));
			}
			if (this.Renderer != null)
			{
				RenderCommand command = new RenderCommand(EnumHelper.ᜀ(new object[]
				{
					bounds,
					text,
					style,
					context,
					clip
				}), CommandKinds.ᜂ);
				this.OnStateChanged(command);
				if (command.ᜅ())
				{
					return string.Empty;
				}
			}
			EnumHelper.ᜀ(style, true);
			if (this.ᜅ(bounds, text, style, context, clip))
			{
				return string.Empty;
			}
			LayoutState footerLine = this.PrepareFooterLine(context);
			LayoutState headerLine = this.PrepareHeaderLine(context);
			RectangleF empty = RectangleF.Empty;
			if (context != null || this.ox() != empty || clip != empty)
			{
				this.ᜅ(context, clip);
			}
			if (this.PlaceTextSegment(bounds.X, bounds.Y, true, context))
			{
				bounds.Location = this.ᜋ(-2f * this.ᜏ(), 0f);
			}
			this.alp(context);
			if (!headerLine.ᜏ())
			{
				this.DrawBorderedShape(bounds, context);
			}
			RectangleF outerBounds = bounds;
			if (context != null)
			{
				if (context.ᤋ())
				{
					bounds.X += headerLine.ᜉ();
					bounds.Y += headerLine.ᜌ();
					bounds.Width -= headerLine.ᜉ() + headerLine.ᜊ();
					bounds.Height -= headerLine.ᜋ() + headerLine.ᜌ();
				}
				else
				{
					bounds.X += headerLine.ᜉ() / 2f;
					bounds.Y += headerLine.ᜌ() / 2f;
					bounds.Width -= (headerLine.ᜊ() + headerLine.ᜉ()) / 2f;
					bounds.Height -= (headerLine.ᜋ() + headerLine.ᜌ()) / 2f;
				}
				outerBounds = bounds;
				bounds.X += footerLine.ᜉ();
				bounds.Y += footerLine.ᜌ();
				bounds.Width -= footerLine.ᜉ() + footerLine.ᜊ();
				bounds.Height -= footerLine.ᜋ() + footerLine.ᜌ();
			}
			this.RenderRegion(clip, context);
			bounds = this.ᜊ(bounds);
			if (context != null)
			{
				PdfColor background = context.rx();
				if (!background.ᜊ())
				{
					context.rv(0f);
					this.ᜆ(outerBounds, context);
				}
			}
			this.ᜇ(context, bounds);
			string @add = this.ᜅ(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, style, context);
			if (context != null)
			{
				context.ᣔ(new RectangleF(bounds.X, bounds.Y, bounds.Width, System.Math.Min(bounds.Height, this.GetDefaultAlignedX(bounds.Y))));
			}
			IElementKey element = this.alv() as IElementKey;
			if (element != null)
			{
				context.ᣒ(this.Measurer.mm().tv(element));
			}
			if (this.ᜅ(clip, context))
			{
				this.ᜑ(context);
			}
			this.FinishPage();
			return @add;
		}
		public string RenderBlock(RectangleF bounds, string text, ushort[] glyphs, bool useGlyphs, StyleInfo style, IRenderContext context, RectangleF clip, bool flag)
		{
			if (context != null)
			{
				context.ᣔ(RectangleF.Empty);
				context.ᣒ(-1);
			}
			if (!useGlyphs && text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 14));
			}
			if (useGlyphs && glyphs == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 14));
			}
			if (style == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b(" W^b\bb_Aû÷", 14));
			}
			EnumHelper.ᜀ(style, true);
			if (this.ᜅ(clip, context))
			{
				this.ᜅ(context, clip);
			}
			string result = string.Empty;
			try
			{
				if (this.PlaceTextSegment(bounds.X, bounds.Y, true, context))
				{
					bounds.Location = this.ᜋ(-2f * this.ᜏ(), 0f);
				}
				RectangleF outerBounds = bounds;
				this.RenderRegion(clip, context);
				bounds = this.ᜊ(bounds);
				if (context != null)
				{
					PdfColor background = context.rx();
					if (!background.ᜊ())
					{
						context.rv(0f);
						this.ᜆ(outerBounds, context);
					}
				}
				this.ᜇ(context, bounds);
				result = this.ᜅ(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, glyphs, useGlyphs, style, context, flag);
				if (context != null)
				{
					context.ᣔ(new RectangleF(bounds.X, bounds.Y, bounds.Width, System.Math.Min(bounds.Height, this.GetDefaultAlignedX(bounds.Y))));
				}
				IElementKey element = this.alv() as IElementKey;
				if (element != null)
				{
					context.ᣒ(this.Measurer.mm().tv(element));
				}
			}
			finally
			{
				if (this.ᜅ(clip, context))
				{
					this.ᜑ(context);
				}
				this.FinishPage();
			}
			return result;
		}
	}
}
