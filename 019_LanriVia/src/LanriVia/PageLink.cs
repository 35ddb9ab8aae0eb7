namespace LanriVia
{
internal class PageLink
{
	
	// Constructors
	public PageLink(EnumeratedItem target, uint order)
	{
		this.target = target;
		this.order = order;
	}

	// Instance Fields
	public EnumeratedItem target;

	public uint order;
}
}
