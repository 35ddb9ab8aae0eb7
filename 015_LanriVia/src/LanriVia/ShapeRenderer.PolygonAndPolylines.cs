/*
 * Handles polygon and polyline records. Each reads its points, appends them to the open path when
 * one exists, and otherwise draws them on the canvas. Before drawing, the shape's bounds are
 * tested against hidden areas with OffsetY added. The border, background and cell items that
 * intersect those bounds are set for the draw and cleared afterwards. Polygons can be filled and
 * stroked, but polylines are only stroked, so they need a selected pen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    internal partial class ShapeRenderer : RendererBase
    {
        /// <summary>
        /// Draws a polygon record in the current drawing context or adds it to the open path
        /// </summary>
        /// <param name="recordPtr">native record pointer</param>
        private void DrawPolygon(IntPtr recordPtr)
        {
            // read record
            BezierSegment record = (BezierSegment)ReadRecord(recordPtr, default(BezierSegment));

            // read the points into recordArray
            PointF[] recordArray = ReadPoints(record.Points);

            // polygonPath stays null on the open-path branch, so the finally has nothing to
            // dispose there. Any exception from building or drawing the polygon is caught and
            // discarded.
            GraphicsPath polygonPath = null;
            try
            {
                if (GetState().IsPathOpen())
                {
                    // add a polygon to the open path
                    GetState().GetPath().AddPolygon(recordArray);
                    return;
                }

                // The path uses the state's current fill mode. Its bounds are taken through the
                // current Graphics transform before the hidden-area test.
                polygonPath = new GraphicsPath(GetState().GetFillMode());
                polygonPath.AddPolygon(recordArray);
                RectangleF bounds = polygonPath.GetBounds(GetGraphics().Transform);

                bool hidden = false;
                if (renderContext.GetHiddenAreas().Count() > 0)
                    hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);

                // A polygon whose bounds the hidden areas cover is neither filled nor stroked.
                // Filling also requires a current brush and fill enabled on the render context.
                if (!hidden)
                {
                    if (clipEnabled)
                    {
                        RectangleF pathBounds = polygonPath.GetBounds(GetGraphics().Transform);
                        BorderSegment[] borders = renderContext.GetBorders().FindInRange(renderContext.GetOffsetY() + pathBounds.Y, renderContext.GetPage().Index, pathBounds.Height);
                        SetBorderSegments(borders);
                    }

                    if (renderContext.GetBackgrounds().Count() > 0)
                    {
                        BackgroundLayer[] backgrounds = renderContext.GetBackgrounds().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        SetBackgroundLayers(backgrounds);
                    }

                    if (renderContext.GetCells().Count() > 0)
                    {
                        Cell[] cells = renderContext.GetCells().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        SetCells(cells);
                    }

                    // fill the polygon
                    if (GetState().GetBrush() != null && renderContext.IsFillEnabled())
                        GetCanvas().FillPath(GetState().GetBrush(), polygonPath);

                    // stroke the polygon
                    if (GetState().GetPen() != null)
                        GetCanvas().DrawPath(GetState().GetPen(), polygonPath);

                    if (clipEnabled)
                        SetBorderSegments((BorderSegment[])null);

                    SetBackgroundLayers((BackgroundLayer[])null);
                    SetCells((Cell[])null);
                }

                polygonPath.Dispose();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (polygonPath != null)
                    polygonPath.Dispose();
            }
        }

        /// <summary>
        /// Draws a polyline record in the current drawing context or adds it to the open path
        /// </summary>
        /// <param name="recordPtr">native record pointer</param>
        private void DrawPolyline(IntPtr recordPtr)
        {
            // read record
            BezierSegment record = (BezierSegment)ReadRecord(recordPtr, default(BezierSegment));

            // read the points into recordArray
            PointF[] recordArray = ReadPoints(record.Points);

            // Inside a path bracket the points become connected lines of the open path. The pen
            // check is skipped because nothing is drawn at this point.
            if (GetState().IsPathOpen())
            {
                // add the lines to the open path
                GetState().GetPath().AddLines(recordArray);
                return;
            }

            // Without a pen a polyline has nothing to draw, because it is never filled.
            if (GetState().GetPen() == null)
                return;

            // Bounds come straight from the record points, not through the Graphics transform as
            // in DrawPolygon. Example: (10,5), (30,2) and (20,8) give x 10, y 2, width 20 and
            // height 6.
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in recordArray)
            {
                if (point.Y < minY)
                    minY = point.Y;
                if (point.X < minX)
                    minX = point.X;
                if (point.Y > maxY)
                    maxY = point.Y;
                if (point.X > maxX)
                    maxX = point.X;
            }

            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);

            bool hidden = false;
            if (renderContext.GetHiddenAreas().Count() > 0)
                hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);

            // Lines whose bounds lie in hidden areas are dropped before any items are set, so
            // nothing needs clearing on that exit.
            if (hidden)
                return;

            // Border items are looked up only when clipping is enabled. Background and cell
            // lookups run only when their indexes are non-empty.
            if (clipEnabled)
            {
                BorderSegment[] borders = renderContext.GetBorders().FindInRange(renderContext.GetOffsetY() + bounds.Y, renderContext.GetPage().Index, bounds.Height);
                SetBorderSegments(borders);
            }

            if (renderContext.GetBackgrounds().Count() > 0)
            {
                BackgroundLayer[] backgrounds = renderContext.GetBackgrounds().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                SetBackgroundLayers(backgrounds);
            }

            if (renderContext.GetCells().Count() > 0)
            {
                Cell[] cells = renderContext.GetCells().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                SetCells(cells);
            }

            // stroke the lines
            GetCanvas().DrawLines(GetState().GetPen(), recordArray);

            // Items are cleared right after the stroke so they apply to this record only.
            if (clipEnabled)
                SetBorderSegments((BorderSegment[])null);

            SetBackgroundLayers((BackgroundLayer[])null);
            SetCells((Cell[])null);
        }

        /// <summary>
        /// Draws a polyline record with compact points in the current drawing context or adds it to the open path
        /// </summary>
        /// <param name="recordPtr">native record pointer</param>
        private void DrawClippedPolyline(IntPtr recordPtr)
        {
            // read record
            PathRecordAlt record = (PathRecordAlt)ReadRecord(recordPtr, default(PathRecordAlt));

            // read the points into recordArray
            PointF[] recordArray = ReadPoints16(record.Points);

            // From here on the method matches DrawPolyline; only the record type and the
            // ReadPoints16 point reader differ.
            if (GetState().IsPathOpen())
            {
                // add the lines to the open path
                GetState().GetPath().AddLines(recordArray);
                return;
            }

            // As in DrawPolyline, a missing pen ends the method because the lines are only
            // stroked.
            if (GetState().GetPen() == null)
                return;

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF point in recordArray)
            {
                if (point.Y < minY)
                    minY = point.Y;
                if (point.X < minX)
                    minX = point.X;
                if (point.Y > maxY)
                    maxY = point.Y;
                if (point.X > maxX)
                    maxX = point.X;
            }

            // Bounds are the min and max of the raw points, without the Graphics transform. The
            // hidden-area test and the item lookups use them the same way DrawPolyline does.
            RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);

            bool hidden = false;
            if (renderContext.GetHiddenAreas().Count() > 0)
                hidden = renderContext.GetHiddenAreas().Covers(bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);

            if (hidden)
                return;

            if (clipEnabled)
            {
                BorderSegment[] borders = renderContext.GetBorders().FindInRange(renderContext.GetOffsetY() + bounds.Y, renderContext.GetPage().Index, bounds.Height);
                SetBorderSegments(borders);
            }

            if (renderContext.GetBackgrounds().Count() > 0)
            {
                BackgroundLayer[] backgrounds = renderContext.GetBackgrounds().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                SetBackgroundLayers(backgrounds);
            }

            if (renderContext.GetCells().Count() > 0)
            {
                Cell[] cells = renderContext.GetCells().FindIntersecting(renderContext.GetPage().Index, bounds.X, renderContext.GetOffsetY() + bounds.Y, bounds.Width, bounds.Height);
                SetCells(cells);
            }

            // stroke the lines
            GetCanvas().DrawLines(GetState().GetPen(), recordArray);

            // Clearing mirrors the setting above: border items are cleared only when clipping is
            // on, while background and cell items are always cleared.
            if (clipEnabled)
                SetBorderSegments((BorderSegment[])null);

            SetBackgroundLayers((BackgroundLayer[])null);
            SetCells((Cell[])null);
        }
    }
}
