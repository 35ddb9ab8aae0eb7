using System.Drawing;

namespace LanriVia
{
	internal class Frame
	{
		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}

		public RectangleHolder Anchor
		{
			get
			{
				return this.anchor;
			}
			set
			{
				this.anchor = value;
			}
		}

		public RectangleF Clip
		{
			get
			{
				return this.clip;
			}
			set
			{
				this.clip = value;
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		private RectangleF bounds;

		private RectangleHolder anchor;

		private RectangleF clip;

		private bool visible;
	}
}
