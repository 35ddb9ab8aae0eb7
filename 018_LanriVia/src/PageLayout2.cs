namespace LanriVia
{
	internal class PageLayout2
	{
			public System.Drawing.RectangleF Area
			{
				get
				{
					return this.area;
				}
			}


			public int Index
			{
				get
				{
					return this.index;
				}
				set
				{
					this.index = value;
				}
			}


			public System.Drawing.PointF Origin
			{
				get
				{
					return this.origin;
				}
				set
				{
					this.origin = value;
				}
			}
			

			private System.Drawing.RectangleF area;

			private int index;

			private System.Drawing.PointF origin;
	}
}
