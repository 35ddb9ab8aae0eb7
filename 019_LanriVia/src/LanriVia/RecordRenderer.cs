using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LanriVia
{
	/// <summary>
	/// Replays metafile records onto a canvas.
	/// </summary>
	internal partial class RecordRenderer : GraphicsCallbackBase
	{
		#region Private Fields

		private ResourceCache cache = new ResourceCache();

		#endregion Private Fields

		#region Constructors and Destructors

		public RecordRenderer() {
		}

		#endregion Constructors and Destructors

		#region Public Methods and Operators

		public override void Dispose()
		{
			Cache.ResetCache();
		}

		#endregion Public Methods and Operators

		#region Protected Methods

		protected override Graphics.EnumerateMetafileProc CreateMetafileProc()
		{
			return new Graphics.EnumerateMetafileProc(PlayRecord);
		}

		#endregion Protected Methods

		#region Private Properties

		private ResourceCache Cache
		{
			get { return cache; }
		}

		#endregion Private Properties

		#region Private Methods

		private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
		{
			byte[] bytes = new byte[dataSize];
			if (dataSize > 0 && data != IntPtr.Zero)
				Marshal.Copy(data, bytes, 0, dataSize);
			try
			{
				switch (recordType)
				{
					case EmfPlusRecordType.Header: PlayHeader(bytes); break;
					case EmfPlusRecordType.EndOfFile: SaveState(); break;
					case EmfPlusRecordType.Comment: IgnoreRecord(bytes, flags); break;
					case EmfPlusRecordType.GetDC: IgnoreRecord(bytes, flags); break;
					case EmfPlusRecordType.Object: PlayObject(bytes, flags); break;
					case EmfPlusRecordType.Clear: PlayClear(bytes); break;
					case EmfPlusRecordType.FillRects: PlayFillRects(bytes, flags); break;
					case EmfPlusRecordType.DrawRects: PlayDrawRects(bytes, flags); break;
					case EmfPlusRecordType.FillPolygon: PlayFillPolygon(bytes, flags); break;
					case EmfPlusRecordType.DrawLines: PlayDrawLines(bytes, flags); break;
					case EmfPlusRecordType.FillEllipse: PlayFillEllipse(bytes, flags); break;
					case EmfPlusRecordType.DrawEllipse: PlayDrawEllipse(bytes, flags); break;
					case EmfPlusRecordType.FillPie: PlayFillPie(bytes, flags); break;
					case EmfPlusRecordType.DrawPie: PlayDrawPie(bytes, flags); break;
					case EmfPlusRecordType.DrawArc: PlayDrawArc(bytes, flags); break;
					case EmfPlusRecordType.FillRegion: PlayFillRegion(bytes, flags); break;
					case EmfPlusRecordType.FillPath: PlayFillPath(bytes, flags); break;
					case EmfPlusRecordType.DrawPath: PlayDrawPath(bytes, flags); break;
					case EmfPlusRecordType.FillClosedCurve: PlayFillClosedCurve(bytes, flags); break;
					case EmfPlusRecordType.DrawClosedCurve: PlayDrawClosedCurve(bytes, flags); break;
					case EmfPlusRecordType.DrawCurve: PlayDrawCurve(bytes); break;
					case EmfPlusRecordType.DrawBeziers: PlayDrawBeziers(bytes, flags); break;
					case EmfPlusRecordType.DrawImage: PlayDrawImage(bytes, flags); break;
					case EmfPlusRecordType.DrawImagePoints: PlayDrawImagePoints(bytes, flags); break;
					case EmfPlusRecordType.DrawString: PlayDrawString(bytes, flags); break;
					case EmfPlusRecordType.SetRenderingOrigin: PlaySetRenderingOrigin(bytes); break;
					case EmfPlusRecordType.SetAntiAliasMode: PlaySetAntiAliasMode(bytes, flags); break;
					case EmfPlusRecordType.SetTextRenderingHint: PlaySetTextRenderingHint(flags); break;
					case EmfPlusRecordType.SetTextContrast: PlaySetTextContrast(flags); break;
					case EmfPlusRecordType.SetInterpolationMode: PlaySetInterpolationMode(bytes, flags); break;
					case EmfPlusRecordType.SetPixelOffsetMode: PlaySetPixelOffsetMode(bytes, flags); break;
					case EmfPlusRecordType.SetCompositingMode: PlaySetCompositingMode(bytes, flags); break;
					case EmfPlusRecordType.SetCompositingQuality: PlaySetCompositingQuality(bytes, flags); break;
					case EmfPlusRecordType.Save: PlaySave(bytes); break;
					case EmfPlusRecordType.Restore: PlayRestore(bytes); break;
					case EmfPlusRecordType.BeginContainer: PlayBeginContainer(bytes, flags); break;
					case EmfPlusRecordType.BeginContainerNoParams: PlayBeginContainerNoParams(bytes); break;
					case EmfPlusRecordType.EndContainer: PlayEndContainer(bytes); break;
					case EmfPlusRecordType.SetWorldTransform: PlaySetWorldTransform(bytes); break;
					case EmfPlusRecordType.ResetWorldTransform: PlayResetWorldTransform(bytes); break;
					case EmfPlusRecordType.MultiplyWorldTransform: PlayMultiplyWorldTransform(bytes, flags); break;
					case EmfPlusRecordType.TranslateWorldTransform: PlayTranslateWorldTransform(bytes, flags); break;
					case EmfPlusRecordType.ScaleWorldTransform: PlayScaleWorldTransform(bytes, flags); break;
					case EmfPlusRecordType.RotateWorldTransform: PlayRotateWorldTransform(bytes, flags); break;
					case EmfPlusRecordType.SetPageTransform: PlaySetPageTransform(bytes, flags); break;
					case EmfPlusRecordType.ResetClip: PlayResetClip(bytes); break;
					case EmfPlusRecordType.SetClipRect: PlaySetClipRect(bytes, flags); break;
					case EmfPlusRecordType.SetClipPath: PlaySetClipPath(bytes, flags); break;
					case EmfPlusRecordType.SetClipRegion: PlaySetClipRegion(bytes, flags); break;
					case EmfPlusRecordType.OffsetClip: PlayOffsetClip(bytes); break;
				}
			}
			catch
			{
			}
			return true;
		}

		private void IgnoreRecord(byte[] data, int flags)
		{
		}

		private void PlayHeader(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			RestoreState();

			int n = IntSize;
			int idx = 0;
			Rectangle bounds = ReadRectangle(data, ref idx);
			ReadRectangle(data, ref idx);
			int flags = BitConverter.ToInt32(data, idx);
			idx += n;
			int mapMode = BitConverter.ToInt32(data, idx);
			idx += n;
			int unk1 = BitConverter.ToInt32(data, idx);
			idx += n;
			int unk2 = BitConverter.ToInt32(data, idx);
			idx += n;
			int unk3 = BitConverter.ToInt32(data, idx);
			idx += n;
			int mmX = BitConverter.ToInt32(data, idx);
			idx += n;
			int mmY = BitConverter.ToInt32(data, idx);
			idx += n;
			int mmcX = BitConverter.ToInt32(data, idx);
			idx += n;
			int mmcY = BitConverter.ToInt32(data, idx);
			idx += n;
			int unused = BitConverter.ToInt32(data, idx);
			idx += n;

			Canvas.Translate(-bounds.X, -bounds.Y, MatrixOrder.Append);

			// set clip area
			bounds.Width -= bounds.X - 1;
			bounds.Height -= bounds.Y - 1;

			Canvas.ClipToRectangle(bounds, CombineMode.Replace);
		}

		private void RestoreState()
		{
			Canvas.Initialize();
		}

		private void SaveState()
		{
			Canvas.ReleaseResources();
		}

		private void PlayBeginContainer(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			int idx = 0;
			RectangleF dest = ReadRectangleF(data, ref idx, FloatSize);
			RectangleF src = ReadRectangleF(data, ref idx, FloatSize);
			GraphicsContainer gc = Canvas.BeginContainerWithRect(dest, src, (GraphicsUnit)flags);
			int id = ReadInt(data, ref idx);
			Cache.SetSecondarySlot(id, gc);
		}

		private void PlayBeginContainerNoParams(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			GraphicsContainer state = Canvas.BeginContainer2();
			int id = 0;
			id = ReadInt(data, ref id);
			Cache.SetSecondarySlot(id, state);
		}

		private void PlayClear(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			int id = 0;
			Color cols = ReadColor(data, ref id);
			Canvas.ClearPage(cols);
		}

		private void PlayDrawArc(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			float startAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			float sweepAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			RectangleF rect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.DrawArc(pen, rect, startAngle, sweepAngle);
		}

		private void PlayDrawBeziers(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			PointF[] points = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.DrawBeziers(pen, points);
		}

		private void PlayDrawClosedCurve(byte[] data, int flags)
		{
			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;

			int idx = 0;
			float tension = ReadValue(data, idx, IntSize); idx += IntSize;
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			PointF[] points = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.DrawPolygon(pen, points, tension, FillMode.Winding);
		}

		private void PlayDrawCurve(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
		}

		private void PlayDrawEllipse(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			RectangleF rect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.DrawEllipse(pen, rect);
		}

		private void PlayDrawImage(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}

			Image image = Cache.GetSlot(ObjectId(flags)) as Image;
			if (image == null)
				return;

			int idx = 0;
			int attributesId = BitConverter.ToInt32(data, idx);
			if (attributesId >= 0)
				Cache.GetSlot(attributesId);
			idx += IntSize;
			GraphicsUnit graphicsUnit = (GraphicsUnit)BitConverter.ToInt32(data, idx);
			idx += IntSize;
			RectangleF srcRect = ReadRectangleF(data, ref idx, FloatSize);
			RectangleF destRect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.DrawImage(image, destRect, srcRect, graphicsUnit);
		}

		private void PlayDrawImagePoints(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}

			Image image = Cache.GetSlot(ObjectId(flags)) as Image;
			if (image == null)
				return;

			int idx = 0;
			int attributesId = BitConverter.ToInt32(data, idx);
			idx += IntSize;
			if (attributesId >= 0)
				Cache.GetSlot(attributesId);
			GraphicsUnit graphicsUnit = (GraphicsUnit)BitConverter.ToInt32(data, idx);
			idx += IntSize;
			RectangleF srcRect = ReadRectangleF(data, ref idx, FloatSize);
			int count = BitConverter.ToInt32(data, idx);
			idx += FloatSize;
			PointF[] destPoints = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.DrawImageOnQuad(image, destPoints, srcRect, graphicsUnit);
		}

		private void PlayDrawLines(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			PointF[] points = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.DrawPolyline(pen, points);
		}

		private void PlayDrawPath(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}

			int penId = BitConverter.ToInt32(data, 0);
			Pen pen = Cache.GetSlot(penId) as Pen;
			GraphicsPath graphicsPath = Cache.GetSlot(ObjectId(flags)) as GraphicsPath;

			if (pen != null && graphicsPath != null)
			{
				Canvas.DrawPathOutline(pen, graphicsPath);
			}
		}

		private void PlayDrawPie(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			float startAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			float sweepAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			RectangleF rect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.DrawPie(pen, rect, startAngle, sweepAngle);
		}

		private void PlayDrawRects(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			Pen pen = Cache.GetSlot(ObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int idx = 0;
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			int size = CoordinateSize(flags);
			CheckCount(data, idx, count, 4 * size);
			RectangleF[] rects = new RectangleF[count];
			for (int i = 0; i < count; ++i)
			{
				RectangleF rect = ReadRectangleF(data, ref idx, size);
				rects[i] = rect;
			}
			Canvas.DrawRectangles(pen, rects);
		}

		private void PlayDrawString(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			int idx = 0;
			Font font = Cache.GetFont(ObjectId(flags));
			Brush brush = ReadBrush(data, ref idx, flags);
			int formatId = BitConverter.ToInt32(data, idx);
			idx += IntSize;
			StringFormat stringFormat = null;
			if (formatId >= 0)
			{
				stringFormat = Cache.GetSlot(formatId) as StringFormat;
			}
			int charCount = BitConverter.ToInt32(data, idx);
			idx += IntSize;
			RectangleF rect = ReadRectangleF(data, ref idx, FloatSize);
			string text = new string(Encoding.Unicode.GetChars(data, idx, charCount * 2));

			if (font == null)
				return;

			if (stringFormat == null)
				Canvas.DrawString(text, font, brush, rect, StringFormat.GenericDefault);
			else
				Canvas.DrawString(text, font, brush, rect, stringFormat);
		}

		private void PlayEndContainer(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			int id = BitConverter.ToInt32(data, 0);
			GraphicsContainer gc = Cache.GetSecondarySlot(id) as GraphicsContainer;
			Canvas.CloseContainer(gc);
		}

		private void PlayFillClosedCurve(byte[] data, int flags)
		{
			FillMode fillMode = FillModeFromFlags(flags);
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			float tension = ReadValue(data, idx, FloatSize);
			idx += FloatSize;
			int count = BitConverter.ToInt32(data, idx);
			idx += IntSize;
			PointF[] points = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.FillPolygon(brush, points, fillMode, tension);
		}

		private void PlayFillEllipse(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			RectangleF rect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.FillEllipse(brush, rect);
		}

		private void PlayFillPath(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			GraphicsPath path = Cache.GetSlot(ObjectId(flags)) as GraphicsPath;
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			if (path == null)
				return;
			Canvas.FillPath(brush, path);
		}

		private void PlayFillPie(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			float startAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			float sweepAngle = ReadValue(data, idx, FloatSize); idx += FloatSize;
			RectangleF rect = ReadRectangleF(data, ref idx, CoordinateSize(flags));
			Canvas.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
		}

		private void PlayFillPolygon(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			PointF[] points = ReadPoints(data, ref idx, count, CoordinateSize(flags));
			Canvas.FillPathElements(brush, points);
		}

		private void PlayFillRects(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			int count = BitConverter.ToInt32(data, idx); idx += IntSize;
			int size = CoordinateSize(flags);
			CheckCount(data, idx, count, 4 * size);
			RectangleF[] rects = new RectangleF[count];
			for (int i = 0; i < count; ++i)
			{
				rects[i] = ReadRectangleF(data, ref idx, size);
			}
			Canvas.FillRectangles(brush, rects);
		}

		private void PlayFillRegion(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			int idx = 0;
			Brush brush = ReadBrush(data, ref idx, flags);
			Region region = Cache.GetSlot(ObjectId(flags)) as Region;
			if (region == null)
				return;
			Canvas.FillRegion(brush, region);
		}

		private void PlayMultiplyWorldTransform(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			int idx = 0;
			Matrix matrix = ReadMatrix(data, ref idx, FloatSize);
			MatrixOrder order = MatrixOrderFromFlags(flags);
			Canvas.MultiplyTransform2(matrix, order);
		}

		private void PlayObject(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}

			RecordKind kind = (RecordKind)(flags & 0xFF00);
			int id = ObjectId(flags);
			int idx = 0;
			object value = null;
			switch (kind)
			{
				case RecordKind.Brush:
					value = ReadBrushObject(data, ref idx);
					break;
				case RecordKind.Pen:
					value = ReadPen(data, ref idx);
					break;
				case RecordKind.Path:
					value = ReadPath(data, ref idx);
					break;
				case RecordKind.Region:
					value = ReadRegion(data, ref idx);
					break;
				case RecordKind.Image:
					value = ReadImage(data, ref idx);
					break;
				case RecordKind.Font:
					value = ReadFont(data, ref idx);
					break;
				case RecordKind.StringFormat:
					value = ReadStringFormat(data, ref idx);
					break;
			}

			if (value != null)
			{
				Cache.SetSlot(id, value);
			}
		}

		private void PlayOffsetClip(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}

			int idx = 0;
			float dx = ReadValue(data, idx, FloatSize); idx += FloatSize;
			float dy = ReadValue(data, idx, FloatSize); idx += FloatSize;
			Canvas.TranslateClip(dx, dy);
		}

		private void PlayResetClip(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			Canvas.SetInfiniteClip();
		}

		private void PlayResetWorldTransform(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			Canvas.ResetClipTransform();
		}

		private void PlayRestore(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			int stateId = BitConverter.ToInt32(data, 0);
			GraphicsState gs = Cache.GetSecondarySlot(stateId) as GraphicsState;
			Canvas.RestoreState(gs);
		}

		private void PlayRotateWorldTransform(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}

			int idx = 0;
			float angle = ReadValue(data, idx, FloatSize);
			MatrixOrder order = MatrixOrderFromFlags(flags);
			Canvas.RotateClip(angle, order);
		}

		private void PlaySave(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			int stateId = BitConverter.ToInt32(data, 0);
			Cache.SetSecondarySlot(stateId, Canvas.SaveState());
		}

		private void PlayScaleWorldTransform(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			int idx = 0;
			float sx = ReadValue(data, idx, FloatSize); idx += FloatSize;
			float sy = ReadValue(data, idx, FloatSize); idx += FloatSize;
			MatrixOrder order = MatrixOrderFromFlags(flags);
			Canvas.ScaleClip(sx, sy, order);
		}

		private void PlaySetAntiAliasMode(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
		}

		private void PlaySetClipPath(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			CombineMode mode = CombineModeFromFlags(flags);
			GraphicsPath path = Cache.GetSlot(ObjectId(flags)) as GraphicsPath;
			if (path == null)
				return;
			Canvas.ClipToPath(path, mode);
		}

		private void PlaySetClipRect(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			int idx = 0;
			RectangleF rect = ReadRectangleF(data, ref idx, FloatSize);
			CombineMode mode = CombineModeFromFlags(flags);
			Canvas.ClipToRectangle(rect, mode);
		}

		private void PlaySetClipRegion(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			CombineMode mode = CombineModeFromFlags(flags);
			Region region = Cache.GetSlot(ObjectId(flags)) as Region;
			if (region == null)
				return;
			Canvas.ClipToRegion(region, mode);
		}

		private void PlaySetCompositingMode(byte[] data, int flags)
		{
		}

		private void PlaySetCompositingQuality(byte[] data, int flags)
		{
		}

		private void PlaySetInterpolationMode(byte[] data, int flags)
		{
		}

		private void PlaySetPageTransform(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			GraphicsUnit unit = (GraphicsUnit)flags;
			float scale = BitConverter.ToSingle(data, 0);
			Canvas.SetPageUnit(unit);
			Canvas.SetPageScale(scale);
		}

		private void PlaySetPixelOffsetMode(byte[] data, int flags)
		{
		}

		private void PlaySetRenderingOrigin(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			int idx = 0;
			int x = BitConverter.ToInt32(data, idx);
			idx += IntSize;
			int y = BitConverter.ToInt32(data, idx);
			Canvas.SetRenderingOrigin(new Point(x, y));
		}

		private void PlaySetTextContrast(int flags)
		{
		}

		private void PlaySetTextRenderingHint(int flags)
		{
		}

		private void PlaySetWorldTransform(byte[] data)
		{
			int idx = 0;
			Matrix matrix = ReadMatrix(data, ref idx, FloatSize);
			Canvas.SetTransform(matrix);
		}

		private void PlayTranslateWorldTransform(byte[] data, int flags)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			int idx = 0;
			float xPixels = ReadValue(data, idx, FloatSize);
			idx += FloatSize;
			float yPixels = ReadValue(data, idx, FloatSize);
			idx += FloatSize;
			MatrixOrder order = MatrixOrderFromFlags(flags);
			Canvas.Translate(xPixels, yPixels, order);
		}

		private Pen ReadPen(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			Pen pen = null;
			offset += IntSize;
			offset += IntSize;
			int penFlags = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			offset += IntSize;
			float width = ReadValue(data, offset, FloatSize);
			offset += FloatSize;
			pen = new Pen(Color.Empty, width);

			if ((penFlags & 1) != 0)
			{
				Matrix matrix = ReadMatrix(data, ref offset, FloatSize);
				pen.Transform = matrix;
			}
			if ((penFlags & 2) != 0)
			{
				int startCap = BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.StartCap = (LineCap)startCap;
			}
			if ((penFlags & 4) != 0)
			{
				int endCap = BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.EndCap = (LineCap)endCap;
			}
			if ((penFlags & 8) != 0)
			{
				int lineJoin = BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.LineJoin = (LineJoin)lineJoin;
			}
			if ((penFlags & 16) != 0)
			{
				float miterLimit = BitConverter.ToSingle(data, offset); offset += FloatSize;
				pen.MiterLimit = miterLimit;
			}
			if ((penFlags & 32) != 0)
			{
				int penStyle = BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.DashStyle = (DashStyle)penStyle;
			}
			if ((penFlags & 64) != 0)
			{
				DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.DashCap = dashCap;
			}
			if ((penFlags & 0x0080) != 0)
			{
				float dashOffset = BitConverter.ToSingle(data, offset); offset += FloatSize;
				pen.DashOffset = dashOffset;
			}
			if ((penFlags & 0x0100) != 0)
			{
				float[] dashes = ReadFloatArray(data, ref offset, FloatSize);
				pen.DashPattern = dashes;
			}
			if ((penFlags & 0x0200) != 0)
			{
				PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset); offset += IntSize;
				pen.Alignment = alignment;
			}
			if ((penFlags & 0x0400) != 0)
			{
				float[] compoundArray = ReadFloatArray(data, ref offset, FloatSize);
				pen.CompoundArray = compoundArray;
			}
			if ((penFlags & 0x0800) != 0)
			{
				int startCapSize = BitConverter.ToInt32(data, offset); offset += IntSize;
				offset += startCapSize;
			}
			if ((penFlags & 0x1000) != 0)
			{
				int endCapSize = BitConverter.ToInt32(data, offset); offset += IntSize;
				offset += endCapSize;
			}

			Brush brush2 = ReadBrushObject(data, ref offset);
			pen.Brush = brush2;

			return pen;
		}

		private Image ReadImage(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			offset += IntSize;
			Image image = null;
			ImageKind type = (ImageKind)BitConverter.ToInt32(data, offset);
			offset += IntSize;
			if (type == ImageKind.Unknown)
			{
				return image;
			}

			int dataSize = 0;
			if (type == ImageKind.Bitmap)
			{
				int width = BitConverter.ToInt32(data, offset);
				offset += IntSize;
				int height = BitConverter.ToInt32(data, offset);
				offset += IntSize;
				int stride = BitConverter.ToInt32(data, offset);
				offset += IntSize;
				PixelFormat format = (PixelFormat)BitConverter.ToInt32(data, offset);
				offset += IntSize;
				bool isRaw = width != 0 && height != 0 && stride != 0;
				offset += IntSize;

				if (isRaw)
				{
					long rowBytes = ((long)width * Image.GetPixelFormatSize(format) + 7) / 8;
					long required = (long)stride * height;
					if (width < 0 || height < 0 || stride <= 0 || stride < rowBytes || required > (long)data.Length - offset)
					{
						throw new ArgumentOutOfRangeException(nameof(data));
					}
					dataSize = (int)required;
					byte[] byteArray = new byte[dataSize];
					Array.Copy(data, offset, byteArray, 0, dataSize);
					IntPtr unmanagedPtr = Marshal.AllocHGlobal(dataSize);
					Marshal.Copy(byteArray, 0, unmanagedPtr, dataSize);
					image = new Bitmap(width, height, stride, format, unmanagedPtr);
					return image;
				}

				dataSize = data.Length - offset;
			}
			else if (type == ImageKind.Metafile)
			{
				offset += IntSize;
				dataSize = BitConverter.ToInt32(data, offset);
				offset += IntSize;
			}

			image = Image.FromStream(new MemoryStream(data, offset, dataSize));
			return image;
		}

		private GraphicsPath ReadPath(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			offset += IntSize;
			GraphicsPath path = null;
			int pointCount = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			int pathFlags = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			FillMode type = FillModeFromFlags(pathFlags);

			if (pointCount <= 0)
			{
				path = new GraphicsPath();
			}
			else
			{
				PointF[] points = ReadPoints(data, ref offset, pointCount, CoordinateSize(pathFlags));
				byte[] types = new byte[pointCount];
				Array.Copy(data, offset, types, 0, pointCount);
				path = new GraphicsPath(points, types);
				offset += pointCount;
				int padding = pointCount % 4;
				if (padding > 0)
				{
					offset += 4 - padding;
				}
			}

			path.FillMode = type;
			return path;
		}

		private Region ReadRegion(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}

			Region region = null;
			offset += IntSize;
			int length = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			int regionDataSize = length / 2;
			CheckCount(data, offset, regionDataSize, IntSize);
			CombineMode[] combineModes = new CombineMode[regionDataSize];
			for (int i = 0; i < regionDataSize; i++)
			{
				CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
				offset += IntSize;
				combineModes[combineModes.Length - 1 - i] = mode;
			}

			region = ReadRegionNode(data, ref offset, IntSize);

			for (int i = 0; i < combineModes.Length; i++)
			{
				if (offset >= data.Length)
					break;

				Region next = ReadRegionNode(data, ref offset, IntSize);
				region = CombineRegions(region, next, combineModes[i]);
			}

			return region;
		}

		private Font ReadFont(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			offset += IntSize;
			int n = FloatSize;
			float size = ReadValue(data, offset, n);
			offset += n;
			int units = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			GraphicsUnit unit = (GraphicsUnit)units;
			int stylesCombination = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			FontStyle style = (FontStyle)stylesCombination;
			offset += IntSize;
			int charsCount = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			int dataSize = charsCount << 1;
			char[] faceName = Encoding.Unicode.GetChars(data, offset, dataSize);
			offset += dataSize;
			return new Font(new string(faceName), size, style, unit);
		}

		private StringFormat ReadStringFormat(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			StringFormat stringFormat = null;
			offset += IntSize;
			int formatFlags = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			stringFormat = new StringFormat((StringFormatFlags)formatFlags);
			offset += IntSize;
			int align = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			StringAlignment alignment = (StringAlignment)align;
			stringFormat.Alignment = alignment;
			int lineAlign = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			StringAlignment lineAlignment = (StringAlignment)lineAlign;
			stringFormat.LineAlignment = lineAlignment;

			int digitSubst = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			StringDigitSubstitute dsMethod = (StringDigitSubstitute)digitSubst;
			int dsLangID = (BitConverter.ToInt32(data, offset) & 0xFFFF);
			offset += IntSize;
			stringFormat.SetDigitSubstitution(dsLangID, dsMethod);
			float firstTabOffset = BitConverter.ToSingle(data, offset); offset += FloatSize;
			int hotKeyPrefix = BitConverter.ToInt32(data, offset); offset += IntSize;
			System.Drawing.Text.HotkeyPrefix hkPrefix = (System.Drawing.Text.HotkeyPrefix)hotKeyPrefix;
			stringFormat.HotkeyPrefix = hkPrefix;

			offset += 12;

			int trimmingType = BitConverter.ToInt32(data, offset); offset += IntSize;
			StringTrimming trimming = (StringTrimming)trimmingType;
			stringFormat.Trimming = trimming;

			int tabStopsCount = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			int charRangesCount = BitConverter.ToInt32(data, offset);
			offset += IntSize;

			if (tabStopsCount > 0)
			{
				CheckCount(data, offset, tabStopsCount, FloatSize);
				float[] tabStops = new float[tabStopsCount];
				for (int i = 0; i < tabStopsCount; i++)
				{
					tabStops[i] = BitConverter.ToSingle(data, offset);
					offset += FloatSize;
				}

				stringFormat.SetTabStops(firstTabOffset, tabStops);
			}

			if (charRangesCount > 0)
			{
				CheckCount(data, offset, charRangesCount, 2 * IntSize);
				CharacterRange[] charRanges = new CharacterRange[charRangesCount];
				for (int i = 0; i < charRangesCount; i++)
				{
					int first = BitConverter.ToInt32(data, offset);
					offset += IntSize;
					int last = BitConverter.ToInt32(data, offset);
					offset += IntSize;
					charRanges[i] = new CharacterRange(first, last - first);
				}

				stringFormat.SetMeasurableCharacterRanges(charRanges);
			}

			return stringFormat;
		}

		private Brush ReadBrushObject(byte[] data, ref int offset)
		{
			offset += IntSize;
			BrushKind type = (BrushKind)BitConverter.ToInt32(data, offset);
			offset += IntSize;
			Brush brush = null;
			switch (type)
			{
				case BrushKind.Solid:
					brush = new SolidBrush(ReadColor(data, ref offset));
					break;
				case BrushKind.Hatch:
					brush = ReadHatchBrush(data, ref offset);
					break;
				case BrushKind.Texture:
					brush = ReadTextureBrush(data, ref offset);
					break;
				case BrushKind.PathGradient:
					brush = ReadPathGradientBrush(data, ref offset);
					break;
				case BrushKind.LinearGradient:
					brush = ReadLinearGradientBrush(data, ref offset);
					break;
			}

			return brush;
		}

		private Brush ReadHatchBrush(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}

			int hatchStyle = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			Color foreColor = ReadColor(data, ref offset);
			Color backColor = ReadColor(data, ref offset);
			return new HatchBrush((HatchStyle)hatchStyle, foreColor, backColor);
		}

		private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}

			int colorsCount = 4;
			BrushOptions options = ReadBrushOptions(data, ref offset);
			WrapMode wrapMode = ReadWrapMode(data, ref offset);
			RectangleF rect = ReadRectangleF(data, ref offset, FloatSize);

			Color[] colors = new Color[colorsCount];
			for (int i = 0; i < colorsCount; i++)
			{
				colors[i] = ReadColor(data, ref offset);
			}

			LinearGradientBrush br = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
			br.WrapMode = wrapMode;

			if (((int)options & 2) > 0)
			{
				Matrix matrix = ReadMatrix(data, ref offset, FloatSize);
				br.Transform = matrix;
			}

			if (((int)options & 8) > 0)
			{
				float[] positions;
				float[] factors;
				offset = ReadBlend(data, offset, FloatSize, out positions, out factors);
				br.Blend.Positions = positions;
				br.Blend.Factors = factors;
			}

			if (((int)options & 4) > 0 && offset < data.Length)
			{
				ColorBlend blend = ReadColorBlend(data, ref offset, FloatSize);
				br.InterpolationColors = blend;
			}

			br.GammaCorrection = ((int)options & 128) > 0;
			return br;
		}

		private Brush ReadPathGradientBrush(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			BrushOptions bits = ReadBrushOptions(data, ref offset);
			WrapMode wrapMode = ReadWrapMode(data, ref offset);
			Color centerColor = ReadColor(data, ref offset);
			PointF pt1 = ReadPoint(data, ref offset, FloatSize);
			int colorsCount = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			CheckCount(data, offset, colorsCount, 4);

			Color[] colors = new Color[colorsCount];
			for (int i = 0; i < colorsCount; i++)
			{
				colors[i] = ReadColor(data, ref offset);
			}

			offset += IntSize;
			PathGradientBrush br = new PathGradientBrush(ReadPath(data, ref offset).PathPoints, wrapMode);
			br.CenterColor = centerColor;
			br.CenterPoint = pt1;
			br.SurroundColors = colors;

			if ((bits & BrushOptions.Transform) != 0)
			{
				Matrix m = ReadMatrix(data, ref offset, FloatSize);
				br.Transform = m;
			}

			if ((bits & BrushOptions.BlendFactors) != 0)
			{
				float[] positions;
				float[] blends;
				offset = ReadBlend(data, offset, FloatSize, out positions, out blends);
				br.Blend.Positions = positions;
				br.Blend.Factors = blends;
			}

			if ((bits & BrushOptions.PresetColors) != 0)
			{
				br.InterpolationColors = ReadColorBlend(data, ref offset, FloatSize);
			}

			if ((bits & BrushOptions.FocusScales) != 0)
			{
				offset += IntSize;
				PointF focusScales = ReadPoint(data, ref offset, FloatSize);
				br.FocusScales = focusScales;
			}

			return br;
		}

		private Brush ReadTextureBrush(byte[] data, ref int offset)
		{
			int textureFlags = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			bool hasMatrix = (textureFlags & 2) != 0;
			WrapMode wrapMode = ReadWrapMode(data, ref offset);
			Matrix matrix = null;
			if (hasMatrix)
			{
				matrix = ReadMatrix(data, ref offset, FloatSize);
			}

			TextureBrush texture = new TextureBrush(ReadImage(data, ref offset), wrapMode);
			if (hasMatrix)
			{
				texture.Transform = matrix;
			}
			return texture;
		}

		private int CoordinateSize(int flags)
		{
			if ((flags & 0x4000) == 0)
				return FloatSize;

			return ShortSize;
		}

		private WrapMode ReadWrapMode(byte[] data, ref int offset)
		{
			int wrapMode = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			return (WrapMode)wrapMode;
		}

		private BrushOptions ReadBrushOptions(byte[] data, ref int offset)
		{
			int options = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			return (BrushOptions)options;
		}

		private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
		{
			int index = offset;
			int count = BitConverter.ToInt32(data, index);
			index += IntSize;
			CheckCount(data, index, count, 2 * FloatSize);
			positions = new float[count];
			factors = new float[count];
			for (int i = 0; i < count; i++)
			{
				positions[i] = ReadValue(data, index, FloatSize);
				index += FloatSize;
			}
			for (int i = 0; i < count; i++)
			{
				factors[i] = ReadValue(data, index, FloatSize);
				index += FloatSize;
			}

			return index;
		}

		private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
		{
			int count = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			CheckCount(data, offset, count, size + 4);
			float[] positions = new float[count];
			for (int k = 0; k < count; k++)
			{
				float position = ReadValue(data, offset, size);
				offset += size;
				positions[k] = position;
			}

			Color[] colors = new Color[count];
			for (int k = 0; k < count; k++)
			{
				colors[k] = ReadColor(data, ref offset);
			}

			ColorBlend blend = new ColorBlend(count);
			blend.Positions = positions;
			blend.Colors = colors;

			return blend;
		}

		private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
		{
			CheckCount(data, offset, count, 2 * size);
			PointF[] points = new PointF[count];
			for (int p = 0; p < count; p++)
			{
				points[p] = ReadPoint(data, ref offset, size);
			}
			return points;
		}

		private PointF ReadPoint(byte[] data, ref int offset, int size)
		{
			float x = ReadValue(data, offset, size);
			offset += size;
			float y = ReadValue(data, offset, size);
			offset += size;
			return new PointF(x, y);
		}

		private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}

			float x = ReadValue(data, offset, size);
			offset += size;
			float y = ReadValue(data, offset, size);
			offset += size;
			float n = ReadValue(data, offset, size);
			offset += size;
			float m = ReadValue(data, offset, size);
			offset += size;
			var o = new RectangleF(x, y, n, m);
			return o;
		}

		private int ReadInt(byte[] data, ref int offset)
		{
			int result = BitConverter.ToInt32(data, offset);
			return result;
		}

		private Color ReadColor(byte[] data, ref int offset)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}

			byte blue = data[offset];
			offset += 1;
			byte green = data[offset];
			offset += 1;
			byte red = data[offset];
			offset += 1;
			byte alpha = data[offset];
			offset += 1;

			return Color.FromArgb(alpha, red, green, blue);
		}

		private Matrix ReadMatrix(byte[] data, ref int offset, int size)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}

			float[] matrixValues = new float[6];
			for (int valuesIndex = 0; valuesIndex < matrixValues.Length; valuesIndex++)
			{
				float k = ReadValue(data, offset, size);
				offset += size;
				matrixValues[valuesIndex] = k;
			}

			var i = new Matrix(matrixValues[0], matrixValues[1], matrixValues[2], matrixValues[3], matrixValues[4], matrixValues[5]);
			return i;
		}

		private CombineMode CombineModeFromFlags(int flags)
		{
			int combMode = (flags >> 8) & 255;
			return (CombineMode)combMode;
		}

		private MatrixOrder MatrixOrderFromFlags(int flags)
		{
			if ((flags & 0x2000) == 0)
				return MatrixOrder.Prepend;

			return MatrixOrder.Append;
		}

		private float[] ReadFloatArray(byte[] data, ref int offset, int size)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}

			int count = BitConverter.ToInt32(data, offset);
			offset += IntSize;
			CheckCount(data, offset, count, size);
			float[] values = new float[count];
			for (int k = 0; k < count; ++k)
			{
				float r = ReadValue(data, offset, size);
				offset += size;
				values[k] = r;
			}
			return values;
		}

		private GraphicsPath ReadPathNode(byte[] data, ref int offset, int size)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}

			offset += IntSize;
			return ReadPath(data, ref offset);
		}

		private Region ReadRegionNode(byte[] data, ref int offset, int size)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}

			Region region = null;
			RegionKind type = (RegionKind)BitConverter.ToInt32(data, offset);
			offset += IntSize;
			switch (type)
			{
				case RegionKind.Rectangle:
					region = new Region(ReadRectangleF(data, ref offset, size));
					break;

				case RegionKind.Path:
					GraphicsPath path = ReadPathNode(data, ref offset, size);
					if (path != null)
					{
						region = new Region(path);
					}
					break;

				case RegionKind.Empty:
					region = new Region(RectangleF.Empty);
					region.MakeEmpty();
					break;

				case RegionKind.Infinite:
					region = new Region();
					region.MakeInfinite();
					break;
			}

			return region;
		}

		private Region CombineRegions(Region region, Region other, CombineMode mode)
		{
			if (region == null || other == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			switch (mode)
			{
				case CombineMode.Replace:
					region = other.Clone();
					break;
				case CombineMode.Intersect:
					region.Intersect(other);
					break;
				case CombineMode.Union:
					region.Union(other);
					break;
				case CombineMode.Xor:
					region.Xor(other);
					break;
				case CombineMode.Exclude:
					region.Exclude(other);
					break;
				case CombineMode.Complement:
					region.Complement(other);
					break;
			}

			return region;
		}

		private int ObjectId(int flags)
		{
			return flags & 255;
		}

		private static void CheckCount(byte[] data, int offset, int count, int elementSize)
		{
			if (count < 0 || (count > 0 && (long)count * elementSize > (long)data.Length - offset))
			{
				throw new ArgumentOutOfRangeException(nameof(count));
			}
		}

		private bool IsColor(int flags)
		{
			return (flags & 0x8000) > 0;
		}

		private FillMode FillModeFromFlags(int flags)
		{
			if ((flags & 0x2000) != 0)
				return FillMode.Winding;

			return FillMode.Alternate;
		}

		private Brush ReadBrush(byte[] data, ref int offset, int flags)
		{
			Brush brush = null;
			if (IsColor(flags))
			{
				brush = new SolidBrush(ReadColor(data, ref offset));
			}
			else
			{
				int brushId = BitConverter.ToInt32(data, offset);
				offset += IntSize;
				brush = Cache.GetBrush(brushId);
			}
			return brush;
		}

		private Rectangle ReadRectangle(byte[] data, ref int offset)
		{
			int n = IntSize;
			int x = BitConverter.ToInt32(data, offset);
			offset += n;
			int y = BitConverter.ToInt32(data, offset);
			offset += n;
			int width = BitConverter.ToInt32(data, offset);
			offset += n;
			int height = BitConverter.ToInt32(data, offset);
			offset += n;
			return new Rectangle(x, y, width, height);
		}

		#endregion Private Methods
	}
}
