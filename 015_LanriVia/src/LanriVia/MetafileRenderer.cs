/*
 * Plays back the records of an EMF+ metafile onto the canvas that GetCanvas returns, one callback
 * per record. EnumMetafile copies each record's payload into a managed byte array and dispatches
 * on the record type to a Process method. That method reads its fields from offset 0 with the Read
 * helpers, using bits of the record flags for object ids, coordinate width, brush form, fill mode,
 * matrix order and clip combine mode, and then makes the matching canvas call. Object records
 * build pens, brushes, paths, regions, images, fonts and string formats and store them by id in
 * the shared record state. Drawing records look those objects up again, so an object must be
 * defined before a record that uses it. Save and BeginContainer records store their tokens by id
 * so that the matching Restore and EndContainer records can find them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Plays back the records of an EMF+ metafile onto the canvas.
	/// </summary>
	internal class MetafileRenderer : CanvasBase
	{
		/// <summary>
		/// Shorthand for the per-playback record state. Every lookup and store in this class goes
		/// through it.
		/// </summary>
		private RecordState State
		{
			get { return recordState; }
		}

		/// <summary>
		/// Holds the objects defined by Object records and the save and container tokens, each
		/// keyed by its id. Values stay in it until Dispose clears it.
		/// </summary>
		private RecordState recordState = new RecordState();

		/// <summary>
		/// Creates the renderer instance.
		/// </summary>
		public MetafileRenderer()
		{
		}

		/// <summary>
		/// Frees the resources.
		/// </summary>
		public override void Dispose()
		{
			// Releases everything collected during playback, so a renderer must not be used to
			// play records after it has been disposed.
			State.Clear();
		}

		/// <summary>Gets a reference to the metafile enumeration method.</summary>
		/// <returns>A reference to the metafile enumeration method.</returns>
		protected override Graphics.EnumerateMetafileProc CreateRecordCallback()
		{
			// Binds EnumMetafile as the per-record callback, so each record the enumeration
			// reports runs through the dispatch below.
			return new Graphics.EnumerateMetafileProc(EnumMetafile);
		}

		/// <summary>
		/// Enumerates the graphics commands stored in the metafile.
		/// </summary>
		/// <returns>Always true</returns>
		/// <param name="recordType">Metafile record type.</param>
		/// <param name="flags">Flags</param>
		/// <param name="dataSize">Size in bytes of the data</param>
		/// <param name="data">Pointer from where to read the data</param>
		/// <param name="callbackData">Callback data</param>
		private bool EnumMetafile(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data,
			PlayRecordCallback callbackData)
		{
			// The array is allocated at the full record size even when there is no payload
			// pointer, so a handler always gets a non-null buffer of dataSize bytes. It stays
			// zero-filled when nothing is copied.
			byte[] dataArray = new byte[dataSize];
			// A record with no payload pointer leaves the array zeroed. For example, a record with
			// dataSize 0 gets an empty array, and any handler that reads from it throws, which the
			// catch below absorbs.
			if (data != IntPtr.Zero)
				Marshal.Copy(data, dataArray, 0, dataSize);

			// Any exception raised while a record is parsed or drawn is swallowed, so a malformed
			// or unsupported record is skipped and playback moves on to the next record.
			try
			{
				// Each case hands the copied payload, and usually the flags word, to the handler
				// for that record type. Record types with no case do nothing.
				switch (recordType)
				{
					// The EMF+ header record does no work here. Canvas setup happens on the plain
					// EMF header, handled in the default branch.
					case EmfPlusRecordType.Header:
						ProcessHeaderCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.EndOfFile:
						ProcessEndOfFileCommand();
						break;
					// Comment, GetDC and the multi-format records carry nothing this renderer
					// draws, so they fall through without any action.
					case EmfPlusRecordType.Comment:
						break;
					case EmfPlusRecordType.GetDC:
						break;
					case EmfPlusRecordType.MultiFormatStart:
						break;
					case EmfPlusRecordType.MultiFormatSection:
						break;
					case EmfPlusRecordType.MultiFormatEnd:
						break;
					// Object records must be handled before any drawing record that refers to
					// their id, because drawing handlers only read objects already stored in the
					// state.
					case EmfPlusRecordType.Object:
						ProcessObjectCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.Clear:
						ProcessClearCommand(dataArray);
						break;
					case EmfPlusRecordType.FillRects:
						ProcessFillRectsCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawRects:
						ProcessDrawRectsCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillPolygon:
						ProcessFillPolygonCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawLines:
						ProcessDrawLinesCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillEllipse:
						ProcessFillEllipseCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawEllipse:
						ProcessDrawEllipseCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillPie:
						ProcessFillPieCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawPie:
						ProcessDrawPieCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawArc:
						ProcessDrawArcCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillRegion:
						ProcessFillRegionCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillPath:
						ProcessFillPathCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawPath:
						ProcessDrawPathCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.FillClosedCurve:
						ProcessFillClosedCurveCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawClosedCurve:
						ProcessDrawClosedCurveCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawCurve:
						ProcessDrawCurveCommand(dataArray);
						break;
					case EmfPlusRecordType.DrawBeziers:
						ProcessDrawBeziersCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawImage:
						ProcessDrawImageCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawImagePoints:
						ProcessDrawImagePointsCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.DrawString:
						ProcessDrawStringCommand(dataArray, flags);
						break;
					// The records from here on change canvas settings such as origin, quality
					// modes, transforms and clipping, rather than drawing.
					case EmfPlusRecordType.SetRenderingOrigin:
						ProcessSetRenderingOriginCommand(dataArray);
						break;
					case EmfPlusRecordType.SetAntiAliasMode:
						ProcessSetAntiAliasModeCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetTextRenderingHint:
						ProcessSetTextRenderingHintCommand(flags);
						break;
					case EmfPlusRecordType.SetTextContrast:
						ProcessSetTextContrastCommand(flags);
						break;
					case EmfPlusRecordType.SetInterpolationMode:
						ProcessSetInterpolationModeCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetPixelOffsetMode:
						ProcessSetPixelOffsetModeCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetCompositingMode:
						ProcessSetCompositingModeCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetCompositingQuality:
						ProcessSetCompositingQualityCommand(dataArray, flags);
						break;
					// Save and Restore pair up through the id stored in each record. Save stores
					// the canvas token under that id, and Restore fetches it again.
					case EmfPlusRecordType.Save:
						ProcessSaveCommand(dataArray);
						break;
					case EmfPlusRecordType.Restore:
						ProcessRestoreCommand(dataArray);
						break;
					// Container begin and end records pair up by id in the same way as Save and
					// Restore, using the same state table.
					case EmfPlusRecordType.BeginContainer:
						ProcessBeginContainerCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.BeginContainerNoParams:
						ProcessBeginContainerNoParamsCommand(dataArray);
						break;
					case EmfPlusRecordType.EndContainer:
						ProcessEndContainerCommand(dataArray);
						break;
					case EmfPlusRecordType.SetWorldTransform:
						ProcessSetWorldTransformCommand(dataArray);
						break;
					case EmfPlusRecordType.ResetWorldTransform:
						ProcessResetWorldTransformCommand(dataArray);
						break;
					case EmfPlusRecordType.MultiplyWorldTransform:
						ProcessMultiplyWorldTransformCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.TranslateWorldTransform:
						ProcessTranslateWorldTransformCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.ScaleWorldTransform:
						ProcessScaleWorldTransformCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.RotateWorldTransform:
						ProcessRotateWorldTransformCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetPageTransform:
						ProcessSetPageTransformCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.ResetClip:
						ProcessResetClipCommand(dataArray);
						break;
					case EmfPlusRecordType.SetClipRect:
						ProcessSetClipRectCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetClipPath:
						ProcessSetClipPathCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.SetClipRegion:
						ProcessSetClipRegionCommand(dataArray, flags);
						break;
					case EmfPlusRecordType.OffsetClip:
						ProcessOffsetClipCommand(dataArray);
						break;
					// The plain EMF header record type is not one of the listed cases, so it is
					// matched here. Every other unlisted type is ignored.
					default:
						if (recordType == EmfPlusRecordType.EmfHeader)
							ProcessEmfHeaderCommand(dataArray);
						break;
				}
			}
			catch
			{
				//ignore exception
			}
			// Returning true every time keeps the enumeration going through all records, even
			// after a handler has failed.
			return true;
		}

		#region Process Graphics Commands

		/// <summary>
		/// The EMF+ header record carries nothing this renderer uses.
		/// </summary>
		private void ProcessHeaderCommand(byte[] dataArray, int flags)
		{
		}

		/// <summary>
		/// Resets the canvas and sets its transform and clip from the EMF header bounds. This has
		/// to happen before the drawing records, because it replaces any transform set earlier.
		/// </summary>
		private void ProcessEmfHeaderCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			// The reset clears any transform and clip left from a previous playback before the
			// header's own offset is applied.
			ResetCanvas();

			int intSize = CanvasBase.IntSize;
			int dataOffset = 0;
			// The bounds are read as four integers. In the header the third and fourth values are
			// the right and bottom edges, so the Width and Height slots hold edges here, not
			// sizes.
			Rectangle bounds = ReadRectangle(dataArray, ref dataOffset);
			// The second rectangle, the frame, is read only to move past it. Its value is not
			// kept.
			ReadRectangle(dataArray, ref dataOffset);
			// the header fields that follow the bounds and the frame
			for (int fieldIndex = 0; fieldIndex < 10; ++fieldIndex)
			{
				// Each value is read only to move the offset past it; none of the ten is kept.
				BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;
			}

			// Appending the negated origin shifts content so that the bounds' left-top corner
			// lands at the canvas origin. For example, bounds starting at (10, 20) move everything
			// by (-10, -20).
			GetCanvas().TranslateTransform(-bounds.X, -bounds.Y, MatrixOrder.Append);
			// Turns the right edge stored in Width into an inclusive width. For example, left 10
			// and right 109 give 109 - 10 + 1 = 100. Height is derived the same way from the
			// bottom edge.
			bounds.Width += -bounds.X + 1;
			bounds.Height += -bounds.Y + 1;
			// Replace discards any earlier clip, so drawing is limited to the header bounds.
			GetCanvas().SetClip(bounds, CombineMode.Replace);
		}

		private void ResetCanvas()
		{
			// Clears the canvas transform and clip state before a new EMF header's settings are
			// applied.
			GetCanvas().Reset();
		}

		private void ProcessEndOfFileCommand()
		{
			// The end-of-file record flushes pending canvas output once all records have played.
			GetCanvas().Flush();
		}

		/// <summary>
		/// Opens a nested container that maps srcRect onto destRect. The page unit for the
		/// container is taken from the flags word.
		/// </summary>
		private void ProcessBeginContainerCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			int dataOffset = 0;
			int floatSize = CanvasBase.FloatSize;
			RectangleF destRect = ReadRectF(dataArray, ref dataOffset, floatSize);
			RectangleF srcRect = ReadRectF(dataArray, ref dataOffset, floatSize);
			// The whole flags word is cast to the unit, so this handler relies on no other flag
			// bits being set for this record.
			GraphicsUnit newPageUnit = (GraphicsUnit)flags;

			// The container must be opened before its id is recorded, because the token returned
			// here is what EndContainer later needs.
			GraphicsContainer graphContainer = GetCanvas().BeginContainer(destRect, srcRect, newPageUnit);

			// The container id follows the two float rectangles. ReadInt32 does not advance the
			// offset, which is harmless because nothing is read after it.
			int graphicsContainerId = ReadInt32(dataArray, ref dataOffset);
			State.SetState(graphicsContainerId, graphContainer);
		}

		/// <summary>
		/// Opens a container with no mapping change and stores its token under the id in the first
		/// four bytes of the payload.
		/// </summary>
		private void ProcessBeginContainerNoParamsCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			GraphicsContainer graphContainer = GetCanvas().BeginContainer();

			int dataOffset = 0;
			int graphicsContainerId = ReadInt32(dataArray, ref dataOffset);
			State.SetState(graphicsContainerId, graphContainer);
		}

		/// <summary>
		/// Fills the whole canvas with the color in the first four payload bytes.
		/// </summary>
		private void ProcessClearCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			int dataOffset = 0;
			Color color = ReadColor(dataArray, ref dataOffset);
			GetCanvas().Clear(color);
		}

		/// <summary>
		/// Draws an arc with the pen whose id is in the low byte of the flags. If no pen is stored
		/// under that id, nothing is drawn.
		/// </summary>
		private void ProcessDrawArcCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int floatSize = CanvasBase.FloatSize;
			int dataOffset = 0;
			// The start and sweep angles are always full floats and come first. Only the bounding
			// rectangle after them depends on the compressed-coordinate flag.
			float startAngle = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			float sweepAngle = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;

			int coordinateSize = GetCoordinateSize(flags);
			RectangleF rect = ReadRectF(dataArray, ref dataOffset, coordinateSize);
			GetCanvas().DrawArc(pen, rect, startAngle, sweepAngle);
		}

		/// <summary>
		/// Draws connected Bezier segments with the pen from the flags id. The payload is a 32-bit
		/// point count followed by the points.
		/// </summary>
		private void ProcessDrawBeziersCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int dataOffset = 0;
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			// The coordinate width comes from the 0x4000 flag bit. For example, flags 0x4002
			// select pen id 2 with ShortSize coordinates.
			int coordinateSize = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, coordinateSize);
			GetCanvas().DrawBeziers(pen, points);
		}

		/// <summary>
		/// Draws a closed cardinal curve. The payload holds a tension value, a point count and the
		/// points, and the pen comes from the flags id.
		/// </summary>
		private void ProcessDrawClosedCurveCommand(byte[] dataArray, int flags)
		{
			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;

			int dataOffset = 0;
			float tension = ReadFloat(dataArray, dataOffset, CanvasBase.IntSize);
			dataOffset += CanvasBase.IntSize;
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, GetCoordinateSize(flags));
			// The fill mode is fixed at Winding here rather than read from the flags.
			FillMode fillMode = FillMode.Winding;
			GetCanvas().DrawClosedCurve(pen, points, tension, fillMode);
		}

		/// <summary>
		/// Only checks the buffer; no curve is drawn for this record type.
		/// </summary>
		private void ProcessDrawCurveCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		/// <summary>
		/// Strokes the ellipse inscribed in the rectangle from the payload, using the pen from the
		/// flags id.
		/// </summary>
		private void ProcessDrawEllipseCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int dataOffset = 0;
			int coordinateSize = GetCoordinateSize(flags);
			RectangleF layoutRect = ReadRectF(dataArray, ref dataOffset, coordinateSize);
			GetCanvas().DrawEllipse(pen, layoutRect);
		}

		/// <summary>
		/// Draws a region of a stored image into a destination rectangle. The image id comes from
		/// the low byte of the flags, and a missing image means nothing is drawn.
		/// </summary>
		private void ProcessDrawImageCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			Image image = State.GetObject(GetObjectId(flags)) as Image;
			if (image == null)
				return;

			int dataOffset = 0;
			int size = CanvasBase.IntSize;
			// The image attributes id comes first. A negative value is treated as meaning there
			// are no attributes.
			int imageAttributesId = BitConverter.ToInt32(dataArray, dataOffset);
			if (imageAttributesId >= 0)
				State.GetObject(imageAttributesId);

			dataOffset += size;
			// The source unit and source rectangle describe which part of the image to take. The
			// source rectangle is always full floats, while the destination rectangle follows the
			// compressed-coordinate flag.
			GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += size;
			size = CanvasBase.FloatSize;
			RectangleF srcRect = ReadRectF(dataArray, ref dataOffset, size);
			size = GetCoordinateSize(flags);
			RectangleF destRect = ReadRectF(dataArray, ref dataOffset, size);
			GetCanvas().DrawImage(image, destRect, srcRect, srcUnit);
		}

		/// <summary>
		/// Draws a stored image onto a parallelogram given by points instead of a destination
		/// rectangle. The image is looked up by the flags id.
		/// </summary>
		private void ProcessDrawImagePointsCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			Image image = State.GetObject(GetObjectId(flags)) as Image;
			if (image == null)
				return;

			int dataOffset = 0;
			int size = CanvasBase.IntSize;
			int imageAttributesId = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += size;
			if (imageAttributesId >= 0)
				State.GetObject(imageAttributesId);

			GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += size;
			size = CanvasBase.FloatSize;
			RectangleF srcRect = ReadRectF(dataArray, ref dataOffset, size);
			// The point count sits between the source rectangle and the points. It is read as a
			// 32-bit integer.
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += size;
			size = GetCoordinateSize(flags);
			// The canvas receives the points as the destination corners. The array length is
			// whatever count the record holds.
			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, size);
			GetCanvas().DrawImage(image, points, srcRect, srcUnit);
		}

		/// <summary>
		/// Draws a connected polyline with the pen from the flags id. The payload is a 32-bit point
		/// count followed by that many points.
		/// </summary>
		private void ProcessDrawLinesCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int dataOffset = 0;
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			int coordinateSize = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, coordinateSize);
			GetCanvas().DrawLines(pen, points);
		}

		/// <summary>
		/// Strokes a stored path. The path id comes from the low byte of the flags, while the pen
		/// id is the first 32-bit value of the payload.
		/// </summary>
		private void ProcessDrawPathCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			int penId = BitConverter.ToInt32(dataArray, 0);
			Pen pen = State.GetObject(penId) as Pen;
			GraphicsPath path = State.GetObject(GetObjectId(flags)) as GraphicsPath;
			// If either lookup fails, for example because an id was never defined or holds a
			// different object type, nothing is drawn.
			if (pen == null || path == null)
				return;

			GetCanvas().DrawPath(pen, path);
		}

		/// <summary>
		/// Draws a pie outline. The layout is the same as for an arc: two float angles, then a
		/// rectangle whose width follows the coordinate flag.
		/// </summary>
		private void ProcessDrawPieCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int floatSize = CanvasBase.FloatSize;
			int dataOffset = 0;
			float startAngle = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			float sweepAngle = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;

			int coordinateSize = GetCoordinateSize(flags);
			RectangleF rect = ReadRectF(dataArray, ref dataOffset, coordinateSize);
			GetCanvas().DrawPie(pen, rect, startAngle, sweepAngle);
		}

		/// <summary>
		/// Strokes each rectangle in the payload with the pen from the flags id. The payload is a
		/// 32-bit count followed by that many rectangles.
		/// </summary>
		private void ProcessDrawRectsCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			Pen pen = State.GetObject(GetObjectId(flags)) as Pen;
			if (pen == null)
				return;

			int dataOffset = 0;
			int rectsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			int coordinateSize = GetCoordinateSize(flags);
			// A count of zero gives an empty array, which is passed to the canvas as it is.
			RectangleF[] rects = new RectangleF[rectsCount];
			for (int rectsIndex = 0; rectsIndex < rectsCount; ++rectsIndex)
				rects[rectsIndex] = ReadRectF(dataArray, ref dataOffset, coordinateSize);

			GetCanvas().DrawRectangles(pen, rects);
		}

		/// <summary>
		/// Draws text. The font comes from the flags id, and the brush, format id, character count,
		/// layout rectangle and UTF-16 characters follow in the payload in that order.
		/// </summary>
		private void ProcessDrawStringCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			int dataOffset = 0;
			int floatSize = CanvasBase.FloatSize;
			Font font = State.GetFont(GetObjectId(flags));
			// Whether the brush is an inline color or a stored brush id depends on the 0x8000 flag
			// bit. Either form advances the offset before the format id is read.
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			int stringFormatId = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			StringFormat stringFormat;
			// A negative format id means there is no string format. A non-negative id that does
			// not resolve to a StringFormat also leaves it null.
			if (stringFormatId >= 0)
				stringFormat = State.GetObject(stringFormatId) as StringFormat;
			else
				stringFormat = null;

			int stringLength = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			RectangleF layoutRect = ReadRectF(dataArray, ref dataOffset, floatSize);
			// The length counts UTF-16 characters, so the byte count is twice that. For example, a
			// length of 5 decodes 10 bytes starting just after the layout rectangle.
			string str = new string(Encoding.Unicode.GetChars(dataArray, dataOffset, stringLength * 2));

			// The payload is fully parsed before the font check, so a missing font only skips the
			// draw call.
			if (font == null)
				return;

			// Without a format the canvas default layout is used. Otherwise the stored format
			// controls alignment, trimming and tabs.
			if (stringFormat == null)
				GetCanvas().DrawString(str, font, brush, layoutRect);
			else
				GetCanvas().DrawString(str, font, brush, layoutRect, stringFormat);
		}

		/// <summary>
		/// Closes the container whose token was stored under the id in the first four payload bytes
		/// by a begin-container record.
		/// </summary>
		private void ProcessEndContainerCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			int graphicsContainerId = BitConverter.ToInt32(dataArray, 0);
			// If the id was never stored or holds something other than a container, the cast
			// yields null and that null is passed to the canvas.
			GraphicsContainer graphicsContainer = State.GetState(graphicsContainerId) as GraphicsContainer;
			GetCanvas().EndContainer(graphicsContainer);
		}

		/// <summary>
		/// Fills a closed cardinal curve. The fill mode comes from the 0x2000 flag bit, and the
		/// brush, tension, point count and points follow in the payload.
		/// </summary>
		private void ProcessFillClosedCurveCommand(byte[] dataArray, int flags)
		{
			FillMode fillMode = GetFillMode(flags);
			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			float tension = ReadFloat(dataArray, dataOffset, CanvasBase.FloatSize);
			dataOffset += CanvasBase.FloatSize;
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			int coordinateSize = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, coordinateSize);
			// The fill mode and tension are passed to the canvas in that order.
			GetCanvas().FillClosedCurve(brush, points, fillMode, tension);
		}

		/// <summary>
		/// Fills the ellipse inscribed in the payload rectangle. The brush comes first in the
		/// payload, as an inline color or a brush id depending on the 0x8000 flag.
		/// </summary>
		private void ProcessFillEllipseCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			int coordinateSize = GetCoordinateSize(flags);
			RectangleF layoutRect = ReadRectF(dataArray, ref dataOffset, coordinateSize);
			GetCanvas().FillEllipse(brush, layoutRect);
		}

		/// <summary>
		/// Fills a stored path whose id comes from the flags, using the brush that starts the
		/// payload.
		/// </summary>
		private void ProcessFillPathCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			// The path is fetched before the brush is read, but the draw is skipped only when the
			// path is missing.
			GraphicsPath path = State.GetObject(GetObjectId(flags)) as GraphicsPath;
			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			if (path == null)
				return;

			GetCanvas().FillPath(brush, path);
		}

		/// <summary>
		/// Fills a pie. The payload holds the brush, then two float angles, then a rectangle whose
		/// width follows the coordinate flag.
		/// </summary>
		private void ProcessFillPieCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			int size = CanvasBase.FloatSize;
			float startAngle = ReadFloat(dataArray, dataOffset, size);
			dataOffset += size;
			float sweepAngle = ReadFloat(dataArray, dataOffset, size);
			dataOffset += size;
			size = GetCoordinateSize(flags);
			RectangleF rect = ReadRectF(dataArray, ref dataOffset, size);
			GetCanvas().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
		}

		/// <summary>
		/// Fills a polygon. The payload holds the brush, a 32-bit point count and the points.
		/// </summary>
		private void ProcessFillPolygonCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			int coordinateSize = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, coordinateSize);
			GetCanvas().FillPolygon(brush, points);
		}

		/// <summary>
		/// Fills each rectangle in the payload with one brush. The payload holds the brush, a
		/// 32-bit count and the rectangles.
		/// </summary>
		private void ProcessFillRectsCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

			int dataOffset = 0;
			Brush fillBrush = ReadBrush(dataArray, ref dataOffset, flags);
			int rectsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			int coordinateSize = GetCoordinateSize(flags);
			RectangleF[] rects = new RectangleF[rectsCount];
			for (int rectsIndex = 0; rectsIndex < rectsCount; ++rectsIndex)
				rects[rectsIndex] = ReadRectF(dataArray, ref dataOffset, coordinateSize);

			GetCanvas().FillRectangles(fillBrush, rects);
		}

		/// <summary>
		/// Fills a stored region whose id comes from the low byte of the flags, using the brush
		/// read from the start of the payload.
		/// </summary>
		private void ProcessFillRegionCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

			int dataOffset = 0;
			Brush brush = ReadBrush(dataArray, ref dataOffset, flags);
			Region region = State.GetObject(GetObjectId(flags)) as Region;
			if (region == null)
				return;

			GetCanvas().FillRegion(brush, region);
		}

		/// <summary>
		/// Multiplies the canvas transform by the six-element matrix in the payload. The 0x2000
		/// flag bit decides whether it is appended or prepended.
		/// </summary>
		private void ProcessMultiplyWorldTransformCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			int dataOffset = 0;
			Matrix matrix = ReadMatrix(dataArray, ref dataOffset, CanvasBase.FloatSize);
			// For example, flags 0x2000 give Append, so the new matrix applies after the existing
			// transform. Flags 0 give Prepend.
			MatrixOrder matrixOrder = GetMatrixOrder(flags);
			GetCanvas().MultiplyTransform(matrix, matrixOrder);
		}

		/// <summary>
		/// Builds one graphics object from the payload and stores it under the id in the low byte
		/// of the flags. Storing an object replaces whatever the state keeps under that id.
		/// </summary>
		private void ProcessObjectCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			// The kind is taken from bits 8 to 15 without shifting, so it is compared with those
			// bits still in place. For example, flags 0x0305 select id 5 and the kind value
			// 0x0300.
			ObjectKind objectKind = (ObjectKind)(flags & 0xFF00);
			int resourceId = GetObjectId(flags);
			int dataOffset = 0;
			object resource = null;
			// An unknown kind leaves the resource null, and nothing is stored.
			switch (objectKind)
			{
				case ObjectKind.Brush:
					resource = ReadBrushObject(dataArray, ref dataOffset);
					break;
				case ObjectKind.Pen:
					resource = ReadPen(dataArray, ref dataOffset);
					break;
				case ObjectKind.Path:
					resource = ReadPath(dataArray, ref dataOffset);
					break;
				case ObjectKind.Region:
					resource = ReadRegion(dataArray, ref dataOffset);
					break;
				case ObjectKind.Image:
					resource = ReadImage(dataArray, ref dataOffset);
					break;
				case ObjectKind.Font:
					resource = ReadFont(dataArray, ref dataOffset);
					break;
				case ObjectKind.StringFormat:
					resource = ReadStringFormat(dataArray, ref dataOffset);
					break;
			}

			// A reader that returns null, such as an image of unknown kind or a brush of unknown
			// kind, leaves any earlier object under that id in place.
			if (resource != null)
				State.SetObject(resourceId, resource);
		}

		/// <summary>
		/// Shifts the current clip by the two float offsets at the start of the payload.
		/// </summary>
		private void ProcessOffsetClipCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			int dataOffset = 0;
			int floatSize = CanvasBase.FloatSize;
			float offsetX = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			float offsetY = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			GetCanvas().TranslateClip(offsetX, offsetY);
		}

		/// <summary>
		/// Removes any clip, including the header clip set from the EMF bounds.
		/// </summary>
		private void ProcessResetClipCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

			GetCanvas().ResetClip();
		}

		/// <summary>
		/// Resets the world transform to identity, which also drops the header's origin offset.
		/// </summary>
		private void ProcessResetWorldTransformCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			GetCanvas().ResetTransform();
		}

		/// <summary>
		/// Restores the canvas state that a save record stored under the id in the first four
		/// payload bytes.
		/// </summary>
		private void ProcessRestoreCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			int graphicsStateId = BitConverter.ToInt32(dataArray, 0);
			// An id with no matching saved state gives null, which is passed to the canvas as it
			// is.
			GraphicsState graphicsState = State.GetState(graphicsStateId) as GraphicsState;
			GetCanvas().Restore(graphicsState);
		}

		/// <summary>
		/// Rotates the world transform by the float angle at the start of the payload, appending or
		/// prepending it according to the 0x2000 flag bit.
		/// </summary>
		private void ProcessRotateWorldTransformCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			float angle = ReadFloat(dataArray, 0, CanvasBase.FloatSize);
			MatrixOrder matrixOrder = GetMatrixOrder(flags);
			GetCanvas().RotateTransform(angle, matrixOrder);
		}

		/// <summary>
		/// Saves the current canvas state and stores the returned token under the record's id for a
		/// later restore record.
		/// </summary>
		private void ProcessSaveCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));

			int graphicsStateId = BitConverter.ToInt32(dataArray, 0);
			State.SetState(graphicsStateId, GetCanvas().Save());
		}

		/// <summary>
		/// Scales the world transform by the two floats in the payload. The matrix order follows
		/// the 0x2000 flag bit.
		/// </summary>
		private void ProcessScaleWorldTransformCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			int dataOffset = 0;
			int floatSize = CanvasBase.FloatSize;
			float scaleX = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			float scaleY = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			MatrixOrder matrixOrder = GetMatrixOrder(flags);
			GetCanvas().ScaleTransform(scaleX, scaleY, matrixOrder);
		}

		/// <summary>
		/// Only checks the buffer; the anti-alias setting is not applied.
		/// </summary>
		private void ProcessSetAntiAliasModeCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
		}

		/// <summary>
		/// Sets the clip from a stored path. The path id is in the low byte of the flags and the
		/// combine mode in bits 8 to 15.
		/// </summary>
		private void ProcessSetClipPathCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			// The combine mode and the object id share the flags word. For example, flags 0x0103
			// give combine mode 1, which is Intersect, with path id 3.
			CombineMode combineMode = GetCombineMode(flags);
			GraphicsPath path = State.GetObject(GetObjectId(flags)) as GraphicsPath;
			if (path == null)
				return;

			GetCanvas().SetClip(path, combineMode);
		}

		/// <summary>
		/// Combines the clip with a float rectangle from the payload, using the combine mode in
		/// bits 8 to 15 of the flags.
		/// </summary>
		private void ProcessSetClipRectCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			int dataOffset = 0;
			RectangleF clipRect = ReadRectF(dataArray, ref dataOffset, CanvasBase.FloatSize);
			CombineMode combineMode = GetCombineMode(flags);
			GetCanvas().SetClip(clipRect, combineMode);
		}

		/// <summary>
		/// Combines the clip with a stored region found by the flags id. Nothing changes if the id
		/// holds no region.
		/// </summary>
		private void ProcessSetClipRegionCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			CombineMode combineMode = GetCombineMode(flags);
			Region region = State.GetObject(GetObjectId(flags)) as Region;
			if (region == null)
				return;

			GetCanvas().SetClip(region, combineMode);
		}

		private void ProcessSetCompositingModeCommand(byte[] dataArray, int flags)
		{
		}

		private void ProcessSetCompositingQualityCommand(byte[] dataArray, int flags)
		{
		}

		private void ProcessSetInterpolationModeCommand(byte[] dataArray, int flags)
		{
		}

		/// <summary>
		/// Sets the page unit from the flags and the page scale from the float at the start of the
		/// payload.
		/// </summary>
		private void ProcessSetPageTransformCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			// The whole flags word is cast to the unit, as in the container handler.
			GraphicsUnit pageUnit = (GraphicsUnit)flags;
			float pageScale = BitConverter.ToSingle(dataArray, 0);
			GetCanvas().SetPageUnit(pageUnit);
			GetCanvas().SetPageScale(pageScale);
		}

		private void ProcessSetPixelOffsetModeCommand(byte[] dataArray, int flags)
		{
		}

		/// <summary>
		/// Sets the brush rendering origin from two 32-bit integers at the start of the payload.
		/// </summary>
		private void ProcessSetRenderingOriginCommand(byte[] dataArray)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

			int dataOffset = 0;
			int intSize = CanvasBase.IntSize;
			int originX = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			int originY = BitConverter.ToInt32(dataArray, dataOffset);
			Point origin = new Point(originX, originY);
			GetCanvas().SetRenderingOrigin(origin);
		}

		private void ProcessSetTextContrastCommand(int flags)
		{
		}

		private void ProcessSetTextRenderingHintCommand(int flags)
		{
		}

		/// <summary>
		/// Replaces the world transform with the payload matrix. The header's origin offset is lost
		/// unless the metafile's own matrix includes it.
		/// </summary>
		private void ProcessSetWorldTransformCommand(byte[] dataArray)
		{
			int dataOffset = 0;
			Matrix matrix = ReadMatrix(dataArray, ref dataOffset, CanvasBase.FloatSize);
			GetCanvas().SetTransform(matrix);
		}

		/// <summary>
		/// Translates the world transform by two floats, appending or prepending according to the
		/// 0x2000 flag bit.
		/// </summary>
		private void ProcessTranslateWorldTransformCommand(byte[] dataArray, int flags)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

			int dataOffset = 0;
			int floatSize = CanvasBase.FloatSize;
			float offsetX = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			float offsetY = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			MatrixOrder matrixOrder = GetMatrixOrder(flags);
			GetCanvas().TranslateTransform(offsetX, offsetY, matrixOrder);
		}

		#endregion

		#region Read Graphics Objects

		/// <summary>
		/// Parses a pen object: two leading 32-bit fields, the optional-data flags, one more 32-bit
		/// field, the width, then the optional fields and finally the pen's brush. The offset is
		/// left just past the brush.
		/// </summary>
		private Pen ReadPen(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

			// The two leading 32-bit fields are not used.
			dataOffset += CanvasBase.IntSize;
			dataOffset += CanvasBase.IntSize;
			int floatSize = CanvasBase.FloatSize;

			int penFlags = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			// The 32-bit field between the flags and the width is skipped without being read.
			dataOffset += CanvasBase.IntSize;
			float width = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			// The pen starts with an empty color because its brush, read last, replaces it.
			Pen pen = new Pen(Color.Empty, width);

			// Each optional field is present only when its flag bit is set, and the fields follow
			// one another in bit order. Checking the bits in any other order would misread every
			// field after the first mismatch. For example, flags 0x06 read a start cap and then an
			// end cap, and nothing else.
			if ((penFlags & 1) != 0)
				pen.Transform = ReadMatrix(dataArray, ref dataOffset, CanvasBase.FloatSize);

			if ((penFlags & 2) != 0)
			{
				pen.StartCap = (LineCap)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 4) != 0)
			{
				pen.EndCap = (LineCap)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 8) != 0)
			{
				pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 16) != 0)
			{
				pen.MiterLimit = BitConverter.ToSingle(dataArray, dataOffset);
				dataOffset += CanvasBase.FloatSize;
			}

			if ((penFlags & 32) != 0)
			{
				pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 64) != 0)
			{
				pen.DashCap = (DashCap)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 128) != 0)
			{
				pen.DashOffset = BitConverter.ToSingle(dataArray, dataOffset);
				dataOffset += CanvasBase.FloatSize;
			}

			// The dash pattern and the compound array are each a 32-bit count followed by that
			// many floats, read by ReadFloats.
			if ((penFlags & 256) != 0)
				pen.DashPattern = ReadFloats(dataArray, ref dataOffset, CanvasBase.FloatSize);

			if ((penFlags & 512) != 0)
			{
				pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			if ((penFlags & 1024) != 0)
				pen.CompoundArray = ReadFloats(dataArray, ref dataOffset, CanvasBase.FloatSize);

			// custom start cap data is skipped
			if ((penFlags & 2048) != 0)
			{
				// Each custom cap is skipped by its length prefix. For example, a size of 40 moves
				// the offset 4 + 40 bytes on.
				int customStartCapSize = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
				dataOffset += customStartCapSize;
			}

			// custom end cap data is skipped
			if ((penFlags & 4096) != 0)
			{
				int customEndCapSize = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
				dataOffset += customEndCapSize;
			}

			// The brush follows all optional fields, so its position depends on every flag bit
			// handled above.
			pen.Brush = ReadBrushObject(dataArray, ref dataOffset);
			return pen;
		}

		/// <summary>
		/// Reads an image object and returns a Bitmap built from raw pixels, an image decoded from
		/// embedded bytes, or null for an unknown kind.
		/// </summary>
		private Image ReadImage(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

			// The leading 32-bit field is skipped before the image kind is read.
			dataOffset += CanvasBase.IntSize;
			int intSize = CanvasBase.IntSize;
			Image image = null;
			ImageKind imageKind = (ImageKind)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;

			if (imageKind == ImageKind.Unknown)
				return image;

			int imageSize = 0;
			if (imageKind == ImageKind.Bitmap)
			{
				int width = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;
				int height = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;
				int strideData = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;
				PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;

				// Raw pixel data is assumed only when width, height and stride are all nonzero.
				// Otherwise the rest of the payload is treated as an encoded image.
				bool isRawBitmap = width != 0 && height != 0 && strideData != 0;
				// Skips the field after the pixel format before the pixel data begins.
				dataOffset += CanvasBase.IntSize;

				if (isRawBitmap)
				{
					// The size checks are done in 64-bit arithmetic so that large header values
					// cannot wrap. rowSize is the bytes of real pixels per row. For example, width
					// 10 at 24 bits per pixel gives (240 + 7) / 8 = 30, so the stride must be at
					// least 30 and stride times height must fit in the remaining bytes.
					long bitmapSize = (long)strideData * height;
					long rowSize = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
					// A negative size, a stride shorter than one row of pixels, or pixel data
					// running past the buffer makes the reader return null, so no object is
					// stored.
					if (width < 0 || height < 0 || strideData < rowSize || bitmapSize > dataArray.Length - dataOffset)
						return null;

					Bitmap bitmap = new Bitmap(width, height, pixelFormat);
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
					try
					{
						// Only the pixel bytes of each row are copied. Source rows step by the
						// record's stride and destination rows by the locked bitmap's stride,
						// which can differ when rows are padded.
						int rowLength = (int)Math.Min(rowSize, (long)bitmapData.Stride);
						for (int row = 0; row < height; ++row)
						{
							IntPtr rowStart = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
							Marshal.Copy(dataArray, dataOffset + row * strideData, rowStart, rowLength);
						}
					}
					finally
					{
						// Unlocking in finally releases the pixel buffer even if a row copy
						// throws.
						bitmap.UnlockBits(bitmapData);
					}

					image = bitmap;
					return image;
				}

				// For encoded bitmap data, everything left in the payload is handed to the
				// decoder.
				imageSize = dataArray.Length - dataOffset;
			}
			else if (imageKind == ImageKind.Metafile)
			{
				// For a metafile image, one 32-bit field is skipped, then a 32-bit byte count
				// gives the size of the embedded data that follows.
				dataOffset += CanvasBase.IntSize;
				imageSize = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
			}

			// Decodes the embedded bytes from the current offset. The stream is opened over the
			// existing array rather than a copy of its bytes.
			image = Image.FromStream(new MemoryStream(dataArray, dataOffset, imageSize));
			return image;
		}

		/// <summary>
		/// Parses a path object: a skipped 32-bit field, the point count, the path flags, the
		/// points, and one type byte per point. The offset is left past the padding after the type
		/// bytes.
		/// </summary>
		private GraphicsPath ReadPath(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			dataOffset += CanvasBase.IntSize;
			GraphicsPath path;
			int pointsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			int pathFlags = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			// The path flags use the same bit layout as record flags: 0x2000 selects Winding and
			// 0x4000 selects short coordinates.
			FillMode fillMode = GetFillMode(pathFlags);

			// A count of zero or less yields an empty path and reads no points or types.
			if (pointsCount <= 0)
			{
				path = new GraphicsPath();
			}
			else
			{
				int coordinateSize = GetCoordinateSize(pathFlags);
				PointF[] points = ReadPoints(dataArray, ref dataOffset, pointsCount, coordinateSize);
				byte[] pointTypes = new byte[pointsCount];
				Array.Copy(dataArray, dataOffset, pointTypes, 0, pointsCount);
				path = new GraphicsPath(points, pointTypes);
				dataOffset += pointsCount;

				// the point types are padded to a multiple of 4 bytes
				int padding = pointsCount % 4;
				if (padding > 0)
					dataOffset += 4 - padding;
			}

			path.FillMode = fillMode;
			return path;
		}

		/// <summary>
		/// Parses a region object as a first node followed by nodes that are each combined into the
		/// result with their combine mode.
		/// </summary>
		private Region ReadRegion(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			dataOffset += CanvasBase.IntSize;
			int intSize = CanvasBase.IntSize;
			// The count read here is halved to get the number of combine modes. For example, a
			// stored 4 gives 2 modes.
			int modesCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			modesCount /= 2;

			CombineMode[] combineModes = new CombineMode[modesCount];
			for (int modeIndex = 0; modeIndex < modesCount; ++modeIndex)
			{
				CombineMode combineMode = (CombineMode)BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += intSize;
				// The modes are stored in reverse, so the mode read last is applied to the first
				// node combined.
				combineModes[combineModes.Length - 1 - modeIndex] = combineMode;
			}

			Region region = ReadRegionNode(dataArray, ref dataOffset, intSize);

			// The combining loop also stops when the buffer runs out, so a short payload yields
			// the region built so far.
			for (int modeIndex = 0; modeIndex < combineModes.Length && dataOffset < dataArray.Length; ++modeIndex)
			{
				CombineMode combineMode = combineModes[modeIndex];
				Region nodeRegion = ReadRegionNode(dataArray, ref dataOffset, intSize);
				region = CombineRegions(region, nodeRegion, combineMode);
			}

			return region;
		}

		/// <summary>
		/// Parses a font object into family name, size, style and unit.
		/// </summary>
		private Font ReadFont(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

			dataOffset += CanvasBase.IntSize;
			int floatSize = CanvasBase.FloatSize;
			float emSize = ReadFloat(dataArray, dataOffset, floatSize);
			dataOffset += floatSize;
			GraphicsUnit sizeUnit = (GraphicsUnit)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			FontStyle fontStyle = (FontStyle)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			// The 32-bit field between the style and the name length is skipped.
			dataOffset += CanvasBase.IntSize;
			int nameLength = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			// The name length counts UTF-16 characters. Shifting left by one doubles it, so a
			// 5-character name reads 10 bytes.
			int nameBytesCount = nameLength << 1;
			char[] familyName = Encoding.Unicode.GetChars(dataArray, dataOffset, nameBytesCount);
			dataOffset += nameBytesCount;
			return new Font(new string(familyName), emSize, fontStyle, sizeUnit);
		}

		/// <summary>
		/// Parses a string format object. Fixed fields come first, then the tab stops and character
		/// ranges whose counts appear before them.
		/// </summary>
		private StringFormat ReadStringFormat(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			dataOffset += CanvasBase.IntSize;
			int intSize = CanvasBase.IntSize;
			int formatFlags = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			StringFormat stringFormat = new StringFormat((StringFormatFlags)formatFlags);
			// The field after the format flags is skipped without being read.
			dataOffset += intSize;

			stringFormat.Alignment = (StringAlignment)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			stringFormat.LineAlignment = (StringAlignment)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;

			StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			// Only the low 16 bits of the digit language field are kept.
			int digitLanguage = BitConverter.ToInt32(dataArray, dataOffset) & 0xFFFF;
			dataOffset += intSize;
			stringFormat.SetDigitSubstitution(digitLanguage, digitSubstitute);

			// The first tab offset is read here but applied only when tab stops exist, through
			// SetTabStops.
			float firstTabOffset = BitConverter.ToSingle(dataArray, dataOffset);
			dataOffset += CanvasBase.FloatSize;

			stringFormat.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			// leading margin, trailing margin and tracking
			dataOffset += 12;

			stringFormat.Trimming = (StringTrimming)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;

			// Both counts are read before either list, because the tab stops and then the ranges
			// follow them in that order.
			int tabStopsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			int rangesCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;

			if (tabStopsCount > 0)
			{
				float[] tabStops = new float[tabStopsCount];
				for (int tabIndex = 0; tabIndex < tabStopsCount; ++tabIndex)
				{
					tabStops[tabIndex] = BitConverter.ToSingle(dataArray, dataOffset);
					dataOffset += CanvasBase.FloatSize;
				}
				stringFormat.SetTabStops(firstTabOffset, tabStops);
			}

			if (rangesCount > 0)
			{
				CharacterRange[] ranges = new CharacterRange[rangesCount];
				for (int rangeIndex = 0; rangeIndex < rangesCount; ++rangeIndex)
				{
					int rangeStart = BitConverter.ToInt32(dataArray, dataOffset);
					dataOffset += CanvasBase.IntSize;
					int rangeEnd = BitConverter.ToInt32(dataArray, dataOffset);
					dataOffset += CanvasBase.IntSize;
					// Each range is stored as a start and an end, and the length is their
					// difference. For example, start 2 and end 7 give a range of length 5 from
					// character 2.
					ranges[rangeIndex] = new CharacterRange(rangeStart, rangeEnd - rangeStart);
				}
				stringFormat.SetMeasurableCharacterRanges(ranges);
			}

			return stringFormat;
		}

		/// <summary>
		/// Parses a brush object. A skipped 32-bit field comes first, then the brush kind, then the
		/// data for that kind. An unknown kind returns null.
		/// </summary>
		private Brush ReadBrushObject(byte[] dataArray, ref int dataOffset)
		{
			dataOffset += CanvasBase.IntSize;
			BrushKind brushKind = (BrushKind)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			Brush brush = null;

			switch (brushKind)
			{
				case BrushKind.Solid:
					brush = new SolidBrush(ReadColor(dataArray, ref dataOffset));
					break;
				case BrushKind.Hatch:
					brush = ReadHatchBrush(dataArray, ref dataOffset);
					break;
				case BrushKind.Texture:
					brush = ReadTextureBrush(dataArray, ref dataOffset);
					break;
				case BrushKind.PathGradient:
					brush = ReadPathGradientBrush(dataArray, ref dataOffset);
					break;
				case BrushKind.LinearGradient:
					brush = ReadLinearGradientBrush(dataArray, ref dataOffset);
					break;
			}

			return brush;
		}

		/// <summary>
		/// Reads a hatch style and the foreground and background colors, in that order.
		/// </summary>
		private Brush ReadHatchBrush(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

			int intSize = CanvasBase.IntSize;
			int hatchStyle = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			Color foreColor = ReadColor(dataArray, ref dataOffset);
			Color backColor = ReadColor(dataArray, ref dataOffset);
			return new HatchBrush((HatchStyle)hatchStyle, foreColor, backColor);
		}

		/// <summary>
		/// Parses a linear gradient: flags, wrap mode, float rectangle and four colors, followed by
		/// optional parts chosen by the flag bits.
		/// </summary>
		private Brush ReadLinearGradientBrush(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

			int colorsCount = 4;
			GradientFlags gradientFlags = ReadGradientFlags(dataArray, ref dataOffset);
			WrapMode wrapMode = ReadWrapMode(dataArray, ref dataOffset);
			int floatSize = CanvasBase.FloatSize;
			RectangleF rect = ReadRectF(dataArray, ref dataOffset, floatSize);
			Color[] colors = new Color[colorsCount];
			for (int colorIndex = 0; colorIndex < colorsCount; ++colorIndex)
				colors[colorIndex] = ReadColor(dataArray, ref dataOffset);

			// Only the first two of the four colors are used for the brush. The angle is 0, so the
			// gradient runs along the rectangle's width.
			LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
			brush.WrapMode = wrapMode;

			// The optional parts follow in the order transform (bit 2), blend factors (bit 8),
			// then preset colors (bit 4), matching the order they are read in.
			if (((int)gradientFlags & 2) != 0)
				brush.Transform = ReadMatrix(dataArray, ref dataOffset, floatSize);

			if (((int)gradientFlags & 8) != 0)
			{
				float[] positions;
				float[] factors;
				dataOffset = ReadBlend(dataArray, dataOffset, CanvasBase.FloatSize, out positions, out factors);
				// An empty blend leaves the brush with its default blend.
				if (positions.Length > 0)
					brush.Blend = new Blend { Positions = positions, Factors = factors };
			}

			// Preset colors are read only if bytes remain, so a record cut short at this point
			// still yields a brush.
			if (((int)gradientFlags & 4) != 0 && dataOffset < dataArray.Length)
				brush.InterpolationColors = ReadColorBlend(dataArray, ref dataOffset, CanvasBase.FloatSize);

			// Bit 128 turns on gamma correction. Without it the value is set to false.
			brush.GammaCorrection = ((int)gradientFlags & 128) > 0;
			return brush;
		}

		/// <summary>
		/// Parses a path gradient: flags, wrap mode, center color and point, the surround colors,
		/// the boundary path, then optional transform, blend, preset colors and focus scales.
		/// </summary>
		private Brush ReadPathGradientBrush(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			GradientFlags gradientFlags = ReadGradientFlags(dataArray, ref dataOffset);
			WrapMode wrapMode = ReadWrapMode(dataArray, ref dataOffset);
			Color centerColor = ReadColor(dataArray, ref dataOffset);
			PointF centerPoint = ReadPoint(dataArray, ref dataOffset, CanvasBase.FloatSize);
			int colorsCount = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			Color[] surroundColors = new Color[colorsCount];
			for (int colorIndex = 0; colorIndex < colorsCount; ++colorIndex)
				surroundColors[colorIndex] = ReadColor(dataArray, ref dataOffset);

			// the size of the boundary path data
			dataOffset += CanvasBase.IntSize;
			// Only the points of the boundary path are used. Its point types and fill mode do not
			// reach the brush.
			PathGradientBrush brush = new PathGradientBrush(ReadPath(dataArray, ref dataOffset).PathPoints, wrapMode);
			brush.CenterColor = centerColor;
			brush.CenterPoint = centerPoint;
			brush.SurroundColors = surroundColors;

			if ((gradientFlags & GradientFlags.Transform) != 0)
				brush.Transform = ReadMatrix(dataArray, ref dataOffset, CanvasBase.FloatSize);

			if ((gradientFlags & GradientFlags.BlendFactors) != 0)
			{
				float[] positions;
				float[] factors;
				dataOffset = ReadBlend(dataArray, dataOffset, CanvasBase.FloatSize, out positions, out factors);
				if (positions.Length > 0)
					brush.Blend = new Blend { Positions = positions, Factors = factors };
			}

			if ((gradientFlags & GradientFlags.PresetColors) != 0)
				brush.InterpolationColors = ReadColorBlend(dataArray, ref dataOffset, CanvasBase.FloatSize);

			if ((gradientFlags & GradientFlags.FocusScales) != 0)
			{
				// The 32-bit field before the focus scales is skipped. The two floats after it are
				// read as the x and y scales.
				dataOffset += CanvasBase.IntSize;
				brush.FocusScales = ReadPoint(dataArray, ref dataOffset, CanvasBase.FloatSize);
			}

			return brush;
		}

		/// <summary>
		/// Parses a texture brush: flags, wrap mode, an optional transform, then the image.
		/// </summary>
		private Brush ReadTextureBrush(byte[] dataArray, ref int dataOffset)
		{
			int brushFlags = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			// Bit 2 of the brush flags means a matrix comes before the image data, so it must be
			// read first to reach the image.
			bool hasTransform = (brushFlags & 2) != 0;
			WrapMode wrapMode = ReadWrapMode(dataArray, ref dataOffset);
			Matrix transform = null;
			if (hasTransform)
				transform = ReadMatrix(dataArray, ref dataOffset, CanvasBase.FloatSize);

			// ReadImage returns null for an unknown image kind, and that null is passed to the
			// TextureBrush constructor. Any exception this causes is absorbed by the record
			// dispatcher.
			TextureBrush brush = new TextureBrush(ReadImage(dataArray, ref dataOffset), wrapMode);
			if (hasTransform)
				brush.Transform = transform;

			return brush;
		}

		#endregion

		#region Read Data

		/// <summary>
		/// Picks the width of one coordinate. The 0x4000 bit selects ShortSize, otherwise
		/// FloatSize. For example, flags 0x4001 give ShortSize and flags 0x0001 give FloatSize.
		/// </summary>
		private int GetCoordinateSize(int flags)
		{
			if ((flags & 0x4000) != 0)
				return CanvasBase.ShortSize;

			return CanvasBase.FloatSize;
		}

		private WrapMode ReadWrapMode(byte[] dataArray, ref int dataOffset)
		{
			int wrapMode = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			return (WrapMode)wrapMode;
		}

		private GradientFlags ReadGradientFlags(byte[] dataArray, ref int dataOffset)
		{
			int gradientFlags = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			return (GradientFlags)gradientFlags;
		}

		/// <summary>
		/// Reads a count, then that many positions, then that many factors. Unlike the other
		/// readers it returns the new offset instead of updating a ref argument.
		/// </summary>
		private int ReadBlend(byte[] dataArray, int dataOffset, int floatSize, out float[] positions, out float[] factors)
		{
			int offset = dataOffset;
			int count = BitConverter.ToInt32(dataArray, offset);
			offset += CanvasBase.IntSize;
			positions = new float[count];
			factors = new float[count];

			for (int positionIndex = 0; positionIndex < count; ++positionIndex)
			{
				positions[positionIndex] = ReadFloat(dataArray, offset, floatSize);
				offset += floatSize;
			}

			for (int factorIndex = 0; factorIndex < count; ++factorIndex)
			{
				factors[factorIndex] = ReadFloat(dataArray, offset, floatSize);
				offset += floatSize;
			}

			return offset;
		}

		/// <summary>
		/// Reads a count, then that many float positions, then that many four-byte colors. It
		/// builds a color blend with one color per position.
		/// </summary>
		private ColorBlend ReadColorBlend(byte[] dataArray, ref int dataOffset, int floatSize)
		{
			int count = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			float[] positions = new float[count];
			for (int positionIndex = 0; positionIndex < count; ++positionIndex)
			{
				positions[positionIndex] = ReadFloat(dataArray, dataOffset, floatSize);
				dataOffset += floatSize;
			}

			Color[] colors = new Color[count];
			for (int colorIndex = 0; colorIndex < count; ++colorIndex)
				colors[colorIndex] = ReadColor(dataArray, ref dataOffset);

			return new ColorBlend(count) { Positions = positions, Colors = colors };
		}

		/// <summary>
		/// Reads pointsCount consecutive points. A count of zero returns an empty array without
		/// reading.
		/// </summary>
		private PointF[] ReadPoints(byte[] dataArray, ref int dataOffset, int pointsCount, int coordinateSize)
		{
			PointF[] points = new PointF[pointsCount];
			for (int pointIndex = 0; pointIndex < pointsCount; ++pointIndex)
				points[pointIndex] = ReadPoint(dataArray, ref dataOffset, coordinateSize);

			return points;
		}

		/// <summary>
		/// X comes before Y, and each advances the offset by the coordinate width given.
		/// </summary>
		private PointF ReadPoint(byte[] dataArray, ref int dataOffset, int coordinateSize)
		{
			float x = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			float y = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			return new PointF(x, y);
		}

		/// <summary>
		/// Reads x, y, width and height in that order, each advancing the offset by the coordinate
		/// width.
		/// </summary>
		private RectangleF ReadRectF(byte[] dataArray, ref int dataOffset, int coordinateSize)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			float x = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			float y = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			float width = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			float height = ReadFloat(dataArray, dataOffset, coordinateSize);
			dataOffset += coordinateSize;
			return new RectangleF(x, y, width, height);
		}

		/// <summary>
		/// Reads a 32-bit value at the offset but does not advance it, so a caller that reads
		/// further must move the offset itself.
		/// </summary>
		private int ReadInt32(byte[] dataArray, ref int dataOffset)
		{
			return BitConverter.ToInt32(dataArray, dataOffset);
		}

		/// <summary>
		/// Colors are stored in blue, green, red, alpha byte order. For example, the bytes 0x10
		/// 0x20 0x30 0xFF give alpha 255, red 0x30, green 0x20 and blue 0x10.
		/// </summary>
		private Color ReadColor(byte[] dataArray, ref int dataOffset)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

			byte blue = dataArray[dataOffset];
			dataOffset += 1;
			byte green = dataArray[dataOffset];
			dataOffset += 1;
			byte red = dataArray[dataOffset];
			dataOffset += 1;
			byte alpha = dataArray[dataOffset];
			dataOffset += 1;
			return Color.FromArgb(alpha, red, green, blue);
		}

		/// <summary>
		/// Reads the six matrix elements in order and passes them to the Matrix constructor.
		/// </summary>
		private Matrix ReadMatrix(byte[] dataArray, ref int dataOffset, int floatSize)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			float[] elements = new float[6];
			for (int elementIndex = 0; elementIndex < elements.Length; ++elementIndex)
			{
				elements[elementIndex] = ReadFloat(dataArray, dataOffset, floatSize);
				dataOffset += floatSize;
			}

			return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		}

		/// <summary>
		/// The combine mode sits in bits 8 to 15. For example, flags 0x0203 give mode 2 (Union)
		/// with object id 3.
		/// </summary>
		private CombineMode GetCombineMode(int flags)
		{
			return (CombineMode)((flags >> 8) & 0xFF);
		}

		/// <summary>
		/// The 0x2000 bit selects Append. Without it the order is Prepend.
		/// </summary>
		private MatrixOrder GetMatrixOrder(int flags)
		{
			if ((flags & 0x2000) == 0)
				return MatrixOrder.Prepend;

			return MatrixOrder.Append;
		}

		/// <summary>
		/// Reads a 32-bit count followed by that many values. A count of zero returns an empty
		/// array.
		/// </summary>
		private float[] ReadFloats(byte[] dataArray, ref int dataOffset, int floatSize)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			int count = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;
			float[] values = new float[count];
			for (int valueIndex = 0; valueIndex < count; ++valueIndex)
			{
				values[valueIndex] = ReadFloat(dataArray, dataOffset, floatSize);
				dataOffset += floatSize;
			}

			return values;
		}

		/// <summary>
		/// Skips the 32-bit length of the path data, then reads the path from the bytes that
		/// follow.
		/// </summary>
		private GraphicsPath ReadPathNode(byte[] dataArray, ref int dataOffset, int floatSize)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			// the size of the path data
			dataOffset += CanvasBase.IntSize;
			return ReadPath(dataArray, ref dataOffset);
		}

		/// <summary>
		/// Reads one region node. Rectangle nodes use the floatSize passed in, and path nodes embed
		/// a path. An unrecognized kind returns null.
		/// </summary>
		private Region ReadRegionNode(byte[] dataArray, ref int dataOffset, int floatSize)
		{
			if (dataArray == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			Region region = null;
			RegionKind regionKind = (RegionKind)BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += CanvasBase.IntSize;

			switch (regionKind)
			{
				case RegionKind.Rectangle:
					region = new Region(ReadRectF(dataArray, ref dataOffset, floatSize));
					break;
				case RegionKind.Path:
					GraphicsPath path = ReadPathNode(dataArray, ref dataOffset, floatSize);
					if (path != null)
						region = new Region(path);
					break;
				case RegionKind.Empty:
					// Empty and infinite nodes carry no geometry after the kind, so only the kind
					// field is consumed.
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

		/// <summary>
		/// Combines otherRegion into region with the given mode. Replace returns a copy of
		/// otherRegion, while the other modes change region in place and return it.
		/// </summary>
		private Region CombineRegions(Region region, Region otherRegion, CombineMode combineMode)
		{
			// A null node, such as one of unknown kind, throws here. The exception ends parsing of
			// the record, and the dispatcher discards it.
			if (region == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			if (otherRegion == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));

			switch (combineMode)
			{
				case CombineMode.Replace:
					region = otherRegion.Clone();
					break;
				case CombineMode.Intersect:
					region.Intersect(otherRegion);
					break;
				case CombineMode.Union:
					region.Union(otherRegion);
					break;
				case CombineMode.Xor:
					region.Xor(otherRegion);
					break;
				case CombineMode.Exclude:
					region.Exclude(otherRegion);
					break;
				case CombineMode.Complement:
					region.Complement(otherRegion);
					break;
			}

			return region;
		}

		/// <summary>
		/// The object id is the low byte of the flags, so ids range from 0 to 255. For example,
		/// flags 0x8107 give id 7.
		/// </summary>
		private int GetObjectId(int flags)
		{
			return flags & 0xFF;
		}

		/// <summary>
		/// The 0x8000 bit means the brush is given as an inline color rather than a brush id.
		/// </summary>
		private bool IsSolidColor(int flags)
		{
			return (flags & 0x8000) > 0;
		}

		/// <summary>
		/// The 0x2000 bit selects Winding, otherwise Alternate. The same bit selects the matrix
		/// order in GetMatrixOrder, and which one applies depends on the record type.
		/// </summary>
		private FillMode GetFillMode(int flags)
		{
			FillMode fillMode;
			if ((flags & 0x2000) != 0)
				fillMode = FillMode.Winding;
			else
				fillMode = FillMode.Alternate;

			return fillMode;
		}

		/// <summary>
		/// Reads a brush in one of two forms. A solid-color flag means four inline color bytes,
		/// otherwise a 32-bit id looked up in the state. Both forms take four bytes.
		/// </summary>
		private Brush ReadBrush(byte[] dataArray, ref int dataOffset, int flags)
		{
			Brush brush;
			if (IsSolidColor(flags))
			{
				brush = new SolidBrush(ReadColor(dataArray, ref dataOffset));
			}
			else
			{
				int brushId = BitConverter.ToInt32(dataArray, dataOffset);
				dataOffset += CanvasBase.IntSize;
				brush = State.GetBrush(brushId);
			}

			return brush;
		}

		/// <summary>
		/// Reads four 32-bit integers into x, y, width and height as they are stored. Callers must
		/// know whether the last two are sizes or edges.
		/// </summary>
		private Rectangle ReadRectangle(byte[] dataArray, ref int dataOffset)
		{
			int intSize = CanvasBase.IntSize;
			int x = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			int y = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			int width = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			int height = BitConverter.ToInt32(dataArray, dataOffset);
			dataOffset += intSize;
			return new Rectangle(x, y, width, height);
		}

		#endregion
	}
}
