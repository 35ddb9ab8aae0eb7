/*
 * Public text-drawing entry points for ElementLayouter. Each overload checks text and font, uses
 * or builds a bounds rectangle, and forwards to DrawTextCore with an optional context and clip.
 * DrawTextCore runs the shared pipeline: it clears the context's page state and lets a change
 * handler cancel the draw. It then applies border and padding insets, writes the clip region and
 * background, wraps the text through WrapText, records the placed bounds and page index on the
 * context, and commits the buffered output. The returned string comes from WrapText, or is empty
 * when the draw is cancelled or handled by TryLayoutText.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Security.Cryptography;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
	  public string DrawText(PointF location, SizeF size, string text, FontHandle font)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		RectangleF bounds;
		bounds = new RectangleF(location, size);
		return DrawTextCore(bounds, text, font, null, RectangleF.Empty);
	  }

	  public string DrawTextWithFormat(PointF location, SizeF size, string text, FontHandle font, RenderContext context)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		RectangleF bounds;
		bounds = new RectangleF(location, size);
		return DrawTextCore(bounds, text, font, context, RectangleF.Empty);
	  }

	  public string DrawTextClipped(PointF location, SizeF size, string text, FontHandle font, RectangleF clip)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		RectangleF bounds;
		bounds = new RectangleF(location, size);
		return DrawTextCore(bounds, text, font, null, clip);
	  }

	  /// <summary>
	  /// The rectangle's height comes from measuring the wrapped text at the given width.
	  /// </summary>
	  public string DrawTextWrapped(PointF location, float width, string text, FontHandle font, RenderContext context)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		SizeF measured = MeasureWrappedText(text, font, width, context);
		RectangleF bounds = new RectangleF(location, new SizeF(width, measured.Height));
		return DrawTextCore(bounds, text, font, context, RectangleF.Empty);
	  }

	  public string DrawTextWithBounds(PointF location, SizeF size, string text, FontHandle font, RectangleF clip, RenderContext context)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		RectangleF bounds;
		bounds = new RectangleF(location, size);
		return DrawTextCore(bounds, text, font, context, clip);
	  }

	  public string DrawTextInBounds(RectangleF bounds, string text, FontHandle font)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		return DrawTextCore(bounds, text, font, null, RectangleF.Empty);
	  }

	  public string DrawTextInBoundsWithFormat(RectangleF bounds, string text, FontHandle font, RenderContext context)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		// Only this overload substitutes a default context. The other overloads without a context
		// pass null.
		if (context == null)
		{
		  context = CreateDefaultOptions();
		}

		return DrawTextCore(bounds, text, font, context, RectangleF.Empty);
	  }

	  public string DrawTextInBoundsClipped(RectangleF bounds, string text, FontHandle font, RectangleF clip)
	  {
		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		return DrawTextCore(bounds, text, font, null, clip);
	  }

	  public string DrawTextCore(RectangleF bounds, string text, FontHandle font, RenderContext context, RectangleF clip)
	  {
		// Page bounds and page index are cleared first, so a reused context keeps no earlier
		// values if this draw returns early.
		if (context != null)
		{
		  context.SetPageBounds(RectangleF.Empty);
		  context.SetCurrentPage(-1);
		}

		if (text == null)
		{
		  throw new Exception("");
		}

		if (font == null)
		{
		  throw new Exception("");
		}

		if (this.changeHandler != null)
		{
		  // The arguments are offered to the change handler. If it marks them changed, the draw is
		  // skipped and an empty string is returned.
		  ArgumentSet args = new ArgumentSet(PdfHelper.RequireParams(new object[] { bounds, text, font, context, clip }), PlaceholderKind.Text);
		  this.RaiseChanged(args);
		  if (args.GetChanged())
		  {
			return string.Empty;
		  }
		}

		PdfHelper.ResolveObjectDeep(font, true);

		// When TryLayoutText handles the text, the rest of the pipeline, including the final
		// commit, is skipped.
		if (this.TryLayoutText(bounds, text, font, context, clip))
		{
		  return string.Empty;
		}

		Thickness padding = this.ResolveStyle(context);
		Thickness border = this.FindParent(context);
		RectangleF empty = RectangleF.Empty;

		// The rectangle element is rendered when there is a context, a non-empty Frame or a
		// non-empty clip.
		if (context != null || this.Frame != empty || clip != empty)
		{
		  this.RenderRectangleElement(context, clip);
		}

		// After PlaceGlyph writes a rotation, the bounds move to ToAbsolutePoint(-2 * OriginX, 0),
		// because later coordinates are relative to the rotated origin.
		if (this.PlaceGlyph(bounds.X, bounds.Y, true, context))
		{
		  bounds.Location = this.ToAbsolutePoint(-2f * this.OriginX, 0f);
		}

		this.GetContainer(context);

		// The box is drawn on the full bounds, before any inset is applied.
		if (!border.IsZero)
		{
		  this.DrawBox(bounds, context);
		}

		RectangleF outer = bounds;
		if (context != null)
		{
		  // Thickness sides are applied crosswise: Left and Top reduce the width, Right and Bottom
		  // reduce the height, and Bottom moves y. With borders shown, the full border is removed;
		  // otherwise half of it is. Example: Left 4 and Top 2 give x += 4 and width -= 6 when
		  // shown, or x += 2 and width -= 3 when not.
		  if (context.GetShowBorders())
		  {
			bounds.X += border.Left;
			bounds.Y += border.Bottom;
			bounds.Width -= border.Left + border.Top;
			bounds.Height -= border.Right + border.Bottom;
		  }
		  else
		  {
			bounds.X += border.Left / 2f;
			bounds.Y += border.Bottom / 2f;
			bounds.Width -= (border.Top + border.Left) / 2f;
			bounds.Height -= (border.Right + border.Bottom) / 2f;
		  }

		  // outer keeps the border-inset rectangle for the background, and padding then shrinks
		  // bounds for the text. Without a context, outer stays the original bounds and no padding
		  // is applied.
		  outer = bounds;
		  bounds.X += padding.Left;
		  bounds.Y += padding.Bottom;
		  bounds.Width -= padding.Left + padding.Top;
		  bounds.Height -= padding.Right + padding.Bottom;
		}

		this.LayoutRepeatingRegion(clip, context);
		bounds = this.ToPageRect(bounds);

		if (context != null)
		{
		  // A non-empty shadow color draws the background over outer, with the context zoom set to
		  // 0 first.
		  PdfColor2 backColor = context.GetShadow();
		  if (!backColor.IsEmpty)
		  {
			context.SetZoom(0f);
			this.RenderElement(outer, context);
		  }
		}

		this.ArrangeElement(context, bounds);

		string result = this.WrapText(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, font, context);
		if (context != null)
		{
		  // The recorded height is the smaller of the bounds height and GetAvailableWidth at this
		  // y.
		  context.SetPageBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, this.GetAvailableWidth(bounds.Y))));
		}

		CanvasContext canvas = this.Layout as CanvasContext;
		if (canvas != null && context != null)
		{
		  // IndexOf gives -1 when the layout is not among the known pages.
		  context.SetCurrentPage(this.pageState.Pages.IndexOf(canvas));
		}

		if (this.HasRectangleTarget(clip, context))
		{
		  this.ProcessElement(context);
		}

		// Flushes everything written since the last commit, including the output that follows
		// LayoutRepeatingRegion's own commit.
		this.CommitRepeatingPage();
		return result;
	  }
	}

}
