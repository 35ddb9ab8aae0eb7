namespace LanriVia
{
	internal class ValueHolder
	{
		private int value = -1;

		public ValueHolder(int value)
		{
			this.value = value;
		}

		public int Value
		{
			get
			{
				return this.value;
			}
		}
	}
}
