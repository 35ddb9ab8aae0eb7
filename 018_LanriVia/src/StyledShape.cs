using System.Drawing;

namespace LanriVia
{
	internal class StyledShape : LineItem
	{
		public StyledShape(float scale, ShapeStyle style, RectangleF rect, bool enabled)
		{
			this.scale = scale;
			this.style = style;
			this.rect = rect;
			this.enabled = enabled;
		}

		public float Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}

		public float Margin
		{
			get
			{
				return -1f;
			}
			set
			{
			}
		}

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		private float scale;

		private ShapeStyle style;

		private RectangleF rect;

		private bool enabled;
	}
}
