/*
 * Measures text, glyph runs and content boxes for the renderer, and creates page options, layers
 * and image elements. Sizes are worked out in PDF points through TransformUnit and turned back
 * into the caller's unit with TransformUnitInverse before they are returned. Padding and border
 * come from ResolveMargin and ResolveLength, and a null render context leaves both empty.
 * MeasureTextLines, MeasureGlyphs and MeasureWrappedText all end in MeasureContentHeight, which
 * turns a line count into a box height. The line counts come from LayoutLine.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		#region Measurement

		/// <summary>
		/// Delegates to MeasureText with a null context, so no padding, border or line-height
		/// override applies.
		/// </summary>
		public LineMetrics LayoutText(float width, float height, string text, TextFont font)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			
			return MeasureText(width, height, text, font, null);
		}
		
		public int CountTextLines(float width, string text, TextFont font, RenderContext renderContext)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			
			// The width reported through the out parameter of LayoutLine is discarded; only the
			// wrapped line count is returned.
			float w;
			return LayoutLine(width, text, font, renderContext, out w);
		}
		
		public int CountTextLinesDefault(float width, string text, TextFont font)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			
			// The font is not checked here; CountTextLines rejects a null font after this
			// delegates with no context.
			return CountTextLines(width, text, font, null);
		}
		
		public int CountPages(float height, TextFont font, RenderContext renderContext)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			
			double max_text_height = ComputeDimension(font, renderContext);
			
			// Rounds up so a partial line counts as a whole one: an offset of 100 points with a 12
			// point line height gives 8.33, returned as 9.
			return (int)Math.Ceiling(ComputeOffset(height, font, renderContext) / max_text_height);
		}
		
	    public int CountPagesDefault(float height, TextFont font)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			
			return CountPages(height, font, null);
		}
		
	    /// <summary>
	    /// The height in points is lineCount lines plus top and bottom padding and top and bottom
	    /// border, converted back to the caller's unit. For example, 3 lines of 12 points with
	    /// padding 2 and 2 and border 1 and 1 give 42 points. Zero lines still leave the padding
	    /// and border.
	    /// </summary>
	    public float MeasureContentHeight(int lineCount, TextFont font, RenderContext renderContext)
		{
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			
			ElementStyle padding_ = ResolveMargin(renderContext);
			ElementStyle border_width_ = ResolveLength(renderContext);
			
			float line_height_ = ComputeDimension(font, renderContext);
			
			float text_height_ = (float)(lineCount * line_height_ + (TransformUnit(padding_.Top()) + TransformUnit(padding_.Bottom()) +
				TransformUnit(border_width_.Bottom()) + TransformUnit(border_width_.Top())));
			
			return TransformUnitInverse(text_height_);
		}
		
		public float GetVerticalOffset(float offset)
		{
			// With no render context, padding and border are empty and the relative branch below
			// applies.
			return ComputeVerticalOffset(offset, null);
		}
		
		public float ComputeVerticalOffset(float offset, RenderContext renderContext)
		{
			ElementStyle padding_ = ResolveMargin(renderContext);
			ElementStyle border_width_ = ResolveLength(renderContext);
			
			offset = TransformUnit(offset);
			float text_rect_height_ = 0;
			
			// Absolutely positioned contexts measure from the renderer's full height, minus the
			// stored context's top and its top margin. All others measure from the inner height.
			if (renderContext != null && renderContext.GetPosition() != null && renderContext.GetPosition().IsAbsolute)
			{
				text_rect_height_ =
					Height() - this.context.GetTop() - this.context.GetMargins().Top() - offset;
			}
			else
			{
				// Only the border sum is halved here: inner height 700, offset 100, padding 5 and
				// 5 and border 2 and 2 give 700 - 100 - 10 - 2 = 588 points.
				text_rect_height_ =
					InnerHeight() - offset - (TransformUnit(padding_.Top()) + TransformUnit(padding_.Bottom())) -
					(TransformUnit(border_width_.Bottom()) + TransformUnit(border_width_.Top())) / 2.0f;
			}
			
			return TransformUnitInverse(text_rect_height_);
		}
		
		public SizeF MeasureText(string text, TextFont font)
		{
			return MeasureTextLines(text, font, null);
		}
		
		public SizeF MeasureTextLines(string text, TextFont font, RenderContext renderContext)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			
			SizeF text_size_ = SizeF.Empty;

			// Each piece between '7' characters is measured on its own. Empty pieces are skipped,
			// so text with no non-empty piece keeps width zero before padding and side bearings
			// are added.
			string[] text_lines_ = text.Split(new char[] {'7'});
			float max_text_width_ = 0;
			float wrap_width_ = 0;
			// The width and side-bearing calls below read the font as a FontMetrics2, so callers
			// pass that type.
			FontMetrics2 pdf_fnt_ = font as FontMetrics2;
			float text_width_;
			
			for (int line_ = 0; line_ < text_lines_.Length; line_++)
			{
				string line_text_ = text_lines_[line_];
				
				if (line_text_ == null || line_text_.Length <= 0)
					continue;
				
				text_width_ = pdf_fnt_.GetStringWidth(line_text_);
				// Both side bearings are taken off each raw width here and added back once, after
				// the widest line is known.
				text_width_ -= 2 * pdf_fnt_.GetSideBearing();
				
				float calc_text_width_ = MeasureTextWidth(line_text_, text_width_, font, renderContext);
				
				max_text_width_ = Math.Max(max_text_width_, calc_text_width_);
				// wrap_width_ is the larger of the widest adjusted width and this line's raw
				// width. It later sets the width used to count wrapped lines.
				wrap_width_ = Math.Max(max_text_width_, text_width_);
			}

			ElementStyle padding_ = ResolveMargin(renderContext);
			ElementStyle border_width_ = ResolveLength(renderContext);
			
			if (renderContext != null)
			{
				// Full borders add both border widths; otherwise only half of each is added,
				// matching the half-border inset in LayoutLine.
				if (renderContext.UsesFullBorders())
				{
					max_text_width_ += TransformUnit(padding_.Left()) + TransformUnit(padding_.Right()) +
						TransformUnit(border_width_.Left()) + TransformUnit(border_width_.Right());
				}
				else
				{
					max_text_width_ += TransformUnit(padding_.Left()) + TransformUnit(padding_.Right()) +
						TransformUnit(border_width_.Right()) / 2.0f + TransformUnit(border_width_.Left()) / 2.0f;
				}
			}
			
			max_text_width_ += 2 * pdf_fnt_.GetSideBearing();
			text_size_.Width = max_text_width_;
			
			// Lines are counted against the measured width with the same context, so LayoutLine
			// takes the padding and border out again before wrapping.
			int lines_no_ = CountTextLines(wrap_width_, text, font, renderContext);
			text_size_.Height = MeasureContentHeight(lines_no_, font, renderContext);
			
			// The height is already in the caller's unit from MeasureContentHeight; only the width
			// still needs converting.
			text_size_.Width = TransformUnitInverse(text_size_.Width);
			
			return text_size_;
		}
		
		/// <summary>
		/// When useGlyphs is set, the glyph array is required and the text is ignored; otherwise
		/// the text is required. The height is always that of a single line plus the context's
		/// padding and border.
		/// </summary>
		public SizeF MeasureGlyphs(string text, ushort[] glyphs, bool useGlyphs, TextFont font, RenderContext renderContext)
		{
			if (useGlyphs)
			{
				if (glyphs == null)
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			else if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			
			SizeF text_size_ = SizeF.Empty;

			FontMetrics2 pdf_fnt_ = font as FontMetrics2;
			
			float text_width_;
			
			if (!useGlyphs)
				text_width_ = TransformUnitInverse(pdf_fnt_.GetStringWidth(text));
			else
				text_width_ = TransformUnitInverse(pdf_fnt_.GetGlyphsWidth(glyphs));
			
			text_size_.Width = text_width_;
			text_size_.Height = MeasureContentHeight(1, font, renderContext);
			
			return text_size_;
		}
		
		public SizeF MeasureWrappedText(string text, TextFont font, float width, RenderContext renderContext)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			
			SizeF text_size_ = SizeF.Empty;

			float width_;
			// LayoutLine wraps inside the width minus padding and border, and reports through
			// width_ the laid-out width in points.
			int calc_text_lines_ = LayoutLine(width, text, font, renderContext, out width_);
			
			text_size_.Height = MeasureContentHeight(calc_text_lines_, font, renderContext);
			text_size_.Width = TransformUnitInverse(width_);
			
			return text_size_;
		}
		
		/// <summary>
		/// Supplies the default render context that DrawPageSized and RenderElement pass on.
		/// </summary>
		public RenderContext CreatePageOptions()
		{
			return new Canvas();
		}
		
		/// <summary>
		/// A new layer is created on each call; the overloads pass an index and optionally a blend
		/// style to RepeatingCanvasOptions.
		/// </summary>
		public ILayer CreateLayer()
		{
			return new RepeatingCanvasOptions();
		}
		
		public ILayer CreateLayerAt(int index)
		{
			return new RepeatingCanvasOptions(index);
		}
		
		public ILayer CreateStyledLayer(int index, BlendModeKind style)
		{
			return new RepeatingCanvasOptions(index, style);
		}
		
        public FrameSequence CreateImageElement(Image image)
		{
			if (image == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			
			return ElementFactory2.FromImage(image);
		}
		
	    public float ComputeDistance(float value, LayoutSettings fromUnit, LayoutSettings toUnit)
		{
			// Converts between any two units, whereas TransformUnit only goes from the current
			// unit to points.
			return PdfUtilities.ConvertUnits(value, fromUnit, toUnit);
		}
		
		#endregion
	}
}
