using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		#region Private methods

		private void DrawWrappedText(float x, float y, string text, ushort[] glyphs, bool useGlyphs, StyleInfo style,
			IRenderContext context, bool absolutePosition)
		{
			string[] texts;
			string lineText;
			string[] words;
			float spaceWidth;
			bool justify;
			System.Drawing.PointF origin;

			if (!useGlyphs && text == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¢䋿匛", 11));
			}

			if (useGlyphs && glyphs == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¢䋿匛", 11));
			}

			if (style == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¢䋿匛", 11));
			}

			if (useGlyphs && glyphs.Length == 0)
			{
				return;
			}

			texts = null;
			lineText = null;

			if (useGlyphs)
			{
				FontLoader htmlString2 = (style as ContentElement).ᜇ() as FontLoader;
				if (htmlString2 == null)
				{
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¢䋿匛", 11));
				}

				texts = new string[1];
				texts[0] = TextUtils.ᜀ(htmlString2, glyphs);
			}
			else
			{
				lineText = text;
				texts = TextUtils.ᜀ(text, style, context, true);
			}

			words = null;
			spaceWidth = 3f;

			if (!useGlyphs && texts.Length > 1)
			{
				spaceWidth = style.abl(' ');
				spaceWidth = EnumHelper.ᜀ(spaceWidth);
			}

			justify = context != null ? context.rb() : false;

			if (absolutePosition)
			{
				origin = this.ᜋ(x, y);
			}
			else
			{
				origin = new System.Drawing.PointF(x, y);
			}

			if (context != null)
			{
				PrepareHeaderLine();
			}

			if (!useGlyphs && texts.Length > 1)
			{
				words = text.Split((char[])null);
				if (justify)
				{
					words = TextUtils.ᜀ(words);
				}
			}

			try
			{
				this.ᜆ();
				this.ᜅ(style);

				ContentElement element = style as ContentElement;
				bool isFont = element.ᜆ() is FontLoader;

				if (isFont && element.ᜆ().ᢔ())
				{
					PathBuilder textBlock2 = new PathBuilder();
					textBlock2.ᜇ(origin.X, origin.Y);
					textBlock2.ᜉ(0f, 12f);
					this.ᜇ(textBlock2);
				}
				else
				{
					this.ᜅ(origin.X, origin.Y, context);
				}

				if (context != null && isFont && element.ᜆ().ᢖ())
				{
					context.ᤜ(TextStyle.ᜂ);
					this.ᜅ(context, context.rz());
					this.WriteNumber(0.55f);
				}

				bool isBox = element.ᜆ() is BoxElement;
				float scale = this.ᜅ(context);
				int text_count = texts.Length;

				for (int i = 0; i < text_count; i++)
				{
					if (i != 0)
					{
						string s = words[i - 1];
						System.Drawing.SizeF size = this.MeasureTextWithGlyphs(s, null, false, style, context);
						float fsize = context != null ? context.ro() : 0f;
						float wordSpacing = context != null ? context.rq() : 0f;
						float advance = spaceWidth + fsize + wordSpacing;

						if (scale != LayoutConstants2.ᜧ())
						{
							advance *= scale;
						}

						this.ᜊ(size.Width + advance, 0f);
					}

					this.ᜅ(texts[i], context, isFont, isBox);
					FinishPage();
				}

				this.ᜅ();
			}
			finally
			{
				if (context != null)
				{
					PrepareFooterLine();
				}

				FinishPage();

				if (!absolutePosition)
				{
					origin = this.ᜅ(x, y);
					x = origin.X;
					y = origin.Y;
				}

				if (context == null)
				{
					context = this.CreateDefaultContext();
				}

				float lineWidth = context.ru();
				context.rv(style.ᢎ() / 20f);
				this.DrawLinedText(x, y, lineText, glyphs, useGlyphs, style, context);
				this.ᜅ(x, y, lineText, glyphs, useGlyphs, style, context);
				context.rv(lineWidth);
				FinishPage();
			}
		}

		private void DrawUnderline(float x, float y, string text, StyleInfo style,
			IRenderContext context)
		{
			float lineY;
			System.Drawing.SizeF size;

			if (text == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("専㠔囅", 9));
			}

			if (style == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("자\\匼", 9));
			}

			lineY = y + context.ru() * 2.0f;

			if (style.ᢐ() == false)
			{
				return;
			}

			size = WrapTextSize(text, style, context);
			this.ᠲ(x, lineY, x + size.Width, lineY, context);
		}

		private void DrawLinedText(float x, float y, string text, ushort[] glyphs,
			bool useGlyphs, StyleInfo style, IRenderContext context)
		{
			float lineY;
			System.Drawing.SizeF size;

			if (!useGlyphs && text == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\x0085ܶ碻", 1));
			}

			if (useGlyphs && glyphs == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\x0097䰇㶲", 1));
			}

			if (style == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\0\0ݗ沢", 1));
			}

			lineY = y + context.ru() * 2.0f;

			if (style.ᢐ() == false)
			{
				return;
			}

			size = this.MeasureTextWithGlyphs(text, glyphs, useGlyphs, style, context);
			this.ᠲ(x, lineY, x + size.Width, lineY, context);
		}

		private void DrawCenteredLine(float x, float y, string text,
			StyleInfo style, IRenderContext context)
		{
			System.Drawing.SizeF size;
			ContentElement element;

			if (text == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("͖啣㾖", 1));
			}

			if (style == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("͖啣㾖", 1));
			}

			if (style.ᢒ() == false)
			{
				return;
			}

			size = WrapTextSize(text, style, context);
			element = style as ContentElement;
			y -= this.ᜅ(style, context) + element.aoa();
			y += size.Height / 2.0f;
			this.ᠲ(x, y, x + size.Width, y, context);
		}

		#endregion Private methods
	}
}
