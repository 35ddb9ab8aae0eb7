namespace LanriVia
{
	internal interface FontHandle
	{
	}
}
