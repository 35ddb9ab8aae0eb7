/*
 * Holds a rectangular region with its owning element, index, scale factors and opacity, and tests
 * whether a given area overlaps it; replacing the owner also changes the page that Page() returns.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	class Cell
	{
		private IPdfElement owner;
		private System.Int32 index;
		private System.Double scaleX;
		private System.Double scaleY;
		private System.Double opacity;
		private RectangleF bounds = RectangleF.Empty;

		public Cell(RectangleF bounds, IPdfElement owner, System.Double scaleX, System.Int32 index, System.Double scaleY, System.Double opacity)
		{
			this.bounds = bounds;
			this.owner = owner;
			this.index = index;
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.opacity = opacity;
		}

		public System.Drawing.RectangleF Bounds()
		{
			return this.bounds;
		}
		public System.Int32 Index()
		{
			return this.index;
		}
		public System.Double ScaleX()
		{
			return this.scaleX;
		}
		public System.Double ScaleY()
		{
			return this.scaleY;
		}
		public System.Double Opacity()
		{
			return this.opacity;
		}
		public IPdfElement Owner()
		{
			return this.owner;
		}

        public void Owner(IPdfElement value)
		{
			this.owner = value;
		}
		/// <summary>
		/// Returns null when the owner's page is not a CanvasPageRenderer, because of the as cast.
		/// </summary>
		public CanvasPageRenderer Page()
		{
			return this.owner.GetPage() as CanvasPageRenderer;
		}

		public bool Intersects(System.Double x, System.Double y, System.Double width, System.Double height)
		{

			System.Drawing.RectangleF r = new System.Drawing.RectangleF((System.Single)x, (System.Single)y, (System.Single)width, (System.Single)height);
			// A zero height or width is widened to 1; when both are zero only height changes, so
			// (5,5,0,0) becomes 0 wide and 1 high.
			if (r.Height == 0)
			{
				r.Height = 1;
			}
			else if (r.Width == 0)
			{
				r.Width = 1;
			}
			return r.IntersectsWith(this.bounds);
		}
	}
}
