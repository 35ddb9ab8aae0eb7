/*
 * Builds the renderer's content text: most helpers append decoded fragments, formatted numbers or
 * PDF objects through AppendText, AppendAltText, AppendTextTo or AppendOperand. WriteOverlay picks
 * exactly one writer from whether each color is non-empty and whether the context has a layout.
 * WriteText may render footer elements and the layout before it hands a PdfString to the renderer.
 * WriteContainerTo registers the font with the shared context's font resources before writing it,
 * and WriteState applies the page transform only for Mode.Normal2 alignment. WriteElement2,
 * WriteBlock and WriteStyle cast the context to Canvas to read its cursor or transform.
 */
using System;
using System.Text;
using System.Drawing;

using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer
	{
		// chooses the output from the two colors and the render context
		private void WriteOverlay(PdfColor2 firstColor, PdfColor2 secondColor, RenderContext renderContext)
		{
			bool hasFirstColor = !firstColor.IsEmpty();
			bool hasSecondColor = !secondColor.IsEmpty();
			// a null context counts as having no layout, so that context can still reach
			// WritePageNumber or WriteFooter, which both accept null
			bool hasLayout = renderContext != null && renderContext.GetLayout() != null;

			// the checks run in order and the first match wins, e.g. first color empty, second set
			// and a layout present skips the first two checks and hits the layout check, giving
			// WriteFooter; neither color and no layout falls through to WriteLineBreak
			if( hasFirstColor && hasSecondColor && !hasLayout )
			{
				WritePageNumber(renderContext);
				return;
			}

			if( hasFirstColor && hasLayout )
			{
				WritePageNumber(renderContext);
				return;
			}

			if( hasLayout )
			{
				WriteFooter(renderContext);
				return;
			}

			if( hasFirstColor )
			{
				WriteLineBreak();
				return;
			}

			if( hasSecondColor )
			{
				WriteFooter(renderContext);
				return;
			}

			WriteLineBreak();
		}

		private void WritePageNumber(RenderContext renderContext)
		{
			// null or ResultKind.None writes the fragment and Failed writes the same one, so only
			// any other result kind leaves the output unchanged
			if( renderContext == null || renderContext.GetResultKind() == ResultKind.None )
			{
				AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
				return;
			}

			if( renderContext.GetResultKind() == ResultKind.Failed )
				AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
		}

		private void WriteFooter(RenderContext renderContext)
		{
			// same rule as WritePageNumber with fragment 6: only a kind other than None or Failed
			// writes nothing
			if( renderContext == null || renderContext.GetResultKind() == ResultKind.None )
			{
				AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				return;
			}

			if( renderContext.GetResultKind() == ResultKind.Failed )
				AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
		}

		private void WriteSpacing()
		{
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
		}

		private void WriteLineBreak()
		{
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}

		private void WritePoint2(PointF point)
		{
			WriteCoordinates2(point.X, point.Y);
		}

		/// <summary>
		/// output is x, fragment 7, y, then three more copies of fragment 7
		/// </summary>
		private void WriteCoordinates2(float x, float y)
		{
			AppendText(PdfUtilities.FormatFloat(x));
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			AppendText(PdfUtilities.FormatFloat(y));
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
		}

		private void WriteEmptyLine()
		{
			AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
		}

		private void WriteElement2(RenderContext renderContext)
		{
			if( renderContext == null )
				return;

			Canvas canvas = renderContext as Canvas;
			Canvas.Cursor cursor = canvas.GetCursor();

			// an undefined cursor writes nothing at all, not even the wrapping fragments
			if( !cursor.IsDefined() )
				return;

			string prefix = RepeatingCanvasInPdfPageEventParams.DecodeString("", 15);
			cursor = canvas.GetCursor();
			// the cursor name is wrapped between two copies of fragment 15
			AppendText(prefix + cursor.Name() + RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
		}

		private void WriteBlock(RenderContext renderContext)
		{
			if( renderContext == null )
				return;

			Canvas.Cursor cursor = (renderContext as Canvas).GetCursor();

			// this goes to the alt-text channel, not AppendText, and only when the cursor is
			// defined
			if( cursor.IsDefined() )
				AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
		}

		private void WriteBreak()
		{
			AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
		}

		// writes a text string, as a literal or as a hex string
		private void WriteText(string text, RenderContext renderContext, bool isLiteral, bool asHex)
		{
			if( text == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			// empty text returns before the context is used, so no footer or layout output is
			// produced for it
			if( text == string.Empty )
				return;

			if( renderContext != null )
			{
				if( renderContext.GetLayout() == null )
					RenderFooterElements(renderContext, renderContext.GetColor());

				WriteLayout(renderContext);
			}

			PdfString pdfString = new PdfString(text);
			pdfString.IsLiteral = isLiteral;
			// the hex or literal mode comes from asHex alone; isLiteral is stored separately and
			// does not affect the mode
			pdfString.Mode = asHex ? PdfString.StringMode.Hex : PdfString.StringMode.Literal;
			pdfString.IsParsed = false;
			SetRenderer((IPdfObject)pdfString);
			AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			AppendAltText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
		}

		private void WriteContainer(TextFont font)
		{
			if( font == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

			// the font goes into SecondaryBuffer, not the main output, and fragment 12 follows it
			// in that same buffer
			WriteContainerTo(font, SecondaryBuffer());
			AppendTextTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), SecondaryBuffer());
		}

		// writes the font selection with its size
		internal void WriteContainerTo(TextFont font, StringBuilder output)
		{
			if( font == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			if( output == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			// the font must be a FontMetrics2 wrapping a FontBase; any other shape throws instead
			// of writing partial output
			FontMetrics2 metrics = font as FontMetrics2;
			if( metrics == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			FontBase fontBase = metrics.GetFont() as FontBase;
			if( fontBase == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			// marking the font prepared and registering it happen before anything is written, so
			// the resources hold the font even if appending later fails
			fontBase.SetPrepared(true);
			this.context.GetFontResources().Register(metrics);
			AppendTextTo(fontBase.Text().ToString(), output);
			AppendTextTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), output);
			// e.g. a size of 12 appears as FormatFloat(12) between one fragment 19 and two
			// trailing copies of it
			AppendTextTo(PdfUtilities.FormatFloat(font.Size()), output);
			AppendTextTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), output);
			AppendTextTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), output);
		}

		private void WriteOffset(float x, float y, RenderContext renderContext)
		{
			WritePoint(x, y);
		}

		private void WriteStyle(RenderContext renderContext)
		{
			if( renderContext == null )
				return;

			Transform transform = (renderContext as Canvas).GetTransform();

			// identity transforms are dropped here, before WriteState, and again after any page
			// transform in WriteStateFlagged
			if( !transform.Matrix().IsIdentity )
				WriteState(transform);
		}

		protected internal void WriteState(Transform transform)
		{
			if( transform == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			bool isNormal = Alignment() == Mode.Normal2;
			WriteStateFlagged(transform, isNormal);
		}

		// writes the transformation unless it is the identity
		protected internal void WriteStateFlagged(Transform transform, bool applyPageTransform)
		{
			if( transform == null )
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			if( applyPageTransform )
				transform = ApplyPageTransform(transform);

			if( !transform.Matrix().IsIdentity )
				AppendOperand(transform);
		}

	} // end of class RepeatingCanvasRenderer
} // end of namespace
