using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	/// <summary>
	/// used for rendering meta-files from wmf and emf streams to pdf documents
	/// </summary>
	internal partial class PathRenderer : IPathRenderer
	{
		/// <summary>
		/// clear the pending state of the canvas
		/// </summary>
		private void ClearPendingState()
		{
			this.Canvas().ClearPending();
		}

		/// <summary>
		/// SaveDC record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SaveDeviceContext(byte[] record)
		{
			if (record == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("롰", 9));
			}
			GdiNative.SaveDC(this.State().Hdc());
			this.State().Apply(this.Canvas().SaveState());
			this.State().Save();
		}

		/// <summary>
		/// RestoreDC record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void RestoreDeviceContext(byte[] record)
		{
			if (record == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("롰", 2));
			}
			int savedIndex = System.BitConverter.ToInt32(record, 0);
			GdiNative.RestoreDC(this.State().Hdc(), savedIndex);
			this.Canvas().RestoreState(this.State().CanvasState());
			this.State().Apply(savedIndex);
		}

		/// <summary>
		/// SetMiterLimit record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetMiterLimitRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(MiterLimitRecord);
			MiterLimitRecord limitRecord = (MiterLimitRecord)(object)this.ReadStructure(record, typeFromHandle);
			float value;
			bool result = GdiNative.SetMiterLimit(this.State().Hdc(), limitRecord.Limit, out value);
			IPathRenderer.CheckResult(result);
			if (this.State().CurrentPen() != null)
			{
				this.State().CurrentPen().MiterLimit = this.ToMiterLimit((float)limitRecord.Limit);
			}
		}

		/// <summary>
		/// ModifyWorldTransform record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void ModifyWorldTransformRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(WorldTransformRecord);
			WorldTransformRecord transformRecord = (WorldTransformRecord)(object)this.ReadStructure(record, typeFromHandle);
			this.SetAdvancedGraphicsMode();
			bool result = GdiNative.ModifyWorldTransform(this.State().Hdc(), ref transformRecord.Transform, (int)transformRecord.Mode);
			IPathRenderer.CheckResult(result);
		}

		/// <summary>
		/// create a pen defined by parameters
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void ApplyPenRecord(IntPtr record)
		{
			PenRecord penRecord = default(PenRecord);
			penRecord = (PenRecord)(object)this.ReadStructure(record, (System.ValueType)penRecord);
			PenStyleFlags penType = (PenStyleFlags)(penRecord.Style & 0xF0000);
			float width = penRecord.Width;
			if (penType == PenStyleFlags.Geometric)
			{
				width = this.ToPenWidth(width);
			}
			Color color = System.Drawing.ColorTranslator.FromWin32(penRecord.Color);
			Pen pen = new Pen(color, width);
			float miterLimit;
			bool hasMiterLimit = GdiNative.GetMiterLimit(this.State().Hdc(), out miterLimit);
			if (hasMiterLimit)
			{
				pen.MiterLimit = miterLimit;
			}
			DashStyleFlags dashStyle = (DashStyleFlags)(penRecord.Style & 0xF);
			if ((int)dashStyle < 5)
			{
				pen.DashStyle = (DashStyle)dashStyle;
			}
			LineCapFlags lineCap = (LineCapFlags)(penRecord.Style & 0xF00);
			if (lineCap == LineCapFlags.Round)
			{
				pen.EndCap = LineCap.Round;
				pen.StartCap = pen.EndCap;
			}
			else if (lineCap == LineCapFlags.Square)
			{
				pen.EndCap = LineCap.Square;
				pen.StartCap = pen.EndCap;
			}
			else if (lineCap == LineCapFlags.Flat)
			{
				pen.EndCap = LineCap.Flat;
				pen.StartCap = pen.EndCap;
			}
			LineJoinFlags lineJoin = (LineJoinFlags)(penRecord.Style & 0xF000);
			if (lineJoin == LineJoinFlags.Round)
			{
				pen.LineJoin = LineJoin.Round;
			}
			else if (lineJoin == LineJoinFlags.Bevel)
			{
				pen.LineJoin = LineJoin.Bevel;
			}
			else if (lineJoin == LineJoinFlags.Miter)
			{
				pen.LineJoin = LineJoin.Miter;
			}
			this.State().Objects().Add((object)pen, penRecord.Index);
		}

		/// <summary>
		/// SelectObject record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SelectObjectRecord(byte[] record)
		{
			if (record == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));
			}
			int objectIndex = System.BitConverter.ToInt32(record, 0);
			object value = this.State().Objects().Get(objectIndex);
			this.State().Apply(value);
		}

		/// <summary>
		/// DeleteObject record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void DeleteObjectRecord(byte[] record)
		{
			if (record == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 5));
			}
			int objectIndex = System.BitConverter.ToInt32(record, 0);
			object value = this.State().Objects().Remove(objectIndex);
			this.State().DeleteObject(value);
		}

		/// <summary>
		/// create a brush defined by parameters
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void CreateBrushRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(BrushRecord);
			BrushRecord brushRecord = (BrushRecord)(object)this.ReadStructure(record, typeFromHandle);
			Brush brush = null;
			Color color = ColorTranslator.FromWin32(brushRecord.LogBrush.Color);
			BrushStyleFlags brushStyle = brushRecord.LogBrush.Style;
			switch (brushStyle)
			{
			case BrushStyleFlags.Null:
				brush = new SolidBrush(Color.Empty);
				break;
			case BrushStyleFlags.Solid:
				brush = new SolidBrush(color);
				break;
			case BrushStyleFlags.Hatched:
				HatchStyle hatchStyle = (HatchStyle)(int)brushRecord.LogBrush.Hatch;
				int backColorValue = GdiNative.GetBkColor(this.State().Hdc());
				Color backColor = ColorTranslator.FromWin32(backColorValue);
				brush = new HatchBrush(hatchStyle, color, backColor);
				break;
			}
			if (brush != null)
			{
				this.State().Objects().Add((object)brush, brushRecord.Index);
			}
		}

		/// <summary>
		/// SetPolyFillMode record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetPolyFillModeRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(FillModeRecord);
			FillModeRecord fillModeRecord = (FillModeRecord)(object)this.ReadStructure(record, typeFromHandle);
			FillMode value = (FillMode)(fillModeRecord.Mode - 1);
			this.State().Apply(value);
		}

		/// <summary>
		/// render a polygon defined by parameters
		/// </summary>
		/// <param name="record">the record's parameters</param>
		/// <param name="compactPoints">indicates how the points are stored in the record</param>
		private void PlayPolyPolygonRecord(byte[] record, bool compactPoints)
		{
			if (record == null)
			{
				throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
			}
			int offset = 0;
			int intSize = IPathRenderer.IntSize;
			this.ReadRect(record, ref offset);
			int polygonCount = System.BitConverter.ToInt32(record, offset);
			offset += intSize;
			int pointCount = System.BitConverter.ToInt32(record, offset);
			offset += intSize;
			if (polygonCount < 0 || pointCount < 0 || polygonCount > (record.Length - offset) / intSize)
			{
				return;
			}
			int[] polygonPointCounts = this.ReadIntArray(record, polygonCount, ref offset);
			int pointSize = compactPoints ? intSize : 2 * intSize;
			if (pointCount > (record.Length - offset) / pointSize)
			{
				return;
			}
			Point[] points = this.ReadPointArray(record, pointCount, ref offset, !compactPoints);
			int firstPoint = 0;
			GraphicsPath graphicsPath = new GraphicsPath(this.State().PolyFillMode());
			for (int i = 0; i < polygonCount; i++)
			{
				int count = polygonPointCounts[i];
				if (count < 0 || count > points.Length - firstPoint)
				{
					break;
				}
				PointF[] polygon = new PointF[count];
				int j = 0;
				bool hasArea = false;
				for (int k = firstPoint; k < firstPoint + count; k++)
				{
					PointF point = points[k];
					polygon[j] = point;
					if (j > 0)
					{
						PointF previousPoint = polygon[j - 1];
						if (previousPoint != point)
						{
							hasArea = true;
						}
					}
					j++;
				}
				firstPoint += j;
				if (hasArea)
				{
					graphicsPath.AddPolygon(polygon);
					graphicsPath.CloseFigure();
				}
			}

			if (this.State().InPathBracket())
			{
				this.State().CurrentPath().AddPath(graphicsPath, false);
				graphicsPath.Dispose();
				return;
			}

			RectangleF bounds = graphicsPath.GetBounds(this.CurrentGraphics().Transform);
			bool hidden = false;
			if (renderContext.ClipAreas().Count() > 0)
			{
				hidden = renderContext.ClipAreas().Intersects((double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
			}
			if (hidden)
			{
				graphicsPath.Dispose();
				return;
			}

			if (isActive)
			{
				RectangleF segmentBounds = graphicsPath.GetBounds(this.CurrentGraphics().Transform);
				LayoutSegment[] segments = renderContext.SegmentMap().FindSegments((double)(renderContext.VerticalOffset() + segmentBounds.Y), renderContext.CurrentPage().PageNumber, (double)segmentBounds.Height);
				this.SetLayoutSegments(segments);
			}
			if (renderContext.PageBoxMap().Count() > 0)
			{
				PageBox[] pageBoxes = renderContext.PageBoxMap().Find(renderContext.CurrentPage().PageNumber, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				this.SetPageBoxes(pageBoxes);
			}
			if (renderContext.PageFrameMap().Count() > 0)
			{
				PageFrame[] pageFrames = renderContext.PageFrameMap().Find(renderContext.CurrentPage().PageNumber, (double)bounds.X, (double)(renderContext.VerticalOffset() + bounds.Y), (double)bounds.Width, (double)bounds.Height);
				this.SetPageFrames(pageFrames);
			}
			if (this.State().CurrentBrush() != null && renderContext.FillEnabled())
			{
				this.Canvas().FillPath(this.State().CurrentBrush(), graphicsPath);
			}
			if (this.State().CurrentPen() != null)
			{
				this.Canvas().StrokePath(this.State().CurrentPen(), graphicsPath);
			}
			if (isActive)
			{
				this.SetLayoutSegments((LayoutSegment[])null);
			}
			this.SetPageBoxes((PageBox[])null);
			this.SetPageFrames((PageFrame[])null);
			graphicsPath.Dispose();
		}

		/// <summary>
		/// SetMapMode record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetMapModeRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(FillModeRecord);
			FillModeRecord modeRecord = (FillModeRecord)(object)this.ReadStructure(record, typeFromHandle);
			int mapMode = modeRecord.Mode;
			GdiNative.SetMapMode(this.State().Hdc(), mapMode);
		}

		/// <summary>
		/// SetWindowOrgEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetWindowOrgRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(PointSizeRecord);
			PointSizeRecord sizeRecord = (PointSizeRecord)(object)this.ReadStructure(record, typeFromHandle);
			SizeRecord origin = sizeRecord.Value;
			PointRecord lpPoint = default(PointRecord);
			GdiNative.SetWindowOrgEx(this.State().Hdc(), origin.Cx, origin.Cy, ref lpPoint);
		}

		/// <summary>
		/// SetWindowExtEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetWindowExtRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(PointSizeRecord);
			PointSizeRecord sizeRecord = (PointSizeRecord)(object)this.ReadStructure(record, typeFromHandle);
			SizeRecord extent = sizeRecord.Value;
			SizeRecord lpSize = default(SizeRecord);
			GdiNative.SetWindowExtEx(this.State().Hdc(), extent.Cx, extent.Cy, ref lpSize);
		}

		/// <summary>
		/// SetViewportOrgEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetViewportOrgRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(ViewportPointRecord);
			ViewportPointRecord pointRecord = (ViewportPointRecord)(object)this.ReadStructure(record, typeFromHandle);
			PointRecord origin = pointRecord.Point;
			PointRecord lpPoint = default(PointRecord);
			GdiNative.SetViewportOrgEx(this.State().Hdc(), origin.X, origin.Y, ref lpPoint);
		}

		/// <summary>
		/// SetViewportExtEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void SetViewportExtRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(PointSizeRecord);
			PointSizeRecord sizeRecord = (PointSizeRecord)(object)this.ReadStructure(record, typeFromHandle);
			SizeRecord extent = sizeRecord.Value;
			SizeRecord lpSize = default(SizeRecord);
			GdiNative.SetViewportExtEx(this.State().Hdc(), extent.Cx, extent.Cy, ref lpSize);
		}

		/// <summary>
		/// ScaleViewportExtEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void ScaleViewportExtRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(ScaleRecord);
			ScaleRecord scaleRecord = (ScaleRecord)(object)this.ReadStructure(record, typeFromHandle);
			SizeRecord value = default(SizeRecord);
			bool b = GdiNative.ScaleViewportExtEx(this.State().Hdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref value);
			IPathRenderer.CheckResult(b);
		}

		/// <summary>
		/// ScaleWindowExtEx record
		/// </summary>
		/// <param name="record">the record's parameters</param>
		private void ScaleWindowExtRecord(IntPtr record)
		{
			Type typeFromHandle = typeof(ScaleRecord);
			ScaleRecord scaleRecord = (ScaleRecord)(object)this.ReadStructure(record, typeFromHandle);
			SizeRecord value = default(SizeRecord);
			bool b = GdiNative.ScaleWindowExtEx(this.State().Hdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref value);
			IPathRenderer.CheckResult(b);
		}
	}
}
