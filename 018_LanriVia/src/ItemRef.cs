namespace LanriVia
{
	internal class ItemRef
	{
			public ItemRef(Owner owner, uint number)
			{
				this.owner = owner;
				this.number = number;
			}

			public Owner owner;

			public uint number;
	}
}
