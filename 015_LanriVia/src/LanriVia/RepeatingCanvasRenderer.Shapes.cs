/*
 * Draws paths, lines, rectangles and ellipses onto the renderer's output. Each shape has several
 * convenience overloads that fill in a null style and/or empty bounds and forward to one full
 * method per shape. Most full methods first offer the shape to a Paint* hook and stop if it
 * returns true. Otherwise they write setup (RenderCanvasRect, DrawBorders), transform the
 * coordinates, and write operators between WriteElement and WriteElementReversed. They then call
 * ApplyPageState and FinishPage in that order. The ellipse path instead computes a bounding box
 * and hands it to RenderTextLines with a 0 to 360 range.
 */
namespace LanriVia
{
  using System;

  internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
  {
    /// <summary>
    /// Full path method that every DrawSegments* overload reaches; a null segments array throws
    /// before anything is written.
    /// </summary>
    public void DrawSegments(System.Drawing.PointF origin, PathSegment[] segments, RenderContext style, System.Drawing.RectangleF bounds)
    {
      if (segments == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\\Ⱥ章ᵮ싪홶ᰲ邾전붾⬨雊듪憬瑮涰뉲䩴쭶Ἠ焢", 1));
      // A true result means PaintPolygon handled the path, so none of the setup, operators or
      // FinishPage below run.
      if (this.PaintPolygon(origin, segments, style, bounds))
        return;
      // Unlike the line and rectangle methods, this setup is not gated by HasVisibleArea.
      this.RenderCanvasRect(style, bounds);
      this.DrawBorders(style, bounds);
      // With a gradient, the style needs the path's extent, so every point, control points
      // included, is gathered first.
      if (style != null && style.Gradient() != null)
      {
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        // Example: origin (0,0), a line to (10,0), then a Bezier with controls (5,5), (8,-3) and
        // end (10,10) gives five points for GetBounds.
        points.Add((object) origin);
        for (int index = 0; index < segments.Length; ++index)
        {
          // Segments of any other kind add no points here and emit nothing in the writing loop
          // below.
          if (segments[index].Kind() == SegmentKind.Line)
          {
            points.Add((object) segments[index].EndPoint());
          }
          else if (segments[index].Kind() == SegmentKind.Bezier)
          {
            points.Add((object) segments[index].ControlPoint1());
            points.Add((object) segments[index].ControlPoint2());
            points.Add((object) segments[index].EndPoint());
          }
        }
        System.Drawing.PointF[] pointArray = new System.Drawing.PointF[points.Count];
        points.CopyTo((Array) pointArray);
        System.Drawing.RectangleF pathBounds = this.GetBounds(pointArray);
        // Bounds are taken from untransformed points, since this runs before any Transform* call.
        this.RenderElement(style, pathBounds);
      }
      // The origin goes through TransformPoint2 then TransformPoint; segment points below use
      // TransformUnit per coordinate then TransformPoint, so the two paths must be kept in step
      // when either changes.
      origin = this.TransformPoint2(origin);
      origin = this.TransformPoint(origin);
      this.WriteElement(style);
      // The origin is written with WritePoint and later points with WritePoint2 or
      // AppendCurveSegment, so the origin must be written first.
      this.WritePoint(origin);
      for (int index = 0; index < segments.Length; ++index)
      {
        if (segments[index].Kind() == SegmentKind.Line)
        {
          System.Drawing.PointF endPoint = segments[index].EndPoint();
          endPoint.X = this.TransformUnit(endPoint.X);
          endPoint.Y = this.TransformUnit(endPoint.Y);
          endPoint = this.TransformPoint(endPoint);
          this.WritePoint2(endPoint);
        }
        else if (segments[index].Kind() == SegmentKind.Bezier)
        {
          System.Drawing.PointF controlPoint1 = segments[index].ControlPoint1();
          controlPoint1.X = this.TransformUnit(controlPoint1.X);
          controlPoint1.Y = this.TransformUnit(controlPoint1.Y);
          controlPoint1 = this.TransformPoint(controlPoint1);
          System.Drawing.PointF controlPoint2 = segments[index].ControlPoint2();
          controlPoint2.X = this.TransformUnit(controlPoint2.X);
          controlPoint2.Y = this.TransformUnit(controlPoint2.Y);
          controlPoint2 = this.TransformPoint(controlPoint2);
          System.Drawing.PointF endPoint = segments[index].EndPoint();
          endPoint.X = this.TransformUnit(endPoint.X);
          endPoint.Y = this.TransformUnit(endPoint.Y);
          endPoint = this.TransformPoint(endPoint);
          // Both control points and the end point are transformed identically before being written
          // together as one curve.
          this.AppendCurveSegment(controlPoint1, controlPoint2, endPoint);
        }
      }
      // For a closed style, WriteSpacing must come after the last segment and before
      // WriteElementReversed.
      if (style != null && style.IsClosed())
        this.WriteSpacing();
      this.WriteElementReversed(style);
      this.ApplyPageState(style);
      this.FinishPage();
    }

    public void DrawSegmentsAt(float x, float y, PathSegment[] segments)
    {
      // Each overload checks for null itself, so the exception is raised here with its own message
      // argument rather than inside DrawSegments.
      if (segments == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\\Ⱥ章ᵮ싪홶ᰲ邾전붾ㄨ雊퉪憬瑮결鉲临쵶", 4));
      // Null style and empty bounds select the plain, unstyled drawing path.
      this.DrawSegments(new System.Drawing.PointF(x, y), segments, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawSegmentsStyled(
      float x,
      float y,
      PathSegment[] segments,
      RenderContext style)
    {
      if (segments == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\\Ⱥ章ᵮ싪홶ᰲ邾전붾ㄨ雊퉪憬瑮결鉲临쵶", 4));
      this.DrawSegments(new System.Drawing.PointF(x, y), segments, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawSegmentsBounded(float x, float y, PathSegment[] segments, System.Drawing.RectangleF bounds)
    {
      if (segments == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\\Ⱥ章ᵮ싪홶ᰲ邾전붾ㄨ雊퉪憬瑮결鉲临쵶", 0));
      this.DrawSegments(new System.Drawing.PointF(x, y), segments, (RenderContext) null, bounds);
    }

    public void DrawSegmentsStyledBounded(
      float x,
      float y,
      PathSegment[] segments,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      if (segments == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\\Ⱥ章ᵮ싪홶ᰲ邾전붾ㄨ雊퉪憬瑮결鉲临쵶", 17));
      this.DrawSegments(new System.Drawing.PointF(x, y), segments, style, bounds);
    }

    /// <summary>
    /// Line overloads only default the style to null and bounds to empty.
    /// </summary>
    public void DrawLine(System.Drawing.PointF start, System.Drawing.PointF end)
    {
      this.DrawLineWithBounds(start, end, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawStyledLine(System.Drawing.PointF start, System.Drawing.PointF end, RenderContext style)
    {
      this.DrawLineWithBounds(start, end, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawLineWithBounds(
      System.Drawing.PointF start,
      System.Drawing.PointF end,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      // PaintLine returning true ends the call with nothing written.
      if (this.PaintLine(start, end, style, bounds))
        return;
      // HasVisibleArea is evaluated again at the end with the same arguments, so setup and
      // ApplyPageState run together or not at all.
      if (this.HasVisibleArea(bounds, style))
      {
        this.RenderCanvasRect(style, bounds);
        this.DrawBorders(style, bounds);
      }
      // Both endpoints take the same two-step transform as the path origin in DrawSegments.
      start = this.TransformPoint2(start);
      end = this.TransformPoint2(end);
      start = this.TransformPoint(start);
      end = this.TransformPoint(end);
      this.WriteElement(style);
      this.WritePoint(start);
      this.WritePoint2(end);
      this.WriteElementReversed(style);
      if (this.HasVisibleArea(bounds, style))
        this.ApplyPageState(style);
      this.FinishPage();
    }

    /// <summary>
    /// Coordinates are packed into points and forwarded with no style and empty bounds.
    /// </summary>
    public void DrawLineCoords(float x1, float y1, float x2, float y2)
    {
      System.Drawing.PointF pointF1 = new System.Drawing.PointF(x1, y1);
      System.Drawing.PointF pointF2 = new System.Drawing.PointF(x2, y2);
      this.DrawLineWithBounds(pointF1, pointF2, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawStyledLineCoords(
      float x1,
      float y1,
      float x2,
      float y2,
      RenderContext style)
    {
      System.Drawing.PointF pointF1 = new System.Drawing.PointF(x1, y1);
      System.Drawing.PointF pointF2 = new System.Drawing.PointF(x2, y2);
      this.DrawLineWithBounds(pointF1, pointF2, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawLineCoordsBounded(
      float x1,
      float y1,
      float x2,
      float y2,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      System.Drawing.PointF pointF1 = new System.Drawing.PointF(x1, y1);
      System.Drawing.PointF pointF2 = new System.Drawing.PointF(x2, y2);
      this.DrawLineWithBounds(pointF1, pointF2, style, bounds);
    }

    public void DrawRectangleCoords(float x, float y, float width, float height)
    {
      this.DrawRectangleCoordsBounded(x, y, width, height, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawStyledRectangleCoords(float x, float y, float width, float height, RenderContext style)
    {
      this.DrawRectangleCoordsBounded(x, y, width, height, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawRectangleCoordsBounded(
      float x,
      float y,
      float width,
      float height,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      // Converts to a RectangleF so every rectangle overload shares one validation and writing
      // path.
      this.DrawRectangleBounded(new System.Drawing.RectangleF(x, y, width, height), style, bounds);
    }

    public void DrawRectangle(System.Drawing.RectangleF rectangle)
    {
      this.DrawRectangleBounded(rectangle, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawStyledRectangle(System.Drawing.RectangleF rectangle, RenderContext style)
    {
      this.DrawRectangleBounded(rectangle, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawRectangleBounded(System.Drawing.RectangleF rectangle, RenderContext style, System.Drawing.RectangleF bounds)
    {
      // Only width is tested: a 0x5 rectangle draws nothing, while 5x0 continues to be drawn.
      if ((double) rectangle.Width == 0.0)
        return;
      if (this.PaintBounds(rectangle, style, bounds))
        return;
      // A style with zero line width goes to RenderPageContent and returns, skipping transforms,
      // operators and FinishPage here.
      if (style != null && (double) style.LineWidth() == 0.0)
      {
        this.RenderPageContent(rectangle, style);
        return;
      }
      // Cached once so the setup and the closing ApplyPageState use the same answer.
      bool visible = this.HasVisibleArea(bounds, style);
      if (visible)
      {
        this.RenderCanvasRect(style, bounds);
        this.DrawBorders(style, bounds);
      }
      // RenderElement sees the rectangle before transformation, the same as the gradient bounds in
      // DrawSegments.
      this.RenderElement(style, rectangle);
      // TransformRectangle2 must run before TransformRectangle, matching the order used for
      // points.
      rectangle = this.TransformRectangle2(rectangle);
      rectangle = this.TransformRectangle(rectangle);
      this.WriteElement(style);
      this.WriteRectOperator(rectangle);
      this.WriteElementReversed(style);
      if (visible)
        this.ApplyPageState(style);
      this.FinishPage();
    }

    public void DrawRectangleAtSize(System.Drawing.PointF location, System.Drawing.SizeF size)
    {
      // Passes through DrawStyledRectangle, which supplies empty bounds before reaching
      // DrawRectangleBounded.
      this.DrawStyledRectangle(new System.Drawing.RectangleF(location, size), (RenderContext) null);
    }

    public void DrawStyledRectangleAtSize(System.Drawing.PointF location, System.Drawing.SizeF size, RenderContext style)
    {
      this.DrawRectangleAtSizeBounded(location, size, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawRectangleAtSizeBounded(
      System.Drawing.PointF location,
      System.Drawing.SizeF size,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      this.DrawRectangleBounded(new System.Drawing.RectangleF(location, size), style, bounds);
    }

    /// <summary>
    /// Ellipse overloads default style and bounds and forward to DrawEllipseBounded.
    /// </summary>
    public void DrawEllipse(System.Drawing.PointF center, float offset, float radiusX, float radiusY)
    {
      this.DrawEllipseBounded(center, offset, radiusX, radiusY, (RenderContext) null, System.Drawing.RectangleF.Empty);
    }

    public void DrawStyledEllipse(
      System.Drawing.PointF center,
      float offset,
      float radiusX,
      float radiusY,
      RenderContext style)
    {
      this.DrawEllipseBounded(center, offset, radiusX, radiusY, style, System.Drawing.RectangleF.Empty);
    }

    public void DrawEllipseBounded(
      System.Drawing.PointF center,
      float offset,
      float radiusX,
      float radiusY,
      RenderContext style,
      System.Drawing.RectangleF bounds)
    {
      // PaintEllipse returning true handles the whole ellipse.
      if (this.PaintEllipse(center, offset, radiusX, radiusY, style, bounds))
        return;
      System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
      // The offset widens both radii, so the box spans center minus (offset+radius) to center plus
      // it on each axis.
      rectangleF.X = center.X - offset - radiusX;
      rectangleF.Y = center.Y - offset - radiusY;
      // Example: center (50,40), offset 2, radiusX 10, radiusY 6 gives X 38, Y 32, width 24,
      // height 16.
      rectangleF.Width = 2f * (offset + radiusX);
      rectangleF.Height = 2f * (offset + radiusY);
      // A start of 0 and sweep of 360 pass the full turn of the box to RenderTextLines.
      this.RenderTextLines(rectangleF, 0.0f, 360f, style, bounds);
    }
  }
}
