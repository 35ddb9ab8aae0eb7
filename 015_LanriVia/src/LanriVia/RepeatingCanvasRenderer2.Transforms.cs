/*
 * Implements the fill, transform, clip and graphics-state members of a renderer that draws each
 * filled shape onto one or more targets. Each fill validates its arguments, skips brushes that
 * produce no paint, and then sends the same geometry and render context to a set of targets. Those
 * are the page or the header elements, plus every curve segment and image layer. Transforms are
 * applied to the underlying Graphics object. The clip is kept separately in clipRegion2, which
 * SaveState writes into the Graphics before saving and RestoreState reads back after restoring.
 * Most members also set containerClosed, and the clip members reset clipDirty.
 */
namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer2 :
      CanvasRendererBase
    {
        /// <param name="A_0">A <see cref="T:System.Drawing.Brush" /> object that was used to fill the path.</param>
        /// <param name="A_1">An array of <see cref="T:System.Drawing.PointF" /> structures representing the vertices of the path.</param>
        public void FillPolygons(
          global::System.Drawing.Brush A_0,
          global::System.Drawing.PointF[] A_1)
        {
            // A null brush or a null point array throws a plain Exception. Both checks pass the
            // same encoded message.
            if (A_0 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰻ࢽᘿ━", 6));
            if (A_1 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰻ࢽᘿ━", 6));

            // Nothing is drawn for a brush the helper reports as invisible, or for one whose
            // context paint kind is None. In those cases the method returns before
            // RenderPathSegments runs.
            if (CanvasHelper.IsInvisibleBrush(this, A_0))
                return;
            RenderContext context = CanvasHelper.CreateBrushContext(this, A_0);
            if (context != null && context.GetPaint() != null && context.GetPaint().GetPaintKind() == PaintKind.None)
                return;
            this.RenderPathSegments();
            // The isVisible flag picks the primary destination. When it is false, the page gets
            // the polygon. When it is true, each header element's target gets it instead, and
            // nothing happens if that array is null or empty.
            if (!this.isVisible)
            {
                this.Page().FillPolygon(A_1, context, this.CurrentBounds());
            }
            else if (this.headerElements != null)
            {
                if (this.headerElements.Length != 0)
                {
                    ClipRegion[] elements = this.headerElements;
                    for (int i = 0; i < elements.Length; i++)
                    {
                        ClipRegion element = elements[i];
                        element.GetTarget().FillPolygon(A_1, context, this.CurrentBounds());
                    }
                }
            }
            // Curve segments and image layers receive the polygon whichever branch above was
            // taken. With isVisible false, two curve segments and one image layer, the polygon is
            // filled four times: once on the page, twice on segment targets and once on the layer
            // target.
            if (this.curveSegments != null)
            {
                BandRun[] segments = this.curveSegments;
                for (int i = 0; i < segments.Length; i++)
                {
                    BandRun segment = segments[i];
                    segment.GetTarget().FillPolygon(A_1, context, this.CurrentBounds());
                }
            }
            if (this.imageLayers != null)
            {
                DecorationRun[] layers = this.imageLayers;
                for (int i = 0; i < layers.Length; i++)
                {
                    DecorationRun layer = layers[i];
                    layer.GetTarget().FillPolygon(A_1, context, this.CurrentBounds());
                }
            }
        }

        /// <param name="A_0">A <see cref="T:System.Drawing.Brush" /> object that was used to fill the path.</param>
        /// <param name="A_1">An array of  <see cref="T:System.Drawing.RectangleF" /> structures representing the rectangles.</param>
        public void FillRectangles(
          global::System.Drawing.Brush A_0,
          global::System.Drawing.RectangleF[] A_1)
        {
            // A null brush or a null rectangle array throws a plain Exception, with one encoded
            // message shared by both checks.
            if (A_0 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰝ࢺ᜚┶", 14));
            if (A_1 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰝ࢺ᜚┶", 14));

            // Invisible brushes and None paint kinds return before any rendering, the same as in
            // FillPolygons.
            if (CanvasHelper.IsInvisibleBrush(this, A_0))
                return;
            RenderContext context = CanvasHelper.CreateBrushContext(this, A_0);
            if (context != null && context.GetPaint() != null && context.GetPaint().GetPaintKind() == PaintKind.None)
                return;
            this.RenderPathSegments();
            // The loop order is rectangle first, then target. Each rectangle goes to every target
            // before the next rectangle starts. For three rectangles and two curve segments, the
            // segments receive six FillRectangle calls, interleaved with the page or header calls.
            // An empty array fills nothing, though RenderPathSegments has still run.
            for (int i = 0; i < A_1.Length; i++)
            {
                global::System.Drawing.RectangleF rectangle = A_1[i];
                // The destination rule is the same as in FillPolygons: the page when isVisible is
                // false, otherwise the header element targets. Curve segments and image layers are
                // filled for every rectangle.
                if (!this.isVisible)
                {
                    this.Page().FillRectangle(rectangle, context, this.CurrentBounds());
                }
                else if (this.headerElements != null)
                {
                    if (this.headerElements.Length != 0)
                    {
                        ClipRegion[] elements = this.headerElements;
                        for (int j = 0; j < elements.Length; j++)
                        {
                            ClipRegion element = elements[j];
                            element.GetTarget().FillRectangle(rectangle, context, this.CurrentBounds());
                        }
                    }
                }
                if (this.curveSegments != null)
                {
                    BandRun[] segments = this.curveSegments;
                    for (int j = 0; j < segments.Length; j++)
                    {
                        BandRun segment = segments[j];
                        segment.GetTarget().FillRectangle(rectangle, context, this.CurrentBounds());
                    }
                }
                if (this.imageLayers != null)
                {
                    DecorationRun[] layers = this.imageLayers;
                    for (int j = 0; j < layers.Length; j++)
                    {
                        DecorationRun layer = layers[j];
                        layer.GetTarget().FillRectangle(rectangle, context, this.CurrentBounds());
                    }
                }
            }
        }

        /// <param name="A_0">A <see cref="T:System.Drawing.Brush" /> object that was used to fill the region.</param>
        /// <param name="A_1">System.Drawing.Region object.</param>
        public void FillRegion(
          global::System.Drawing.Brush A_0,
          global::System.Drawing.Region A_1)
        {
            if (A_0 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰳ࢳ᜝┷", 18));
            if (A_1 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰳ࢳ᜝┷", 18));
            // The region is broken into rectangles by GetRegionScans under the current world
            // transform. Filling is then delegated to FillRectangles, which applies the brush
            // checks. The scan is therefore computed even for a brush that ends up drawing
            // nothing.
            global::System.Drawing.Drawing2D.Matrix transform = this.GetGraphics().Transform;
            global::System.Drawing.RectangleF[] scans = A_1.GetRegionScans(transform);
            this.RenderPathSegments();
            this.FillRectangles(A_0, scans);
        }

        /// <param name="A_0">The <see cref="T:System.Drawing.Drawing2D.Matrix" /> object by which to multiply the current geometric world transformation.</param>
        /// <param name="A_1">A <see cref="T:System.Drawing.Drawing2D.MatrixOrder" /> enumeration that specifies the order in which to append the transformation.</param>
        public void ApplyMatrixTransform(
          global::System.Drawing.Drawing2D.Matrix A_0,
          global::System.Drawing.Drawing2D.MatrixOrder A_1)
        {
            // Only the matrix is checked for null. The order argument is passed straight to
            // MultiplyTransform.
            if (A_0 == null)
                throw new global::System.Exception(global::DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㔷艳ꝱ唵耷☹䰂ࢽᘿ┢❾ᙂ⎈䋒", 12));
            // Changing the world transform is followed by FinishClip. The rotation and scale
            // methods follow the same pairing.
            this.GetGraphics().MultiplyTransform(A_0, A_1);
            this.FinishClip();
        }

        /// <param name="A_0">The value of the horizontal translation.</param>
        /// <param name="A_1">The value of the vertical translation.</param>
        public void TranslateTransform2(float A_0, float A_1)
        {
            // This moves the tracked clip region by the given offsets and leaves the Graphics
            // world transform unchanged.
            this.clipRegion2.Translate(A_0, A_1);
            this.containerClosed = true;
            this.clipDirty = false;
        }

        public void SetClipInfinite()
        {
            // MakeInfinite removes any clip limit from the tracked region, so later fills are not
            // restricted by it.
            this.clipRegion2.MakeInfinite();
            this.containerClosed = true;
            this.clipDirty = false;
        }

        public void ResetTransform2()
        {
            // Unlike the rotation and scale methods, resetting the transform is not followed by
            // FinishClip.
            this.containerClosed = true;
            this.GetGraphics().ResetTransform();
        }

        /// <param name="A_0">The <see cref="T:System.Drawing.Drawing2D.GraphicsState" /> object to which to restore this <see cref="T:System.Drawing.Graphics" />.</param>
        public void RestoreState(
          global::System.Drawing.Drawing2D.GraphicsState A_0)
        {
            // The isDirty guard makes the first save or restore call LoadSegments once and then
            // set the flag, so later calls skip this block.
            if(!this.isDirty)
            {
                this.LoadSegments();
                this.isDirty = true;
            }
            this.LoadSegments();
            this.containerClosed = true;
            // Restore brings back the saved Graphics state, including its clip. The old tracked
            // region is disposed and replaced by the restored Graphics clip, which keeps
            // clipRegion2 in step with the saved state.
            this.GetGraphics().Restore(A_0);
            this.clipRegion2.Dispose();
            this.clipRegion2 = this.GetGraphics().Clip;
            this.clipDirty = false;
        }

        /// <param name="A_1">A <see cref="T:System.Drawing.Drawing2D.MatrixOrder" /> enumeration that specifies the order in which to append the transformation.</param>
        public void ApplyRotation(
          float A_0,
          global::System.Drawing.Drawing2D.MatrixOrder A_1)
        {
            this.GetGraphics().RotateTransform(A_0, A_1);
            this.FinishClip();
        }

        /// <returns>This method returns a <see cref="T:System.Drawing.Drawing2D.GraphicsState" /> object that represents the current state of this <see cref="T:System.Drawing.Graphics" />.</returns>
        public global::System.Drawing.Drawing2D.GraphicsState SaveState()
        {
            if(!this.isDirty)
            {
                this.LoadSegments();
                this.isDirty = true;
            }
            // The clip is kept in clipRegion2 rather than on the Graphics. It is assigned here so
            // that the state returned by Save includes it.
            this.RefreshElements();
            this.containerClosed = true;
            this.GetGraphics().Clip = this.clipRegion2;
            return this.GetGraphics().Save();
        }

        /// <param name="A_0">The amount by which to scale the x-axis.</param>
        /// <param name="A_1">The amount by which to scale the y-axis.</param>
        /// <param name="A_2">A <see cref="T:System.Drawing.Drawing2D.MatrixOrder" /> enumeration that specifies the order (prepend or append) in which to apply the scale operation.</param>
        public void ApplyScale(
          float A_0,
          float A_1,
          global::System.Drawing.Drawing2D.MatrixOrder A_2)
        {
            // Scaling, like rotation, is applied to the Graphics transform with the caller's
            // matrix order and then followed by FinishClip.
            this.GetGraphics().ScaleTransform(A_0, A_1, A_2);
            this.FinishClip();
        }

        private void CombineClipPath(
          global::System.Drawing.Drawing2D.GraphicsPath A_0,
          global::System.Drawing.Drawing2D.CombineMode A_1)
        {
            // Every combine starts by clearing clipDirty. Only the Intersect case below can set it
            // again.
            this.clipDirty = false;
            switch (A_1)
            {
                // Replace disposes the current region before building a new one from the path, so
                // the old region's handle is freed rather than left to finalization.
                case global::System.Drawing.Drawing2D.CombineMode.Replace:
                    this.clipRegion2.Dispose();
                    this.clipRegion2 = new global::System.Drawing.Region(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Intersect:
                    if (A_0 == null)
                    {
                        this.clipRegion2.Intersect(A_0);
                        return;
                    }
                    bool flag = false;
                    // The mask 7 and value 3 match PathPointType.PathTypeMask and
                    // PathPointType.Bezier. The loop stops at the first curve point in the path.
                    for (int i = 0; i < A_0.PathTypes.Length; i++)
                    {
                        if ((A_0.PathTypes[i] & 7) == 3)
                        {
                            flag = true;
                            break;
                        }
                    }
                    // For a path containing a curve, the method keeps copies of the path and of
                    // the region as it was before intersecting, and marks the clip dirty. The
                    // intersection itself still runs below.
                    if (flag)
                    {
                        this.clipDirty = true;
                        this.clipPath = (global::System.Drawing.Drawing2D.GraphicsPath)A_0.Clone();
                        this.clipRegion = this.clipRegion2.Clone();
                    }
                    this.clipRegion2.Intersect(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Union:
                    this.clipRegion2.Union(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Xor:
                    this.clipRegion2.Xor(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Exclude:
                    this.clipRegion2.Exclude(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Complement:
                    this.clipRegion2.Complement(A_0);
                    return;
                // Combine modes not listed leave the clip unchanged.
                default:
                    return;
            }
        }

        private void CombineClipRect(
          global::System.Drawing.RectangleF A_0,
          global::System.Drawing.Drawing2D.CombineMode A_1)
        {
            // The same six combine modes act on a rectangle. Unlike the path version, Intersect
            // has no curve check and never sets clipDirty.
            this.clipDirty = false;
            switch (A_1)
            {
                case global::System.Drawing.Drawing2D.CombineMode.Replace:
                    this.clipRegion2.Dispose();
                    this.clipRegion2 = new global::System.Drawing.Region(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Intersect:
                    this.clipRegion2.Intersect(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Union:
                    this.clipRegion2.Union(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Xor:
                    this.clipRegion2.Xor(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Exclude:
                    this.clipRegion2.Exclude(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Complement:
                    this.clipRegion2.Complement(A_0);
                    return;
                default:
                    return;
            }
        }

        private void CombineClipRegion(
          global::System.Drawing.Region A_0,
          global::System.Drawing.Drawing2D.CombineMode A_1)
        {
            this.clipDirty = false;
            switch (A_1)
            {
                case global::System.Drawing.Drawing2D.CombineMode.Replace:
                    this.clipRegion2.Dispose();
                    // Replace stores a clone, so later changes to clipRegion2 do not alter the
                    // caller's region object.
                    this.clipRegion2 = A_0.Clone();
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Intersect:
                    this.clipRegion2.Intersect(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Union:
                    this.clipRegion2.Union(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Xor:
                    this.clipRegion2.Xor(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Exclude:
                    this.clipRegion2.Exclude(A_0);
                    return;
                case global::System.Drawing.Drawing2D.CombineMode.Complement:
                    this.clipRegion2.Complement(A_0);
                    return;
                default:
                    return;
            }
        }
    }
}
