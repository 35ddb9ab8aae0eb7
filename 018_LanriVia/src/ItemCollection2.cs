namespace LanriVia
{

	internal class ItemCollection2
	{
		private PdfContext context;

		private ItemFactory factory;

		internal ItemCollection2(PdfContext context)
		{
			int messageId = 0;
			try
			{
				this.context = context;
				factory = context.Core.CreateItemFactory();
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
			}
		}

		internal BoxElement CreateItem(float width, float height)
		{
			PageLayout4 layout;
			int messageId = 7;
			try
			{
				layout = factory.AddLayout(new System.Drawing.SizeF(width, height));
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
			}
			BoxElement item = BoxElement.Create(this.context, layout);
			layout.LayoutComplete += new ItemObserver(this.OnLayoutComplete);
			return item;
		}

		public int Count
		{
			get
			{
				int messageId = 0;
				try
				{
					return factory.GetCount();
				}
				catch
				{
					throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
				}
			}
		}

		internal GroupBox Cursor
		{
			get
			{
				if (factory != null && factory.GetCursor() != null)
				{
					return new GroupBox(this.context, factory.GetCursor());
				}
				return null;
			}
			set
			{
				int messageId = 0;
				try
				{
					factory.SetCursor(value.container);
				}
				catch
				{
					throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
				}
			}
		}

		internal PlainBox Range
		{
			get
			{
				if (factory != null && factory.GetRange() != null)
				{
					return new PlainBox(this.context, factory.GetRange());
				}
				return null;
			}
			set
			{
				int messageId = 12;
				try
				{
					factory.SetRange(value.container);
				}
				catch
				{
					throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
				}
			}
		}

		public BoxElement this[int index]
		{
			get
			{
				PageLayout4 layout;
				int messageId = 4;
				try
				{
					layout = factory.GetLayout(index);
				}
				catch
				{
					throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
				}
				if (layout == null)
				{
					return null;
				}
				return BoxElement.Create(this.context, layout);
			}
		}

		private void OnLayoutComplete(ItemGroup args)
		{
			PageLayout4 layout = args.Layout();
			foreach (BoxElement item in layout.marginItems)
			{
				ItemEntry entry = new ItemEntry(this.context.Sources().GetSource(args.PageIndex()), args.PageIndex());
				item.Raise(entry);
				if (entry.IsPending)
				{
					args.SetPending(true);
				}
			}
		}
	}

}
