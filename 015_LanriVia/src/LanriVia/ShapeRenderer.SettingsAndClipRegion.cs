/*
 * Replays metafile records onto a GDI+ canvas while keeping a native device context in step. Each
 * handler reads its record structure from the record pointer with ReadStructure. It then either
 * changes the current state (colors, text alignment, the pen object table, the HDC's world
 * transform) or clips and draws on Canvas(). Geometry goes through TransformRect or TransformPoint
 * before it reaches GDI+, while native calls take the untransformed record values. Arcs drawn
 * outside an open path are skipped when they meet the render context's regions, and each draw call
 * is tagged with the context's segments, layers and cells.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ShapeRenderer : RendererBase
	{
		#region private methods

		/// <summary>
		/// Applies a clip region record. With only a header, or a Size of zero or less, a Default
		/// mode resets the clip to infinite and any other mode leaves the clip as it is. Otherwise
		/// the rectangles after the header are unioned and combined with the current clip.
		/// </summary>
		private void ReadRegionRecord(byte[] recData, IntPtr recPtr)
		{
			if (recData == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.GetString("", 17));

			Type recType = typeof(RegionDataHeader);
			int recSize = Marshal.SizeOf(recType);
			// Data shorter than the header counts as empty, and since kind stays Default, the clip
			// is reset below.
			Boolean emptyData = recData.Length < recSize;
			RegionKind kind = RegionKind.Default;

			if (!emptyData)
			{
				RegionDataHeader pr = (RegionDataHeader)this.ReadStructure(recPtr, recType);

				if (pr.Size <= 0)
				{
					kind = (RegionKind)pr.Mode;
					emptyData = true;
				}
				else
				{
					int ptCount = pr.Data.Header.Count;
					int pts = recSize;
					// Byte count of the rectangle data, capped at what the record really holds, so
					// a Count that is too large cannot read past the end of recData.
					int ptsCount = Math.Min(ptCount * RendererBase.RecordUnit * 4, recData.Length - pts);
					int ptsBoundSize = Marshal.SizeOf(typeof(PointData));

					// Starts empty, so the region is exactly the union of the record's rectangles;
					// with no rectangles it stays empty.
					Region region = new Region(Rectangle.Empty);

					int union = 0;
					// The counter advances by one PointData size per rectangle, while ReadRect
					// moves pts itself; a byte count of two PointData sizes reads two rectangles.
					while (union < ptsCount)
					{
						RectangleF bounds = PointData.ToRectangle(this.ReadRect(recData, ref pts));
						bounds = this.TransformRect(bounds);
						region.Union(bounds);

						union += ptsBoundSize;
					}

					RegionKind mode = (RegionKind)pr.Mode;
					// Default maps to Replace; any other mode is cast straight to CombineMode, so
					// the numeric values of the two enums must line up.
					CombineMode combine = mode == RegionKind.Default ? CombineMode.Replace : (CombineMode)mode;
					this.Canvas().SetClip(region, combine);
					region.Dispose();
				}
			}

			if (emptyData && kind == RegionKind.Default)
			{
				// reset to an infinite clip region
				Region region = new Region();
				this.Canvas().SetClip(region, CombineMode.Replace);
				region.Dispose();
			}
		}
		
		#region emf

		/// <summary>
		/// Passes the record value unchanged to the native DC, so it affects later native output,
		/// not the GDI+ canvas.
		/// </summary>
		private void ApplyBackgroundMode(IntPtr recPtr)
		{
			FillModeRecord br = (FillModeRecord)this.ReadStructure(recPtr, typeof(FillModeRecord));
			GdiNative.SetBkMode(this.CurrentState().Hdc(), br.Value);
		}
		
		private void ApplyTextAlignment(IntPtr recPtr)
		{
			// Uses the same record layout as the background mode record, but reads its value as a
			// text alignment.
			TextAlignRecord co = (TextAlignRecord)((FillModeRecord)this.ReadStructure(recPtr, typeof(FillModeRecord))).Value;
			this.CurrentState().SetTextAttribute(co);
		}
		
		private void ApplyTextColor(IntPtr recPtr)
		{
			Color co = GdiColorConverter.ToColor(((ColorRecord)this.ReadStructure(recPtr, typeof(ColorRecord))).Color);
			this.CurrentState().SetTextAttribute(co);
		}
		
		private void ApplyBackgroundColor(IntPtr recPtr)
		{
			Color co = GdiColorConverter.ToColor(((ColorRecord)this.ReadStructure(recPtr, typeof(ColorRecord))).Color);
			this.CurrentState().SetBackgroundColor(co);
		}
		
		private void ApplyWorldTransform(IntPtr recPtr)
		{
			TransformRecord xrec = (TransformRecord)this.ReadStructure(recPtr, typeof(TransformRecord));
			// PrepareTransform runs before the native transform is replaced; CheckResult handles a
			// failed SetWorldTransform.
			this.PrepareTransform();
			RendererBase.CheckResult(GdiNative.SetWorldTransform(this.CurrentState().Hdc(), ref xrec.Transform));
		}

		private void ApplyPen(IntPtr recPtr)
		{
			PenRecord xrec = (PenRecord)this.ReadStructure(recPtr, typeof(PenRecord));
			Pen pen = new Pen(GdiColorConverter.ToColor(xrec.Pen.Color));
			// Only the X component of the record's width is used; a zero width becomes 1 instead
			// of being scaled.
			Point size = PathPoint.ToPoint(xrec.Pen.Width);

			if (!size.IsEmpty)
				pen.Width = this.ScaleWidth((float)size.X);
			else
				pen.Width = 1f;

			// PS_INSIDEFRAME keeps the default dash style
			if (xrec.Pen.Style != 6u)
				pen.DashStyle = (DashStyle)(int)xrec.Pen.Style;

			// Stored under the record's object index, so a later record with that index can select
			// this pen.
			this.CurrentState().Objects().Add(pen, xrec.ObjectIndex);
		}

		/// <summary>
		/// Draws an AngleArc record as the straight line from the current position to the arc's
		/// start followed by the arc. These go into the open path if there is one, or else straight
		/// onto the canvas with the current pen. With no open path and no pen, only the native
		/// position is updated.
		/// </summary>
		private void DrawPathRecord(IntPtr recPtr)
		{
			ArcRecord rec = (ArcRecord)this.ReadStructure(recPtr, typeof(ArcRecord));
			int xRad = rec.Radius;
			RectangleF rect = RectangleF.Empty;
			// Bounding square of the circle in record coordinates, before TransformRect; for
			// example, center (10,10) and radius 5 give (5,5,10,10).
			rect.X = rec.Center.X - xRad;
			rect.Y = rec.Center.Y - xRad;
			rect.Width = 2 * xRad;
			rect.Height = 2 * xRad;

			PointF start = this.CurrentState().CurrentPosition();
			// A zero sweep only moves the native current position to the arc's start point, which
			// the next line reads back.
			RendererBase.CheckResult(GdiNative.AngleArc(this.CurrentState().Hdc(), rec.Center.X, rec.Center.Y, rec.Radius, rec.StartAngle, 0f));
			PointF arcStart = this.CurrentState().CurrentPosition();
			// Negated because AngleArc measures angles counterclockwise, while GDI+ AddArc and
			// DrawArc measure them clockwise.
			float arcStartAngle = -rec.StartAngle;
			float arcAngle = -rec.SweepAngle;

			rect = this.TransformRect(rect);
			start = this.TransformPoint(start);
			arcStart = this.TransformPoint(arcStart);

			if (this.CurrentState().IsPathOpen())
			{
				this.CurrentState().Path().AddLine(start, arcStart);
				this.CurrentState().Path().AddArc(rect, arcStartAngle, arcAngle);
			}
			else if (this.CurrentState().CurrentPen() != null)
			{
				// line from the current position to the start of the arc
				PointF[] linePoints = new PointF[] { start, arcStart };
				// Bounding box of the two line points, used for the region test and for the
				// segment, layer and cell lookups.
				float minX = float.MaxValue;
				float maxX = float.MinValue;
				float minY = float.MaxValue;
				float maxY = float.MinValue;
				foreach (PointF pt in linePoints)
				{
					if (pt.Y < minY)
						minY = pt.Y;
					if (pt.X < minX)
						minX = pt.X;
					if (pt.Y > maxY)
						maxY = pt.Y;
					if (pt.X > maxX)
						maxX = pt.X;
				}

				RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
				bool hidden = false;
				// The line is skipped when any region meets its bounds; every render-context
				// lookup shifts Y by OffsetY.
				if (this.renderContext.Regions().Count() > 0)
					hidden = this.renderContext.Regions().Intersects(bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);

				if (!hidden)
				{
					if (clipEnabled)
					{
						float top = Math.Min(start.Y, arcStart.Y);
						float height = Math.Abs(start.Y - arcStart.Y);
						this.SetSegments(this.renderContext.Segments().Find(this.renderContext.OffsetY() + top, this.renderContext.Page().Index, height));
					}
					if (this.renderContext.Layers().Count() > 0)
						this.SetLayers(this.renderContext.Layers().Find(this.renderContext.Page().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height));
					if (this.renderContext.Cells().Count() > 0)
						this.SetCells(this.renderContext.Cells().Find(this.renderContext.Page().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height));

					this.Canvas().DrawLines(this.CurrentState().CurrentPen(), linePoints);

					// Segments, layers and cells are cleared after each draw so they do not stay
					// attached to later output.
					if (clipEnabled)
						this.SetSegments(null);
					this.SetLayers(null);
					this.SetCells(null);
				}

				// the arc itself
				bounds = rect;
				hidden = false;
				if (this.renderContext.Regions().Count() > 0)
					hidden = this.renderContext.Regions().Intersects(bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);

				if (!hidden)
				{
					if (clipEnabled)
						this.SetSegments(this.renderContext.Segments().Find(this.renderContext.OffsetY() + rect.Y, this.renderContext.Page().Index, rect.Height));
					if (this.renderContext.Layers().Count() > 0)
						this.SetLayers(this.renderContext.Layers().Find(this.renderContext.Page().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height));
					if (this.renderContext.Cells().Count() > 0)
						this.SetCells(this.renderContext.Cells().Find(this.renderContext.Page().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height));

					this.Canvas().DrawArc(this.CurrentState().CurrentPen(), rect, arcStartAngle, arcAngle);

					if (clipEnabled)
						this.SetSegments(null);
					this.SetLayers(null);
					this.SetCells(null);
				}
			}

			// Runs the full arc natively in every case, so the DC's current position ends at the
			// arc's end point for the next record; its result is not checked.
			GdiNative.AngleArc(this.CurrentState().Hdc(), rec.Center.X, rec.Center.Y, xRad, rec.StartAngle, rec.SweepAngle);
		}
		
		#endregion
		
		#endregion
	}
}
