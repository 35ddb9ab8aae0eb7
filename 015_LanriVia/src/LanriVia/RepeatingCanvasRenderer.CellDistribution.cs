/*
 * Stacks the page frames top to bottom by their sizes and clips each rectangle set and box set
 * against every frame it crosses. The resulting pieces are stored in RowFragment and ColumnBox
 * objects, kept in the two hashtables keyed by set. LayoutRowGroup must run after DistributeCells,
 * because it reads those hashtables to turn each piece into a scaled child item: header pieces go
 * from the top margin down, and footer pieces go from the bottom margin up. Canvases come from
 * layoutContext.mg, made early in vertical mode or later when first needed. Each fragment or
 * column is registered with the context once, guarded by its own flag.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        /// <summary>
        /// Only frames.Length is read from frames, so sizes needs at least that many entries. Each
        /// set's entry in the hashtables is overwritten on every call.
        /// </summary>
        private void DistributeCells(RenderContext context, FrameSequence[] frames, Size[] sizes, bool horizontal, Hashtable rowFragments, Hashtable columnBoxes)
        {
            // When ᣁ() is null nothing is added, so LayoutRowGroup later finds no pieces in the
            // hashtables.
            if (context.ᣁ() == null)
            {
                return;
            }

            RectangleSet[] rectangleSets = context.ᣁ().bgp().ᜁ();
            for (int setIndex = 0; setIndex < rectangleSets.Length; setIndex++)
            {
                RectangleSet rectangleSet = rectangleSets[setIndex];
                RectangleF setBounds = rectangleSet.ᜅ().ᜁ();
                RowFragment fragment = new RowFragment(setBounds);
                // offset is the top of the current frame in the unscaled stack and grows by each
                // frame's full height whether or not the set touches it; index always equals
                // frameIndex.
                double offset = 0d;
                int index = -1;
                for (int frameIndex = 0; frameIndex < frames.Length; frameIndex++)
                {
                    index++;
                    double height = sizes[frameIndex].Height;
                    RectangleF frameBounds = new RectangleF(0f, (float)offset, (float)sizes[frameIndex].Width, (float)sizes[frameIndex].Height);
                    // Example: heights 100 and 200 place frames at 0–100 and 100–300. A set
                    // spanning 150–250 meets only the second frame, so it gives one band clipped
                    // to 150–250 with offset 100 and index 1. IntersectsWith is strict, so a set
                    // that only touches a frame edge yields no band.
                    if (setBounds.IntersectsWith(frameBounds))
                    {
                        RectangleF intersection = setBounds;
                        intersection.Intersect(frameBounds);
                        BandRun band = new BandRun(intersection, null, offset, index, sizes[frameIndex].Width, sizes[frameIndex].Height);
                        fragment.ᜂ(band);
                        // Canvases are made here only in vertical mode; otherwise the ᜌ() null
                        // checks in LayoutRowGroup create them on first layout.
                        if (!horizontal)
                        {
                            PageCanvasElement canvas = (PageCanvasElement)(object)layoutContext.mg(new SizeF((float)band.ᜊ(), (float)band.ᜋ()));
                            band.ᜇ(canvas);
                            // The flag stops a fragment with several bands from being added to
                            // context.ᣉ() more than once.
                            if (!fragment.ᜃ())
                            {
                                context.ᣉ().ᜂ(fragment);
                                fragment.ᜂ(true);
                            }
                        }
                    }
                    offset += height;
                }
                // Stored even when no frame was crossed, so every set gets a fragment, possibly an
                // empty one.
                rowFragments[rectangleSet] = fragment;
            }

            // Same walk for box sets, producing the DecorationRun pieces that LayoutRowGroup
            // places as footer records.
            BoxSet[] boxSets = context.ᣁ().ᜟ().ᜁ();
            for (int setIndex = 0; setIndex < boxSets.Length; setIndex++)
            {
                BoxSet boxSet = boxSets[setIndex];
                RectangleF setBounds = boxSet.ᜃ().ᜁ();
                ColumnBox column = new ColumnBox(setBounds);
                double offset = 0d;
                int index = -1;
                for (int frameIndex = 0; frameIndex < frames.Length; frameIndex++)
                {
                    index++;
                    double height = sizes[frameIndex].Height;
                    RectangleF frameBounds = new RectangleF(0f, (float)offset, (float)sizes[frameIndex].Width, (float)sizes[frameIndex].Height);
                    if (setBounds.IntersectsWith(frameBounds))
                    {
                        RectangleF intersection = setBounds;
                        intersection.Intersect(frameBounds);
                        DecorationRun run = new DecorationRun(intersection, null, offset, index, sizes[frameIndex].Width, sizes[frameIndex].Height);
                        column.ᜂ(run);
                        if (!horizontal)
                        {
                            PageCanvasElement canvas = (PageCanvasElement)(object)layoutContext.mg(new SizeF((float)run.ᜊ(), (float)run.ᜋ()));
                            run.ᜇ(canvas);
                            if (!column.ᜃ())
                            {
                                context.ᣋ().ᜂ(column);
                                column.ᜂ(true);
                            }
                        }
                    }
                    offset += height;
                }
                columnBoxes[boxSet] = column;
            }
        }

        private void LayoutRowGroup(bool horizontal, bool repeatRows, LayoutRow[] rows, int rowIndex, Hashtable rowFragments, Hashtable columnBoxes, bool stackRows, bool stackColumns, double scale, double pageHeight, float topMargin, float bottomMargin, PointF origin, RenderContext context, ArrayList entries, ArrayList records, ref double headerHeight, ref double footerHeight)
        {
            // In these cases nothing is laid out and headerHeight and footerHeight keep the
            // caller's values.
            if (horizontal || !repeatRows || rows == null || rowIndex >= rows.Length)
            {
                return;
            }

            LayoutRow row = rows[rowIndex];
            if (row == null)
            {
                return;
            }

            // row.Visible() and row.Opacity() act as a done flag and a stored header height, so
            // header entries are built only on the first call that finds bands.
            if (!row.Visible())
            {
                RectangleSet[] rectangleSets = row.Layout.ᜁ();
                double total = 0d;
                for (int setIndex = 0; setIndex < rectangleSets.Length; setIndex++)
                {
                    RectangleSet rectangleSet = rectangleSets[setIndex];
                    double offset = 0d;
                    if (rowFragments[rectangleSet] != null)
                    {
                        RowFragment fragment = (RowFragment)rowFragments[rectangleSet];
                        BandRun[] bands = fragment.ᜂ();
                        for (int bandIndex = 0; bandIndex < bands.Length; bandIndex++)
                        {
                            BandRun band = bands[bandIndex];
                            RectangleF bounds = band.ᜇ();
                            // With stackRows the sets follow one another down the page; otherwise
                            // each set starts again at the top margin and the header is as tall as
                            // the tallest set.
                            double shift = stackRows ? total : offset;
                            // Example: bounds.Y 150, band.ᜉ() 100, shift 0, scale 0.5, topMargin
                            // 20 gives top = -((50 × 0.5) - 20) = -5, while the area starts at 0 ×
                            // 0.5 + 20 = 20.
                            double top = -((bounds.Y - band.ᜉ() - shift) * scale - topMargin);
                            PointF location = new PointF(origin.X, (float)top);
                            SizeF size = new SizeF((float)(band.ᜊ() * scale), (float)(band.ᜋ() * scale));
                            RectangleF area = new RectangleF((float)(origin.X + bounds.X * scale), (float)(shift * scale) + topMargin, (float)(bounds.Width * scale), (float)(bounds.Height * scale));
                            // A band without a canvas, as in horizontal mode, gets one here, and
                            // its fragment is registered under the same once-only flag.
                            if (band.ᜌ() == null)
                            {
                                PageCanvasElement canvas = (PageCanvasElement)(object)layoutContext.mg(new SizeF((float)band.ᜊ(), (float)band.ᜋ()));
                                band.ᜇ(canvas);
                                if (!fragment.ᜃ())
                                {
                                    context.ᣉ().ᜂ(fragment);
                                    fragment.ᜂ(true);
                                }
                            }
                            ChildEntry entry = new ChildEntry();
                            entry.Location = location;
                            entry.Size = size;
                            entry.Style = band.ᜌ();
                            entry.Bounds = area;
                            entries.Add(entry);
                            if (stackRows)
                            {
                                total += band.ᜇ().Height;
                            }
                            else
                            {
                                offset += band.ᜇ().Height;
                            }
                            // The flag is set only if at least one band exists. A row whose sets
                            // yield no bands is rescanned on later calls and keeps its earlier
                            // Opacity value.
                            row.Visible(true);
                        }
                    }
                    if (!stackRows)
                    {
                        total = Math.Max(total, offset);
                    }
                }
                if (row.Visible())
                {
                    row.Opacity(total * scale);
                }
            }
            // Reads the stored value, so later calls return the height computed the first time.
            headerHeight = row.Opacity();

            // row.Locked() and row.Depth() play the same role for the footer as Visible and
            // Opacity do for the header.
            if (!row.Locked())
            {
                BoxSet[] startSets = row.StartTransform.ᜁ();
                double total = 0d;
                for (int setIndex = 0; setIndex < startSets.Length; setIndex++)
                {
                    BoxSet boxSet = startSets[setIndex];
                    double offset = 0d;
                    if (columnBoxes[boxSet] != null)
                    {
                        ColumnBox column = (ColumnBox)columnBoxes[boxSet];
                        DecorationRun[] runs = column.ᜂ();
                        // Walking backwards puts the last run against the bottom margin and stacks
                        // the earlier runs above it.
                        for (int runIndex = runs.Length - 1; runIndex >= 0; runIndex--)
                        {
                            DecorationRun run = runs[runIndex];
                            RectangleF bounds = run.ᜇ();
                            double shift = stackColumns ? total : offset;
                            // Example: pageHeight 800, bottomMargin 20, scale 0.5, shift 0 and
                            // bounds.Height 60 give an area top of 800 - 20 - 30 = 750, so the
                            // piece ends exactly at 780.
                            double top = -(bounds.Y - run.ᜉ() - (pageHeight / scale - bottomMargin / scale - shift - bounds.Height)) * scale;
                            PointF location = new PointF(origin.X, (float)top);
                            SizeF size = new SizeF((float)(run.ᜊ() * scale), (float)(run.ᜋ() * scale));
                            RectangleF area = new RectangleF((float)(origin.X + bounds.X * scale), (float)(pageHeight - bottomMargin - (shift + bounds.Height) * scale), (float)(bounds.Width * scale), (float)(bounds.Height * scale));
                            if (run.ᜌ() == null)
                            {
                                PageCanvasElement canvas = (PageCanvasElement)(object)layoutContext.mg(new SizeF((float)run.ᜊ(), (float)run.ᜋ()));
                                run.ᜇ(canvas);
                                if (!column.ᜃ())
                                {
                                    context.ᣋ().ᜂ(column);
                                    column.ᜂ(true);
                                }
                            }
                            ChildRecord record = new ChildRecord();
                            record.Location = location;
                            record.Size = size;
                            record.Style = run.ᜌ();
                            record.Bounds = area;
                            records.Add(record);
                            if (stackColumns)
                            {
                                total += run.ᜇ().Height;
                            }
                            else
                            {
                                offset += run.ᜇ().Height;
                            }
                            row.Locked(true);
                        }
                    }
                    if (!stackColumns)
                    {
                        total = Math.Max(total, offset);
                    }
                }

                // End sets add only to the footer height; no records are produced for them.
                BoxSet[] endSets = row.EndTransform.ᜁ();
                for (int setIndex = 0; setIndex < endSets.Length; setIndex++)
                {
                    BoxSet boxSet = endSets[setIndex];
                    if (columnBoxes[boxSet] == null)
                    {
                        continue;
                    }
                    double offset = 0d;
                    DecorationRun[] runs = ((ColumnBox)columnBoxes[boxSet]).ᜂ();
                    for (int runIndex = 0; runIndex < runs.Length; runIndex++)
                    {
                        DecorationRun run = runs[runIndex];
                        if (stackColumns)
                        {
                            total += run.ᜇ().Height;
                        }
                        else
                        {
                            offset += run.ᜇ().Height;
                        }
                        row.Locked(true);
                    }
                    if (!stackColumns)
                    {
                        total = Math.Max(total, offset);
                    }
                }

                if (row.Locked())
                {
                    row.Depth(total * scale);
                }
            }
            // The footer height is returned from the stored value in the same way as headerHeight.
            footerHeight = row.Depth();
        }
    }
}
