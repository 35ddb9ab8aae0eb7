/*
 * Writes drawing operators as text, either to the main output through AppendText or to the builder
 * from SecondaryBuffer through AppendTextTo, formatting each number and following it with a
 * separator string. Curve points gather in a caller-owned ArrayList, and each group of three
 * becomes one curve segment. The canvas methods return early for a null or hidden context.
 * Otherwise they write a first line, register and label the options through EmitResourceState,
 * optionally render a band, and then write the style. ClipRegion picks header and/or footer
 * rendering from which colors are non-empty and whether a clip path exists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		/// <summary>
		/// Throws before drawing if the input it needs is null: glyphs when useGlyphs is true, text
		/// when it is false, and the font in every case.
		/// </summary>
		private void DrawTextBlock(float x, float y, string text, ushort[] glyphs, bool useGlyphs, TextFont font, RenderContext renderContext)
		{
			if (useGlyphs)
			{
				if (glyphs == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
				}
			}
			else if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			// After the checks pass, fonts for which IsStrikeout returns false produce no output.
			if (!font.IsStrikeout())
			{
				return;
			}
			// Measures the same source that useGlyphs selects, so the line width matches what will
			// be drawn.
			System.Drawing.SizeF sizeF = this.MeasureGlyphs(text, glyphs, useGlyphs, font, renderContext);
			FontMetrics2 metrics = font as FontMetrics2;
			// Raises y by ComputeDimension plus the baseline offset, then lowers it by half the
			// measured height. For example, y=100, dimension 10, offset 2 and height 12 give
			// 100-12+6=94.
			y -= this.ComputeDimension(font, renderContext) + metrics.GetBaselineOffset();
			y += sizeF.Height / 2f;
			// Both endpoints share the adjusted y, so the line is horizontal and spans x to x plus
			// the measured width.
			this.DrawStyledLineCoords(x, y, x + sizeF.Width, y, renderContext);
		}

		private void AppendCurveSegment(PointF first, PointF second, PointF third)
		{
			this.WriteCurveOperands(first.X, first.Y, second.X, second.Y, third.X, third.Y);
		}

		/// <summary>
		/// Throws when buffer is null. The list belongs to the caller and keeps its points between
		/// calls.
		/// </summary>
		private void FlushCurveBuffer(PointF point, ArrayList buffer)
		{
			if (buffer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			buffer.Add(point);
			// The first two points are only stored. For example, adding p1 and p2 writes nothing,
			// and adding p3 writes p1, p2, p3 in that order.
			if (buffer.Count < 3)
			{
				return;
			}
			PointF pointF = (PointF)buffer[0];
			PointF pointF2 = (PointF)buffer[1];
			PointF pointF3 = (PointF)buffer[2];
			this.AppendCurveSegment(pointF, pointF2, pointF3);
			// Without clearing, the count would stay at three or more, and every later point would
			// write the same first three again.
			buffer.Clear();
		}

		/// <summary>
		/// Formats each coordinate with PdfUtilities.FormatFloat in the order x1, y1, x2, y2, x3,
		/// y3 and follows each with the same separator string. Two further copies of that string
		/// come after the last one.
		/// </summary>
		private void WriteCurveOperands(float x1, float y1, float x2, float y2, float x3, float y3)
		{
			this.AppendText(PdfUtilities.FormatFloat(x1));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(PdfUtilities.FormatFloat(y1));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(PdfUtilities.FormatFloat(x2));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(PdfUtilities.FormatFloat(y2));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(PdfUtilities.FormatFloat(x3));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(PdfUtilities.FormatFloat(y3));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}

		/// <summary>
		/// Sends the transform to the secondary buffer instead of the main output.
		/// </summary>
		private void WriteOperandLine(Transform transform)
		{
			this.WriteOperand(transform, this.SecondaryBuffer());
		}

		/// <summary>
		/// Writes the transform's ToString text into the given builder, followed by three copies of
		/// one string.
		/// </summary>
		internal void WriteOperand(Transform transform, StringBuilder builder)
		{
			this.AppendTextTo(transform.ToString(), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), builder);
		}

		private void WritePoint(float x, float y)
		{
			this.WritePointOperands(x, y, this.SecondaryBuffer());
		}

		/// <summary>
		/// Uses InvariantCulture so the number text does not change with the current culture. The
		/// format string is the same DecodeString call that supplies the separators.
		/// </summary>
		private void WritePointOperands(float x, float y, StringBuilder builder)
		{
			this.AppendTextTo(x.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), CultureInfo.InvariantCulture), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), builder);
			this.AppendTextTo(y.ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), CultureInfo.InvariantCulture), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), builder);
			this.AppendTextTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), builder);
		}

		/// <summary>
		/// Follows the WriteOperand pattern but writes to the main output, using a different
		/// trailing string.
		/// </summary>
		private void AppendOperand(Transform transform)
		{
			this.AppendText(transform.ToString());
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
		}

		/// <summary>
		/// Writes nothing for a null or hidden context. Otherwise it writes only the last line.
		/// </summary>
		private void ApplyPageState(RenderContext renderContext)
		{
			if (renderContext == null)
			{
				return;
			}
			if (renderContext.IsHidden())
			{
				return;
			}
			this.WriteLastLine();
		}

		/// <summary>
		/// Call order is first line, then resource state, then style. RenderCanvasRect uses the
		/// same order with the band in between.
		/// </summary>
		private void RenderCanvasContent(RenderContext renderContext)
		{
			if (renderContext == null)
			{
				return;
			}
			if (renderContext.IsHidden())
			{
				return;
			}
			this.WriteFirstLine();
			this.EmitResourceState(renderContext);
			this.WriteStyle(renderContext);
		}

		private void RenderCanvasRect(RenderContext renderContext, RectangleF bounds)
		{
			if (renderContext == null)
			{
				return;
			}
			if (renderContext.IsHidden())
			{
				return;
			}
			this.WriteFirstLine();
			this.EmitResourceState(renderContext);
			// The band comes after the options label and before the style.
			this.RenderBand(bounds, renderContext);
			this.WriteStyle(renderContext);
		}

		private void EmitResourceState(RenderContext renderContext)
		{
			if (renderContext == null)
			{
				return;
			}
			// With no options present, nothing is registered or written.
			if (renderContext.GetOptions() == null)
			{
				return;
			}
			RepeatingCanvasOptions options = renderContext.GetOptions() as RepeatingCanvasOptions;
			// On first use the options are saved and then used as they are.
			if (!options.GetIsSaved())
			{
				options.SaveState();
			}
			else if (options.HasChanges())
			{
				// When the options are already saved and changed, a new object copies the current
				// values. The current object is restored, and the copy replaces it in the context
				// and is saved. Saved options with no changes are registered again unchanged.
				options = new RepeatingCanvasOptions();
				RepeatingCanvasOptions current = renderContext.GetOptions() as RepeatingCanvasOptions;
				current.CopyTo(options);
				current.RestoreState();
				renderContext.SetOptions(options);
				options.SaveState();
			}
			// Every path that reaches here registers the chosen options with layoutContext before
			// their title is written.
			this.context.GetResources().Register(this.layoutContext, options);
			// The title goes through PdfUtilities.PrependLabel and is followed by three copies of
			// one string.
			this.AppendText(PdfUtilities.PrependLabel(options.GetTitle()));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
		}

		/// <summary>
		/// Writes X, Y, Width and Height in that order, each followed by the same separator.
		/// </summary>
		private void WriteRectOperands(RectangleF rectangle)
		{
			this.AppendText(PdfUtilities.FormatFloat(rectangle.X));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(PdfUtilities.FormatFloat(rectangle.Y));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(PdfUtilities.FormatFloat(rectangle.Width));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(PdfUtilities.FormatFloat(rectangle.Height));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}

		/// <summary>
		/// Writes the rectangle operands followed by two copies of one string.
		/// </summary>
		private void WriteRectOperator(RectangleF rectangle)
		{
			this.WriteRectOperands(rectangle);
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			this.AppendText(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
		}

		private void DrawRegionOutline(PdfColor2 first, PdfColor2 second, RenderContext renderContext)
		{
			this.ClipRegion(first, second, renderContext);
		}

		private void DrawRegionFill(PdfColor2 first, PdfColor2 second, RenderContext renderContext)
		{
			this.WriteOverlay(first, second, renderContext);
		}

		/// <summary>
		/// Both colors with no clip path render header then footer. Otherwise a non-empty first
		/// color renders the header only. A second color alone renders the footer only when there
		/// is no clip path. A null context counts as having no clip path, so both colors with a
		/// clip path give the header only.
		/// </summary>
		private void ClipRegion(PdfColor2 first, PdfColor2 second, RenderContext renderContext)
		{
			bool hasFirst = !first.IsEmpty();
			bool hasSecond = !second.IsEmpty();
			bool hasClip = renderContext != null && renderContext.GetClipPath() != null;
			if (hasFirst && hasSecond && !hasClip)
			{
				this.RenderHeaderElements(renderContext, first);
				this.RenderFooterElements(renderContext, second);
				return;
			}
			if (hasFirst)
			{
				this.RenderHeaderElements(renderContext, first);
				return;
			}
			if (!hasClip && hasSecond)
			{
				this.RenderFooterElements(renderContext, second);
			}
		}
	}
}
