/*
 * Handles metafile records that change drawing state or draw a set of polygons. These cover saving
 * and restoring the context, pens, brushes, selecting and deleting objects, miter limit, world
 * transform, fill mode, map mode and window setup. State lives in two places that must stay in
 * step: the GDI device context from CurrentState.Hdc(), and the renderer's own CurrentState and
 * Canvas, so save and restore act on both. Created pens and brushes are stored in the state's
 * object cache under the record's object index and are applied only when a select record fetches
 * that index. RenderPathRecord decodes polygon data into a GraphicsPath, then either extends the
 * active clip path or paints it.
 */
using System.Collections.Generic;

namespace LanriVia {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using DradaVexPdf;

	internal partial class PathRenderer : GraphicsCallbackBase {
        #region wmf object record handlers

        /// <summary>
        /// Frees the canvas's resources; neither the GDI context nor CurrentState is changed here.
        /// </summary>
        private void ResetState() {
			this.Canvas.ReleaseResources();
		}

		/// <summary>
		/// The payload is only checked for null; the GDI context, the canvas state and CurrentState
		/// are all saved, so a later RestoreDeviceContext can undo all three together.
		/// </summary>
		private void SaveDeviceContext(Byte[] recData) {
			if (recData == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᜀᜁᜂᜃᜄᜅᜆᜇᜈᜉᜊᜋᜌᜍᜎᜏᜐᜑᜒᜓ᜔᜕᜖᜘᜗᜙", 6));
			}

			GdiNative.SaveDC(this.CurrentState.Hdc());
			this.CurrentState.SetStateHandle(this.Canvas.SaveState());
			this.CurrentState.Push2();
		}

		private void RestoreDeviceContext(Byte[] recData) {
			if (recData == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("៓៑៑៖៖ៗ៘៍៎៏", 9));
			}

			// The first Int32 of the payload goes both to GDI RestoreDC and to Pop2, so both
			// stacks unwind by the same index.
			var savedDCIndex = BitConverter.ToInt32(recData, 0);

			GdiNative.RestoreDC(this.CurrentState.Hdc(), savedDCIndex);
			// The canvas state is restored from the handle held by the current state before Pop2
			// replaces that state.
			this.Canvas.RestoreState(this.CurrentState.StateHandle());
			this.CurrentState.Pop2(savedDCIndex);
		}

		private void SetMiterLimitRecord(IntPtr recData) {
			var rec = (MiterLimitRecord)this.ReadStructure(recData, typeof(MiterLimitRecord));
			// The new limit goes to the device context first; a selected stroke pen then gets the
			// same limit mapped through Context.
			GraphicsCallbackBase.CheckResult(GdiNative.SetMiterLimit(this.CurrentState.Hdc(), rec.Limit, out float prevMitterLimit));

			if (this.CurrentState.StrokePen() != null) {
				this.CurrentState.StrokePen().MiterLimit = this.Context(rec.Limit);
			}
		}

		private void ModifyWorldTransformRecord(IntPtr recData) {
			var xForm = (WorldTransformRecord)this.ReadStructure(recData, typeof(WorldTransformRecord));
			// Advanced mode is switched on first because GDI rejects world transform changes
			// otherwise.
			this.EnsureGraphicsModeAdvanced();
			GraphicsCallbackBase.CheckResult(GdiNative.ModifyWorldTransform(this.CurrentState.Hdc(), ref xForm.Transform, (int)xForm.Mode));
		}

		private void ApplyPenRecord(IntPtr recData) {
            PenRecord2 rec = default;

            rec = (PenRecord2)this.ReadStructureFields(recData, rec);

			// Geometric pens, where (Style & 0x000F0000) == 0x00010000, carry a width in logical
			// units, so it is mapped to device units; other pens keep the raw width.
			float penWidth = rec.Width;
			if ((rec.Style & 0x000F0000) == 0x00010000) {
				penWidth = this.ToDeviceWidth(penWidth);
			}

			Pen pen = new Pen(ColorUtil.FromPackedArgb(rec.Color), penWidth);

			float mitterLimit;
			// The pen takes the device context's current miter limit only if that query succeeds.
			if (GdiNative.GetMiterLimit(this.CurrentState.Hdc(), out mitterLimit)) {
				pen.MiterLimit = mitterLimit;
			}

			// Dash values below DashStyleKind.Null are cast straight to DashStyle, so the two
			// enums must share numbering; other values leave the pen solid.
			var dashStyle = (DashStyleKind)(rec.Style & 0x0000000F);
			if (dashStyle < DashStyleKind.Null) {
				pen.DashStyle = (DashStyle)dashStyle;
			}

			// Start and end caps get the same shape, and an unmatched cap or join value leaves the
			// Pen default in place.
			switch ((PenEndCapKind)(rec.Style & 0x00000F00)) {
				case PenEndCapKind.Round:
					pen.EndCap = LineCap.Round;
					pen.StartCap = pen.EndCap;
					break;
				case PenEndCapKind.Square:
					pen.EndCap = LineCap.Square;
					pen.StartCap = pen.EndCap;
					break;
				case PenEndCapKind.Flat:
					pen.EndCap = LineCap.Flat;
					pen.StartCap = pen.EndCap;
					break;
			}

			switch ((PenJoinKind)(rec.Style & 0x0000F000)) {
				case PenJoinKind.Round:
					pen.LineJoin = LineJoin.Round;
					break;
				case PenJoinKind.Bevel:
					pen.LineJoin = LineJoin.Bevel;
					break;
				case PenJoinKind.Miter:
					pen.LineJoin = LineJoin.Miter;
					break;
			}

			// The pen is stored under the record's object index and is not applied until a
			// SelectObjectByHandle record names that index.
			this.CurrentState.Cache().SetItem(pen, (int)rec.ObjectIndex);
		}

		private void SelectObjectByHandle(Byte[] recData) {
			if (recData == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			var objectIndex = BitConverter.ToInt32(recData, 0);
			var graphicsObject = this.CurrentState.Cache().Fetch(objectIndex);
			this.CurrentState.SelectObject(graphicsObject);
		}

		private void SelectObjectByIndex(Byte[] recData) {
			if (recData == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			var objectIndex = BitConverter.ToInt32(recData, 0);
			// Takes the object out of the cache by index and passes it to
			// CurrentState.DeleteObject.
			var graphicsObject = this.CurrentState.Cache().ReleaseItem(objectIndex);
			this.CurrentState.DeleteObject(graphicsObject);
		}

		private void CreateBrushRecord(IntPtr recData) {
			BrushCreateRecord rec = default;

			rec = (BrushCreateRecord)this.ReadStructure(recData, typeof(BrushCreateRecord));
			Brush brush = null;
			var color = ColorUtil.FromPackedArgb(rec.LogBrush.Color);
			// A null style gives a brush of Color.Empty, and a hatched brush takes its background
			// from the device context's current background color. Any other style creates nothing
			// and leaves the cache entry untouched.
			switch (rec.LogBrush.Style) {
				case BrushStyleKind.Null:
					brush = new SolidBrush(Color.Empty);
					break;
				case BrushStyleKind.Solid:
					brush = new SolidBrush(color);
					break;
				case BrushStyleKind.Hatched:
					// The hatch code is cast directly, relying on both enums numbering the basic
					// hatches alike.
					var hatchStyle = (HatchStyle)rec.LogBrush.Hatch;
					var backColor = ColorUtil.FromPackedArgb(GdiNative.GetBkColor(this.CurrentState.Hdc()));
					brush = new HatchBrush(hatchStyle, color, backColor);
					break;
			}

			if (brush != null) {
				this.CurrentState.Cache().SetItem(brush, (int)rec.ObjectIndex);
			}
		}

		private void SetPolyFillModeRecord(IntPtr recData) {
			// The cast binds before the subtraction, so record values 1 and 2 become
			// FillMode.Alternate (0) and FillMode.Winding (1).
			var polyFillMode = (FillMode)((BackgroundModeRecord)this.ReadStructure(recData, typeof(BackgroundModeRecord))).Mode - 1;
			this.CurrentState.SetPolyFillMode(polyFillMode);
		}

		private void RenderPathRecord(Byte[] recData, bool isPolyPolygon) {
			if (recData == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			int pos = 0;

			int intSize = GraphicsCallbackBase.IntSize;
			// The record's bounding rectangle is read only to skip its 16 bytes; later tests use
			// bounds computed from the path.
			this.ReadNativeRect(recData, ref pos);

			// get the polygons count
			var polyCount = BitConverter.ToInt32(recData, pos);
			pos += intSize;

			// get the total points count
			var pointRecDataSize = BitConverter.ToInt32(recData, pos);
			pos += intSize;
			// After the rectangle the layout is: polygon count, total point count, one Int32 size
			// per polygon, then all points. Points are 32-bit when isPolyPolygon is true and
			// 16-bit otherwise.
			Int32[] polygonSizes = this.ReadIntArray(recData, polyCount, ref pos);
			Point[] polygonPoints = this.ReadPointArray(recData, pointRecDataSize, ref pos, isPolyPolygon);

			int totalPoints = 0;

			GraphicsPath path = new GraphicsPath(this.CurrentState.GetPolyFillMode());

			// Sizes use up points in order, and a negative size or one larger than the points left
			// stops the loop. For example, sizes [3, 4] with 5 points keep the first polygon
			// (points 0 to 2) and stop at the second.
			for (int i = 0; i < polyCount && i < polygonSizes.Length; ++i) {
				int cpCount = polygonSizes[i];
				if (cpCount < 0 || cpCount > polygonPoints.Length - totalPoints) {
					break;
				}

				PointF[] points = new PointF[cpCount];
				int pointsCount = 0;
				bool hasDistinctPoints = false;

				for (int pointIndex = totalPoints; pointIndex < totalPoints + cpCount; ++pointIndex) {
					PointF currPoint = (PointF)polygonPoints[pointIndex];
					points[pointsCount] = currPoint;

					if (pointsCount > 0 && points[pointsCount - 1] != currPoint) {
						hasDistinctPoints = true;
					}

					++pointsCount;
				}

				totalPoints += pointsCount;

				// A polygon whose consecutive points are all equal, including a single point, is
				// not added, but its points were still consumed so later polygons stay aligned.
				if (hasDistinctPoints) {
					path.AddPolygon(points);
					path.CloseFigure();
				}
			}

			// With an active clip path the polygons only extend the clip and nothing is painted.
			if (this.CurrentState.HasClipPath()) {
				this.CurrentState.ClipPath().AddPath(path, false);
			} else {
				var bounds = path.GetBounds(this.GetGraphics().Transform);
				bool isExcluded = false;

				// Bounds are taken in the graphics' transformed space, and the margin test adds
				// the vertical offset to Y; a hit skips painting entirely.
				if (this.renderContext.GetMargins().Count() > 0) {
					isExcluded = this.renderContext.GetMargins().HitTest(bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
				}

				if (!isExcluded) {
					// Overlay text fragments, watermark cells and border columns overlapping the
					// bounds are set before the fill and outline, then cleared afterwards so later
					// records do not inherit them.
					if (this.clipEnabled) {
						var pathBounds = path.GetBounds(this.GetGraphics().Transform);
						var fragments = this.renderContext.GetOverlay().Find(this.renderContext.GetVerticalOffset() + pathBounds.Y, this.renderContext.GetCurrentPage(), pathBounds.Height);
						this.DrawLineSegments(fragments);
					}

					if (this.renderContext.GetWatermark().Count > 0) {
						var cells = this.renderContext.GetWatermark().Filter(this.renderContext.GetCurrentPage(), bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
						this.DrawCurveSegments(cells);
					}

					if (this.renderContext.GetBorder().Count > 0) {
						var columns = this.renderContext.GetBorder().Filter(this.renderContext.GetCurrentPage(), bounds.X, this.renderContext.GetVerticalOffset() + bounds.Y, bounds.Width, bounds.Height);
						this.DrawFillSegments(columns);
					}

					if (this.CurrentState.FillBrush() != null && this.renderContext.GetIsDrawn()) {
						this.Canvas.FillPath(this.CurrentState.FillBrush(), path);
					}

					if (this.CurrentState.StrokePen() != null) {
						this.Canvas.DrawPathOutline(this.CurrentState.StrokePen(), path);
					}

					if (this.clipEnabled) {
						this.DrawLineSegments((TextFragment[])null);
					}

					this.DrawCurveSegments((TableCell[])null);
					this.DrawFillSegments((TableColumn[])null);
				}
			}

			path.Dispose();
		}

		private void SetMapModeRecord(IntPtr recData) {
			var mapMode = (BackgroundModeRecord)this.ReadStructure(recData, typeof(BackgroundModeRecord));
			// The record's Mode goes straight to SetMapMode, which changes how every later
			// ToDevice conversion maps logical units.
			GdiNative.SetMapMode(this.CurrentState.Hdc(), mapMode.Mode);
		}

		private void SetWindowOrgRecord(IntPtr recData) {
			// The origin's x and y are taken from the Extent member's Width and Height; the
			// previous origin that GDI returns is discarded.
			var wndOrg = ((PointPairRecord)this.ReadStructure(recData, typeof(PointPairRecord))).Extent;
			DevicePoint previousOrgEx = default;
			GdiNative.SetWindowOrgEx(this.CurrentState.Hdc(), wndOrg.Width, wndOrg.Height, ref previousOrgEx);
		}

		private void SetWindowExtRecord(IntPtr recData) {
			var wndExt = ((PointPairRecord)this.ReadStructure(recData, typeof(PointPairRecord))).Extent;
			NativeSize previousExtEx = default;
			GdiNative.SetWindowExtEx(this.CurrentState.Hdc(), wndExt.Width, wndExt.Height, ref previousExtEx);
		}
		#endregion

	}
}
