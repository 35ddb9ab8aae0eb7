/*
 * Records a positioned piece of text with its owning canvas, bitmap, box, offsets, line metrics
 * and z-order, and tests whether a horizontal range overlaps its span from x to x + width.
 */
using System.Drawing;

namespace LanriVia
{
	internal class TextFragment
	{
		public TextFragment(RepeatingCanvas owner, BitmapData2 bitmap, double x, double y, double width, double height, double offsetX, double offsetY, double lineHeight, double advance, RectangleF bounds, int zOrder)
		{
			this.owner = owner;
			this.bitmap = bitmap;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.offsetX = offsetX;
			this.offsetY = offsetY;
			this.lineHeight = lineHeight;
			this.advance = advance;
			this.bounds = bounds;
			this.zOrder = zOrder;
		}

		public int ZOrder
		{
			get
			{
				return this.zOrder;
			}
		}

		public double LineHeight
		{
			get
			{
				return this.lineHeight;
			}
		}

		public double Advance
		{
			get
			{
				return this.advance;
			}
		}

		public ElementLayouter Page
		{
			get
			{
				return this.owner.Layout() as ElementLayouter;
			}
		}

		/// <summary>
		/// Only x and width are compared. With x=10 and width=5, start 8 with length 4 ends at 12,
		/// inside the span (second test). Start 8 with length 7 ends at 15 and covers the span
		/// (third test). Start 15 only touches the end, so the result is false.
		/// </summary>
		public bool OverlapsRange(double start, double length)
		{
			if (start >= this.x && start < this.x + this.width)
			{
				return true;
			}
			if (start + length > this.x && start + length < this.x + this.width)
			{
				return true;
			}
			return start < this.x && start + length >= this.x + this.width;
		}

		private RepeatingCanvas owner;

		private int zOrder;

		private double x;

		private double y;

		private double width;

		private double height;

		private double offsetX;

		private double offsetY;

		private double lineHeight;

		private double advance;

		private RectangleF bounds = RectangleF.Empty;

		private BitmapData2 bitmap;

		private bool enabled = true;
	}
}
