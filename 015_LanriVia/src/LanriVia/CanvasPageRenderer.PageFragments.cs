/*
 * Splits block and line-item rectangles across a vertical stack of pages and turns the pieces into
 * draw entries for a top area and a bottom area. PlaceFragments runs first. It walks the pages
 * from top to bottom, builds one BackgroundLayer or Cell for each page a rectangle crosses, and
 * stores the resulting Row or Column in rowMap or columnMap, keyed by the source object.
 * LayoutLines later reads those maps for one LayoutBlock. It emits ChildEntry items for the top
 * and ElementEntry items for the bottom, and stores the reserved heights on the block. Templates
 * from Measurer.mg are made in PlaceFragments, or lazily in LayoutLines when PlaceFragments ran
 * with layoutOnly set.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		/// <summary>
		/// Pages are laid end to end starting at y = 0, and each page index is used for both
		/// elements and pageSizes, so pageSizes needs at least elements.Length entries. Example:
		/// two pages 800 high and a block with Y 700 and height 200 give two pieces, Y 700–800 with
		/// pageTop 0 and Y 800–900 with pageTop 800.
		/// </summary>
		private void PlaceFragments(IRenderContext context, ICanvasElement[] elements, Size[] pageSizes, bool layoutOnly, Hashtable rowMap, Hashtable columnMap)
		{
			// When context.ᣁ() returns null, neither map gets any entries.
			if (context.ᣁ() == null)
			{
				return;
			}

			BlockBox[] blocks = context.ᣁ().bgp().ᜁ();
			for (int i = 0; i < blocks.Length; i++)
			{
				BlockBox block = blocks[i];
				RectangleF blockBounds = block.ᜅ().ᜁ();
				Row row = new Row(blockBounds);
				double pageTop = 0.0;
				for (int page = 0; page < elements.Length; page++)
				{
					double pageHeight = pageSizes[page].Height;
					RectangleF pageBounds = new RectangleF(0f, (float)pageTop, (float)pageSizes[page].Width, (float)pageSizes[page].Height);
					if (blockBounds.IntersectsWith(pageBounds))
					{
						RectangleF clip = blockBounds;
						clip.Intersect(pageBounds);
						BackgroundLayer layer = new BackgroundLayer(clip, null, pageTop, page, pageSizes[page].Width, pageSizes[page].Height);
						row.ᜂ(layer);
						if (!layoutOnly)
						{
							IPdfElement template = (IPdfElement)Measurer.mg(new SizeF((float)layer.ᜊ(), (float)layer.ᜋ()));
							layer.ᜇ(template);
							// The handoff to context.ᣉ().ᜂ is guarded by row.ᜃ() and followed by
							// row.ᜂ(true); LayoutLines repeats the same guard.
							if (!row.ᜃ())
							{
								context.ᣉ().ᜂ(row);
								row.ᜂ(true);
							}
						}
					}
					// pageTop advances on every page, crossed or not, so later pages keep their
					// absolute offset.
					pageTop += pageHeight;
				}
				// Every block gets a map entry even when it crossed no page; its row then holds no
				// pieces.
				rowMap[block] = row;
			}

			// Line items go through the same page walk as blocks, producing Cells in a Column and
			// filling columnMap.
			LineItem[] items = context.ᣁ().ᜟ().ᜁ();
			for (int i = 0; i < items.Length; i++)
			{
				LineItem item = items[i];
				RectangleF itemBounds = item.ᜃ().ᜁ();
				Column column = new Column(itemBounds);
				double pageTop = 0.0;
				for (int page = 0; page < elements.Length; page++)
				{
					double pageHeight = pageSizes[page].Height;
					RectangleF pageBounds = new RectangleF(0f, (float)pageTop, (float)pageSizes[page].Width, (float)pageSizes[page].Height);
					if (itemBounds.IntersectsWith(pageBounds))
					{
						RectangleF clip = itemBounds;
						clip.Intersect(pageBounds);
						Cell cell = new Cell(clip, null, pageTop, page, pageSizes[page].Width, pageSizes[page].Height);
						column.ᜂ(cell);
						if (!layoutOnly)
						{
							IPdfElement template = (IPdfElement)Measurer.mg(new SizeF((float)cell.ᜊ(), (float)cell.ᜋ()));
							cell.ᜇ(template);
							if (!column.ᜃ())
							{
								context.ᣋ().ᜂ(column);
								column.ᜂ(true);
							}
						}
					}
					pageTop += pageHeight;
				}
				columnMap[item] = column;
			}
		}

		private void LayoutLines(bool skipRepeated, bool renderRepeated, CanvasPageRenderer.LayoutBlock[] blocks, int blockIndex, Hashtable rowMap, Hashtable columnMap, bool stackRows, bool stackColumns, double scale, double pageHeight, float topMargin, float bottomMargin, PointF origin, IRenderContext context, ArrayList children, ArrayList elements, ref double headerOffset, ref double footerOffset)
		{
			// Both parts run only when skipRepeated is false, renderRepeated is true and
			// blockIndex lies inside blocks.
			if (!skipRepeated & renderRepeated && blocks != null && blockIndex < blocks.Length)
			{
				CanvasPageRenderer.LayoutBlock block = blocks[blockIndex];
				// Once IsVisible2(true) has been set on a block, later calls add no ChildEntry
				// items and only read back the stored height below.
				if (block != null && !block.IsVisible2())
				{
					BlockBox[] boxes = block.Transform.ᜁ();
					double total = 0.0;
					for (int i = 0; i < boxes.Length; i++)
					{
						BlockBox box = boxes[i];
						double offset = 0.0;
						if (rowMap[box] != null)
						{
							Row row = (Row)rowMap[box];
							BackgroundLayer[] layers = row.ᜂ();
							for (int j = 0; j < layers.Length; j++)
							{
								BackgroundLayer layer = layers[j];
								RectangleF bounds = layer.ᜇ();
								// With stackRows, every piece of every box goes below the previous
								// one; without it, each box starts again at 0 and boxes overlap.
								double current = stackRows ? total : offset;
								// This works out to -(bounds.Y - layer.ᜉ())·scale + current·scale
								// + topMargin.
								double top = -((bounds.Y - layer.ᜉ() - current) * scale - topMargin);
								PointF location = new PointF(origin.X, (float)top);
								SizeF size = new SizeF((float)(layer.ᜊ() * scale), (float)(layer.ᜋ() * scale));
								// The target sits below topMargin at the scaled running height;
								// for example, current 30, scale 0.5 and topMargin 10 give Y 25.
								RectangleF target = new RectangleF((float)(origin.X + bounds.X * scale), (float)(current * scale) + topMargin, (float)(bounds.Width * scale), (float)(bounds.Height * scale));
								// Templates are created here only for pieces that still lack one,
								// such as after a layoutOnly pass.
								if (layer.ᜌ() == null)
								{
									IPdfElement template = (IPdfElement)Measurer.mg(new SizeF((float)layer.ᜊ(), (float)layer.ᜋ()));
									layer.ᜇ(template);
									if (!row.ᜃ())
									{
										context.ᣉ().ᜂ(row);
										row.ᜂ(true);
									}
								}

								CanvasPageRenderer.ChildEntry entry = new CanvasPageRenderer.ChildEntry();
								entry.Origin = location;
								entry.Extent = size;
								entry.Style = layer.ᜌ();
								entry.Bounds = target;
								children.Add(entry);

								if (stackRows)
								{
									total += layer.ᜇ().Height;
								}
								else
								{
									offset += layer.ᜇ().Height;
								}
								block.IsVisible2(true);
							}
						}
						if (!stackRows)
						{
							// Without stacking, the reserved height is the tallest box. Box pieces
							// of 30 and 20 give 50, a second box of 40 leaves 50, and scale 0.5
							// stores 25.
							total = Math.Max(total, offset);
						}
					}
					if (block.IsVisible2())
					{
						block.Opacity(total * scale);
					}
				}
				if (block != null)
				{
					// headerOffset is read whenever the block exists, so a second call returns the
					// stored value without adding entries.
					headerOffset = block.Opacity();
				}
			}

			if (!skipRepeated & renderRepeated && blocks != null && blockIndex < blocks.Length)
			{
				CanvasPageRenderer.LayoutBlock block = blocks[blockIndex];
				if (block != null && !block.IsClosed())
				{
					LineItem[] startItems = block.StartPoints.ᜁ();
					double total = 0.0;
					for (int i = 0; i < startItems.Length; i++)
					{
						LineItem item = startItems[i];
						double offset = 0.0;
						if (columnMap[item] != null)
						{
							Column column = (Column)columnMap[item];
							Cell[] cells = column.ᜂ();
							// Cells are walked from last to first, so the last piece sits on the
							// bottom edge and earlier ones stack above it.
							for (int j = cells.Length - 1; j >= 0; j--)
							{
								Cell cell = cells[j];
								RectangleF bounds = cell.ᜇ();
								double current = stackColumns ? total : offset;
								// Mirrors the header formula but aligns the piece against
								// pageHeight minus bottomMargin, working in unscaled units before
								// the final multiply by scale.
								double top = -((bounds.Y - cell.ᜉ()) - (pageHeight / scale - bottomMargin / scale - current - bounds.Height)) * scale;
								PointF location = new PointF(origin.X, (float)top);
								SizeF size = new SizeF((float)(cell.ᜊ() * scale), (float)(cell.ᜋ() * scale));
								// The target's Y is measured up from the page bottom: pageHeight
								// 842, bottomMargin 20, scale 1, current 0 and height 30 give 792.
								RectangleF target = new RectangleF((float)(origin.X + bounds.X * scale), (float)(pageHeight - bottomMargin - (current + bounds.Height) * scale), (float)(bounds.Width * scale), (float)(bounds.Height * scale));
								if (cell.ᜌ() == null)
								{
									IPdfElement template = (IPdfElement)Measurer.mg(new SizeF((float)cell.ᜊ(), (float)cell.ᜋ()));
									cell.ᜇ(template);
									if (!column.ᜃ())
									{
										context.ᣋ().ᜂ(column);
										column.ᜂ(true);
									}
								}

								CanvasPageRenderer.ElementEntry entry = new CanvasPageRenderer.ElementEntry();
								entry.Origin = location;
								entry.Extent = size;
								entry.Style = cell.ᜌ();
								entry.Bounds = target;
								elements.Add(entry);

								if (stackColumns)
								{
									total += cell.ᜇ().Height;
								}
								else
								{
									offset += cell.ᜇ().Height;
								}
								block.IsClosed(true);
							}
						}
						if (!stackColumns)
						{
							total = Math.Max(total, offset);
						}
					}

					// End items only add to the reserved height; nothing is drawn for them here.
					// An item without an entry in columnMap adds nothing.
					LineItem[] endItems = block.EndPoints.ᜁ();
					for (int i = 0; i < endItems.Length; i++)
					{
						LineItem item = endItems[i];
						if (columnMap[item] == null)
						{
							continue;
						}
						double offset = 0.0;
						Cell[] cells = ((Column)columnMap[item]).ᜂ();
						for (int j = 0; j < cells.Length; j++)
						{
							Cell cell = cells[j];
							if (stackColumns)
							{
								total += cell.ᜇ().Height;
							}
							else
							{
								offset += cell.ᜇ().Height;
							}
							block.IsClosed(true);
						}
						if (!stackColumns)
						{
							total = Math.Max(total, offset);
						}
					}

					// Rotation keeps the reserved bottom height; footerOffset reads it back on
					// every call, as headerOffset does with Opacity.
					if (block.IsClosed())
					{
						block.Rotation(total * scale);
					}
				}
				if (block != null)
				{
					footerOffset = block.Rotation();
				}
			}
		}
	}
}
