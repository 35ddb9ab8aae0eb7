using System.Drawing;

namespace LanriVia
{
	internal class LayoutNode
	{
		public RectangleF Rect
		{
			get
			{
				return this.rect;
			}
			set
			{
				this.rect = value;
			}
		}

		public RectangleSource Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		private RectangleF rect;

		private RectangleSource source;
	}
}
