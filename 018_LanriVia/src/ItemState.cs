namespace LanriVia
{

	internal class ItemState
	{
		private bool isEnabled;

		private bool isLocked;

		private bool isSelected;

		private bool isDirty;

		private bool isHidden;

		private bool isReadOnly;

		private ItemOptions options;

		private ItemLayout layout;

		private ItemFrame frame;

		public bool IsEnabled
		{
			get { return this.isEnabled; }
		}

		public bool IsLocked
		{
			get { return this.isLocked; }
		}

		public bool IsSelected
		{
			get { return this.isSelected; }
		}

		public bool IsDirty
		{
			get { return this.isDirty; }
		}

		public bool IsHidden
		{
			get { return this.isHidden; }
		}

		public bool IsReadOnly
		{
			get { return this.isReadOnly; }
		}

		public ItemOptions Options
		{
			get { return this.options; }
		}

		public ItemLayout Layout
		{
			get { return this.layout; }
		}

		public ItemFrame Frame
		{
			get { return this.frame; }
		}

		private ItemMode mode = ItemMode.Default;

		public ItemMode Mode
		{
			get { return this.mode; }
		}
	}

}
