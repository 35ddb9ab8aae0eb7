namespace LanriVia
{
	internal class RenderState
	{
		private bool visible;

		private float lineWidth;

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				if (visible != value)
				{
					visible = value;
				}
			}
		}

		public float LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				if (lineWidth != value)
				{
					lineWidth = value;
				}
			}
		}
	}
}
