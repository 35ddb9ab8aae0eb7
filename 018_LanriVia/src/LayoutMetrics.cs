namespace LanriVia
{
	// Summary:
	//     Holds layout measurements.
	internal class LayoutMetrics
	{
		private int width;
		public int RawHeight;
		private int depth;

		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		public int Height
		{
			get { return RawHeight; }
			set { RawHeight = value; }
		}

		public int Depth
		{
			get { return depth; }
			set { depth = value; }
		}
	}
}
