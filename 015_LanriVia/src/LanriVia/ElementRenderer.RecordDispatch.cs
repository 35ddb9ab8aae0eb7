/*
 * Routes each record of an enhanced metafile, as it is played back through a GDI+ enumeration
 * callback, to the ElementRenderer handler for its record type. DispatchRecord first reads the
 * text-only flag from the render context's extraction parameters. It then uses one of two
 * switches: a short one that keeps only world-transform and ExtTextOut records, or a full one
 * covering shapes, paths, clipping, objects, bitmaps, fonts and device state. Each handler
 * receives either the raw record pointer or the result of ReadBytes over dataSize bytes. All
 * handlers work on the same renderer state, so records take effect in the order the metafile
 * stores them, and every exit returns true.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace LanriVia
{
    internal partial class ElementRenderer : CanvasBase
    {
        // dispatches the given metafile record to its handler
        private bool DispatchRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
        {
            // Text-only mode stays off unless a render context exists and supplies extraction
            // parameters; if either is null, every record goes to the full switch.
            bool textOnly = false;
            // GetExtractionParams is called twice, once for the null test and once to read
            // TextOnly, and the flag is re-read on every callback rather than cached.
            if (this.renderContext != null && this.renderContext.GetExtractionParams() != null)
            {
                textOnly = this.renderContext.GetExtractionParams().TextOnly;
            }

            // Any exception thrown by a handler is caught below and that record is dropped, so one
            // malformed or unsupported record never stops the records after it from being
            // dispatched.
            try
            {
                if (textOnly)
                {
                    // Only four record types are acted on here. Shapes, paths, clipping, bitmaps,
                    // fonts, SaveDC and RestoreDC, and the window, viewport and map-mode records
                    // are all skipped in this mode.
                    switch (recordType)
                    {
                        // Both world-transform records go to the same handlers as in the full
                        // switch, so transform state still advances when only text is wanted.
                        case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                            SetWorldTransform(data);
                            break;
                        case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                            ApplyWorldTransform(data);
                            break;
                        // Text records go to PlayRecord here rather than DrawTextRun; the flag is
                        // false for the ANSI record and true for the wide (UTF-16) one, the same
                        // pairing DrawTextRun gets in full mode.
                        case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                            this.PlayRecord(data, false);
                            break;
                        case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                            this.PlayRecord(data, true);
                            break;
                    }
                    // Returning here keeps every record away from the full switch in text-only
                    // mode, including types that matched none of the four cases.
                    return true;
                }

                // Record types with no case fall through the switch and are ignored without error.
                switch (recordType)
                {
                    // The header handler takes ReadBytes(data, dataSize) rather than the raw
                    // pointer, like every other handler here that takes a byte array.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                        this.ReplayWindowRecord(this.ReadBytes(data, dataSize));
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
                        this.DrawBezierPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
                        this.RenderPolygon(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
                        this.RenderLines(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
                        this.RenderPathSegments(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
                        this.DrawPolylineTo(data);
                        break;
                    // DrawPolyPolyline serves both poly-polyline records: true for the 32-bit
                    // record and false for the 16-bit one.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
                        this.DrawPolyPolyline(this.ReadBytes(data, dataSize), true);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
                        this.DrawPolyPolyline(this.ReadBytes(data, dataSize), false);
                        break;
                    // ReplayPolyPath serves both poly-polygon records: true for this 32-bit record
                    // and false for EmfPolyPolygon16 further down.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                        this.ReplayPolyPath(this.ReadBytes(data, dataSize), true);
                        break;
                    // The window and viewport origin and extent records, the two scale records and
                    // the map-mode record each have their own handler and all take the raw
                    // pointer.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
                        ApplyWindowExt(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
                        ApplyWindowOrg(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
                        ApplyViewportExt(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
                        ApplyViewportOrg(data);
                        break;
                    // The end-of-file record calls FinishRecord, which is the last handler reached
                    // when the metafile is played through to its end.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                        this.FinishRecord();
                        break;
                    // A single-pixel record is routed to DrawPolyline.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                        this.DrawPolyline(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
                        ApplyMapMode(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
                        SetBackgroundMode(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
                        ApplyPolyFillMode(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                        this.ApplyStretchMode(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                        SetTextAlignment(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
                        SetTextColor(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
                        SetBackgroundColor(data);
                        break;
                    // Clip-region offset goes to ApplyLocation, while the exclude and intersect
                    // clip-rectangle records go to ApplyBounds and ApplyClipBounds.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
                        this.ApplyLocation(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
                        ApplyPathPoints(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
                        this.ApplyBounds(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
                        this.ApplyClipBounds(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
                        ApplyViewportScale(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
                        ApplyWindowScale(data);
                        break;
                    // SaveDC and RestoreDC both receive the bytes read from the record. Because
                    // text-only mode skips them, they only take effect in full mode.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                        this.SaveDeviceContext(this.ReadBytes(data, dataSize));
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                        this.RestoreDeviceContext(this.ReadBytes(data, dataSize));
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                        SetWorldTransform(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                        ApplyWorldTransform(data);
                        break;
                    // SelectObject and DeleteObject pass the record bytes. The object-creating
                    // records (CreatePen, CreateBrushIndirect, CreateDibPatternBrushPt,
                    // ExtCreatePen and ExtCreateFontIndirect) pass the raw pointer instead.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                        this.SelectObjectByIndex(this.ReadBytes(data, dataSize));
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                        ApplyPen2(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                        ApplyBrush(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                        this.SelectObjectByHandle(this.ReadBytes(data, dataSize));
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
                        DrawPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
                        PaintElement(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
                        PaintElement2(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
                        PaintRoundedBorder(data);
                        break;
                    // DrawShape serves two records: false for EmfRoundArc and true for EmfArcTo.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
                        this.DrawShape(data, false);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                        this.DrawArc(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                        this.DrawPie(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                        this.RenderPathRecord(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                        this.DrawShape(data, true);
                        break;
                    // ParsePathData gets true for this 32-bit PolyDraw record and false for
                    // EmfPolyDraw16.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                        this.ParsePathData(this.ReadBytes(data, dataSize), true);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                        ApplyStyle(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
                        ApplyMiterLimit(data);
                        break;
                    // Path records from BeginPath through AbortPath each map to their own handler.
                    // Since they arrive in stream order, BeginPath is dispatched before the shape
                    // records it encloses, and EndPath before any fill, stroke, widen, flatten or
                    // clip that uses the path.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
                        BeginPathRecord(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
                        this.EndPathRecord(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
                        this.FinishPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
                        this.FillShape(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
                        this.RenderFillAndStroke(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
                        this.RenderStroke(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
                        FlattenPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
                        WidenPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
                        this.ApplyClipPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
                        this.AbortPathRecord(data);
                        break;
                    // The three region records pass both the bytes read from the record and the
                    // original pointer to their handlers.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                        this.RenderShapes(this.ReadBytes(data, dataSize), data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                        this.RenderClippedShapes(this.ReadBytes(data, dataSize), data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                        this.PlayRecord(this.ReadBytes(data, dataSize), data);
                        break;
                    // The bitmap transfer records here, and AlphaBlend below, take the raw
                    // pointer, each going to its own handler.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                        this.RenderImagePath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                        this.RenderPatternPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                        this.RenderCanvas(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                        this.RenderGradientPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                        this.ApplyFont(data);
                        break;
                    // In full mode text goes to DrawTextRun, again with false for the ANSI record
                    // and true for the wide one.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                        this.DrawTextRun(data, false);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                        this.DrawTextRun(data, true);
                        break;
                    // The 16-bit point records have their own handlers, except poly-polygon and
                    // PolyDraw, which reuse the 32-bit handlers with false.
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                        this.DrawBezierOutline(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                        this.RenderPolygonRecord(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
                        this.RenderLinesAlternate(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
                        this.RenderFlattenedPath(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
                        this.DrawPolylineTo16(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                        this.ReplayPolyPath(this.ReadBytes(data, dataSize), false);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                        this.ParsePathData(this.ReadBytes(data, dataSize), false);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                        this.FillWithTexture(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                        ApplyPen(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                        this.ApplyIcmMode(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                        this.DrawElement(data);
                        break;
                    case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                        this.ApplyLayout(data);
                        break;
                }
            }
            catch
            {
                // A failed record returns the same value as a handled one, so the caller cannot
                // tell a dropped record from a drawn one.
                return true;
            }
            // Returning true lets the enumeration go on to the next record.
            return true;
        }
    }
}
