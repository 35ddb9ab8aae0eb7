/*
 * Writes the low-level content operators of the layouter: painting, clipping, path points, text
 * objects, graphics-state save and restore, label markers, text strings, fonts and transforms.
 * Most operators are strings from DecodeString, chosen by an integer key and added with
 * AppendToPrimary. RestoreGraphicsState, the closing label marker and text strings go through
 * AppendToSecondary instead. Fonts are written to OutputBuffer or to a caller-supplied
 * StringBuilder. PaintPath picks the combined, fill or stroke writer from which colours are set
 * and whether the context has a tiling.
 */
using System;
using System.Drawing;
using System.Text;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// Rules apply in priority order. Both colours without a tiling, or a primary colour with a
		/// tiling, write the combined operator. A tiling alone writes the fill operator. Otherwise,
		/// a primary colour alone strokes, a secondary colour alone fills, and no colour strokes.
		/// For example, a secondary colour with a tiling matches the third rule and fills.
		/// </summary>
		private void PaintPath(PdfColor2 primaryColor, PdfColor2 secondaryColor, RenderContext context)
		{
			bool hasPrimary = !primaryColor.IsEmpty;
			bool hasSecondary = !secondaryColor.IsEmpty;
			bool hasTiling = context != null && context.GetTiling() != null;

			if (hasPrimary && hasSecondary && !hasTiling)
			{
				this.WriteCombinedPaintOperator(context);
				return;
			}
			if (hasPrimary && hasTiling)
			{
				this.WriteCombinedPaintOperator(context);
				return;
			}
			if (hasTiling)
			{
				this.WriteFillOperator(context);
				return;
			}
			if (hasPrimary)
			{
				this.WriteStrokeOperator();
				return;
			}
			if (hasSecondary)
			{
				this.WriteFillOperator(context);
				return;
			}
			this.WriteStrokeOperator();
		}

		/// <summary>
		/// The fill rule comes from context.GetImage(), and a null context is handled like Nonzero.
		/// Any FillKind other than Nonzero or EvenOdd appends nothing.
		/// </summary>
		private void WriteCombinedPaintOperator(RenderContext context)
		{
			int key = 17;
			if (context == null || context.GetImage() == FillKind.Nonzero)
			{
				this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
				return;
			}
			if (context.GetImage() == FillKind.EvenOdd)
			{
				this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
		}

		/// <summary>
		/// Uses the same fill-rule selection as WriteCombinedPaintOperator, with key 15.
		/// </summary>
		private void WriteFillOperator(RenderContext context)
		{
			int key = 15;
			if (context == null || context.GetImage() == FillKind.Nonzero)
			{
				this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
				return;
			}
			if (context.GetImage() == FillKind.EvenOdd)
			{
				this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
		}

		private void WriteClip()
		{
			int key = 14;
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		private void WriteStrokeOperator()
		{
			int key = 7;
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		private void WritePathPoint(PointF point)
		{
			this.WritePathPoint(point.X, point.Y);
		}

		/// <summary>
		/// Numbers are formatted by PdfHelper.FormatNumber and written as given. Any page
		/// conversion is done by the caller, as RenderElements does before calling here.
		/// </summary>
		private void WritePathPoint(float x, float y)
		{
			int key = 11;
			this.AppendToPrimary(PdfHelper.FormatNumber(x));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToPrimary(PdfHelper.FormatNumber(y));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		/// <summary>
		/// BT and ET open and close a PDF text object, so text operators must be written between a
		/// matching pair.
		/// </summary>
		private void BeginText()
		{
			this.AppendToPrimary("BT\n");
		}

		private void EndText()
		{
			this.AppendToPrimary("ET\n");
		}

		/// <summary>
		/// h closes the current subpath with a straight line back to its start. RenderElements
		/// writes it only when the context reports cropping.
		/// </summary>
		private void ClosePath()
		{
			this.AppendToPrimary("h\n");
		}

		private void SaveGraphicsState()
		{
			int key = 10;
			this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		/// <summary>
		/// Writes nothing without a context or when the label is not optional. Otherwise the label
		/// text is written between two strings for key 3.
		/// </summary>
		private void BeginOptionalContent(RenderContext context)
		{
			int key = 3;
			if (context == null)
			{
				return;
			}
			CanvasSettings settings = context as CanvasSettings;
			CanvasSettings.LabelInfo label = settings.GetLabel();
			if (!label.GetIsOptional())
			{
				return;
			}
			string prefix = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key);
			label = settings.GetLabel();
			this.AppendToPrimary(prefix + label.GetText() + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		/// <summary>
		/// Uses the same IsOptional test as BeginOptionalContent, but this closing marker goes to
		/// the secondary buffer instead of the primary one.
		/// </summary>
		private void EndOptionalContent(RenderContext context)
		{
			int key = 13;
			if (context == null)
			{
				return;
			}
			CanvasSettings.LabelInfo label = (context as CanvasSettings).GetLabel();
			if (label.GetIsOptional())
			{
				this.AppendToSecondary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
		}

		/// <summary>
		/// Uses the same key 10 as SaveGraphicsState but appends to the secondary buffer.
		/// </summary>
		private void RestoreGraphicsState()
		{
			int key = 10;
			this.AppendToSecondary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		/// <summary>
		/// Null text throws, and empty text returns before any styling is written. With a context,
		/// a border is rendered only when there is no tiling, while WriteStyle runs in both cases.
		/// </summary>
		private void WriteText(string text, RenderContext context, bool hexEncoded, bool unicode)
		{
			int key = 9;
			if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			if (text == string.Empty)
			{
				return;
			}
			if (context != null)
			{
				if (context.GetTiling() == null)
				{
					this.RenderBorder(context, context.GetGlow());
				}
				WriteStyle(context);
			}
			// The string is set to hex or non-hex form and to Unicode or ANSI encoding, marked not
			// dirty, and kept in Style after this call.
			PdfString pdfString = new PdfString(text);
			pdfString.SetHexEncoded(hexEncoded);
			pdfString.SetEncoding(unicode ? PdfString.TextEncoding.Unicode : PdfString.TextEncoding.Ansi);
			pdfString.SetDirty(false);
			this.Style = (IPdfElement)pdfString;
			this.AppendToSecondary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToSecondary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			this.AppendToSecondary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
		}

		/// <summary>
		/// Writes the font into OutputBuffer through WriteFont, then appends one more string for
		/// key 12.
		/// </summary>
		private void SetFont(FontHandle font)
		{
			int key = 12;
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			this.WriteFont(font, OutputBuffer);
			this.AppendTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), OutputBuffer);
		}

		/// <summary>
		/// Requires font to be a CanvasProxy whose synced canvas is a CanvasElement2; each failed
		/// check throws. The canvas is marked prepared and the proxy passed to TryAddNamed before
		/// any text is written. The canvas text is written first, then the number from
		/// font.GetLineWidth().
		/// </summary>
		internal void WriteFont(FontHandle font, StringBuilder output)
		{
			int key = 14;
			if (font == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			if (output == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			CanvasProxy proxy = font as CanvasProxy;
			if (proxy == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			CanvasElement2 canvas = proxy.GetSyncedCanvas() as CanvasElement2;
			if (canvas == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			canvas.SetIsPrepared(true);
			this.layoutState.GetChildLayout().TryAddNamed(proxy);
			this.AppendTo(canvas.GetText().ToString(), output);
			this.AppendTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), output);
			this.AppendTo(PdfHelper.FormatNumber(font.GetLineWidth()), output);
			this.AppendTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), output);
			this.AppendTo(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), output);
		}

		private void WritePoint(float x, float y, RenderContext context)
		{
			this.FormatPoint(x, y);
		}

		/// <summary>
		/// Writes nothing for a null context or when the context's current matrix is the identity.
		/// </summary>
		private void ApplyContextTransform(RenderContext context)
		{
			if (context == null)
			{
				return;
			}
			TransformMatrix transform = (context as CanvasSettings).GetTransform();
			if (!transform.CurrentMatrix().IsIdentity)
			{
				this.SetTransform(transform);
			}
		}

		/// <summary> Sets the world transform of the current graphics state </summary>
		/// <param name="transform"></param>
		protected internal void SetTransform(TransformMatrix transform)
		{
			// The transform is resolved against the current state only when RenderingMode is
			// Default.
			int key = 15;
			if (transform == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			bool resolve = this.RenderingMode == RenderMode.Default;
			this.ApplyTransform(transform, resolve);
		}

		protected internal void ApplyTransform(TransformMatrix transform, bool resolve)
		{
			int key = 14;
			if (transform == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			// With resolve set, the identity check applies to the resolved matrix from
			// GetTransformedState. A non-identity input can therefore still produce no output.
			if (resolve)
			{
				transform = this.GetTransformedState(transform);
			}
			if (transform.CurrentMatrix().IsIdentity)
			{
				return;
			}
			this.WriteValue(transform);
		}
	}
}
