/*
 * Transfers laid-out content onto the page. RenderChildren draws queued child and element
 * placements. LayoutLines and RenderElement read the context's text layout and map each layout
 * rectangle to page coordinates as value × scale + origin, with offsetY also subtracted
 * vertically. LayoutLines trims each text line to the clip rectangle and records the visible part
 * as a text area. RenderElement turns layout slots into outline entries with page destinations,
 * nested by level through a stack the caller keeps between calls.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		/// <summary>
		/// Draws every child entry first and then every element entry through the target's
		/// RenderPlacement, so elements are drawn over children; target must be a
		/// CanvasPageRenderer.
		/// </summary>
		private void RenderChildren(ICanvasLayout target, IRenderContext context, ArrayList children, ArrayList elements)
		{
			foreach (ChildEntry child in children)
			{
				(target as CanvasPageRenderer).RenderPlacement(child.Origin, child.Extent, (ElementPlacement)child.Style, context, child.Bounds);
			}
			// The caller's lists are emptied here, so calling again with the same lists draws
			// nothing.
			children.Clear();
			foreach (ElementEntry entry in elements)
			{
				(target as CanvasPageRenderer).RenderPlacement(entry.Origin, entry.Extent, (ElementPlacement)entry.Style, context, entry.Bounds);
			}
			elements.Clear();
		}

		/// <summary>
		/// Does nothing when skip is set, when text output is disabled or has no lines, or when the
		/// element is neither an IElementKey nor an IPdfElement.
		/// </summary>
		private void LayoutLines(bool skip, ElementNode element, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			if (skip)
			{
				return;
			}
			if (context.GetTextLayout() == null || context.GetTextLayout().GetLines() == null || !context.IsTextEnabled())
			{
				return;
			}
			if (!(element is IElementKey) && !(element is IPdfElement))
			{
				return;
			}
			ICanvasLayout layout = element.GetCanvasLayout();
			LayoutLine2[] lines = context.GetTextLayout().GetLines();
			for (int i = 0; i < lines.Length; i++)
			{
				LayoutLine2 line = lines[i];
				RectangleF bounds = line.GetBounds();
				// This first clip test uses the line's unscaled layout bounds, before they are
				// mapped to page coordinates below.
				if (!context.IgnoresClip() && context.GetClip().IsOutside((double)bounds.X, (double)bounds.Y, (double)bounds.Width, (double)bounds.Height))
				{
					continue;
				}
				layout.GetBounds();
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double height = bounds.Height * scaleY;
				double left = bounds.X * scaleX + origin.X;
				double width = bounds.Width * scaleX;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;

				// A line is kept when its top or bottom edge lies within the clip, or when it
				// covers the whole clip span; the horizontal test below works the same way.
				bool topInside = top >= clipTop && top <= clipTop + clipHeight;
				bool bottomInside = top + height >= clipTop && top + height <= clipTop + clipHeight;
				bool spansVertically = top < clipTop && top + height > clipTop + clipHeight;
				if (!topInside && !bottomInside && !spansVertically)
				{
					continue;
				}
				bool leftInside = left >= clipLeft && left <= clipLeft + clipWidth;
				bool rightInside = left + width >= clipLeft && left + width <= clipLeft + clipWidth;
				bool spansHorizontally = left < clipLeft && left + width > clipLeft + clipWidth;
				if (!leftInside && !rightInside && !spansHorizontally)
				{
					continue;
				}

				string text = line.GetText();
				double areaTop;
				double areaHeight;
				// Trims the line to the clip: with the clip at Y 100..300, a line at top 280 with
				// height 40 overflows by 20 and keeps height 20, while a line at top 90 with
				// height 30 starts at 100 with height 20.
				if (topInside)
				{
					areaTop = top;
					double overflow = top + height - (clip.Y + clip.Height);
					areaHeight = overflow > 0.0 ? height - overflow : height;
				}
				else if (bottomInside)
				{
					areaTop = clipTop;
					areaHeight = top + height - clipTop;
				}
				else
				{
					areaTop = clipTop;
					areaHeight = clipHeight;
				}

				double areaLeft;
				double areaWidth;
				if (leftInside)
				{
					areaLeft = left;
					double overflow = left + width - (clipLeft + clipWidth);
					areaWidth = overflow > 0.0 ? width - overflow : width;
				}
				else if (rightInside)
				{
					areaLeft = clipLeft;
					areaWidth = left + width - areaLeft;
				}
				else
				{
					areaLeft = clipLeft;
					areaWidth = clipWidth;
				}

				RectangleF area = new RectangleF((float)areaLeft, (float)areaTop, (float)areaWidth, (float)areaHeight);
				// An element that is both an IElementKey and an IPdfElement is recorded only
				// through Measurer.
				if (element is IElementKey)
				{
					Measurer.AddTextArea(element as IElementKey, area, text);
				}
				else
				{
					IPdfElement pdfElement = element as IPdfElement;
					if (pdfElement != null)
					{
						pdfElement.GetTextItems().Add(new PositionedText(area, text));
					}
				}
			}
		}

		/// <summary>
		/// Builds one outline entry per slot whose mapped top-left point falls inside the clip, and
		/// needs a text layout with slots and an IElementKey element.
		/// </summary>
		private void RenderElement(ElementNode element, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, Stack parents, RectangleF clip)
		{
			bool nested = context.GetOptions().NestedOutline;
			if (context.GetTextLayout() == null)
			{
				return;
			}
			if (context.GetTextLayout().GetSlots() == null)
			{
				return;
			}
			if (!(element is IElementKey))
			{
				return;
			}
			ICanvasLayout layout = element.GetCanvasLayout();
			for (int i = 0; i < context.GetTextLayout().GetSlots().Count; i++)
			{
				LayoutSlot slot = (LayoutSlot)context.GetTextLayout().GetSlots().GetByIndex(i);
				uint level = slot.GetLevel();
				RectangleF bounds = slot.GetBounds();
				if (!context.IgnoresClip() && context.GetClip().IsOutside((double)bounds.X, (double)bounds.Y, (double)bounds.Width, (double)bounds.Height))
				{
					continue;
				}
				layout.GetBounds();
				double top = bounds.Y * scaleY + origin.Y - offsetY;
				double left = bounds.X * scaleX + origin.X;
				double clipTop = clip.Y;
				double clipHeight = clip.Height;
				double clipLeft = clip.X;
				double clipWidth = clip.Width;
				// Only the slot's top-left point is tested, and only the vertical values are
				// rounded to two decimals; the top may equal the clip top but not its bottom.
				if (Math.Round(top, 2) < Math.Round(clipTop, 2))
				{
					continue;
				}
				if (!(Math.Round(top, 2) < Math.Round(clipTop + clipHeight, 2)))
				{
					continue;
				}
				if (left < clipLeft)
				{
					continue;
				}
				if (!(left < clipLeft + clipWidth))
				{
					continue;
				}
				// Negative coordinates are raised to zero before the destination point is created.
				if (left < 0.0)
				{
					left = 0.0;
				}
				if (top < 0.0)
				{
					top = 0.0;
				}
				PageTarget destination = Measurer.CreateDestination(element as IElementKey, new PointF((float)left, (float)top));
				CanvasOwner parent = null;
				// Pops stack entries until one has a lower level than this slot and uses it as the
				// parent. With levels 1, 2, 2, 1, the first 2 nests under the first 1, the second
				// 2 pops that 2 and nests under the 1, and the last 1 pops both and becomes
				// top-level.
				if (nested)
				{
					while (parents.Count > 0)
					{
						ClipState current = (ClipState)parents.Peek();
						if (level > current.Index)
						{
							parent = current.Source;
							break;
						}
						parents.Pop();
					}
				}
				CanvasOwner entry;
				if (parent == null)
				{
					entry = Measurer.CreateDestination(slot.GetTitle(), destination);
				}
				else
				{
					entry = parent.GetChildren().Add(slot.GetTitle(), destination);
				}
				// Pushing the new entry keeps the levels on the stack strictly increasing from
				// bottom to top. The stack persists across calls, so nesting carries over between
				// elements.
				if (nested)
				{
					parents.Push(new ClipState(entry, level));
				}
			}
		}
	}
}
