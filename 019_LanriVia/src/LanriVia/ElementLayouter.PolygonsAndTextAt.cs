/*
 * Draws text (wrapped into a box or placed at a point), closed polygons and path shapes on this
 * layouter's canvas. Each public overload checks its arguments and hands off to one of a few
 * worker methods. Most workers follow the same order: clear the page bounds and page index
 * recorded in the context, open a rectangle target when clipBounds calls for one, lay the element
 * out with ArrangeElement, write the drawing, close the target with ProcessElement, and finish
 * with CommitRepeatingPage. After a successful draw, the context is given the bounds that were
 * used and the index of the page drawn on.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// Draws text wrapped into bounds and returns the string from DrawWrappedText. Which of
		/// text or glyphIndices must be non-null depends on useGlyphIndices, and font is always
		/// required. The finally block closes the clip target and commits the repeating page even
		/// when layout or drawing throws.
		/// </summary>
		public string RenderContent(RectangleF bounds, string text, ushort[] glyphIndices, bool useGlyphIndices, FontHandle font, RenderContext context, RectangleF clipBounds, bool option)
		{
			// The page bounds and page index are cleared first, so a call that fails part way
			// never leaves the context with values from an earlier call; they are set again only
			// after drawing succeeds.
			if (context != null)
			{
				context.SetPageBounds(RectangleF.Empty);
				context.SetCurrentPage(-1);
			}

			// Only the input chosen by useGlyphIndices is checked, so the other one may be null.
			if (useGlyphIndices)
			{
				if (glyphIndices == null)
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			else if (text == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			PdfHelper.ResolveObjectDeep(font, true);

			RectangleF originalBounds = RectangleF.Empty;

			// A rectangle target is opened only when HasRectangleTarget reports one; the finally
			// block runs the same test to decide whether to close it.
			if (this.HasRectangleTarget(clipBounds, context))
				this.RenderRectangleElement(context, clipBounds);

			string result = string.Empty;

			try
			{
				// When PlaceGlyph accepts the starting point, the location moves to
				// ToAbsolutePoint(-2 * OriginX, 0); for example, an OriginX of 5 gives
				// ToAbsolutePoint(-10, 0).
				if (this.PlaceGlyph(bounds.X, bounds.Y, true, context))
					bounds.Location = this.ToAbsolutePoint(-2f * this.OriginX, 0f);

				// The bounds are saved before the page conversion, because the shadow pass below
				// draws at these unconverted bounds.
				originalBounds = bounds;

				this.LayoutRepeatingRegion(clipBounds, context);
				bounds = this.ToPageRect(bounds);

				// When the context has a shadow, zoom is set to 0 and the element is rendered once
				// before the main text is drawn.
				if (context != null && !context.GetShadow().IsEmpty)
				{
					context.SetZoom(0f);
					this.RenderElement(originalBounds, context);
				}

				this.ArrangeElement(context, bounds);
				result = this.DrawWrappedText(bounds.X, bounds.Y, bounds.Width, bounds.Height, text, glyphIndices, useGlyphIndices, font, context, option);

				if (context != null)
					context.SetPageBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, GetAvailableWidth(bounds.Y))));

				CanvasContext canvasContext = Layout as CanvasContext;

				// The page index is set only when Layout is a CanvasContext; otherwise it stays at
				// the -1 set at the start.
				if (canvasContext != null && context != null)
					context.SetCurrentPage(pageState.Pages.IndexOf(canvasContext));

				return result;
			}
			finally
			{
				if (this.HasRectangleTarget(clipBounds, context))
					this.ProcessElement(context);

				CommitRepeatingPage();
			}
		}

		/// <summary>
		/// Takes no context and no clip. It goes through DrawTextAtInBounds, so the font is
		/// resolved before drawing.
		/// </summary>
		public void DrawText(PointF location, string text, FontHandle font)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			this.DrawTextAtInBounds(location.X, location.Y, text, font, null, RectangleF.Empty);
		}

		public void DrawTextOnCanvas(PointF location, string text, FontHandle font, RenderContext context)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			this.DrawTextInBounds(location, text, font, context, RectangleF.Empty);
		}

		/// <summary>
		/// Worker for single-line text at a point. The order is: notify listeners, let RenderText
		/// move the text to another page, then draw here inside an optional-content bracket.
		/// </summary>
		public void DrawTextInBounds(PointF location, string text, FontHandle font, RenderContext context, RectangleF clipBounds)
		{
			if (context != null)
			{
				context.SetPageBounds(RectangleF.Empty);
				context.SetCurrentPage(-1);
			}

			// The call's arguments are packed into an ArgumentSet tagged TextAtPoint and raised.
			// If a handler marks the set as changed, nothing is drawn.
			ArgumentSet arguments = new ArgumentSet(PdfHelper.RequireParams(new object[] { location, text, font, context, clipBounds }), PlaceholderKind.TextAtPoint);
			this.RaiseChanged(arguments);

			if (arguments.GetChanged())
				return;

			// RenderText returns true when it has handled the call itself. It throws on a null
			// font before the checks below are reached.
			if (this.RenderText(location, text, font, context, clipBounds))
				return;

			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			this.BeginOptionalContent(context);

			if (this.HasRectangleTarget(clipBounds, context))
				this.RenderRectangleElement(context, clipBounds);

			// The measured size gives both the layout rectangle and the page bounds reported to
			// the context.
			SizeF textSize = MeasureTextBlock(text, font, context);
			this.ArrangeElement(context, new RectangleF(location, textSize));

			if (context != null)
			{
				context.SetPageBounds(new RectangleF(location.X, location.Y, textSize.Width, Math.Min(textSize.Height, GetAvailableWidth(location.Y))));

				CanvasContext canvasContext = Layout as CanvasContext;

				if (canvasContext != null)
					context.SetCurrentPage(pageState.Pages.IndexOf(canvasContext));
			}

			// Unlike RenderContent, this path writes the text without a wrap width or height and
			// does not return a result.
			this.DrawWrappedText(location.X, location.Y, text, font, context);

			if (this.HasRectangleTarget(clipBounds, context))
				this.ProcessElement(context);

			this.EndOptionalContent(context);

			CommitRepeatingPage();
		}

		public void DrawTextAt(float x, float y, string text, FontHandle font)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			this.DrawTextAtOnCanvas(x, y, text, font, null);
		}

		public void DrawTextAtOnCanvas(float x, float y, string text, FontHandle font, RenderContext context)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			PointF location = new PointF(x, y);
			this.DrawTextInBounds(location, text, font, context, RectangleF.Empty);
		}

		public void DrawTextAtInBounds(float x, float y, string text, FontHandle font, RenderContext context, RectangleF clipBounds)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			if (font == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			// Among the overloads that take coordinates, only this one resolves the font before
			// delegating.
			PdfHelper.ResolveObjectDeep(font, true);
			PointF location = new PointF(x, y);
			this.DrawTextInBounds(location, text, font, context, clipBounds);
		}

		public void DrawPolygon(PointF[] points)
		{
			if (points == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

			this.DrawPolygonOnCanvas(points, null);
		}

		public void DrawPolygonOnCanvas(PointF[] points, RenderContext context)
		{
			this.DrawPolygonInBounds(points, context, RectangleF.Empty);
		}

		/// <summary>
		/// Worker for closed polygons; points must not be null. If TryDrawRepeating takes the call,
		/// nothing else is done. Unlike the text workers, the rectangle element and ProcessElement
		/// are run without testing HasRectangleTarget.
		/// </summary>
		public void DrawPolygonInBounds(PointF[] points, RenderContext context, RectangleF clipBounds)
		{
			if (points == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			if (this.TryDrawRepeating(points, context, clipBounds))
				return;

			this.RenderRectangleElement(context, clipBounds);
			this.RenderCell(context, clipBounds);

			// Layout uses the bounding box of the raw, unconverted points.
			RectangleF pathBounds = this.GetPathBounds(points);
			this.ArrangeElement(context, pathBounds);

			// An empty array throws IndexOutOfRangeException here, so at least one point is
			// required.
			PointF firstPoint = points[0];
			// Each coordinate is scaled to page units and then mapped to a page point; the loop
			// below repeats this two-step conversion for every point.
			firstPoint.X = this.ToPageUnit(firstPoint.X);
			firstPoint.Y = this.ToPageUnit(firstPoint.Y);
			firstPoint = this.ToPagePoint(firstPoint);

			this.DrawElement(context);
			// The first point starts the path through EmitPoint and the rest are added through
			// WritePathPoint. ClosePath joins the last point back to the first, so callers need
			// not repeat the first point.
			this.EmitPoint(firstPoint);

			int pointCount = points.Length;

			for (int i = 1; i < pointCount; i++)
			{
				PointF point = points[i];
				point.X = this.ToPageUnit(point.X);
				point.Y = this.ToPageUnit(point.Y);
				point = this.ToPagePoint(point);
				this.WritePathPoint(point);
			}

			this.ClosePath();
			this.DrawOutline(context);
			this.ProcessElement(context);

			CommitRepeatingPage();
		}

		/// <summary>
		/// Draws path segments at a location with no context and no clip; only segments is checked
		/// here.
		/// </summary>
		public void DrawShapes(PointF location, PathSegment[] segments)
		{
			if (segments == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			this.RenderElements(location, segments, null, RectangleF.Empty);
		}
	}
}
