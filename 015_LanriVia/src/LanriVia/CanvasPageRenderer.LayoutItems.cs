using System.Drawing;

namespace LanriVia
{
	internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
	{
		/// <summary>
		/// Positions the pending layout items of the render context that start inside the clip rectangle
		/// </summary>
		/// <param name="node">
		/// content element
		/// </param>
		///	<param name="context">
		/// render context
		/// </param>
		///	<param name="origin">
		/// content element location on the page
		/// </param>
		/// <param name="scaleX">
		/// horizontal scale
		/// </param>
		/// <param name="scaleY">
		/// vertical scale
		/// </param>
		/// <param name="offsetY">
		/// vertical shift or translation
		/// </param>
		/// <param name="clip">
		/// clip rectangle
		/// </param>
		private void PaintElement(ElementNode node, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			int index;
			ICanvasLayout layout;
			int i;
			LayoutItem item;
			RectangleF bounds;
			double top;
			double left;
			double clipTop;
			double clipHeight;
			double clipLeft;
			double clipWidth;
			IElementKey key;

			if (context.ᣁ() == null)
				return;

			if (!(node is IElementKey))
				return;

			key = node as IElementKey;
			index = Measurer.mm().tv(key);
			layout = node.og();

			// Items already placed (non-negative result of ᜈ) are skipped, so each pending item is
			// positioned at most once across calls; an item outside the clip stays pending.
			for (i = 0; i < context.ᣁ().bgd().Count; i++)
			{
				item = (LayoutItem)context.ᣁ().bgd().GetByIndex(i);

				/* only items not yet placed */
				if (item.ᜈ() >= 0)
					continue;

				bounds = item.ᜇ();

				if (!context.ᢷ() && context.ᣍ().ᜁ(bounds.X, bounds.Y, bounds.Width, bounds.Height))
					continue;

				layout.oz();

				// Page coordinates: bounds scaled, shifted by the element origin, then moved up by
				// offsetY. E.g. Y=50, scaleY=2, origin.Y=10, offsetY=30 gives top=80.
				top = bounds.Y * scaleY + origin.Y - offsetY;
				left = bounds.X * scaleX + origin.X;

				clipTop = clip.Y;
				clipHeight = clip.Height;
				clipLeft = clip.X;
				clipWidth = clip.Width;

				/* check that the item starts inside the clip rectangle */
				if (System.Math.Round(top, 2) < System.Math.Round(clipTop, 2))
					continue;

				// The bottom edge is exclusive: an item whose scaled top equals clipTop +
				// clipHeight is left pending for a later call.
				if (!(System.Math.Round(top, 2) < System.Math.Round(clipTop + clipHeight, 2)))
					continue;

				if (left < clipLeft)
					continue;

				if (!(left < clipLeft + clipWidth))
					continue;

				// Negative coordinates are clamped to zero only after the clip tests, so this
				// matters only when the clip rectangle itself extends below zero.
				if (left < 0)
					left = 0;

				if (top < 0)
					top = 0;

				item.ᜅ(new PointF((float)left, (float)top));
				// Recording the element index also marks the item as placed for the skip test
				// above.
				item.ᜅ(index);
			}
		}

		/// <summary>
		/// Clips the fragments of the render context to the clip rectangle and positions
		/// the pending layout regions that start inside the clip rectangle
		/// </summary>
		/// <param name="skip">
		/// when true nothing is processed
		/// </param>
		/// <param name="node">
		/// content element
		/// </param>
		///	<param name="context">
		/// render context
		/// </param>
		///	<param name="origin">
		/// content element location on the page
		/// </param>
		/// <param name="scaleX">
		/// horizontal scale
		/// </param>
		/// <param name="scaleY">
		/// vertical scale
		/// </param>
		/// <param name="offsetY">
		/// vertical shift or translation
		/// </param>
		/// <param name="clip">
		/// clip rectangle
		/// </param>
		private void BuildSegments(bool skip, ElementNode node, IRenderContext context, PointF origin, double scaleX, double scaleY, double offsetY, RectangleF clip)
		{
			int index;
			ICanvasLayout layout;
			int i;
			Fragment fragment;
			RectangleF bounds;
			double top;
			double height;
			double left;
			double width;
			double clipTop;
			double clipHeight;
			double clipLeft;
			double clipWidth;
			double segmentTop;
			double segmentHeight;
			double segmentLeft;
			double segmentWidth;
			double overflow;
			int regionIndex;
			LayoutRegion region;
			RectangleF regionBounds;
			double regionTop;
			double regionLeft;
			IElementKey key;

			if (skip)
				return;

			if (context.ᣁ() == null)
				return;

			if (!context.ᢻ())
				return;

			if (!(node is IElementKey))
				return;

			key = node as IElementKey;
			index = Measurer.mm().tv(key);
			layout = node.og();

			// Unlike items, fragments are not skipped once handled; each call that intersects the
			// clip appends another overlay and index, so a fragment spanning several clip areas
			// collects one piece per area.
			for (i = 0; i < context.ᣁ().bgh().Count; i++)
			{
				fragment = (Fragment)context.ᣁ().bgh().GetByIndex(i);
				bounds = fragment.Bounds();

				if (!context.ᢷ() && context.ᣍ().ᜁ(bounds.X, bounds.Y, bounds.Width, bounds.Height))
					continue;

				layout.oz();

				top = bounds.Y * scaleY + origin.Y - offsetY;
				height = bounds.Height * scaleY;
				left = bounds.X * scaleX + origin.X;
				width = bounds.Width * scaleX;

				clipTop = clip.Y;
				clipHeight = clip.Height;
				clipLeft = clip.X;
				clipWidth = clip.Width;

				/* check for vertical intersection with the clip rectangle */
				if (!((top >= clipTop && top < clipTop + clipHeight) ||
					(top + height > clipTop && top + height <= clipTop + clipHeight) ||
					(top < clipTop && top + height > clipTop + clipHeight)))
					continue;

				/* check for horizontal intersection with the clip rectangle */
				if (!((left >= clipLeft && left < clipLeft + clipWidth) ||
					(left + width > clipLeft && left + width <= clipLeft + clipWidth) ||
					(left < clipLeft && left + width > clipLeft + clipWidth)))
					continue;

				segmentTop = top;
				segmentHeight = height;

				/* clip vertically */
				if (top >= clipTop && top < clipTop + clipHeight)
				{
					overflow = top + height - (clip.Y + clip.Height);
					if (overflow > 0)
						segmentHeight = height - overflow;
					else
						segmentHeight = bounds.Height * scaleY;
				}
				else if (top + height > clipTop && top + height <= clipTop + clipHeight)
				{
					segmentTop = clipTop;
					segmentHeight = top + height - clipTop;
				}
				else
				{
					segmentTop = clipTop;
					segmentHeight = clipHeight;
				}

				segmentLeft = left;
				segmentWidth = width;

				/* clip horizontally */
				if (left >= clipLeft && left < clipLeft + clipWidth)
				{
					overflow = left + width - (clipLeft + clipWidth);
					if (overflow > 0)
						segmentWidth = width - overflow;
					else
						segmentWidth = width;
				}
				else if (left + width > clipLeft && left + width <= clipLeft + clipWidth)
				{
					segmentLeft = clipLeft;
					segmentWidth = left + width - segmentLeft;
				}
				else
				{
					segmentLeft = clipLeft;
					segmentWidth = clipWidth;
				}

				// The overlay and the element index are appended together, so Overlays and
				// Children stay in step by position.
				fragment.Overlays().Add(new RectangleF((float)segmentLeft, (float)segmentTop, (float)segmentWidth, (float)segmentHeight));
				fragment.Children().Add(index);
			}

			// Regions follow the same start-inside rule as items in PaintElement, and setting
			// Order marks them as placed.
			for (regionIndex = 0; regionIndex < context.ᣁ().bgi().Count; regionIndex++)
			{
				region = (LayoutRegion)context.ᣁ().bgi().GetByIndex(regionIndex);

				/* only regions not yet placed */
				if (region.Order() >= 0)
					continue;

				regionBounds = region.get_Bounds();
				layout.oz();

				regionTop = regionBounds.Y * scaleY + origin.Y - offsetY;
				regionLeft = regionBounds.X * scaleX + origin.X;

				clipTop = clip.Y;
				clipHeight = clip.Height;
				clipLeft = clip.X;
				clipWidth = clip.Width;

				/* check that the region starts inside the clip rectangle */
				if (System.Math.Round(regionTop, 2) < System.Math.Round(clipTop, 2))
					continue;

				if (!(System.Math.Round(regionTop, 2) < System.Math.Round(clipTop + clipHeight, 2)))
					continue;

				if (regionLeft < clipLeft)
					continue;

				if (!(regionLeft < clipLeft + clipWidth))
					continue;

				if (regionLeft < 0)
					regionLeft = 0;

				if (regionTop < 0)
					regionTop = 0;

				region.set_Position(new PointF((float)regionLeft, (float)regionTop));
				region.set_Order(index);
			}
		}
	}
}
