/*
 * ComposeImages turns an array of images into nodes and hands them to LayoutElements. PlaceImages
 * lays the item sizes out as one vertical stack at X 0 and cuts it against the page layout's flow
 * regions and then its repeated areas. Each item that intersects a region gets an entry with the
 * overlap, its stack offset and its index. Unless skipCanvases is set, each entry also gets its
 * own RepeatingCanvas. The first such canvas causes the region's collection to be attached to the
 * context's watermark or border. Results go into pageCells and areaColumns keyed by region.
 */
namespace LanriVia
{
    using System;

    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        public INode ComposeImages(System.Drawing.PointF location, System.Drawing.Image[] sourceImages, System.Drawing.Size[] imageSizes, float availableWidth, float horizontalSpacing, float verticalSpacing, RenderContext renderContext, System.Drawing.RectangleF clipRect, out int lastIndex, out System.Drawing.RectangleF usedArea, out System.Drawing.RectangleF[] imageAreas)
        {
            INode[] images = null;
            int i = 0;
            // A null array and an empty array raise the same exception.
            if (sourceImages == null)
            {
                throw new Exception("No images provided!");
            }
            else if (sourceImages.Length == 0)
            {
                throw new Exception("No images provided!");
            }

            images = new INode[sourceImages.Length];
            for (; i < sourceImages.Length; i++)
            {
                // Node i is built from image i, so node indices match sourceImages and imageSizes.
                INode imageNode = ImageNodeFactory.CreateFromImage(sourceImages[i]);
                images[i] = imageNode;
            }

            return this.LayoutElements(location, images, imageSizes, availableWidth, horizontalSpacing, verticalSpacing, renderContext, clipRect, out lastIndex, out usedArea, out imageAreas);
        }

        private void PlaceImages(RenderContext context, INode[] nodes, System.Drawing.Size[] sizes, bool skipCanvases, System.Collections.Hashtable pageCells, System.Collections.Hashtable areaColumns)
        {
            FlowItem[] pages = null;
            int i = 0;
            FlowItem page = null;
            System.Drawing.RectangleF pageArea = default(System.Drawing.RectangleF);
            System.Drawing.RectangleF itemArea = default(System.Drawing.RectangleF);

            CellCollection pesinfo = null;
            double contentY = 0, height = 0;
            int yOffset = -1;

            Cell2[] arptareas = null;
            Cell2 rptArea = null;
            ColumnCollection colInfo = null;
            double rowY = 0, tableOffset = 0;
            int pageTblNo = -1;
            System.Drawing.RectangleF tableArea = default(System.Drawing.RectangleF);
            System.Drawing.RectangleF rowArea = default(System.Drawing.RectangleF);

            TableColumn rptInfo = null;
            // Without a page layout, neither hashtable is touched.
            if (context.GetPageLayout() == null)
            {
                return;
            }

            pages = context.GetPageLayout().GetFlowItems().ToArray();
            for (i = 0; i < pages.Length; i++)
            {
                page = pages[i];
                pageArea = page.GetRegion();
                pesinfo = new CellCollection(pageArea);
                // The stack offset and index restart for each region, so every region is tested
                // against the whole stack from the top.
                contentY = 0d;
                yOffset = -1;
                foreach (var node in nodes)
                {
                    yOffset++;
                    // sizes is indexed by the node's position, so it needs at least as many
                    // entries as nodes.
                    height = sizes[yOffset].Height;
                    // Items stack downwards: heights 100, 50 and 80 give Y 0, 100 and 150. A
                    // region spanning Y 120 to 200 meets the second and third items, as long as it
                    // also overlaps them horizontally.
                    itemArea = new System.Drawing.RectangleF(0f, (float)contentY, (float)sizes[yOffset].Width, (float)sizes[yOffset].Height);
                    if (pageArea.IntersectsWith(itemArea))
                    {
                        System.Drawing.RectangleF interArea = pageArea;
                        // The cell keeps only the part of the item inside the region.
                        interArea.Intersect(itemArea);
                        var cpceinfo = new TableCell(interArea, null, contentY, yOffset, sizes[yOffset].Width, sizes[yOffset].Height);
                        pesinfo.AddCell(cpceinfo);
                        if (skipCanvases == false)
                        {
                            // The canvas size is taken from the cell's Y and Scale values.
                            var canvas = (RepeatingCanvas)this.pageState.WrapSizeBox(new System.Drawing.SizeF((float)cpceinfo.Y, (float)cpceinfo.Scale));
                            cpceinfo.Owner = canvas;
                            // IsSealed makes the watermark attach happen once per collection, on
                            // its first canvas.
                            if (!pesinfo.IsSealed)
                            {
                                context.GetWatermark().Attach(pesinfo);
                                pesinfo.IsSealed = true;
                            }
                        }
                    }
                    contentY += height;
                }

                // Every region gets an entry, even an empty collection when no item intersects; a
                // repeated key overwrites the earlier value.
                pageCells[page] = pesinfo;
            }

            // Repeated areas go through the same slicing, using columns and the context's border.
            arptareas = context.GetPageLayout().GetRepeatedAreas().ToArray();
            for (i = 0; i < arptareas.Length; i++)
            {
                rptArea = arptareas[i];
                tableArea = rptArea.GetRegion();
                colInfo = new ColumnCollection(tableArea);
                rowY = 0d;
                pageTblNo = -1;
                foreach (var node in nodes)
                {
                    pageTblNo++;
                    tableOffset = sizes[pageTblNo].Height;
                    rowArea = new System.Drawing.RectangleF(0f, (float)rowY, (float)sizes[pageTblNo].Width, (float)sizes[pageTblNo].Height);
                    if (tableArea.IntersectsWith(rowArea))
                    {
                        System.Drawing.RectangleF interArea = tableArea;
                        interArea.Intersect(rowArea);
                        rptInfo = new TableColumn(interArea, null, rowY, pageTblNo, sizes[pageTblNo].Width, sizes[pageTblNo].Height);
                        colInfo.AddColumn(rptInfo);
                        if (skipCanvases == false)
                        {
                            var canvas = (RepeatingCanvas)this.pageState.WrapSizeBox(new System.Drawing.SizeF((float)rptInfo.Y, (float)rptInfo.Scale));
                            rptInfo.Owner = canvas;
                            // IsFrozen limits the border attach to the first canvas in the area.
                            if (!colInfo.IsFrozen)
                            {
                                context.GetBorder().Attach(colInfo);
                                colInfo.IsFrozen = true;
                            }
                        }
                    }
                    rowY += tableOffset;
                }

                // Stored per repeated area even when no item reached it.
                areaColumns[rptArea] = colInfo;
            }
        }
    }
}
