/*
 * Replays device-context records onto a drawing canvas while keeping a native GDI device context
 * in step. PlayRecords sets the native mapping mode and opens a canvas page, which EndRecord
 * closes. Save and restore records pair SaveDC and RestoreDC with the canvas transform kept in the
 * shared state object. Pen and brush records build System.Drawing objects and store them in the
 * state's object table under the record's object index. Select records later fetch them from that
 * table by index into the current state. Polygon-set records become one GraphicsPath, which is
 * either appended to an open path or filled and stroked at once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class ShapeRenderer : RendererBase
	{
		/// <summary>
		/// Consumes two leading rectangles, sets up the native mapping mode and opens a canvas page
		/// that EndRecord later closes.
		/// </summary>
		private void PlayRecords(byte[] emf_plus_record_data)
		{
			int pos;

			// A null payload is rejected with an exception before any state changes.
			if (emf_plus_record_data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			pos = 0;

			// The converted rectangles are not kept; what matters is that each read moves pos past
			// one rectangle.
			PointData.ToRectangle(this.ReadRectangle(emf_plus_record_data, ref pos));
			PointData.ToRectangle(this.ReadRectangle(emf_plus_record_data, ref pos));

			// use the anisotropic mapping mode (MM_ANISOTROPIC) on the metafile's dc
			GdiNative.SetMapMode(GetState().GetHdc(), 8);

			GetCanvas().BeginPage();

			// Highlighting runs only when there is a render context that enables it. Any exception
			// it throws is swallowed, so the page stays open for the records that follow.
			if (renderContext != null && renderContext.IsHighlightEnabled())
			{
				try
				{
					this.PaintHighlight();
				}
				catch
				{
				}
			}

			return;
		}

		private void EndRecord()
		{
			GetCanvas().EndPage();

			return;
		}

		/// <summary>
		/// Pairs a native SaveDC with the current canvas transform held in the state, so
		/// RestoreGraphicsState can bring both back. The transform is handed to the state before
		/// Save is called.
		/// </summary>
		private void SaveGraphicsState(byte[] emf_plus_record_data)
		{
			if (emf_plus_record_data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			// save dc for later restore
			GdiNative.SaveDC(GetState().GetHdc());

			// save the current transform
			GetState().Set(GetCanvas().GetTransform());

			GetState().Save();
		}

		/// <summary>
		/// Reads the saved-DC value as a 32-bit int at offset 0, and BitConverter throws when fewer
		/// than 4 bytes are present. RestoreDC runs first, then the canvas transform is taken back
		/// from the state, so the native context and the canvas return together. The same value is
		/// finally passed to the state's Set.
		/// </summary>
		private void RestoreGraphicsState(byte[] emf_plus_record_data)
		{
			if (emf_plus_record_data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			// get the saved dc
			int saved_dc = BitConverter.ToInt32(emf_plus_record_data, 0);

			GdiNative.RestoreDC(GetState().GetHdc(), saved_dc);

			// restore the transformation that was active when the dc was saved
			GetCanvas().SetTransform(GetState().GetTransform());

			GetState().Set(saved_dc);
		}

		/// <summary>
		/// Applies the limit to the native device context, where CreatePenRecord reads it back with
		/// GetMiterLimit for pens made later. The limit is also applied to the currently selected
		/// pen, scaled through ScaleLength.
		/// </summary>
		private void SetMiterLimitRecord(nint emf_record_data)
		{
			MiterLimitRecord wmf_val = (MiterLimitRecord)this.ReadStruct(emf_record_data, typeof(MiterLimitRecord));
			float ignored_float;

			// The previous native limit comes back through the out parameter; CheckResult handles
			// a failed call.
			RendererBase.CheckResult(GdiNative.SetMiterLimit(GetState().GetHdc(), wmf_val.Limit, out ignored_float));

			if (GetState().GetPen() != null)
				GetState().GetPen().MiterLimit = ScaleLength((float)wmf_val.Limit);
		}

		/// <summary>
		/// SyncTransform runs before the native transform changes. The record's mode value decides
		/// how ModifyWorldTransform combines the record matrix with the current one.
		/// </summary>
		private void ApplyWorldTransformRecord(nint emf_record_data)
		{
			WorldTransformRecord world_transform = (WorldTransformRecord)this.ReadStruct(emf_record_data, typeof(WorldTransformRecord));

			SyncTransform();

			RendererBase.CheckResult(GdiNative.ModifyWorldTransform(GetState().GetHdc(), ref world_transform.Transform, (int)world_transform.Mode));

			return;
		}

		/// <summary>
		/// Builds a pen from the record's width, colour and style bits and stores it in the object
		/// table under the record's object index. It becomes active only when a later select record
		/// fetches it.
		/// </summary>
		private void CreatePenRecord(nint emf_record_data)
		{
			PenRecord pen_info = (PenRecord)this.ReadStruct(emf_record_data, default(PenRecord));

			// get the pen width
			float pen_width = pen_info.Width;

			// get the pen style, a geometric pen (PS_GEOMETRIC) has a width in logical units
			int pen_info_pen_style = pen_info.Style & 983040;
			if (pen_info_pen_style == 65536)
				pen_width = this.ScaleWidth(pen_width);

			// get the pen color
			System.Drawing.Color pen_color = GdiColorConverter.ToColor(pen_info.Color);

			// get the dash style
			PenStyleKind dash_style = (PenStyleKind)(pen_info.Style & 15);

			// get the end cap and the join
			PenJoinKind line_join = (PenJoinKind)(pen_info.Style & 61440);
			PenEndCapKind end_cap = (PenEndCapKind)(pen_info.Style & 3840);

			// get miter limit
			float miter_limit;
			bool has_miter_limit = GdiNative.GetMiterLimit(GetState().GetHdc(), out miter_limit);

			Pen local_pen = new Pen(pen_color, pen_width);

			// Dash values 0 to 4 are cast straight onto DashStyle; for example, 2 becomes
			// DashStyle.Dot. Larger values keep the Pen default of Solid.
			if ((int)dash_style < 5)
				local_pen.DashStyle = (DashStyle)dash_style;

            // The same cap is used at both ends. Any end-cap value other than round or square
            // gives flat caps.
            switch (end_cap)
            {
                case PenEndCapKind.Round:
                    local_pen.EndCap = LineCap.Round;
				    local_pen.StartCap = local_pen.EndCap;
			        break;
                case PenEndCapKind.Square:
                    local_pen.EndCap = LineCap.Square;
                    local_pen.StartCap = local_pen.EndCap;
                    break;
                default:
                    local_pen.EndCap = LineCap.Flat;
                    local_pen.StartCap = local_pen.EndCap;
			        break;
            }

			// Join values other than round or bevel fall back to a miter join, which is where the
			// miter limit below applies.
			switch (line_join)
			{
				case PenJoinKind.Round:
					local_pen.LineJoin = LineJoin.Round;
					break;
				case PenJoinKind.Bevel:
					local_pen.LineJoin = LineJoin.Bevel;
					break;
				default:
					local_pen.LineJoin = LineJoin.Miter;
					break;
			}

			// The limit comes from the native device context, so a preceding SetMiterLimitRecord
			// affects this pen. If GetMiterLimit fails, the Pen default is kept.
			if (has_miter_limit)
				local_pen.MiterLimit = miter_limit;

			this.GetState().GetObjectTable().Add(local_pen, pen_info.ObjectIndex);

			return;
		}


		/// <summary>
		/// Reads a 32-bit object index at offset 0 and passes whatever object the table holds for
		/// it to the state's Set.
		/// </summary>
		private void SelectObjectRecord(byte[] emf_plus_record_data)
		{
			if (emf_plus_record_data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			int graphicsState = BitConverter.ToInt32(emf_plus_record_data, 0);

			object obj_graphics_state = this.GetState().GetObjectTable().Get(graphicsState);

			this.GetState().Set(obj_graphics_state);
		}
		/// <summary>
		/// Works like SelectObjectRecord, but uses the table's brush lookup and sets the state's
		/// current brush. The fill step of DrawPathRecords reads that brush.
		/// </summary>
		private void SelectBrushRecord(byte[] emf_plus_record_data)
		{
			if (emf_plus_record_data != null)
			{
				int brush_id = BitConverter.ToInt32(emf_plus_record_data, 0);

				this.GetState().SetBrush(this.GetState().GetObjectTable().GetBrush(brush_id));
			}
			else
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
		}

		/// <summary>
		/// Creates a brush from the record's style, colour and hatch fields and stores it under the
		/// record's object index.
		/// </summary>
		private void CreateBrushRecord(nint emf_record_data)
		{

			BrushRecord emf_plus_brush_info = (BrushRecord)this.ReadStruct(emf_record_data, typeof(BrushRecord));

			Brush brush = null;

			System.Drawing.Color brush_color = GdiColorConverter.ToColor(emf_plus_brush_info.LogBrush.Color);

			BrushStyle brush_info_brush_type = emf_plus_brush_info.LogBrush.Style;

			switch (brush_info_brush_type)
			{
				case BrushStyle.Solid:
					brush = new System.Drawing.SolidBrush(brush_color);
					break;
				case BrushStyle.Null:
					// null brush, use empty solid brush
					brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
					break;
				// The hatch lines use the record colour, and the gaps use the device context's
				// background colour read at creation time. A later background-colour change does
				// not alter this brush.
				case BrushStyle.Hatched:
					brush = new HatchBrush((HatchStyle)emf_plus_brush_info.LogBrush.Hatch, 
										brush_color, GdiColorConverter.ToColor(GdiNative.GetBkColor(this.GetState().GetHdc())));
					break;
				default:
					// unsupported brush style, no brush is created
					break;
			}


			// An unsupported style returns without touching the object table.
			if (brush == null)
				return;

			this.GetState().GetObjectTable().Add(brush, emf_plus_brush_info.ObjectIndex);

			return;
		}

		/// <summary>
		/// The record counts the mode from 1, so subtracting one lines it up with FillMode: 1 gives
		/// Alternate (0) and 2 gives Winding (1). The state keeps the mode, and DrawPathRecords
		/// passes it to its GraphicsPath constructor.
		/// </summary>
		private void SetFillModeRecord(nint emf_record_data)
		{
			FillMode polygon_fill_mode = (FillMode)(((FillModeRecord)this.ReadStruct(emf_record_data, typeof(FillModeRecord))).Mode - 1);

			this.GetState().Set(polygon_fill_mode);
		}

		/// <summary>
		/// Reads a poly-polygon record laid out as bounds, polygon count, total point count, one
		/// point count per polygon, then all points back to back. is_32bit chooses 8-byte points
		/// over 4-byte ones. The polygons are gathered into one GraphicsPath, which is either
		/// appended to an open path bracket or filled and stroked right away.
		/// </summary>
		private void DrawPathRecords(byte[] emf_record_data, bool is_32bit)
		{
			if (emf_record_data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			int pos = 0;
			int int_size = RendererBase.IntSize;

			// skip the bounds
			this.ReadRectangle(emf_record_data, ref pos);

			int num_polygons = BitConverter.ToInt32(emf_record_data, pos);
			pos += int_size;

			int num_points = BitConverter.ToInt32(emf_record_data, pos);
			pos += int_size;

			// Sizes are multiplied as long so large counts cannot overflow before the comparison.
			// Example: with an IntSize of 4, 2 polygons and 7 points in 16-bit form need 2*4 + 7*4
			// = 36 bytes after pos. Fewer remaining bytes, or a negative count, throws.
			long point_size = is_32bit ? 8L : 4L;
			if (num_polygons < 0 || num_points < 0 ||
				(long)num_polygons * int_size + (long)num_points * point_size > (long)emf_record_data.Length - pos)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			int[] polygon_point_counts = this.ReadInt32Array(emf_record_data, num_polygons, ref pos);
			Point[] all_points = this.ReadPoints(emf_record_data, num_points, ref pos, is_32bit);

			int point_offset = 0;
			GraphicsPath path = new GraphicsPath(this.GetState().GetFillMode());

			// Each polygon takes the next consecutive slice of all_points, and point_offset marks
			// where the next slice starts. A count that is negative or runs past the remaining
			// points disposes the path and throws.
			for (int polygon_index = 0; polygon_index < num_polygons; polygon_index++)
			{
				int polygon_point_count = polygon_point_counts[polygon_index];
				if (polygon_point_count < 0 || polygon_point_count > all_points.Length - point_offset)
				{
					path.Dispose();
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
				}
				PointF[] polygon_points = new PointF[polygon_point_count];
				int point_count = 0;
				bool has_distinct_points = false;

				// has_distinct_points only compares neighbours, which is enough: if every point
				// equals the one before it, then all points are the same.
				for (int point_index = point_offset; point_index < point_offset + polygon_point_count; point_index++)
				{
					PointF point = (PointF)all_points[point_index];
					polygon_points[point_count] = point;

					// a polygon is drawn only if it has at least two distinct points
					if (point_count > 0 && polygon_points[point_count - 1] != point)
						has_distinct_points = true;

					point_count++;
				}

				point_offset += point_count;

				// Degenerate polygons, including empty ones, are skipped. Each polygon that is
				// added is closed as its own figure.
				if (has_distinct_points)
				{
					path.AddPolygon(polygon_points);
					path.CloseFigure();
				}
			}

			// AddPath with connect set to false keeps each polygon a separate figure inside the
			// bracket's path.
			if (this.GetState().IsInPath())
			{
				// inside a path bracket the polygons are added to the current path
				this.GetState().GetPath().AddPath(path, false);
			}
			else
			{
				// Bounds are taken through the current Graphics transform, and every index is
				// queried with OffsetY added to the Y value. A path whose bounds intersect the
				// exclusion index is not drawn at all.
				RectangleF bounds = path.GetBounds(this.GetGraphics().Transform);
				bool excluded = false;

				if (this.renderContext.GetExclusionIndex().Count() > 0)
					excluded = this.renderContext.GetExclusionIndex().Intersects((double)bounds.X, (double)(this.renderContext.GetOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);

				if (!excluded)
				{
					// Items found for these bounds are set only for the fill and stroke below and
					// cleared again afterwards, so later records do not see them.
					if (clipEnabled)
					{
						RectangleF border_bounds = path.GetBounds(this.GetGraphics().Transform);
						BorderSegment[] border_segments = this.renderContext.GetBorderIndex().FindInRange((double)(this.renderContext.GetOffsetY() + border_bounds.Y), this.renderContext.GetCurrentPage().PageIndex, (double)border_bounds.Height);
						this.SetIntersectedItems(border_segments);
					}

					if (this.renderContext.GetBackgroundIndex().Count() > 0)
					{
						BackgroundLayer[] background_layers = this.renderContext.GetBackgroundIndex().FindIntersecting(this.renderContext.GetCurrentPage().PageIndex, (double)bounds.X, (double)(this.renderContext.GetOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.SetIntersectedItems(background_layers);
					}

					if (this.renderContext.GetCellIndex().Count() > 0)
					{
						Cell[] cells = this.renderContext.GetCellIndex().FindIntersecting(this.renderContext.GetCurrentPage().PageIndex, (double)bounds.X, (double)(this.renderContext.GetOffsetY() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
						this.SetIntersectedItems(cells);
					}

					// Filling needs both a current brush and fill enabled on the render context;
					// stroking needs only a current pen.
					if (this.GetState().GetBrush() != null && this.renderContext.IsFillEnabled())
						this.GetCanvas().FillPath(this.GetState().GetBrush(), path);

					if (this.GetState().GetPen() != null)
						this.GetCanvas().DrawPath(this.GetState().GetPen(), path);

					if (clipEnabled)
						this.SetIntersectedItems((BorderSegment[])null);

					this.SetIntersectedItems((BackgroundLayer[])null);
					this.SetIntersectedItems((Cell[])null);
				}
			}

			// The temporary path is disposed on both the bracket and the drawing branch.
			path.Dispose();
		}
	}
}
