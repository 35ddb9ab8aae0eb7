/*
 * Positions the table cells and columns attached to one line of a flowed layout, queues each
 * placement, and later draws the queue. ArrangeLines works in two independent passes over
 * lines[lineIndex]. The first pass places cells top-down from topOffset and caches the line's
 * total height in Scale. The second pass places columns bottom-up from pageHeight minus
 * bottomOffset and caches their height in Offset. EmitPlacedItems must run afterwards: it sends
 * every queued BoxInfo and PlacedBlock to LayoutChildElements on the target and empties both
 * lists.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// Returns results in two ways. Geometry is appended to placedBoxes and placedBlocks, while
        /// the cached height of the line's cells and columns comes back through lineScale and
        /// lineOffset. Those refs are left unchanged when isContinuation is true, arrange is false,
        /// lines is null, lineIndex is out of range or the slot is null.
        /// </summary>
        private void ArrangeLines(bool isContinuation, bool arrange, ElementState[] lines, int lineIndex, Hashtable cellGroups, Hashtable columnGroups, bool stackCells, bool stackColumns, double scale, double pageHeight, float topOffset, float bottomOffset, PointF origin, RenderContext context, ArrayList placedBoxes, ArrayList placedBlocks, ref double lineScale, ref double lineOffset)
        {
            if (!isContinuation && arrange && lines != null && lineIndex < lines.Length)
            {
                ElementState line = lines[lineIndex];
                // IsSelected marks a line whose cells were already placed. On a later call the
                // cell pass is skipped and only the cached Scale is reported, so no cell is queued
                // twice.
                if (line != null && !line.IsSelected)
                {
                    FlowItem[] items = line.Children.ToArray();
                    double lineHeight = 0d;
                    // In stacking mode lineHeight runs across every item, so cells follow one
                    // another down the whole line. Otherwise each item restarts at itemHeight 0
                    // and the line takes the tallest item. For example, item A with cells 10 and
                    // 20 and item B with one cell of 15 give offsets 0, 10, 0 and height 30 when
                    // not stacked, and offsets 0, 10, 30 and height 45 when stacked.
                    foreach (FlowItem item in items)
                    {
                        double itemHeight = 0d;
                        // Items with no entry in cellGroups add nothing to the height and queue
                        // nothing.
                        if (cellGroups[item] != null)
                        {
                            CellCollection cells = (CellCollection)cellGroups[item];
                            TableCell[] cellArray = cells.ToCellArray;
                            for (int i = 0; i < cellArray.Length; i++)
                            {
                                TableCell cell = cellArray[i];
                                RectangleF bounds = cell.Bounds;
                                double offset = stackCells ? lineHeight : itemHeight;
                                // Measured from the top edge: for example bounds.Y 10, cell.X 2,
                                // offset 3, scale 2 and topOffset 5 gives -((10-2-3)*2-5) = -5.
                                double top = -((bounds.Y - cell.X - offset) * scale - topOffset);
                                PointF location = new PointF(origin.X, (float)top);
                                SizeF size = new SizeF((float)(cell.Y * scale), (float)(cell.Scale * scale));
                                // The box's Y starts at topOffset and moves down by the unscaled
                                // offset times scale, so cells queued earlier sit above later
                                // ones.
                                RectangleF box = new RectangleF((float)(origin.X + bounds.X * scale), (float)(offset * scale) + topOffset, (float)(bounds.Width * scale), (float)(bounds.Height * scale));

                                // The owner canvas is created only once per cell, from its
                                // unscaled cell.Y and cell.Scale, and is reused on later calls.
                                // The collection is attached to the context's watermark only once,
                                // with IsSealed as the guard.
                                if (cell.Owner == null)
                                {
                                    RepeatingCanvas canvas = (RepeatingCanvas)pageState.WrapSizeBox(new SizeF((float)cell.Y, (float)cell.Scale));
                                    cell.Owner = canvas;
                                    if (!cells.IsSealed)
                                    {
                                        context.GetWatermark().Attach(cells);
                                        cells.IsSealed = true;
                                    }
                                }

                                BoxInfo info = new BoxInfo();
                                info.Location = location;
                                info.Size = size;
                                info.Appearance = cell.Owner;
                                info.Bounds = box;
                                placedBoxes.Add(info);

                                if (stackCells)
                                {
                                    lineHeight += bounds.Height;
                                }
                                else
                                {
                                    itemHeight += bounds.Height;
                                }
                                // The line is marked only once it has at least one cell. A line
                                // with no cells keeps its earlier Scale and is examined again on
                                // the next call.
                                line.IsSelected = true;
                            }
                        }
                        if (!stackCells)
                        {
                            lineHeight = Math.Max(lineHeight, itemHeight);
                        }
                    }
                    if (line.IsSelected)
                    {
                        // The stored height is already in page units. With lineHeight 45 and scale
                        // 2, Scale becomes 90.
                        line.Scale = lineHeight * scale;
                    }
                }
                // This runs even when the cell pass was skipped, so a selected line still reports
                // its cached Scale.
                if (line != null)
                {
                    lineScale = line.Scale;
                }
            }

            if (!isContinuation && arrange && lines != null && lineIndex < lines.Length)
            {
                ElementState state = lines[lineIndex];
                // IsLocked plays the role for columns that IsSelected plays for cells. It is
                // independent of it, so one pass can run while the other is skipped.
                if (state != null && !state.IsLocked)
                {
                    Cell2[] startMarkers = state.StartMarker.ToArray();
                    double blockHeight = 0d;
                    foreach (Cell2 marker in startMarkers)
                    {
                        double columnHeight = 0d;
                        if (columnGroups[marker] != null)
                        {
                            ColumnCollection columns = (ColumnCollection)columnGroups[marker];
                            TableColumn[] columnArray = columns.ToColumnArray;
                            // Columns are walked from last to first and measured up from the
                            // bottom. When stacking, the last column gets offset 0 and sits
                            // nearest the bottom margin, and earlier columns are placed above it.
                            for (int i = columnArray.Length - 1; i >= 0; i--)
                            {
                                TableColumn column = columnArray[i];
                                RectangleF bounds = column.Bounds;
                                double offset = stackColumns ? blockHeight : columnHeight;
                                // Mirrors the cell formula, but measured from the bottom margin.
                                // For example, bounds.Y 10, column.X 2, pageHeight 800,
                                // bottomOffset 20, offset 10, height 30 and scale 2 give
                                // -(10-2-(400-10-10-30))*2 = 684.
                                double top = -(bounds.Y - column.X - (pageHeight / scale - bottomOffset / scale - offset - bounds.Height)) * scale;
                                PointF location = new PointF(origin.X, (float)top);
                                SizeF size = new SizeF((float)(column.Y * scale), (float)(column.Scale * scale));
                                // With the same numbers, the box's Y is 800-20-(10+30)*2 = 700, so
                                // its lower edge lies exactly at the bottom margin plus the scaled
                                // offset.
                                RectangleF box = new RectangleF((float)(origin.X + bounds.X * scale), (float)(pageHeight - bottomOffset - (offset + bounds.Height) * scale), (float)(bounds.Width * scale), (float)(bounds.Height * scale));

                                if (column.Owner == null)
                                {
                                    RepeatingCanvas canvas = (RepeatingCanvas)pageState.WrapSizeBox(new SizeF((float)column.Y, (float)column.Scale));
                                    column.Owner = canvas;
                                    // Like cells, each column collection is attached only once,
                                    // here to the context's border, with IsFrozen as the guard.
                                    if (!columns.IsFrozen)
                                    {
                                        context.GetBorder().Attach(columns);
                                        columns.IsFrozen = true;
                                    }
                                }

                                PlacedBlock block = new PlacedBlock();
                                block.Origin = location;
                                block.Extent = size;
                                block.Appearance = column.Owner;
                                block.Bounds = box;
                                placedBlocks.Add(block);

                                if (stackColumns)
                                {
                                    blockHeight += bounds.Height;
                                }
                                else
                                {
                                    columnHeight += bounds.Height;
                                }
                                state.IsLocked = true;
                            }
                        }
                        // Height is combined exactly as for cells: it runs through all markers
                        // when stacking, or takes the tallest marker otherwise.
                        if (!stackColumns)
                        {
                            blockHeight = Math.Max(blockHeight, columnHeight);
                        }
                    }

                    // End markers add their columns' heights to the offset but queue nothing to
                    // draw. A marker without an entry in columnGroups adds nothing.
                    Cell2[] endMarkers = state.EndMarker.ToArray();
                    foreach (Cell2 marker in endMarkers)
                    {
                        if (columnGroups[marker] == null)
                        {
                            continue;
                        }
                        double columnHeight = 0d;
                        TableColumn[] columnArray = ((ColumnCollection)columnGroups[marker]).ToColumnArray;
                        for (int i = 0; i < columnArray.Length; i++)
                        {
                            TableColumn column = columnArray[i];
                            if (stackColumns)
                            {
                                blockHeight += column.Bounds.Height;
                            }
                            else
                            {
                                columnHeight += column.Bounds.Height;
                            }
                            state.IsLocked = true;
                        }
                        if (!stackColumns)
                        {
                            blockHeight = Math.Max(blockHeight, columnHeight);
                        }
                    }

                    // The scaled total includes the heights added by end markers. Nothing is
                    // stored when no marker had any columns.
                    if (state.IsLocked)
                    {
                        state.Offset = blockHeight * scale;
                    }
                }
                if (state != null)
                {
                    // Reports the cached Offset even when the column pass was skipped because the
                    // state was already locked.
                    lineOffset = state.Offset;
                }
            }
        }

        /// <summary>
        /// All boxes are drawn before any blocks, each with the location, size, appearance and
        /// bounds worked out by ArrangeLines.
        /// </summary>
        private void EmitPlacedItems(CanvasContent target, RenderContext context, ArrayList boxes, ArrayList blocks)
        {
            foreach (BoxInfo box in boxes)
            {
                (target as ElementLayouter).LayoutChildElements(box.Location, box.Size, (ElementGroup)box.Appearance, context, box.Bounds);
            }
            // Clearing lets the same lists be reused for the next round of ArrangeLines without
            // drawing anything twice.
            boxes.Clear();

            foreach (PlacedBlock block in blocks)
            {
                (target as ElementLayouter).LayoutChildElements(block.Origin, block.Extent, (ElementGroup)block.Appearance, context, block.Bounds);
            }
            // After this call both lists are empty whatever they held before.
            blocks.Clear();
        }
    }
}
