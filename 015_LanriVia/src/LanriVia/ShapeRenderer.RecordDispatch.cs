/*
 * Routes each metafile record to a ShapeRenderer handler chosen by its record type, so that a
 * metafile is replayed one record at a time. PlayRecord first reads the render settings from
 * renderContext. In text-only mode it applies just the world-transform records and pulls text out
 * of the two ExtTextOut records. Otherwise it switches over state, drawing, object, path, region
 * and bitmap records. Records with variable-length payloads go through GetRecordData together with
 * dataSize, while the rest receive only the raw data pointer, and every path returns true, even
 * when a handler throws.
 */
using System;
using System.Drawing.Imaging;

namespace LanriVia
{
    internal partial class ShapeRenderer : RendererBase
    {
        /// <summary>
        /// Playback record function
        /// </summary>
        /// <returns>result</returns>
        private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callback)
        {
            // textOnly defaults to false, so a missing context or a missing settings object leads
            // to full rendering rather than text extraction.
            bool textOnly = false;
            // The condition covers a null context and a null settings object separately, and
            // GetRenderSettings is then called a second time on the next line to read TextOnly.
            if (renderContext != null && renderContext.GetRenderSettings() != null)
            {
                textOnly = renderContext.GetRenderSettings().TextOnly;
            }

            // Both the text-only branch and the full switch run inside this try, so an exception
            // thrown by any handler is caught below instead of leaving the method.
            try
            {
                // In text-only mode only four record types are acted on. Every other record,
                // including EmfHeader and EmfEof, is skipped, so PlayRecords and EndRecord are
                // never reached on this path.
                if (textOnly)
                {
                    switch (recordType)
                    {
                        // These are the same two transform handlers the full branch uses, so text
                        // extracted from later records is read under the world transform set by
                        // earlier records in the stream.
                        case EmfPlusRecordType.EmfSetWorldTransform:
                            ApplyWorldTransform(data);
                            break;
                        case EmfPlusRecordType.EmfModifyWorldTransform:
                            ApplyWorldTransformRecord(data);
                            break;
                        // The second argument tells ExtractText whether the record is the ANSI A
                        // variant (false) or the wide-character W variant (true); the full branch
                        // passes the same flag to DrawText.
                        case EmfPlusRecordType.EmfExtTextOutA:
                            ExtractText(data, false);
                            break;
                        case EmfPlusRecordType.EmfExtTextOutW:
                            ExtractText(data, true);
                            break;
                    }
                    // The signature matches System.Drawing's Graphics.EnumerateMetafileProc, for
                    // which true means continue with the next record. This branch returns true
                    // whether or not the record was one of the four handled above.
                    return true;
                }

                // In full rendering each case hands the record to exactly one handler and breaks.
                // The order of records in the stream is therefore the order in which their effects
                // reach the renderer.
                switch (recordType)
                {
                    // EMF HEADER
                    case EmfPlusRecordType.EmfHeader:
                        // The header's payload, sized by dataSize, goes to PlayRecords, and EmfEof
                        // below is the end-of-stream case that calls EndRecord.
                        PlayRecords(GetRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfEof:
                        EndRecord();
                        break;

                    // GRAPHICS SAVE AND RESTORE RECORDS SECTION

                    case EmfPlusRecordType.EmfSaveDC:
                        // Save and restore both receive the sized payload from GetRecordData
                        // rather than the bare pointer.
                        SaveGraphicsState(GetRecordData(data, dataSize));
                        break;
                    case EmfPlusRecordType.EmfRestoreDC:
                        RestoreGraphicsState(GetRecordData(data, dataSize));
                        break;

                    // GRAPHICS STATE RECORDS SECTION

                    case EmfPlusRecordType.EmfSetWorldTransform:
                        // Set and modify world transform use the same handlers as the text-only
                        // branch, so both modes update the transform identically.
                        ApplyWorldTransform(data);
                        break;

                    case EmfPlusRecordType.EmfModifyWorldTransform:
                         ApplyWorldTransformRecord(data);
                        break;

                    case EmfPlusRecordType.EmfSetBkColor:
                        ApplyBackgroundColor(data);
                        break;

                    case EmfPlusRecordType.EmfSetTextColor:
                        ApplyTextColor(data);
                        break;

                    case EmfPlusRecordType.EmfSetTextAlign:
                        ApplyTextAlignment(data);
                        break;
                      
                    // The map mode, window and viewport records each change one part of the
                    // logical-to-device mapping in a separate call. Each handler sees only its own
                    // record, so the combined mapping depends on all of them having been played.
                    case EmfPlusRecordType.EmfSetMapMode:
                        SetMapMode(data);
                        break;
                                     
                    case EmfPlusRecordType.EmfSetWindowExtEx:
                        SetWindowExtent(data);
                        break;

                    case EmfPlusRecordType.EmfSetWindowOrgEx:
                        SetWindowOrigin(data);
                        break;
                      
                    case EmfPlusRecordType.EmfSetViewportExtEx:
                        SetViewportExtent(data);
                        break;

                    case EmfPlusRecordType.EmfSetViewportOrgEx:
                        SetViewportOrigin(data);
                        break;
                      
                    case EmfPlusRecordType.EmfSetPolyFillMode:
                        SetFillModeRecord(data);
                        break;
                      
                    case EmfPlusRecordType.EmfSetBkMode:
                        ApplyBackgroundMode(data);
                        break;
                    
                    case EmfPlusRecordType.EmfSetStretchBltMode:
                        SetStretchBltMode(data);
                        break;

                    case EmfPlusRecordType.EmfSetArcDirection:
                        ApplyBrush(data);
                        break;

                    case EmfPlusRecordType.EmfSetPixelV:
                        SetPixel(data);
                        break;

                    case EmfPlusRecordType.EmfMoveToEx:
                        MoveTo(data);
                        break;

                    case EmfPlusRecordType.EmfLineTo:
                        DrawLineTo(data);
                        break;
                      
                    // GRAPHICS POLYGON DRAWING RECORDS SECTION
                      
                    case EmfPlusRecordType.EmfPolyBezier:
                        // The single-polygon and polyline records here receive only the pointer;
                        // in this section only the poly-poly and PolyDraw records also get
                        // dataSize through GetRecordData.
                        RenderPolyBezierRecord(data);
                        break;
                      
                    case EmfPlusRecordType.EmfPolygon:
                        DrawPolygon(data);
                        break;
                       
                    case EmfPlusRecordType.EmfPolyline:
                        DrawPolyline(data);
                        break;
                    
                    case EmfPlusRecordType.EmfPolyBezierTo:
                        AppendClippedBeziers(data);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyLineTo:
                        RenderPolyline(data);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyPolyline:
                        // The true flag marks this as the 32-bit-point record. The 16-bit
                        // cases below pass false for the same handlers.
                        ParseGraphicsPath(GetRecordData(data, dataSize), true);
                        break;

                    case EmfPlusRecordType.EmfPolyPolyline16:
                        ParseGraphicsPath(GetRecordData(data, dataSize), false);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyPolygon:
                        DrawPathRecords(GetRecordData(data, dataSize), true);
                        break;

                    case EmfPlusRecordType.EmfPolyDraw:
                        // ReadPathData takes the same point-width flag as the poly-poly handlers:
                        // true here and false for EmfPolyDraw16 below.
                        ReadPathData(GetRecordData(data, dataSize), true);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyBezier16:
                        RenderPolyBezier16Record(data);
                        break;
                       
                    case EmfPlusRecordType.EmfPolygon16:
                        DrawPolygon16(data);
                        break;
                       
                    case EmfPlusRecordType.EmfPolyline16:
                        DrawClippedPolyline(data);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyBezierTo16:
                        AppendHatchedBeziers(data);
                        break;
                      
                    case EmfPlusRecordType.EmfPolylineTo16:
                        RenderPolygon(data);
                        break;

                    case EmfPlusRecordType.EmfPolyPolygon16:
                        DrawPathRecords(GetRecordData(data, dataSize), false);
                        break;
                      
                    case EmfPlusRecordType.EmfPolyDraw16:
                        ReadPathData(GetRecordData(data, dataSize), false);
                        break;

                    // GRAPHICS STRUCTURED SHAPES DRAWING RECORDS SECTION

                    case EmfPlusRecordType.EmfAngleArc:
                        DrawPathRecord(data);

                        break;
                  
                    case EmfPlusRecordType.EmfArcTo:
                        // DrawSegment serves both EmfArcTo, called with true, and EmfRoundArc
                        // below, called with false; the flag is the only difference between the
                        // two calls.
                        DrawSegment(data, true);
                        break;
                   
                    case EmfPlusRecordType.EmfChord:
                        DrawArcElement(data);
                        break;

                    case EmfPlusRecordType.EmfPie:
                        DrawPieElement(data);
                        break;

                    case EmfPlusRecordType.EmfRectangle:
                        RenderBox(data);
                        break;

                    case EmfPlusRecordType.EmfRoundRect:
                        RenderRoundedBox(data);
                        break;

                    case EmfPlusRecordType.EmfRoundArc:
                        DrawSegment(data, false);
                        break;

                    case EmfPlusRecordType.EmfEllipse:
                        DrawShape(data);
                        break;

                    // GRAPHICS ROP RECORDS SECTION

                    case EmfPlusRecordType.EmfBitBlt:
                        // The bit-block and stretch records pass only the raw pointer, with no
                        // dataSize, to their handlers.
                        DrawBitBlt(data);
                        break;

                    case EmfPlusRecordType.EmfStretchBlt:
                        DrawStretchBlt(data);
                        break;

                    case EmfPlusRecordType.EmfMaskBlt:
                        RenderPage(data);
                        break;
                      
                    case EmfPlusRecordType.EmfStretchDIBits:
                        DrawStretchDIBits(data);
                        break;

                    // GRAPHICS OBJECT RECORDS SECTION

                    case EmfPlusRecordType.EmfSelectObject:
                        // Object selection receives the sized payload. The pen, brush and font
                        // creation records below receive only the pointer.
                        SelectObjectRecord(GetRecordData(data, dataSize));
                        break;

                    case EmfPlusRecordType.EmfDeleteObject:
                        SelectBrushRecord(GetRecordData(data, dataSize));
                        break;

                    // GRAPHICS PEN RECORDS SECTION

                    case EmfPlusRecordType.EmfCreatePen:
                        ApplyPen(data);
                        break;

                    case EmfPlusRecordType.EmfExtCreatePen:
                        CreatePenRecord(data);
                        break;

                    // GRAPHICS BRUSH RECORDS SECTION

                    case EmfPlusRecordType.EmfCreateBrushIndirect:
                        CreateBrushRecord(data);
                        break;
                      
                    case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                        CreatePatternBrush(data);
                        break;

                    // GRAPHICS FONT RECORDS SECTION

                    case EmfPlusRecordType.EmfExtCreateFontIndirect:
                        ApplyFontSettings(data);
                        break;
                      
                    case EmfPlusRecordType.EmfExtTextOutA:
                        DrawText(data, false);
                        break;
                       
                    case EmfPlusRecordType.EmfExtTextOutW:
                        DrawText(data, true);
                        break;

                    // GRAPHICS PATH RECORDS SECTION

                    case EmfPlusRecordType.EmfSetMiterLimit:
                        // None of the path-record handlers from here down to AbortPath returns a
                        // value to this method. Any effect one has on a later path record, such as
                        // a fill or stroke using a path begun earlier, therefore goes through the
                        // renderer's own state.
                        SetMiterLimitRecord(data);
                        break;
                      
                    case EmfPlusRecordType.EmfBeginPath:
                        BeginPath(data);
                        break;

                    case EmfPlusRecordType.EmfEndPath:
                        EndPath(data);
                        break;

                    case EmfPlusRecordType.EmfCloseFigure:
                        ClosePathFigures(data);
                        break;

                    case EmfPlusRecordType.EmfFillPath:
                        DrawPath(data);
                        break;

                    case EmfPlusRecordType.EmfStrokeAndFillPath:
                        StrokeAndFillPath(data);
                        break;

                    case EmfPlusRecordType.EmfStrokePath:
                        StrokePath(data);
                        break;

                    case EmfPlusRecordType.EmfFlattenPath:
                        FlattenPath(data);
                        break;

                    case EmfPlusRecordType.EmfWidenPath:
                        WidenPath(data);
                        break;

                    case EmfPlusRecordType.EmfSelectClipPath:
                        SelectClipPath(data);
                        break;

                    case EmfPlusRecordType.EmfAbortPath:
                        AbortPath(data);
                        break;

                    // GRAPHICS REGION RECORDS SECTION

                    case EmfPlusRecordType.EmfPaintRgn:
                        // The three region records pass both the sized payload and the raw
                        // pointer, unlike every other case in this switch.
                        ReadClipRegion(GetRecordData(data, dataSize), data);
                        break;

                    case EmfPlusRecordType.EmfFillRgn:
                        ReadRegion(GetRecordData(data, dataSize), data);
                        break;

                    case EmfPlusRecordType.EmfExtSelectClipRgn:
                        ReadRegionRecord(GetRecordData(data, dataSize), data);
                        break;

                    case EmfPlusRecordType.EmfOffsetClipRgn:
                        // The offset, exclude and intersect clip records take only the pointer.
                        ApplyOffset(data);
                        break;
                      
                    case EmfPlusRecordType.EmfExcludeClipRect:
                        ApplyClipBounds(data);
                        break;
                      
                    case EmfPlusRecordType.EmfIntersectClipRect:
                        ApplyClip(data);
                        break;

                    // GRAPHICS VIEWPORT RECORDS SECTION
                        
                    case EmfPlusRecordType.EmfScaleViewportExtEx:
                        // Scaling records for the viewport and window extents are separate from
                        // the set-extent records above, so both kinds feed the same mapping
                        // through different handlers.
                        ScaleViewportExtent(data);
                        break;
                      
                    case EmfPlusRecordType.EmfScaleWindowExtEx:
                        ScaleWindowExtent(data);
                        break;

                    // GRAPHICS COLOR MANAGEMENT RECORDS SECTION

                    case EmfPlusRecordType.EmfSetIcmMode:
                        SetIcmMode(data);
                        break;

                    case EmfPlusRecordType.EmfSetLayout:
                        SetLayout(data);
                        break;

                    // GRAPHICS SPECIAL RECORDS SECTION

                    case EmfPlusRecordType.EmfAlphaBlend:
                        RenderEmfRecord(data);
                        break;

                    // Record types with no case here are ignored, and the method still returns
                    // true for them.
                    default:
                        break;
                }
                // The catch below also returns true, so an exception in one handler ends work on
                // that record without stopping the caller from moving to the next one.
                return true;
            } // try
            catch
            {
                // ignore errors
                return true;
            }
        }

    }
}
