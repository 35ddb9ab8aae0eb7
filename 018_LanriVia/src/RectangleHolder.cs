using System.Drawing;

namespace LanriVia
{
	internal class RectangleHolder
	{
		public RectangleHolder(RectangleF rect)
		{
			this.rect = rect;
		}

		public RectangleF GetRectangle()
		{
			return this.rect;
		}

		private RectangleF rect;
	}
}
