/*
 * Replays recorded drawing records for paths, clipping, colour mode and image blocks onto both a
 * native GDI device context and a managed painter. Begin, end and abort calls mirror the GDI path
 * state into a GraphicsPath and an open flag kept in the shared state object. While that flag is
 * set, line segments and polygons are only collected into the path, and a later clip record can
 * use the finished path. Drawn shapes and images are first checked against the exclusion list.
 * Layout segments, page boxes and page frames are attached only for the duration of each draw
 * call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
  internal partial class PathRenderer : IPathRenderer
  {
    /// <summary>
    /// Creates the managed path with the current poly fill mode, so polygons added later use the
    /// same fill rule. When replaying, the recorder is reset at every path start.
    /// </summary>
    private void BeginPathOp(IntPtr recordPtr)
    {
      bool result = GdiNative.BeginPath(State().Hdc());
      IPathRenderer.CheckResult(result);
      FillMode fillMode = State().PolyFillMode();
      State().SetPath(new GraphicsPath(fillMode));
      State().SetPathOpen(true);

      if (renderContext.Options().IsReplaying)
        renderContext.Options().Recorder().Reset();
    }

    /// <summary>
    /// Only moves the current point. If the path already has points, StartFigure keeps the next
    /// line from joining the previous figure. A null or empty path is left as is.
    /// </summary>
    private void ReplayPathPoints(IntPtr recordPtr)
    {
      PointsRecord record = (PointsRecord)ReadStruct(recordPtr, typeof(PointsRecord));
      PointRecord point = record.Point;
      State().SetCurrentPoint(PointRecord.ToPointF(point));

      if (State().Path() != null && State().Path().PointCount > 0)
        State().Path().StartFigure();
    }

    private void RenderPathSegment(IntPtr recordPtr)
    {
      PointsRecord record = (PointsRecord)ReadStruct(recordPtr, typeof(PointsRecord));
      PointRecord point = record.Point;
      PointF start = State().CurrentPoint();
      PointF end = new PointF((float)point.X, (float)point.Y);
      bool closeFigure = false;
      // Both endpoints are transformed before the replay comparison, so the recorded values are
      // compared in transformed space.
      start = TransformPoint(start);
      end = TransformPoint(end);

      // The four doubles are read in the order start X, start Y, end X, end Y. The recorded pair
      // replaces the computed one only if all four differ by less than 1. For example, a recorded
      // end X of 10.4 against a computed 10.0 passes, while 11.2 fails the whole match.
      if (renderContext.Options().IsReplaying)
      {
        double startX = renderContext.Options().Recorded().ReadDouble();
        double startY = renderContext.Options().Recorded().ReadDouble();
        double endX = renderContext.Options().Recorded().ReadDouble();
        double endY = renderContext.Options().Recorded().ReadDouble();

        bool matches = Math.Abs(endX - end.X) < 1d
          && Math.Abs(endY - end.Y) < 1d
          && Math.Abs(startX - start.X) < 1d
          && Math.Abs(startY - start.Y) < 1d;

        if (matches)
        {
          start = new PointF((float)startX, (float)startY);
          end = new PointF((float)endX, (float)endY);
        }
      }

      // The native line uses the raw record coordinates, while the managed drawing below uses the
      // transformed ones.
      bool lineDrawn = GdiNative.LineTo(State().Hdc(), point.X, point.Y);
      IPathRenderer.CheckResult(lineDrawn);

      // While a path is open, the segment is only appended and no pen is needed.
      if (State().IsPathOpen())
      {
        State().Path().AddLine(start, end);
        return;
      }

      if (State().Pen() == null)
        return;

      PointF[] points = new PointF[2];
      points[0] = start;
      points[1] = end;
      // The bounds span both endpoints whatever their order. For example, (10,20) to (4,25) gives
      // X 4, Y 20, width 6 and height 5.
      RectangleF bounds = new RectangleF(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Abs(start.X - end.X), Math.Abs(start.Y - end.Y));
      bool excluded = false;

      // Y is shifted by VerticalOffset before the exclusion test, the same shift used for the
      // lookups below.
      if (renderContext.Exclusions().Count() > 0)
        excluded = renderContext.Exclusions().Contains(bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

      if (excluded)
        return;

      // Layout segments are looked up by vertical span only and are cleared again right after the
      // stroke.
      if (isActive)
      {
        float top = Math.Min(start.Y, end.Y);
        float height = Math.Abs(start.Y - end.Y);
        LayoutSegment[] segments = renderContext.LayoutSegments().Find(renderContext.VerticalOffset() + top, renderContext.Options().CurrentElement, height);
        SetLayoutSegments(segments);
      }

      if (renderContext.PageBoxes().Count() > 0)
      {
        PageBox[] boxes = renderContext.PageBoxes().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
        SetPageBoxes(boxes);
      }

      if (renderContext.PageFrames().Count() > 0)
      {
        PageFrame[] frames = renderContext.PageFrames().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
        SetPageFrames(frames);
      }

      ((ElementPainter)Painter()).StrokePoints(State().Pen(), points, !closeFigure);

      if (isActive)
        SetLayoutSegments(null);

      // Boxes and frames are reset even when they were not set, so nothing carries over to the
      // next record.
      SetPageBoxes(null);
      SetPageFrames(null);
    }

    /// <summary>
    /// Only the open flag is cleared. The path stays in state so a following clip record can use
    /// it.
    /// </summary>
    private void EndPathOp(IntPtr recordPtr)
    {
      bool result = GdiNative.EndPath(State().Hdc());
      IPathRenderer.CheckResult(result);
      State().SetPathOpen(false);
    }

    /// <summary>
    /// Discards both the native path and the managed one.
    /// </summary>
    private void AbortPathOp(IntPtr recordPtr)
    {
      bool result = GdiNative.AbortPath(State().Hdc());
      IPathRenderer.CheckResult(result);
      GraphicsPath path = State().Path();

      if (path != null)
        State().SetPath(null);

      State().SetPathOpen(false);
    }

    /// <summary>
    /// Without a stored path, the clip is left unchanged.
    /// </summary>
    private void ApplyClipCombine(IntPtr recordPtr)
    {
      FillModeRecord record = (FillModeRecord)ReadStruct(recordPtr, typeof(FillModeRecord));
      GraphicsPath path = State().Path();

      if (path == null)
        return;

      ClipOperation operation = (ClipOperation)record.Mode;
      // Copy maps to Replace. Every other value is cast straight to CombineMode, so those
      // ClipOperation values must match CombineMode numerically.
      CombineMode combineMode = operation == ClipOperation.Copy ? CombineMode.Replace : (CombineMode)operation;
      Painter().SetClip(path, combineMode);
    }

    private void ApplyPolygonClip(IntPtr recordPtr)
    {
      ShapeData shape = (ShapeData)ReadStruct(recordPtr, default(ShapeData));
      PointF[] points = ConvertRawPoints(shape.Points);
      GraphicsPath path = null;

      try
      {
        // With a path open, the polygon is only collected. Returning here still runs finally, but
        // path is still null.
        if (State().IsPathOpen())
        {
          State().Path().AddPolygon(points);
          return;
        }

        // Otherwise a temporary path owned by this method is built, and finally disposes it on
        // every exit.
        path = new GraphicsPath(State().PolyFillMode());
        path.AddPolygon(points);
        // Bounds include the canvas transform, so exclusion and lookups work in transformed space.
        RectangleF bounds = path.GetBounds(Canvas().Transform);
        bool excluded = false;

        if (renderContext.Exclusions().Count() > 0)
          excluded = renderContext.Exclusions().Contains(bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

        if (!excluded)
        {
          if (isActive)
          {
            RectangleF segmentBounds = path.GetBounds(Canvas().Transform);
            LayoutSegment[] segments = renderContext.LayoutSegments().Find(renderContext.VerticalOffset() + segmentBounds.Y, renderContext.Options().CurrentElement, segmentBounds.Height);
            SetLayoutSegments(segments);
          }

          if (renderContext.PageBoxes().Count() > 0)
          {
            PageBox[] boxes = renderContext.PageBoxes().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
            SetPageBoxes(boxes);
          }

          if (renderContext.PageFrames().Count() > 0)
          {
            PageFrame[] frames = renderContext.PageFrames().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
            SetPageFrames(frames);
          }

          // Filling needs both a brush and FillsShapes, while stroking needs only a pen. Filling
          // first keeps the outline on top.
          if (State().Brush() != null && renderContext.FillsShapes())
            Painter().FillPath(State().Brush(), path);

          if (State().Pen() != null)
            Painter().StrokePath(State().Pen(), path);

          if (isActive)
            SetLayoutSegments(null);

          SetPageBoxes(null);
          SetPageFrames(null);
        }
      }
      catch
      {
      }
      finally
      {
        if (path != null)
          path.Dispose();
      }
    }

    private void ApplyColorMode(IntPtr recordPtr)
    {
      FillModeRecord record = (FillModeRecord)ReadStruct(recordPtr, typeof(FillModeRecord));
      // The mode goes straight to the device context. No managed state changes.
      GdiNative.SetICMMode(State().Hdc(), record.Mode);
    }

    private void DrawImageBlock(IntPtr recordPtr)
    {
      RectangleRecord record = (RectangleRecord)ReadStruct(recordPtr, typeof(RectangleRecord));

      // Unless IgnoreBounds is set, a block whose right or bottom edge is negative lies wholly
      // left of or above the origin and is skipped.
      if (!renderContext.Options().IgnoreBounds)
      {
        if (record.Bounds.Right() < 0 || record.Bounds.Bottom() < 0)
          return;
      }

      // With no image in state, the bitmap carried in the record is rendered through RenderLayers.
      // Otherwise the state's image is drawn.
      if (State().Image() == null)
      {
        int bitmapInfoOffset = record.BitmapInfoOffset;
        // The stored offset counts from two header fields before recordPtr, so it is reduced by
        // that much before being added to the pointer.
        bitmapInfoOffset -= 2 * IPathRenderer.HeaderFieldSize;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + bitmapInfoOffset);
        ReadStruct(bitmapInfoPtr, typeof(ClipElement));
        int bitsOffset = record.BitsOffset;
        uint bitsSize = (uint)record.BitsSize;
        Rectangle sourceBlock = new Rectangle(record.SrcX, record.SrcY, record.SrcWidth, record.SrcHeight);
        Rectangle destinationBlock = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
        // Both rectangles are transformed and then truncated to whole units for the layered
        // render.
        destinationBlock = Rectangle.Truncate(TransformRect(destinationBlock));
        sourceBlock = Rectangle.Truncate(TransformRect(sourceBlock));
        RenderLayers(bitsOffset, bitsSize, recordPtr, bitmapInfoPtr, destinationBlock, sourceBlock, (ElementKind)record.RasterOperation, record.Usage, true, null, false);
        return;
      }

      // The image branch scales each axis and size separately instead of using TransformRect.
      RectangleF source = RectangleF.Empty;
      source.X = ScaleX(record.SrcX);
      source.Y = ScaleY(record.SrcY);
      source.Width = ScaleWidth(record.SrcWidth);
      source.Height = ScaleHeight(record.SrcHeight);

      RectangleF destination = RectangleF.Empty;
      destination.X = ScaleX(record.DestX);
      destination.Y = ScaleY(record.DestY);
      destination.Width = ScaleWidth(record.DestWidth);
      destination.Height = ScaleHeight(record.DestHeight);

      // The destination serves as the bounds for exclusion and lookups. The source only selects
      // the part of the image to draw.
      RectangleF bounds = destination;
      bool excluded = false;

      if (renderContext.Exclusions().Count() > 0)
        excluded = renderContext.Exclusions().Contains(bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);

      if (excluded)
        return;

      if (isActive)
      {
        LayoutSegment[] segments = renderContext.LayoutSegments().Find(renderContext.VerticalOffset() + destination.Y, renderContext.Options().CurrentElement, destination.Height);
        SetLayoutSegments(segments);
      }

      if (renderContext.PageBoxes().Count() > 0)
      {
        PageBox[] boxes = renderContext.PageBoxes().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
        SetPageBoxes(boxes);
      }

      if (renderContext.PageFrames().Count() > 0)
      {
        PageFrame[] frames = renderContext.PageFrames().Find(renderContext.Options().CurrentElement, bounds.X, renderContext.VerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
        SetPageFrames(frames);
      }

      // Drawing uses the target's PageUnit, so the scaled rectangles are read in that unit.
      Painter().DrawImage(State().Image(), destination, source, State().Target().PageUnit);

      if (isActive)
        SetLayoutSegments(null);

      SetPageBoxes(null);
      SetPageFrames(null);
    }
  }
}
