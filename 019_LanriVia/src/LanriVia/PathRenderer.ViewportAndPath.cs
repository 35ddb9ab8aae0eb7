/*
 * Replays recorded viewport, window-scale, path and clip-path records onto both the GDI device
 * context and a managed drawing surface. Each handler decodes its record from the raw pointer with
 * ReadStructure, forwards the matching GDI call to the current state's HDC, and for path records
 * mirrors the geometry into a managed GraphicsPath kept on the current state. When the state
 * reports a clip path, line and polygon records only append to it, and SelectClipPath later
 * applies it to the canvas. Otherwise they are painted, unless a margin hit test hides them, with
 * overlay, watermark and border segments drawn around the paint and reset after it.
 */
using System;
using System.Security;

namespace LanriVia
{
  internal partial class PathRenderer : GraphicsCallbackBase
  {
    #region events implementation
    private void PlaySetViewportOrg(IntPtr data)
    {
      ViewportOriginRecord record = (ViewportOriginRecord)this.ReadStructure(data, typeof(ViewportOriginRecord));
      DevicePoint origin = record.Origin;
      DevicePoint previous = new DevicePoint();
      // The previous origin that GDI writes back is not used.
      GdiNative.SetViewportOrgEx(this.CurrentState.Hdc(), origin.X, origin.Y, ref previous);
    }

    private void PlaySetViewportExt(IntPtr data)
    {
      PointPairRecord record = (PointPairRecord)this.ReadStructure(data, typeof(PointPairRecord));
      NativeSize extent = record.Extent;
      NativeSize previous = new NativeSize();
      GdiNative.SetViewportExtEx(this.CurrentState.Hdc(), extent.Width, extent.Height, ref previous);
    }

    private void PlayScaleViewportExt(IntPtr data)
    {
      ScaleExtentRecord record = (ScaleExtentRecord)this.ReadStructure(data, typeof(ScaleExtentRecord));
      NativeSize previous = new NativeSize();
      // Unlike the plain Set calls above, both scale calls pass GDI's result through CheckResult.
      GraphicsCallbackBase.CheckResult(GdiNative.ScaleViewportExtEx(this.CurrentState.Hdc(), record.XNum, record.XDenom, record.YNum, record.YDenom, ref previous));
    }

    private void PlayScaleWindowExt(IntPtr data)
    {
      ScaleExtentRecord record = (ScaleExtentRecord)this.ReadStructure(data, typeof(ScaleExtentRecord));
      NativeSize previous = new NativeSize();
      GraphicsCallbackBase.CheckResult(GdiNative.ScaleWindowExtEx(this.CurrentState.Hdc(), record.XNum, record.XDenom, record.YNum, record.YDenom, ref previous));
    }

    private void PlayBeginPath(IntPtr data)
    {
      GraphicsCallbackBase.CheckResult(GdiNative.BeginPath(this.CurrentState.Hdc()));
      // The new empty path takes the current polygon fill mode, so polygons added to it later fill
      // with the same rule; any earlier clip path on the state is replaced.
      System.Drawing.Drawing2D.FillMode fillMode = this.CurrentState.GetPolyFillMode();
      this.CurrentState.SetClipPath(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
      this.CurrentState.SetClipActive(true);
      // When the footer carries line data, opening a path moves it to its next segment;
      // PlayLineSegments reads four numbers from it for each line.
      if (this.renderContext.GetFooter() != null && this.renderContext.GetFooter().HasLineTo)
      {
        this.renderContext.GetFooter().GetCurrentSegment().Advance();
      }
    }

    private void PlayPathSegments(IntPtr data)
    {
      PolyRecord record = (PolyRecord)this.ReadStructure(data, typeof(PolyRecord));
      DevicePoint point = record.Point;
      // Acts as a move: only the managed position changes, and StartFigure keeps the next line
      // from joining the previous figure when the path already has points.
      this.CurrentState.SetPosition(DevicePoint.ToPointF(point));
      if (this.CurrentState.ClipPath() != null && this.CurrentState.ClipPath().PointCount > 0)
      {
        this.CurrentState.ClipPath().StartFigure();
      }
    }

    private void PlayLineSegments(IntPtr data)
    {
      PolyRecord record = (PolyRecord)this.ReadStructure(data, typeof(PolyRecord));
      DevicePoint point = record.Point;
      System.Drawing.PointF start = this.CurrentState.GetPosition();
      System.Drawing.PointF end = new System.Drawing.PointF((float)point.X, (float)point.Y);
      bool closed = false;
      // The raw record point is kept in point for the GDI LineTo below, while the managed
      // endpoints are converted to device space.
      start = this.ToDevicePoint(start);
      end = this.ToDevicePoint(end);
      // The four footer numbers are read whenever the footer has line data, so they are consumed
      // even if unused, and they replace the computed endpoints only when all four coordinates lie
      // within 1 unit. Example: computed end (100.4, 50.0) and footer end (100.9, 50.2) differ by
      // 0.5 and 0.2, so the footer values win if the start also matches; a difference of 1 or more
      // keeps the computed points.
      if (this.renderContext.GetFooter() != null && this.renderContext.GetFooter().HasLineTo)
      {
        double startX = this.renderContext.GetFooter().ReadNumber().ReadDouble();
        double startY = this.renderContext.GetFooter().ReadNumber().ReadDouble();
        double endX = this.renderContext.GetFooter().ReadNumber().ReadDouble();
        double endY = this.renderContext.GetFooter().ReadNumber().ReadDouble();
        if (Math.Abs(endX - end.X) < 1d &&
          Math.Abs(endY - end.Y) < 1d &&
          Math.Abs(startX - start.X) < 1d &&
          Math.Abs(startY - start.Y) < 1d)
        {
          start = new System.Drawing.PointF((float)startX, (float)startY);
          end = new System.Drawing.PointF((float)endX, (float)endY);
        }
      }
      GraphicsCallbackBase.CheckResult(GdiNative.LineTo(this.CurrentState.Hdc(), point.X, point.Y));
      // While a clip path exists the line only extends its geometry and nothing is painted.
      if (this.CurrentState.HasClipPath())
      {
        this.CurrentState.ClipPath().AddLine(start, end);
        return;
      }
      if (this.CurrentState.StrokePen() == null)
      {
        return;
      }
      System.Drawing.PointF[] points = new System.Drawing.PointF[] { start, end };
      // The segment's bounding box; a horizontal line gives zero height and a vertical one zero
      // width.
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(
        Math.Min(start.X, end.X),
        Math.Min(start.Y, end.Y),
        Math.Abs(start.X - end.X),
        Math.Abs(start.Y - end.Y));
      bool hidden = false;
      // The box is shifted down by the context's vertical offset before the margin hit test, and a
      // hit skips painting entirely.
      if (this.renderContext.GetMargins().Count() > 0)
      {
        hidden = this.renderContext.GetMargins().HitTest((double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
      }
      if (hidden)
      {
        return;
      }
      // Overlay fragments in the line's vertical band are drawn before the stroke and reset with
      // null after it, as are watermark cells and border columns.
      if (this.clipEnabled)
      {
        float top = Math.Min(start.Y, end.Y);
        float height = Math.Abs(start.Y - end.Y);
        TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + top), this.renderContext.GetCurrentPage(), (double)height);
        this.DrawLineSegments(fragments);
      }
      if (this.renderContext.GetWatermark().Count > 0)
      {
        TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
        this.DrawCurveSegments(cells);
      }
      if (this.renderContext.GetBorder().Count > 0)
      {
        TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
        this.DrawFillSegments(columns);
      }
      ((BrushedImagePainter)this.Canvas).DrawStroke(this.CurrentState.StrokePen(), points, !closed);
      if (this.clipEnabled)
      {
        this.DrawLineSegments((TextFragment[])null);
      }
      this.DrawCurveSegments((TableCell[])null);
      this.DrawFillSegments((TableColumn[])null);
    }

    private void PlayEndPath(IntPtr data)
    {
      GraphicsCallbackBase.CheckResult(GdiNative.EndPath(this.CurrentState.Hdc()));
      // The path is left on the state so a later SelectClipPath record can still apply it.
      this.CurrentState.ClipPath();
      this.CurrentState.SetClipActive(false);
    }

    private void PlayAbortPath(IntPtr data)
    {
      GraphicsCallbackBase.CheckResult(GdiNative.AbortPath(this.CurrentState.Hdc()));
      // Aborting drops the managed path as well, so SelectClipPath after an abort does nothing.
      if (this.CurrentState.ClipPath() != null)
      {
        this.CurrentState.SetClipPath((System.Drawing.Drawing2D.GraphicsPath)null);
      }
      this.CurrentState.SetClipActive(false);
    }

    private void PlaySelectClipPath(IntPtr data)
    {
      // The combine mode is read through the BackgroundModeRecord layout; Copy maps to Replace and
      // any other value is cast numerically to CombineMode.
      BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(data, typeof(BackgroundModeRecord));
      System.Drawing.Drawing2D.GraphicsPath path = this.CurrentState.ClipPath();
      if (path == null)
      {
        return;
      }
      CombineKind kind = (CombineKind)record.Mode;
      System.Drawing.Drawing2D.CombineMode combineMode = kind == CombineKind.Copy
        ? System.Drawing.Drawing2D.CombineMode.Replace
        : (System.Drawing.Drawing2D.CombineMode)(int)kind;
      this.Canvas.ClipToPath(path, combineMode);
    }

    private void PlayFillOrDrawPath(IntPtr data)
    {
      FlatBezierSegment record = default(FlatBezierSegment);
      // ReadStructureFields fills the fields of the passed default record, and its points are then
      // converted to PointF.
      record = (FlatBezierSegment)this.ReadStructureFields(data, record);
      System.Drawing.PointF[] points = this.ConvertPointFArray(record.Points);
      // Any failure while building or painting skips this record so playback continues; the
      // temporary path is disposed either way.
      System.Drawing.Drawing2D.GraphicsPath path = null;
      try
      {
        // Inside a path the polygon joins the clip path and returns early; path is still null, so
        // finally disposes nothing.
        if (this.CurrentState.HasClipPath())
        {
          this.CurrentState.ClipPath().AddPolygon(points);
          return;
        }
        path = new System.Drawing.Drawing2D.GraphicsPath(this.CurrentState.GetPolyFillMode());
        path.AddPolygon(points);
        // Bounds are measured through the graphics' current transform, so the hit test and lookups
        // use the same space as the drawn shape.
        System.Drawing.RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
        bool hidden = false;
        if (this.renderContext.GetMargins().Count() > 0)
        {
          hidden = this.renderContext.GetMargins().HitTest((double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
        }
        if (!hidden)
        {
          if (this.clipEnabled)
          {
            System.Drawing.RectangleF pathBounds = path.GetBounds(this.GetGraphics().Transform);
            TextFragment[] fragments = this.renderContext.GetOverlay().Find((double)(this.renderContext.GetVerticalOffset() + pathBounds.Y), this.renderContext.GetCurrentPage(), (double)pathBounds.Height);
            this.DrawLineSegments(fragments);
          }
          if (this.renderContext.GetWatermark().Count > 0)
          {
            TableCell[] cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
            this.DrawCurveSegments(cells);
          }
          if (this.renderContext.GetBorder().Count > 0)
          {
            TableColumn[] columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), (double)bounds.X, (double)(this.renderContext.GetVerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
            this.DrawFillSegments(columns);
          }
          // The fill also needs the context's drawn flag, while the outline needs only a pen, so a
          // shape can be outlined without being filled.
          if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn())
          {
            this.Canvas.FillPath(this.CurrentState.FillBrush(), path);
          }
          if (this.CurrentState.StrokePen() != null)
          {
            this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), path);
          }
          if (this.clipEnabled)
          {
            this.DrawLineSegments((TextFragment[])null);
          }
          this.DrawCurveSegments((TableCell[])null);
          this.DrawFillSegments((TableColumn[])null);
        }
      }
      catch
      {
      }
      finally
      {
        if (path != null)
        {
          path.Dispose();
        }
      }
    }

    private void PlaySetIcmMode(IntPtr data)
    {
      BackgroundModeRecord record = (BackgroundModeRecord)this.ReadStructure(data, typeof(BackgroundModeRecord));
      // The mode value is passed to GDI unchanged and the result is not used.
      GdiNative.SetICMMode(this.CurrentState.Hdc(), record.Mode);
    }
    #endregion
  }
}
