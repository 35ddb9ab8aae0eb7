using System;
using System.Text;


namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		private void WriteMatrix(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
		{
			this.AppendText(PdfNumberFormatter.FormatNumber(m11));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(m12));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(m21));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(m22));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(offsetX));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(offsetY));
			this.AppendText(" ");
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void WriteValue(PdfPathBuilder path)
		{
			this.AppendValue(path, this.GetBuffer());
		}

		internal void AppendValue(PdfPathBuilder path, StringBuilder builder)
		{
			this.AppendTo(path.ToString(), builder);
			this.AppendTo(" ", builder);
			this.AppendTo(" ", builder);
			this.AppendTo(" ", builder);
		}

		private void WriteCoordinates(float x, float y)
		{
			this.AppendCoordinates(x, y, this.GetBuffer());
		}

		private void AppendCoordinates(float x, float y, StringBuilder builder)
		{
			this.AppendTo(x.ToString(" ", System.Globalization.CultureInfo.InvariantCulture), builder);
			this.AppendTo(" ", builder);
			this.AppendTo(y.ToString(" ", System.Globalization.CultureInfo.InvariantCulture), builder);
			this.AppendTo(" ", builder);
			this.AppendTo(" ", builder);
			this.AppendTo(" ", builder);
		}

		private void WriteText(PdfPathBuilder path)
		{
			this.AppendText(path.ToString());
			this.AppendText(" ");
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void ProcessElement(DrawContext context)
		{
			if (context != null && !context.IsEmpty())
			{
				this.EndElement();
			}
		}

		private void WriteElement2(DrawContext context)
		{
			if (context != null && !context.IsEmpty())
			{
				this.BeginElement();
				this.WriteStyledContent(context);
				this.WriteElementContent(context);
			}
		}

		private void WriteElementBounds(DrawContext context, System.Drawing.RectangleF bounds)
		{
			if (context != null && !context.IsEmpty())
			{
				this.BeginElement();
				this.WriteStyledContent(context);
				this.WriteClipRectangle(bounds, context);
				this.WriteElementContent(context);
			}
		}

		private void WriteStyledContent(DrawContext context)
		{
			if (context == null || context.GetGraphicsState() == null)
			{
				return;
			}
			PdfGraphicsState state = context.GetGraphicsState() as PdfGraphicsState;
			if (!state.IsLocked())
			{
				state.Lock();
			}
			else if (state.HasChanges())
			{
				state = new PdfGraphicsState();
				PdfGraphicsState shared = context.GetGraphicsState() as PdfGraphicsState;
				shared.CopyTo(state);
				shared.Unlock();
				context.SetGraphicsState(state);
				state.Lock();
			}
			this.contentSource.GetResourceRegistry().Register(this.resources, state);
			this.AppendText(PdfNumberFormatter.FormatName(state.GetName()));
			this.AppendText(" ");
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void WriteRectangle(System.Drawing.RectangleF rectangle)
		{
			this.AppendText(PdfNumberFormatter.FormatNumber(rectangle.X));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(rectangle.Y));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(rectangle.Width));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(rectangle.Height));
			this.AppendText(" ");
		}

		private void WriteBoundedRectangle(System.Drawing.RectangleF rectangle)
		{
			this.WriteRectangle(rectangle);
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void WriteSegment(PdfPoint stroke, PdfPoint fill, DrawContext context)
		{
			this.WriteSegmentCore(stroke, fill, context);
		}

		private void WriteSegmentPath(PdfPoint stroke, PdfPoint fill, DrawContext context)
		{
			this.WriteSegmentTail(stroke, fill, context);
		}

		private void WriteSegmentCore(PdfPoint stroke, PdfPoint fill, DrawContext context)
		{
			bool hasStroke = !stroke.IsEmpty();
			bool hasFill = !fill.IsEmpty();
			bool clipped = context != null && context.GetClip() != null;
			if (hasStroke && hasFill && !clipped)
			{
				this.SetStrokeColor(context, stroke);
				this.SetFillColor(context, fill);
				return;
			}
			if (hasStroke)
			{
				this.SetStrokeColor(context, stroke);
				return;
			}
			if (!clipped && hasFill)
			{
				this.SetFillColor(context, fill);
			}
		}

		private void WriteSegmentTail(PdfPoint stroke, PdfPoint fill, DrawContext context)
		{
			bool hasStroke = !stroke.IsEmpty();
			bool hasFill = !fill.IsEmpty();
			bool clipped = context != null && context.GetClip() != null;
			if (hasStroke)
			{
				if (clipped || hasFill)
				{
					this.WriteEndMarker(context);
				}
				else
				{
					this.WriteSpace();
				}
				return;
			}
			if (clipped || hasFill)
			{
				this.WriteCloseMarker(context);
				return;
			}
			this.WriteSpace();
		}

		private void WriteEndMarker(DrawContext context)
		{
			if (context == null || context.GetFillRule() == FillRule.Alternate || context.GetFillRule() == FillRule.Winding)
			{
				this.AppendText(" ");
			}
		}

		private void WriteCloseMarker(DrawContext context)
		{
			if (context == null || context.GetFillRule() == FillRule.Alternate || context.GetFillRule() == FillRule.Winding)
			{
				this.AppendText(" ");
			}
		}

		private void WriteNewLine()
		{
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void WriteSpace()
		{
			this.AppendText(" ");
		}

		private void WritePoint(System.Drawing.PointF point)
		{
			this.WriteXY(point.X, point.Y);
		}

		private void WriteXY(float x, float y)
		{
			this.AppendText(PdfNumberFormatter.FormatNumber(x));
			this.AppendText(" ");
			this.AppendText(PdfNumberFormatter.FormatNumber(y));
			this.AppendText(" ");
			this.AppendText(" ");
			this.AppendText(" ");
		}

		private void WriteBreak()
		{
			this.AppendText(" ");
		}

		private void WriteLabeledText(DrawContext context)
		{
			if (context == null)
			{
				return;
			}
			PdfConstants constants = context as PdfConstants;
			PdfConstants.TextStateKind textState = constants.GetTextState();
			if (textState.IsSet())
			{
				this.AppendText("[" + constants.GetTextState().GetName() + "] ");
			}
		}
	}
}
