namespace LanriVia
{
	internal class BoxElement : Element
	{
		internal PageLayout4 container;

		private ᥔ itemHandler;

		public float Width
		{
			get
			{
				return this.container.BoundsHeight;
			}
		}

		public void Move(int value)
		{
			this.container.PageOffset = value - 1;
		}

		public void SetPosition(int value)
		{
			this.container.PageCountOffset = value;
		}

		internal BoxElement()
		{
		}

		internal static BoxElement Create(PdfContext context, PageLayout4 layout)
		{
			BoxElement box = new BoxElement();
			box.pageRef = context;
			box.container = layout;
			box.geometry = layout.PageGraphics;
			layout.marginItems.Add(box);
			return box;
		}

		public override ConversionRequest Accept(ElementVisitor visitor)
		{
			return visitor.Visit(this);
		}

		internal void Raise(ItemEntry entry)
		{
			if (this.itemHandler != null)
			{
				this.itemHandler(entry);
			}
		}
	}
}
