using System.Drawing;

namespace LanriVia
{
	internal class RectangleSource
	{
		public RectangleSource(RectangleF rect)
		{
			this.rect = rect;
		}

		public RectangleF GetSourceRect()
		{
			return this.rect;
		}

		private RectangleF rect;
	}
}
