namespace LanriVia
{
	internal class LabelItem
	{
			public uint Number
			{
				get
				{
					return this.number;
				}
			}


			public string Label
			{
				get
				{
					return this.label;
				}
			}


			public System.Drawing.RectangleF Bounds
			{
				get
				{
					return this.bounds;
				}
			}

			private uint number;

			private System.Drawing.RectangleF bounds;

			private string label;
	}
}
