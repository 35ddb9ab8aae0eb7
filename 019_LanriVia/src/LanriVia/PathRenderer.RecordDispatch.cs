/*
 * Routes each enumerated metafile record to its handler by record type and chooses, from the
 * render options, between a full replay and a text-only pass. In text-only mode only the two
 * world-transform records and the two text-output records reach a handler, so text keeps its
 * transformed position while shape, image, state and clip records are passed over. Every handler
 * call sits inside a catch-all, so a record whose handler throws is skipped and enumeration goes
 * on with the next record. The header record sets up the canvas and, when an overlay exists,
 * paints it at that point in the stream.
 */
using System;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class PathRenderer : GraphicsCallbackBase
    {
        /// <summary>
        /// Called once per record. recordType picks the handler, data points to the record, and
        /// dataSize sets how many bytes ReadRecordData copies for the handlers that take a byte
        /// array. Both return statements give true, so enumeration continues after unknown types
        /// and after records whose handler threw.
        /// </summary>
        private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
        {
            // textOnly stays false when renderContext or its options are null, so a missing
            // context gives the full replay.
            bool textOnly = false;
            if (this.renderContext != null && this.renderContext.GetOptions() != null)
                textOnly = this.renderContext.GetOptions().TextOnly;

            try
            {
                // The text-only pass keeps both world-transform records so text lands where the
                // full pass would put it. Text goes to ProcessEmfRecord with true for ExtTextOutW
                // and false for ExtTextOutA.
                if (textOnly)
                {
                    switch (recordType)
                    {
                        case EmfPlusRecordType.EmfSetWorldTransform:
                            this.ApplyWorldTransform(data);
                            break;
                        case EmfPlusRecordType.EmfModifyWorldTransform:
                            this.ModifyWorldTransformRecord(data);
                            break;
                        case EmfPlusRecordType.EmfExtTextOutA:
                            this.ProcessEmfRecord(data, false);
                            break;
                        case EmfPlusRecordType.EmfExtTextOutW:
                            this.ProcessEmfRecord(data, true);
                            break;
                    }

                    // This return comes before the full switch, so in text-only mode no other
                    // record type reaches a handler.
                    return true;
                }

                // Handlers that take a byte array get a copy made by ReadRecordData with dataSize.
                // All others get the raw pointer and read their own structure from it.
                switch (recordType)
                {
                    // The header gets a byte copy, and DrawPageCanvas throws when that copy is
                    // null.
                    case EmfPlusRecordType.EmfHeader:
                        this.DrawPageCanvas(this.ReadRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfPolyBezier:
                        this.PlayPolyBezier(data);
                        break;
                    // EmfPolygon, EmfPolyline and EmfPolyLineTo go to handlers that read a
                    // BezierSegment. Their 16-suffixed counterparts further down go to
                    // DrawPolylineOutline and RenderPolylineBounds, which read a
                    // FlatBezierSegment.
                    case EmfPlusRecordType.EmfPolygon:
                        this.DrawPath(data);
                        break;
                    case EmfPlusRecordType.EmfPolyline:
                        this.DrawPolyline(data);
                        break;
                    case EmfPlusRecordType.EmfPolyBezierTo:
                        this.EmitPathSegments(data);
                        break;
                    case EmfPlusRecordType.EmfPolyLineTo:
                        this.RenderPolylinePoints(data);
                        break;
                    // Both multi-polyline records share ReadPathData2 and differ only in the flag
                    // passed to the point reader: true for EmfPolyPolyline and false for
                    // EmfPolyPolyline16. RenderPathRecord and ReadPathData use the same pairing
                    // for the multi-polygon and PolyDraw records.
                    case EmfPlusRecordType.EmfPolyPolyline:
                        this.ReadPathData2(this.ReadRecordData(data, dataSize), true);
                        break;
                    case EmfPlusRecordType.EmfPolyPolyline16:
                        this.ReadPathData2(this.ReadRecordData(data, dataSize), false);
                        break;
                    case EmfPlusRecordType.EmfPolyPolygon:
                        this.RenderPathRecord(this.ReadRecordData(data, dataSize), true);
                        break;
                    // Window and viewport extent and origin records each have their own handler.
                    // Records are replayed in stream order, so a shape is handled after every
                    // setting record that comes before it.
                    case EmfPlusRecordType.EmfSetWindowExtEx:
                        this.SetWindowExtRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetWindowOrgEx:
                        this.SetWindowOrgRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetViewportExtEx:
                        this.PlaySetViewportExt(data);
                        break;
                    case EmfPlusRecordType.EmfSetViewportOrgEx:
                        this.PlaySetViewportOrg(data);
                        break;
                    case EmfPlusRecordType.EmfEof:
                        this.ResetState();
                        break;
                    // EmfSetPixelV is handled by ProcessPathRecord, which reads from the pointer.
                    case EmfPlusRecordType.EmfSetPixelV:
                        this.ProcessPathRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetMapMode:
                        this.SetMapModeRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetBkMode:
                        this.ApplyBackgroundMode(data);
                        break;
                    case EmfPlusRecordType.EmfSetPolyFillMode:
                        this.SetPolyFillModeRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetStretchBltMode:
                        this.SetStretchMode(data);
                        break;
                    case EmfPlusRecordType.EmfSetTextAlign:
                        this.ApplyBrush(data);
                        break;
                    case EmfPlusRecordType.EmfSetTextColor:
                        this.ApplyTextColor(data);
                        break;
                    case EmfPlusRecordType.EmfSetBkColor:
                        this.ApplyBackgroundColor(data);
                        break;
                    // The clip-offset record goes to RenderPlacement, which shifts the canvas clip
                    // by the record's position.
                    case EmfPlusRecordType.EmfOffsetClipRgn:
                        this.RenderPlacement(data);
                        break;
                    case EmfPlusRecordType.EmfMoveToEx:
                        this.PlayPathSegments(data);
                        break;
                    // Exclude and intersect clip rectangles go to two separate handlers that read
                    // the rectangle from the pointer.
                    case EmfPlusRecordType.EmfExcludeClipRect:
                        this.SetClipBounds(data);
                        break;
                    case EmfPlusRecordType.EmfIntersectClipRect:
                        this.SetRegionBounds(data);
                        break;
                    case EmfPlusRecordType.EmfScaleViewportExtEx:
                        this.PlayScaleViewportExt(data);
                        break;
                    case EmfPlusRecordType.EmfScaleWindowExtEx:
                        this.PlayScaleWindowExt(data);
                        break;
                    // Save and restore records take a byte copy rather than the pointer.
                    case EmfPlusRecordType.EmfSaveDC:
                        this.SaveDeviceContext(this.ReadRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfRestoreDC:
                        this.RestoreDeviceContext(this.ReadRecordData(data, dataSize));
                        break;
                    // The full pass uses the same two world-transform handlers as the text-only
                    // pass, so both passes share one transform path.
                    case EmfPlusRecordType.EmfSetWorldTransform:
                        this.ApplyWorldTransform(data);
                        break;
                    case EmfPlusRecordType.EmfModifyWorldTransform:
                        this.ModifyWorldTransformRecord(data);
                        break;
                    // Select and delete object records take a byte copy. The pen, brush and font
                    // creation records further on read from the pointer.
                    case EmfPlusRecordType.EmfSelectObject:
                        this.SelectObjectByHandle(this.ReadRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfCreatePen:
                        this.ApplyPen(data);
                        break;
                    case EmfPlusRecordType.EmfCreateBrushIndirect:
                        this.CreateBrushRecord(data);
                        break;
                    case EmfPlusRecordType.EmfDeleteObject:
                        this.SelectObjectByIndex(this.ReadRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfAngleArc:
                        this.DrawPathRecord(data);
                        break;
                    case EmfPlusRecordType.EmfEllipse:
                        this.PaintShape(data);
                        break;
                    case EmfPlusRecordType.EmfRectangle:
                        this.EmitRectangles(data);
                        break;
                    case EmfPlusRecordType.EmfRoundRect:
                        this.EmitPath(data);
                        break;
                    // DrawPathSegments serves two record types and tells them apart by its flag:
                    // false for EmfRoundArc and true for EmfArcTo.
                    case EmfPlusRecordType.EmfRoundArc:
                        this.DrawPathSegments(data, false);
                        break;
                    case EmfPlusRecordType.EmfChord:
                        this.PaintArc(data);
                        break;
                    case EmfPlusRecordType.EmfPie:
                        this.PaintPie(data);
                        break;
                    case EmfPlusRecordType.EmfLineTo:
                        this.PlayLineSegments(data);
                        break;
                    case EmfPlusRecordType.EmfArcTo:
                        this.DrawPathSegments(data, true);
                        break;
                    // PolyDraw uses true here and false for EmfPolyDraw16, matching the other
                    // paired records.
                    case EmfPlusRecordType.EmfPolyDraw:
                        this.ReadPathData(this.ReadRecordData(data, dataSize), true);
                        break;
                    case EmfPlusRecordType.EmfSetArcDirection:
                        this.SetPaintStyle(data);
                        break;
                    case EmfPlusRecordType.EmfSetMiterLimit:
                        this.SetMiterLimitRecord(data);
                        break;
                    // Path bracket records each have a handler. While CurrentState.HasClipPath()
                    // is true, the polygon and polyline handlers append to CurrentState.ClipPath()
                    // instead of painting.
                    case EmfPlusRecordType.EmfBeginPath:
                        this.PlayBeginPath(data);
                        break;
                    case EmfPlusRecordType.EmfEndPath:
                        this.PlayEndPath(data);
                        break;
                    case EmfPlusRecordType.EmfCloseFigure:
                        this.ClosePathFigures(data);
                        break;
                    case EmfPlusRecordType.EmfFillPath:
                        this.FillShapePath(data);
                        break;
                    case EmfPlusRecordType.EmfStrokeAndFillPath:
                        this.FillAndStrokePath(data);
                        break;
                    case EmfPlusRecordType.EmfStrokePath:
                        this.StrokeOnlyPath(data);
                        break;
                    case EmfPlusRecordType.EmfFlattenPath:
                        this.FlattenPath(data);
                        break;
                    case EmfPlusRecordType.EmfWidenPath:
                        this.WidenPath(data);
                        break;
                    case EmfPlusRecordType.EmfSelectClipPath:
                        this.PlaySelectClipPath(data);
                        break;
                    case EmfPlusRecordType.EmfAbortPath:
                        this.PlayAbortPath(data);
                        break;
                    // Region fill, paint and clip-select handlers get both the copied bytes and
                    // the original pointer.
                    case EmfPlusRecordType.EmfFillRgn:
                        this.ReadRegionData(this.ReadRecordData(data, dataSize), data);
                        break;
                    case EmfPlusRecordType.EmfPaintRgn:
                        this.ReadClipData(this.ReadRecordData(data, dataSize), data);
                        break;
                    case EmfPlusRecordType.EmfExtSelectClipRgn:
                        this.ParseRecord(this.ReadRecordData(data, dataSize), data);
                        break;
                    // Block-transfer, stretch, mask and DIB records each go to their own handler,
                    // which reads from the pointer.
                    case EmfPlusRecordType.EmfBitBlt:
                        this.RenderTextRecord(data);
                        break;
                    case EmfPlusRecordType.EmfStretchBlt:
                        this.RenderImageRecord(data);
                        break;
                    case EmfPlusRecordType.EmfMaskBlt:
                        this.RenderCanvasAt(data);
                        break;
                    case EmfPlusRecordType.EmfStretchDIBits:
                        this.RenderNativeRecord(data);
                        break;
                    case EmfPlusRecordType.EmfExtCreateFontIndirect:
                        this.CreateFontRecord(data);
                        break;
                    // In the full pass text goes to RenderText instead of ProcessEmfRecord, with
                    // the same true and false split between the W and A variants.
                    case EmfPlusRecordType.EmfExtTextOutA:
                        this.RenderText(data, false);
                        break;
                    case EmfPlusRecordType.EmfExtTextOutW:
                        this.RenderText(data, true);
                        break;
                    case EmfPlusRecordType.EmfPolyBezier16:
                        this.PlayPolyBezier16(data);
                        break;
                    case EmfPlusRecordType.EmfPolygon16:
                        this.PlayFillOrDrawPath(data);
                        break;
                    case EmfPlusRecordType.EmfPolyline16:
                        this.DrawPolylineOutline(data);
                        break;
                    case EmfPlusRecordType.EmfPolyBezierTo16:
                        this.EmitFlattenedPath(data);
                        break;
                    case EmfPlusRecordType.EmfPolylineTo16:
                        this.RenderPolylineBounds(data);
                        break;
                    case EmfPlusRecordType.EmfPolyPolygon16:
                        this.RenderPathRecord(this.ReadRecordData(data, dataSize), false);
                        break;
                    case EmfPlusRecordType.EmfPolyDraw16:
                        this.ReadPathData(this.ReadRecordData(data, dataSize), false);
                        break;
                    // The DIB pattern brush, extended pen, ICM mode, alpha blend and layout
                    // records come last and each has one handler that reads from the pointer.
                    case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                        this.DrawBitmapRecord(data);
                        break;
                    case EmfPlusRecordType.EmfExtCreatePen:
                        this.ApplyPenRecord(data);
                        break;
                    case EmfPlusRecordType.EmfSetIcmMode:
                        this.PlaySetIcmMode(data);
                        break;
                    case EmfPlusRecordType.EmfAlphaBlend:
                        this.PlayAlphaBlend(data);
                        break;
                    case EmfPlusRecordType.EmfSetLayout:
                        this.SetLayoutMode(data);
                        break;
                }
            }
            catch
            {
            }

            // Unknown record types fall through the switch and also return true, so they never
            // stop enumeration.
            return true;
        }

        /// <summary>
        /// Handles the header record. It reads the two leading native rectangles, sets the device
        /// context's map mode, initializes the canvas and then paints the overlay when one exists,
        /// in that order.
        /// </summary>
        private void DrawPageCanvas(byte[] recordData)
        {
            // A null copy throws here. PlayRecord's catch then skips the record, so
            // Canvas.Initialize is not called for this header.
            if (recordData == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ɾIv͔làʜΐČΛé^Ϫ", 15));

            int offset = 0;
            // Each ReadNativeRect call moves offset, so the second call reads the rectangle that
            // follows the first.
            Geometry.ToRectangleF(this.ReadNativeRect(recordData, ref offset));
            Geometry.ToRectangleF(this.ReadNativeRect(recordData, ref offset));

            // The map mode is set on the GDI handle before the canvas is initialized.
            GdiNative.SetMapMode(this.CurrentState.Hdc(), 8);

            this.Canvas.Initialize();

            // Without a context or an overlay the header work ends once the canvas is initialized.
            if (this.renderContext == null || !this.renderContext.HasOverlay())
                return;

            // Overlay painting has its own catch, so a failure there leaves the map mode and
            // canvas setup already done, and PlayRecord still returns normally.
            try
            {
                this.PaintOverlay();
            }
            catch
            {
            }
        }
    }
}
