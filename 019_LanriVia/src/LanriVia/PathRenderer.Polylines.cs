/*
 * Three record handlers paint polygon and polyline records, read through a native pointer, onto
 * the canvas. Each handler reads a segment structure, converts its points, and, while the current
 * state holds a clip path, only appends the points to that path and returns. Otherwise it finds
 * the shape's bounds, shifts them by the vertical offset into document-wide coordinates and skips
 * the shape when the margins hit test reports a hit. Before painting, it passes overlay, watermark
 * and border items found within those bounds to DrawLineSegments, DrawCurveSegments and
 * DrawFillSegments. After painting, it calls the same three methods with null, so each drawn shape
 * brackets its paint calls the same way.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanriVia
{
    /// <summary>
    /// Class for path paint on a graphics object
    /// </summary>
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        #region Private methods

        #region Polygon Path

        /// <summary>
        /// Paint polygon path
        /// </summary>
        /// <param name="record">the polygon record</param>
        private void DrawPath(IntPtr record)
        {
            BezierSegment segment = default(BezierSegment);
            // ReadStructureFields returns an object, so the result is cast back to BezierSegment
            // before its Points field is converted to PointF values.
            segment = (BezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertNativePointArray(segment.Points);

            // Declared outside the try so the finally block can dispose it; it stays null on the
            // path-bracket branch, so nothing is disposed there.
            GraphicsPath pathPolygon = null;
            try {
                //inside a path bracket only add the polygon to the current path
                if (CurrentState.HasClipPath()) {
                    // This return still runs the finally block, which sees a null path and does
                    // nothing.
                    CurrentState.ClipPath().AddPolygon(points);
                    return;
                }

                //construct the rasterization path for the polygon
                pathPolygon = new GraphicsPath(CurrentState.GetPolyFillMode());
                pathPolygon.AddPolygon(points);
                // The bounds are taken under the current graphics transform. For the points (0,0),
                // (10,0), (10,20) with an identity transform they are X=0, Y=0, W=10, H=20, and
                // with a vertical offset of 500 the hit test runs at Y=500.
                RectangleF boundsPathPolygon = pathPolygon.GetBounds(GetGraphics().Transform);
                // Stays false when no margins exist, so the polygon is then always painted.
                bool isPolygonIncorrect = false;

                //check if the polygon must be placed on another page
                if (renderContext.GetMargins().Count() > 0) {
                    // Adding the page offset GetVerticalOffset() to Y turns a page-relative position into a
                    // document-wide one before the shape is tested against other pages.
                    isPolygonIncorrect = renderContext.GetMargins().HitTest(boundsPathPolygon.X, renderContext.GetVerticalOffset() + boundsPathPolygon.Y, boundsPathPolygon.Width, boundsPathPolygon.Height);
                }

                // On a hit nothing is painted, but the finally block still disposes the path.
                if (!isPolygonIncorrect) {
                    if (clipEnabled) {
                        RectangleF boundsClip = pathPolygon.GetBounds(GetGraphics().Transform);
                        // Only the top and height of the bounds are used, so overlay items are
                        // searched by vertical band on the current page.
                        TextFragment[] lineSegments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + boundsClip.Y, renderContext.GetCurrentPage(), boundsClip.Height);
                        DrawLineSegments(lineSegments);
                    }

                    // The watermark and border filters get the same document-wide rectangle as the
                    // margins test.
                    if (renderContext.GetWatermark().Count > 0) {
                        TableCell[] curveSegments = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), boundsPathPolygon.X, renderContext.GetVerticalOffset() + boundsPathPolygon.Y, boundsPathPolygon.Width, boundsPathPolygon.Height);
                        DrawCurveSegments(curveSegments);
                    }

                    if (renderContext.GetBorder().Count > 0) {
                        TableColumn[] fillSegments = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), boundsPathPolygon.X, renderContext.GetVerticalOffset() + boundsPathPolygon.Y, boundsPathPolygon.Width, boundsPathPolygon.Height);
                        DrawFillSegments(fillSegments);
                    }

                    //fill polygon
                    if (CurrentState.FillBrush() != null && renderContext.GetIsDrawn()) {
                        // The fill also needs GetIsDrawn to be true, while the outline below is
                        // drawn whenever a pen exists.
                        Canvas.FillPath(CurrentState.FillBrush(), pathPolygon);
                    }

                    //draw polygon
                    if (CurrentState.StrokePen() != null) {
                        // The outline is drawn after the fill, so it lies on top of it.
                        Canvas.DrawPathOutline(CurrentState.StrokePen(), pathPolygon);
                    }

                    // Matches the earlier guarded call, so the null call happens only when line
                    // segments were passed in.
                    if (clipEnabled) {
                        DrawLineSegments(null);
                    }

                    DrawCurveSegments(null);
                    DrawFillSegments(null);
                }
            }
            catch {
                //silently absorb any exception
            }
            finally {
                // Frees the GDI+ path on every exit, including after an exception that the catch
                // block absorbed.
                if (pathPolygon != null) {
                    pathPolygon.Dispose();
                }
            }
        }
        #endregion

        #region Polyline path

        /// <summary>
        /// Paint polyline path
        /// </summary>
        /// <param name="record">the polyline record</param>
        private void DrawPolyline(IntPtr record)
        {
            BezierSegment segment = default(BezierSegment);
            segment = (BezierSegment)ReadStructureFields(record, segment);
            // The rest of this method is the same as DrawPolylineOutline except for the record
            // type and point conversion.
            PointF[] points = ConvertNativePointArray(segment.Points);

            //inside a path bracket only add polyline points to the current path
            if (CurrentState.HasClipPath()) {
                // AddLines appends open segments to the bracket path, unlike the AddPolygon call
                // in DrawPath.
                CurrentState.ClipPath().AddLines(points);
                return;
            }

            //nothing to draw without a pen
            if (CurrentState.StrokePen() == null) {
                // Returning here also skips the overlay, watermark and border calls, so they are
                // made only when something is stroked.
                return;
            }

            // The seeds are replaced by the first point. With no points they remain, and the width
            // and height come out as negative infinity.
            float xmin = float.MaxValue, xmax = float.MinValue, ymin = float.MaxValue, ymax = float.MinValue;
            // Unlike in DrawPath, the bounds come from the raw record points, not from the points
            // after the graphics transform.
            PointF[] pts = points;

            for (int i = 0; i < pts.Length; i++) {
                PointF point = pts[i];

                //compute polyline bounds
                if (point.Y < ymin) {
                    ymin = point.Y;
                }

                if (point.X < xmin) {
                    xmin = point.X;
                }

                if (point.Y > ymax) {
                    ymax = point.Y;
                }

                if (point.X > xmax) {
                    xmax = point.X;
                }
            }

            // For the points (2,5), (8,1), (4,9) the loop gives xmin 2, xmax 8, ymin 1 and ymax 9,
            // so the bounds are (2, 1, 6, 8).
            RectangleF bounds = new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
            bool isPolylineIncorrect = false;

            //check if the polyline must be placed on another page
            if (renderContext.GetMargins().Count() > 0) {
                // The Y coordinate is shifted by the vertical offset, the same as in DrawPath.
                isPolylineIncorrect = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
            }

            if (isPolylineIncorrect) {
                // A hit skips all painting, and no null calls to the segment methods follow.
                return;
            }

            if (clipEnabled) {
                // Only the vertical span is needed for the overlay search. With the Y values 1..9
                // and an offset of 500, Find searches from 501 with a height of 8.
                float clipYMin = float.MaxValue, clipYMax = float.MinValue;

                for (int i = 0; i < pts.Length; i++) {
                    PointF point = pts[i];

                    if (point.Y < clipYMin) {
                        clipYMin = point.Y;
                    }

                    if (point.Y > clipYMax) {
                        clipYMax = point.Y;
                    }
                }

                TextFragment[] lineSegments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + clipYMin, renderContext.GetCurrentPage(), clipYMax - clipYMin);
                DrawLineSegments(lineSegments);
            }

            if (renderContext.GetWatermark().Count > 0) {
                TableCell[] curveSegments = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(curveSegments);
            }

            if (renderContext.GetBorder().Count > 0) {
                TableColumn[] fillSegments = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(fillSegments);
            }

            //draw polyline
            Canvas.DrawPolyline(CurrentState.StrokePen(), points);

            // Passing null after the stroke ends the line segment state that was set above.
            if (clipEnabled) {
                DrawLineSegments(null);
            }

            DrawCurveSegments(null);
            DrawFillSegments(null);
        }

        /// <summary>
        /// Paint polyline outline path
        /// </summary>
        /// <param name="record">the polyline record</param>
        private void DrawPolylineOutline(IntPtr record)
        {
            // Reads a FlatBezierSegment and converts its points with ConvertPointFArray. From
            // there on the steps are the same as in DrawPolyline.
            FlatBezierSegment segment = default(FlatBezierSegment);
            segment = (FlatBezierSegment)ReadStructureFields(record, segment);
            PointF[] points = ConvertPointFArray(segment.Points);

            //inside a path bracket only add the points to the current path
            if (CurrentState.HasClipPath()) {
                // Inside a path bracket the points join the current clip path and nothing is
                // drawn.
                CurrentState.ClipPath().AddLines(points);
                return;
            }

            //nothing to draw without a pen
            if (CurrentState.StrokePen() == null) {
                // Without a pen, the bounds work and the overlay, watermark and border lookups are
                // skipped.
                return;
            }

            // The bounds are built the same way as in DrawPolyline, from the untransformed points.
            float xmin = float.MaxValue, xmax = float.MinValue, ymin = float.MaxValue, ymax = float.MinValue;
            PointF[] pts = points;

            for (int i = 0; i < pts.Length; i++) {
                PointF point = pts[i];

                //compute outline bounds
                if (point.Y < ymin) {
                    ymin = point.Y;
                }

                if (point.X < xmin) {
                    xmin = point.X;
                }

                if (point.Y > ymax) {
                    ymax = point.Y;
                }

                if (point.X > xmax) {
                    xmax = point.X;
                }
            }

            RectangleF bounds = new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
            bool isOutlineIncorrect = false;

            //check if the outline must be placed on another page
            if (renderContext.GetMargins().Count() > 0) {
                // The margins test uses the document-wide Y: bounds.Y plus the vertical offset.
                isOutlineIncorrect = renderContext.GetMargins().HitTest(bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
            }

            if (isOutlineIncorrect) {
                // A hit leaves the canvas untouched.
                return;
            }

            if (clipEnabled) {
                // Collects only the Y extent, because Find takes a top and a height on the current
                // page.
                float clipYMin = float.MaxValue, clipYMax = float.MinValue;

                for (int i = 0; i < pts.Length; i++) {
                    PointF point = pts[i];

                    if (point.Y < clipYMin) {
                        clipYMin = point.Y;
                    }

                    if (point.Y > clipYMax) {
                        clipYMax = point.Y;
                    }
                }

                TextFragment[] lineSegments = renderContext.GetOverlay().Find(renderContext.GetVerticalOffset() + clipYMin, renderContext.GetCurrentPage(), clipYMax - clipYMin);
                DrawLineSegments(lineSegments);
            }

            if (renderContext.GetWatermark().Count > 0) {
                TableCell[] curveSegments = renderContext.GetWatermark().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawCurveSegments(curveSegments);
            }

            // Border items are filtered with the same rectangle as the watermark items.
            if (renderContext.GetBorder().Count > 0) {
                TableColumn[] fillSegments = renderContext.GetBorder().Filter(renderContext.GetCurrentPage(), bounds.X, renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
                DrawFillSegments(fillSegments);
            }

            //draw outline
            Canvas.DrawPolyline(CurrentState.StrokePen(), points);

            // Cleanup mirrors the setup: the line segments only under clipEnabled, and the curve
            // and fill segments always.
            if (clipEnabled) {
                DrawLineSegments(null);
            }

            DrawCurveSegments(null);
            DrawFillSegments(null);
        }
        #endregion

        #endregion
    }
}
