/*
 * Turns rectangles, paths and multi-line text into content text that is built up in two buffers
 * and then handed on as one PdfOperation. Each drawing method appends its text and ends by calling
 * FinishPage, which packs both buffers with the renderer, passes the operation to Metrics().baj
 * and clears the buffers for the next call. LayoutText converts coordinates, works out line height
 * and ascent, and may set up a rotated frame through EmitPoint before it lays out each line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		/// <summary>
		/// The rectangle is normalized first; after that, both transforms are applied in order, the
		/// rectangle operator and four fixed tokens are written, and everything is flushed as one
		/// operation.
		/// </summary>
		internal void RenderBand(RectangleF rect, RenderContext context)
		{
			int key = 4;
			rect = this.NormalizeRectangle(rect);
			// Returning here writes nothing and flushes nothing, so a rectangle that normalizes to
			// empty adds no operation.
			if (rect == RectangleF.Empty)
			{
				return;
			}
			rect = this.TransformRectangle2(rect);
			rect = this.TransformRectangle(rect);
			this.WriteRectOperator(rect);
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("B/gPKpYq", key));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("S/gPLZ", key));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("D/gPKJUF", key));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("@/gPKp", key));
			this.FinishPage();
		}

		internal void DrawPath(PointF[] points, PathPointType[] types, RenderContext context)
		{
			int key = 13;
			if (points == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("D/gPIpZJAQ", key));
			}
			if (types == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("A/gPKF8=", key));
			}
			// A null context takes the else branch, the same as context.ri() returning zero.
			this.AppendPathPoints(points, types);
			if (context != null && context.ri() != 0)
			{
				this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("1/gPOpca", key));
			}
			else
			{
				this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("q/gPOJY=", key));
			}
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("2/gPM59/", key));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("V/gPLVI=", key));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("W/gPLVk=", key));
			this.FinishPage();
		}

		internal void WriteFirstLine()
		{
			int key = 14;
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("H/gDPLA=", key));
		}

		internal void WriteLastLine()
		{
			int key = 19;
			this.AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("H/gE/D98", key));
		}

		/// <summary>
		/// Writes the token text plus three copies of one decoded string to the alternate buffer;
		/// nothing is flushed here.
		/// </summary>
		internal void EmitToken(TextElement token)
		{
			int key = 16;
			if (TextElement.ValueEquals(token, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("D/gPIpZJAQ", key));
			}
			this.AppendAltText(token.ToString());
			this.AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("=/gPJA==", key));
			this.AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("=/gPJA==", key));
			this.AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("=/gPJA==", key));
		}

		internal void FinishPage()
		{
			// Secondary buffer text goes first and primary last, and resetting afterwards keeps
			// one call's text out of the next operation.
			PdfOperation operation = new PdfOperation(this.SecondaryBuffer().ToString(), this.Renderer(), this.PrimaryBuffer().ToString());
			this.Metrics().baj(operation);
			this.ResetBuffers();
		}

		private void LayoutText(float x, float y, string text, TextFont font, RenderContext context)
		{
			int key = 5;
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("=/gPJQ==", key));
			}
			FontMetrics2 metrics = font as FontMetrics2;
			if (metrics.ᜆ() is CjkFont && text.Length > 0 && context != null && context.rb())
			{
				// Only for a CjkFont with non-empty text and context.rb() true, x is shifted left
				// by metrics.abl of the first character before unit conversion.
				x -= metrics.abl(text[0]);
			}
			x = this.TransformUnit(x);
			y = this.TransformUnit(y);
			float lineHeight = this.ComputeDimension(font, context);
			float ascent;
			if (context == null || context.rd())
			{
				ascent = this.AddIfEnabled(0f, metrics.ᜈ());
			}
			else
			{
				ascent = this.AddIfEnabled(0f, metrics.aoa());
			}
			// When a rotation is written, layout restarts at the rotated origin: with ascent 10, y
			// becomes -20 and then -10 once the ascent is added below.
			bool rotated = this.EmitPoint(x, y, true, context);
			if (rotated)
			{
				this.WriteFirstLine();
				x = 0f;
				y = -2f * ascent;
			}
			y += ascent;
			x += metrics.aob();
			string[] lines = text.Split(RepeatingCanvasInPdfPageEventParams.DecodeString("4/gPKQ==", key).ToCharArray());
			for (int i = 0; i < lines.Length; i++)
			{
				// Empty pieces from the split are skipped without moving y, so repeated separators
				// add no blank gap.
				if (lines[i].Length == 0)
				{
					continue;
				}
				string line = lines[i];
				// In the rotated frame lines step by decreasing y; otherwise y grows by lineHeight
				// for each line.
				if (rotated)
				{
					this.LayoutTextBlock(x, y, line, font, context, false);
					y -= lineHeight;
				}
				else
				{
					this.LayoutTextBlock(x, y, line, font, context, true);
					y += lineHeight;
				}
			}
			// Pairs with the WriteFirstLine call, so a rotated layout writes each of them once.
			if (rotated)
			{
				this.WriteLastLine();
			}
		}

		private bool EmitPoint(float x, float y, bool toPage, RenderContext context)
		{
			// With no context or a zero angle nothing is written and false is returned.
			if (context == null || context.sk() == 0f)
			{
				return false;
			}
			PointF point = toPage ? this.ToPagePoint(x, y) : new PointF(x, y);
			Transform transform = new Transform();
			transform.Translate(point.X, point.Y);
			transform.Rotate(context.sk());
			this.AppendOperand(transform);
			return true;
		}
	}
}
