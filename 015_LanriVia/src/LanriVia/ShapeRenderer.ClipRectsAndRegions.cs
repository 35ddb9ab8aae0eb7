/*
 * Plays back offset, clip, path, brush and region records on the canvas, converting record
 * coordinates through TransformX, TransformY or TransformRect first. ReadPathData, ReadRegion and
 * ReadClipRegion parse raw record bytes into a GraphicsPath or Region. They then either append to
 * the path being recorded or draw with a fixed sequence: measure bounds, skip shapes over excluded
 * areas, set border, background and cell context for that area, draw, then clear the context.
 * ApplyBrush, FlattenPath and WidenPath change only the state that later records draw with.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing;
using System.Runtime.InteropServices;
namespace LanriVia
{
    partial class ShapeRenderer : LanriVia.RendererBase
    {
        private void ApplyOffset(nint record)
        {
            System.Type recordType = typeof(LanriVia.OffsetRecord);
            LanriVia.OffsetRecord offsetRecord = (LanriVia.OffsetRecord) base.ReadRecord( record, recordType);
            float x = this.TransformX( offsetRecord.Offset.X );
            float y = this.TransformY( offsetRecord.Offset.Y );
            this.Canvas().Translate( x, y);
        }
        private void ApplyClipBounds(nint record)
        {
            System.Type recordType = typeof(LanriVia.ClipRecord);
            LanriVia.ClipRecord clipRecord = (LanriVia.ClipRecord) base.ReadRecord( record, recordType);
            RectangleF rect = this.TransformRect( LanriVia.PointData.ToRectangleF( clipRecord.Bounds ));
            // Rectangle.Truncate drops fractions, so a clip at (10.7, 5.2) starts at (10, 5);
            // ApplyClip below passes the float rectangle to IntersectClip instead.
            this.Canvas().SetClipRectangle( Rectangle.Truncate( rect ));
        }
        private void ApplyClip(nint record)
        {
            System.Type recordType = typeof(LanriVia.ClipRecord);
            LanriVia.ClipRecord clipRecord = (LanriVia.ClipRecord) base.ReadRecord( record, recordType);
            RectangleF rect = this.TransformRect( LanriVia.PointData.ToRectangleF( clipRecord.Bounds ));
            this.Canvas().IntersectClip( rect );
        }
        private void ReadPathData(byte[] data, bool compressed)
        {
            int offset;
            Point[] points;
            int typeCount;
            byte[] types;
            GraphicsPath path;
            int index;
            PathPointType type;
            RectangleF bounds;
            bool hidden;
            // Null data throws before any parsing.
            if (data == null) throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 ));
            offset = 0 ;
            int valueSize = LanriVia.RendererBase.ValueSize;
            // The leading rectangle is read only to move offset past it; its value is discarded.
            this.ReadRect( data, ref offset);
            // A 32-bit point count follows the rectangle, and offset then moves by ValueSize to
            // the point data.
            int pointCount = BitConverter.ToInt32( data, offset);
            offset += valueSize ;
            points = this.ReadPoints( data, pointCount, ref offset, compressed);
            // One type byte follows each point; capping by the bytes left keeps the loop inside
            // data.
            typeCount = Math.Min( points.Length, data.Length - offset);
            this.State().PrepareShape( );
            types = new byte[typeCount];
            for(index = 0 ; index < typeCount ; index++)
            {
                // Bit 0 adds CloseSubpath; bits 1-2 equal to 2 give Line, equal to 4 give Bezier,
                // and 0 or 6 leave Start. For example, 3 becomes Line with CloseSubpath and 5
                // becomes Bezier with CloseSubpath.
                type = PathPointType.Start;
                byte flags = data[offset + index];
                if (( flags & 1) > 0) type |= PathPointType.CloseSubpath;
                if (( flags & 6) == 2) type |= PathPointType.Line;
                if (( flags & 6) == 4) type |= PathPointType.Bezier;
                types[index] = (byte) type;
            }
            path = new GraphicsPath( points, types);
            path.FillMode = this.State().FillMode();
            // While a path is being recorded, the shape is appended without joining the current
            // figure, and nothing is drawn.
            if (this.State().IsInPath())
            {
                this.State().CurrentPath().AddPath( path, false );
                return ;
            }
            // Without a pen, nothing is measured or drawn.
            if (this.State().CurrentPen() == null) return ;
            // Bounds are taken in the target graphics' transformed space; the excluded-area test
            // shifts their top by OffsetY.
            bounds = path.GetBounds( this.TargetGraphics().Transform);
            hidden = false ;
            if (this.renderContext.ExcludedAreas().Count() > 0)
            {
                hidden = this.renderContext.ExcludedAreas().Intersects( bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
            }
            if (hidden)
            {
                path.Dispose();
                return ;
            }
            if (this.clipEnabled)
            {
                // Border segments are looked up by vertical extent and page index only, using
                // bounds computed again with the same transform.
                RectangleF pathBounds = path.GetBounds( this.TargetGraphics().Transform);
                LanriVia.BorderSegment[] segments = this.renderContext.BorderSegments().FindInRange( this.renderContext.OffsetY() + pathBounds.Y, this.renderContext.CurrentPage().Index, pathBounds.Height);
                this.SetBorderSegments( segments );
            }
            if (this.renderContext.BackgroundLayers().Count() > 0)
            {
                LanriVia.BackgroundLayer[] layers = this.renderContext.BackgroundLayers().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                this.SetBackgroundLayers( layers );
            }
            if (this.renderContext.Cells().Count() > 0)
            {
                LanriVia.Cell[] cells = this.renderContext.Cells().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                this.SetCells( cells );
            }
            this.Canvas().DrawPath( this.State().CurrentPen(), path );
            // The context set above is cleared right after drawing so it does not carry into the
            // next record.
            if (this.clipEnabled) this.SetBorderSegments( null );
            this.SetBackgroundLayers( null );
            this.SetCells( null );
            path.Dispose();
        }
        private void ApplyBrush(nint record)
        {
            System.Type recordType = typeof(LanriVia.FillRecord);
            // The record is read as a FillRecord, and only its Brush field is kept in state.
            LanriVia.BrushRecord2 brushRecord = ((LanriVia.FillRecord) base.ReadRecord( record, recordType)).Brush;
            this.State().SetBrush( brushRecord );
        }
        private void FlattenPath(nint record)
        {
            // Flattening and widening act only on the path being built and do nothing without one,
            // or, for widening, without a pen; the record is not read.
            if (this.State().CurrentPath() != null)
            {
                this.State().CurrentPath().Flatten();
            }
        }
        private void WidenPath(nint record)
        {
            if (this.State().CurrentPath() != null && this.State().CurrentPen() != null)
            {
                this.State().CurrentPath().Widen( this.State().CurrentPen());
            }
        }
        private void ReadRegion(byte[] data, nint record)
        {
            LanriVia.RegionRecord regionRecord;
            int headerSize;
            int offset;
            int length;
            int rectSize;
            Region region;
            Brush brush;
            int index;
            RectangleF rect;
            bool hidden;
            RectangleF bounds;
            if (data == null) throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 16 ));
            System.Type recordType = typeof(LanriVia.RegionRecord);
            regionRecord = ( LanriVia.RegionRecord ) base.ReadRecord( record , recordType);
            headerSize = Marshal.SizeOf(recordType);
            // Rectangle data begins right after the marshalled header.
            offset = headerSize;
            // Length is the header count times four values of ValueSize bytes, capped by the bytes
            // left. For example, with ValueSize 4, a count of 3 gives 48 bytes, and each loop step
            // moves by the marshalled size of PointData.
            length = Math.Min(regionRecord.RegionData.Header.Count * LanriVia.RendererBase.ValueSize * 4, data.Length - offset);
            rectSize = Marshal.SizeOf(typeof(LanriVia.PointData));
            // Starting from an empty region makes the result exactly the union of the transformed
            // rectangles.
            region = new Region(Rectangle.Empty);
            for(index = 0 ; index < length ; index += rectSize)
            {
                rect = LanriVia.PointData.ToRectangleF( this.ReadRect( data, ref offset));
                rect = this.TransformRect( rect );
                region.Union( rect);
            }
            int brushIndex = regionRecord.BrushIndex;
            // The brush is the object-table entry at the record's index; an entry that is not a
            // Brush gives null, and the region is not filled.
            brush = this.State().ObjectTable().Items()[brushIndex] as Brush;
            if (brush != null)
            {
                // Region bounds are measured against the target graphics, then checked against
                // excluded areas with OffsetY added to the top.
                bounds = region.GetBounds( this.TargetGraphics());
                hidden = false;
                if (this.renderContext.ExcludedAreas().Count() > 0)
                {
                    hidden = this.renderContext.ExcludedAreas().Intersects( bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                }
                if (!hidden)
                {
                    if (this.clipEnabled)
                    {
                        LanriVia.BorderSegment[] segments = this.renderContext.BorderSegments().FindInRange( this.renderContext.OffsetY() + bounds.Y, this.renderContext.CurrentPage().Index, bounds.Height);
                        this.SetBorderSegments( segments );
                    }
                    if (this.renderContext.BackgroundLayers().Count() > 0)
                    {
                        LanriVia.BackgroundLayer[] layers = this.renderContext.BackgroundLayers().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetBackgroundLayers( layers );
                    }
                    if (this.renderContext.Cells().Count() > 0)
                    {
                        LanriVia.Cell[] cells = this.renderContext.Cells().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetCells( cells );
                    }
                    this.Canvas().FillRegion( brush , region);
                    if (this.clipEnabled) this.SetBorderSegments( null );
                    this.SetBackgroundLayers( null );
                    this.SetCells( null );
                }
            }
            // The region is disposed whether or not it was filled.
            region.Dispose();
        }
        private void ReadClipRegion(byte[] data, nint record)
        {
            LanriVia.PathDataRecord pathRecord;
            int headerSize;
            int offset;
            int length;
            int rectSize;
            Region region;
            int index;
            RectangleF rect;
            bool hidden;
            RectangleF bounds;
            if (data == null) throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 1 ));
            System.Type recordType = typeof(LanriVia.PathDataRecord);
            pathRecord = ( LanriVia.PathDataRecord ) base.ReadRecord( record , recordType);
            headerSize = Marshal.SizeOf(recordType);
            offset = headerSize;
            // Same layout as ReadRegion: rectangle data follows the marshalled PathDataRecord
            // header, with the length capped by the bytes left.
            length = Math.Min(pathRecord.RegionData.Header.Count * LanriVia.RendererBase.ValueSize * 4, data.Length - offset);
            rectSize = Marshal.SizeOf(typeof(LanriVia.PointData));
            region = new Region(Rectangle.Empty);
            for(index = 0 ; index < length ; index += rectSize)
            {
                rect = LanriVia.PointData.ToRectangleF( this.ReadRect( data, ref offset) );
                rect = this.TransformRect( rect );
                region.Union( rect );
            }
            // The current brush from state is used rather than an object-table entry; without one,
            // nothing is measured or drawn.
            if (this.State().CurrentBrush() != null)
            {
                bounds = region.GetBounds( this.TargetGraphics());
                hidden = false;
                if (this.renderContext.ExcludedAreas().Count() > 0)
                {
                    hidden = this.renderContext.ExcludedAreas().Intersects( bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                }
                if (!hidden)
                {
                    if (this.clipEnabled)
                    {
                        LanriVia.BorderSegment[] segments = this.renderContext.BorderSegments().FindInRange( this.renderContext.OffsetY() + bounds.Y, this.renderContext.CurrentPage().Index, bounds.Height);
                        this.SetBorderSegments( segments );
                    }
                    if (this.renderContext.BackgroundLayers().Count() > 0)
                    {
                        LanriVia.BackgroundLayer[] layers = this.renderContext.BackgroundLayers().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetBackgroundLayers( layers );
                    }
                    if (this.renderContext.Cells().Count() > 0)
                    {
                        LanriVia.Cell[] cells = this.renderContext.Cells().FindInArea( this.renderContext.CurrentPage().Index, bounds.X, this.renderContext.OffsetY() + bounds.Y, bounds.Width, bounds.Height);
                        this.SetCells( cells );
                    }
                    // The fill depends on FillsClipRegions, but the border, background and cell
                    // context is set and cleared either way.
                    if (this.renderContext.FillsClipRegions())
                    {
                        this.Canvas().FillRegion( this.State().CurrentBrush(), region );
                    }
                    if (this.clipEnabled) this.SetBorderSegments( null );
                    this.SetBackgroundLayers( null );
                    this.SetCells( null );
                }
            }
            region.Dispose();
        }
    }
}
