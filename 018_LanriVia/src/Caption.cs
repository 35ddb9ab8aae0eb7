using System.Drawing;

namespace LanriVia
{
	internal class Caption
	{
		
		public Caption(RectangleF bounds, string text)
		{
			this.bounds = bounds;
			this.text = ((text != null) ? text.Trim() : text);
		}

		
		public string Text
		{
			get
			{
				return this.text;
			}
		}

		
		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		
		private RectangleF bounds;

		
		private string text;
	}
}
