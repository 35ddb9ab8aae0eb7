namespace LanriVia
{
	/// <summary>Colour profile of the output intent</summary>
	internal enum ColorProfileKind
	{
		Default,
		Custom
	}
}
