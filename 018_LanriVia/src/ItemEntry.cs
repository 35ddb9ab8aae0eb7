namespace LanriVia
{

	internal class ItemEntry
	{
		private ContentElement source;

		private bool isPending;

		private int pageIndex = -1;

		internal ItemEntry(ContentElement source, int pageIndex)
		{
			this.source = source;
			this.pageIndex = pageIndex;
		}

		public bool IsPending
		{
			get { return this.isPending; }
		}
	}

}
