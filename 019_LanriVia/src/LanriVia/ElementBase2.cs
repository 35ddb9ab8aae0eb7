namespace LanriVia
{
	internal interface ElementBase2
	{
	}
}
